/*
 * Drives area effects picked by three flags. push knocks back and damages players touching it in
 * its first 0.2 s; mine goes off on an enemy player or after 7 s by spawning objectName; slow cuts
 * projectile speed and gravity while they are inside and drains enemy players. Team, colour and
 * layer come from the setColor on the root, and every damage call passes that team and the root's
 * forward as direction.
 */
using UnityEngine;

public class triggerEffect : MonoBehaviour {
    float life;
    public float pushforce = 800;
    public float damage = 20;
    public bool push;
    public bool slow;
    /// <summary>
    /// Starting at 1 lets the first slow tick land at once rather than after 0.25 s.
    /// </summary>
    float cd = 1;
    public string objectName = string.Empty;
    public float startShake = 0.5f;
    public bool mine;
    public ParticleSystem parts;
    bool used;
    bool active;

    // Use this for initialization
    void Start () {
        Camera.main.SendMessage("setShake", startShake);
        foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        {
            c.gameObject.layer = 8;
        }
	}

    // Update is called once per frame
    void Update () {
        life += Time.deltaTime;
        if (life > 7 && mine)
        {
            explode();
        }
        if (life > 4.8f && slow)
        {
            // Moving the slow field far away ends its overlaps, so projectiles still inside get
            // their speed and gravity back through OnTriggerExit2D.
            transform.position = new Vector3(1000, 1000, 1000);
        }

        cd += Time.deltaTime;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (push && life < 0.2f && other.transform.tag == "player")
        {
                other.transform.GetComponent<Rigidbody2D>().AddForce(transform.root.forward * pushforce);
                // Knockback reaches any player, but damage only one on another layer and team;
                // damage 20 gives a shake of about 0.67 and a freeze of 20.
                if (other.gameObject.layer != transform.root.gameObject.layer && other.gameObject.GetComponent<Player>().team != transform.root.GetComponent<setColor>().team)
                {
                    other.gameObject.GetComponent<Player>().TakeDamage(damage, transform.root.GetComponent<setColor>().team, transform.root.forward);
                    Camera.main.SendMessage("setShake", damage / 30);
                    Camera.main.SendMessage("setFreeze", (damage));
                }
        }
    }

    /// <summary>
    /// Spawns objectName half a unit ahead with the root's colour, team and layer, then destroys
    /// the root; with an empty objectName nothing is spawned or destroyed.
    /// </summary>
    void explode()
    {
        if (objectName != string.Empty) {
            GameObject go = (GameObject)Instantiate(Resources.Load(objectName), transform.root.position + transform.root.forward * 0.5f, transform.root.rotation);
            go.SendMessage("color", transform.root.GetComponent<setColor>().savedColor);
            go.GetComponent<setColor>().team = transform.root.GetComponent<setColor>().team;
            go.layer = transform.root.gameObject.layer;
            Destroy(transform.root.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // used keeps a mine from damaging or exploding twice.
        if (mine && !used)
        {
            if (other.transform.tag == "player" && other.transform.root.gameObject.layer != transform.root.gameObject.layer && other.gameObject.GetComponent<Player>().team != transform.root.GetComponent<setColor>().team)
            {
                other.gameObject.GetComponent<Player>().TakeDamage(damage, transform.root.GetComponent<setColor>().team, transform.root.forward);
                explode();
                used = true;
            }
        }

        if (slow)
        {
            // Enter and exit are inverses: speed times 0.2 then 5, gravity times 0.1 then 10, so a
            // shot at 10 drops to 2 and returns to 10 on leaving.
            if (other.transform.root.tag == "projectile" && other.transform.root.gameObject.layer != transform.root.gameObject.layer)
            {
                other.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity *= 0.2f;
                other.transform.parent.gameObject.GetComponent<Rigidbody2D>().gravityScale *= 0.1f;
            }
        }
        // Trigger version of the push, with a stronger shake of twice startShake.
        if (push && life < 0.2f && other.transform.tag == "player")
        {
            other.GetComponent<Rigidbody2D>().AddForce(transform.root.forward * pushforce);
                if (other.gameObject.layer != transform.root.gameObject.layer && other.gameObject.GetComponent<Player>().team != transform.root.GetComponent<setColor>().team)
                {
                    other.gameObject.GetComponent<Player>().TakeDamage(damage, transform.root.GetComponent<setColor>().team, transform.root.forward);
                    Camera.main.SendMessage("setFreeze", damage);
                    Camera.main.SendMessage("setShake", startShake * 2);
                }
            
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (slow)
        {
            if (other.transform.root.tag == "projectile" && other.transform.root.gameObject.layer != transform.root.gameObject.layer)
            {
                other.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity *= 5f;
                other.transform.parent.gameObject.GetComponent<Rigidbody2D>().gravityScale *= 10;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (slow)
        {
            if (other.transform.tag == "player" && other.transform.root.gameObject.layer != transform.root.gameObject.layer && other.gameObject.GetComponent<Player>().team != transform.root.GetComponent<setColor>().team)
            {
                // Enemy players lose 5*deltaTime of their velocity each frame, 10% at 0.02 s
                // frames, get a small lift, and take 7.5 damage at most every 0.25 s.
                other.transform.root.GetComponent<Rigidbody2D>().velocity -= other.transform.root.GetComponent<Rigidbody2D>().velocity * 5 * Time.deltaTime;
                other.transform.root.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Time.deltaTime * 100);
                if (cd > 0.25f) {
                other.gameObject.GetComponent<Player>().TakeDamage(7.5f, transform.root.GetComponent<setColor>().team, transform.root.forward);
                active = true;
                Camera.main.SendMessage("setShake", 0.15f);
                    if (parts != null) {
                        parts.transform.position = other.transform.position;
                        parts.Play();
                    }
                    cd = 0;
                }
            }
        }
    }
}
