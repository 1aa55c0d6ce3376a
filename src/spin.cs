using UnityEngine;

/// <summary>
/// Spinning hazard kept at its original local position; only rotation changes.
/// </summary>
public class spin : MonoBehaviour {
    Rigidbody2D rig;
    public float speed = 10;
    public float damage = 80;
    Vector3 pos;

    // Use this for initialization
    void Start()
    {
        rig = gameObject.GetComponent<Rigidbody2D>();
        pos = transform.localPosition;
    }
    
    // Update is called once per frame
    void Update()
    {
        transform.localPosition = pos;
    }

    void FixedUpdate()
    {
        // Torque and damping together settle the angular velocity at a steady value that depends
        // on speed.
        rig.AddTorque(speed * 0.87f);
        rig.angularVelocity *= 0.87f;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Hits only while it spins faster than a fifth of speed. It deals its damage field as team 0.
        if (other.gameObject.tag == "player" && Mathf.Abs(rig.angularVelocity) > Mathf.Abs(speed)/5)
        {
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(Vector3.Normalize(other.transform.position - transform.position) * 2000);
            other.gameObject.GetComponent<Player>().TakeDamage(damage, 0, Vector3.Normalize(other.transform.position - transform.position));
        }
    }
}
