/*
 * Deals area damage and knockback exactly once, either in Start when delay is 0 or on a later
 * frame after counter passes delay. Each collider tagged "player" in the aoe radius is damaged
 * only if a myMask raycast reaches it, its layer differs from the explosion's root and its team
 * differs. Knockback uses a separate myMask2 raycast with no team check. Shake goes to
 * cameraEffects by SendMessage.
 */
using UnityEngine;

public class explosion : MonoBehaviour {

    public float delay = 0;
    public float aoe = 1.5f;
    public float damage = 31;
    public float force = 2000;
    public bool shake = true;
    public bool freeze = false;
    bool shaken;
    public LayerMask myMask;
    public LayerMask myMask2;
    private bool done = false;
    private float counter = 0;

    void Start()
    {

       // Removes the explosion's own layer, then keeps only team and map layers, so walls and
       // other teams block the line-of-sight ray.
       myMask = ~(1 << gameObject.layer);

        string[] layers = new string[] { "team1", "team2", "team3", "team4", "map", "mapMove" };
        LayerMask maskLayers = LayerMask.GetMask(layers);
        myMask &= maskLayers;
        if(delay == 0)
        {
            Explode();
        }
    }
    void Update()
    {
        if(counter > delay && !done)
        {
            Explode();
        }
        // Incremented after the check, so a delayed explosion fires one frame after counter passes
        // delay.
        counter += Time.deltaTime;

    }
    void Explode()
    {
        if(!done)
        {
            done = true;
            if(shake)
            {
                Camera.main.SendMessage("setShake", 0.4f);
            }
            foreach (Collider2D i in Physics2D.OverlapCircleAll(transform.position, aoe))
            {
                if (i.gameObject.tag == "player")
                {
                    // A ray that hits nothing has a null transform, so the target counts as
                    // unseen.
                    if (Physics2D.Raycast(transform.position, Vector3.Normalize(i.transform.position - transform.position), Vector3.Distance(transform.position, i.transform.position), myMask).transform == i.gameObject.transform)
                    {
                        // The team is read from this object, while damage is credited to the
                        // root's team.
                        if (i.gameObject.layer != transform.root.gameObject.layer && i.gameObject.GetComponent<Player>().team != GetComponent<setColor>().team)
                        {
                            i.gameObject.GetComponent<Player>().TakeDamage(damage, transform.root.GetComponent<setColor>().team, Vector3.Normalize(i.transform.position - transform.position));
                            if (freeze)
                            {
                                i.transform.SendMessage("Freeze");
                            }

                            if (!shaken)
                            {
                                // Example: 31 damage gives about 0.52, larger than the base 0.4,
                                // so it replaces it; sent once per explosion.
                                Camera.main.SendMessage("setShake", damage / 60f);
                                shaken = true;
                            }

                        }
                    }
                    // myMask2 is not set in Start, so it uses the inspector value.
                    if (Physics2D.Raycast(transform.position, Vector3.Normalize(i.transform.position - transform.position), Vector3.Distance(transform.position, i.transform.position), myMask2).transform == i.gameObject.transform)
                    {
                        i.GetComponent<Rigidbody2D>().AddForce(Vector3.Normalize(i.transform.position - transform.position) * force);
                    }
                }
            }
        }
    }
}
