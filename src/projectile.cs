/*
 * Runs one fired shot from launch to detonation. Start tilts and pushes the body, then each frame
 * Update ages it, casts a short ray and passes what it finds to hit. hit chooses between piercing
 * scenery, reflecting off a shield, trading hp with an enemy shot and exploding. Explode hides the
 * shot and spawns the resource named by obj with its colour, team and layer. The used, hasPierced
 * and justCollidedWith flags are shared by these paths to stop repeat hits.
 */
using UnityEngine;

public class projectile : MonoBehaviour {
    private Rigidbody2D rig;
    private float life;
    [HideInInspector]
    public bool used;

    public int forwardForce = 800;
    public int upForce = 50;
    public int force;
    public int damage;
    public int spread;
    public float maxHp;
    public float hp = 100;
    public float shakeModifier = 1;
    public float extraShake;
    public float detonationTime;
    public bool normal;
    public bool explodeOnContact = true;
    public bool disableSound = true;
    public bool ignorePlayer;
    public bool turnDownOnPlayer;
    public bool rotateOnSpawn;
    public string obj;
    public bool scaleWithRange;
    public float pierceLength;
    bool hasPierced;
    Vector3 startPos;
    [HideInInspector]
    public Color myColor;
    public int team;
    bool firstFrame = true;
    AudioSource sound;
    public LayerMask mask;

    Quaternion rot;

    GameObject go;

    Transform justCollidedWith;

    bool justReflected;
    Transform setParent;

    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
        maxHp = hp;
        sound = GetComponent<AudioSource>();
        // Adds a random pitch about x; with integer arguments Random.Range excludes its upper
        // bound, so the random part runs from -spread to spread-1 degrees.
        transform.Rotate(new Vector3(transform.rotation.x + Random.Range(-spread,spread), transform.rotation.y, transform.rotation.z));
        rig = gameObject.GetComponent<Rigidbody2D>();
        // Launch strength varies by -50 to 49 per shot, so forwardForce 800 gives 750 to 849; the
        // upward push is fixed.
        rig.AddForce(transform.forward * (forwardForce + Random.Range(-50,50)));
        rig.AddForce(Vector3.up * upForce);
        transform.parent = null;

        if (rotateOnSpawn)
        {
            transform.rotation = Quaternion.identity;
        }

        foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
        {
            if (col.isTrigger)
            {
                col.gameObject.layer = 8;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // After piercing, the shot is marked used once it is farther than pierceLength from
        // startPos, which stops further hits and detonation; a pierceLength of 0 turns piercing
        // off.
        if (Vector3.Distance(transform.position, startPos) > pierceLength && pierceLength != 0 && hasPierced)
        {
            used = true;
        }
        if (life > 5)
        {
            Destroy(transform.root.gameObject);
        }
        if (life > detonationTime && detonationTime != 0 && !used)
        {
            Explode();
        }
        life += Time.deltaTime;

        if (rig == null)
        {
            rig = gameObject.GetComponent<Rigidbody2D>();
        }

        // The ray is one unit long whatever the speed; the velocity only bends its direction.
        RaycastHit2D rayHit = Physics2D.Raycast(transform.position, transform.forward + new Vector3(rig.velocity.x, rig.velocity.y, 0), 1, mask);
        if (rayHit.transform != null && !used)
        {
            if (normal)
            {
                // Layer 10 parts of another root layer: a shield tag reflects the shot, any other
                // part of an enemy-team body costs this shot 200 hp before hit runs.
                if (rayHit.transform.gameObject.layer == 10 && rayHit.transform.root.gameObject.layer != transform.root.gameObject.layer)
                {
                    if (rayHit.transform.tag == "shield")
                    {
                        reflect(rayHit.transform.root.GetComponent<setColor>().savedColor, rayHit.transform.root.gameObject.layer);
                    }
                    else if (rayHit.transform.root.GetComponent<setColor>() != null && rayHit.transform.root.GetComponent<setColor>().team != team)
                    {
                        TakeDamage(200, rayHit.transform);
                    }
                }
                setParent = rayHit.transform;
                rot = Quaternion.LookRotation(rayHit.normal);
                transform.position = rayHit.point;
                hit(rayHit.transform);
            }
            firstFrame = false;
        }
    }

    /// <summary>
    /// All contacts end here: the ray in Update, raycastUpAndDown, and child colliders sending hit
    /// by message.
    /// </summary>
    void hit(Transform other)
    {
        // While still within pierceLength of startPos, scenery is passed through: sprites are
        // hidden on the first such contact and hasPierced is set, with no explosion.
        if (Vector3.Distance(transform.position, startPos) < pierceLength && pierceLength != 0 && (other.tag.Contains("map") || other.tag.Contains("outline")))
        {
            if (!hasPierced)
            {
                foreach (SpriteRenderer rend in gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    rend.enabled = false;
                }
            }
            hasPierced = true;
        }

        else if (other.transform.root.gameObject.layer != transform.root.gameObject.layer && !used && !(ignorePlayer && other.root.tag == "player"))
        {
            if (other.tag == "shield")
            {
                reflect(other.transform.root.GetComponent<setColor>().savedColor, other.transform.root.gameObject.layer);
                Debug.Log("hello");
            }
            else if (other.tag == "player" || other.tag.Contains("map") || other.tag.Contains("outline") || other.root.tag == "projectile" || other.tag == "playerMade")
            {
                bool handledByProjectile = false;
                // Shot against shot: each loses hp equal to the other's maxHp. With this maxHp 100
                // against 60, the other drops to -40 and explodes while this one keeps 40 and
                // flies on.
                if (other.root.tag == "projectile")
                {
                    if (other.parent.GetComponent<projectile>().explodeOnContact || explodeOnContact)
                    {
                        // justCollidedWith blocks a second exchange with the same root; a
                        // same-team shot still counts as handled, so it neither trades hp nor
                        // forces a detonation.
                        if (other.root != justCollidedWith)
                        {
                            if (other.transform.root.GetComponent<projectile>().team != team)
                            {
                                justCollidedWith = other.root;
                                other.parent.GetComponent<projectile>().TakeDamage(maxHp, transform);
                                hp -= other.parent.GetComponent<projectile>().maxHp;
                            }
                            handledByProjectile = true;
                        }
                    }
                }
                if (!handledByProjectile && explodeOnContact)
                {
                    if (other.root != justCollidedWith)
                    {
                        // Any other valid target detonates the shot outright by forcing hp below
                        // zero, unless its root was just traded with.
                        hp = -10;
                    }
                }
                if (hp <= 0 && (other.GetComponent<Collider2D>().isTrigger == false || other.root.tag == "projectile"))
                {
                    Explode();
                    if (other.tag == "player" && other.gameObject.layer != 10)
                    {
                        if (force > 0)
                        {
                            other.GetComponent<Rigidbody2D>().AddForce(transform.forward * force);
                        }
                        if (damage > 0)
                        {
                            float rangeBonus = 0;
                            if (scaleWithRange)
                            {
                                // Range bonus: 4 damage per unit travelled, so 5 units adds 20.
                                // This changes damage for good and also raises the explosion
                                // volume by rangeBonus/100. It relies on go having been set by
                                // Explode just above.
                                rangeBonus = (int)(Vector3.Distance(startPos, transform.position) * 4);
                                damage += (int)rangeBonus;
                                go.GetComponent<AudioSource>().volume += rangeBonus / 100;
                            }
                            // Damage skips a player whose Player shares this shot's team, but the
                            // knockback above and the shake below still happen.
                            if (other.transform.root.GetComponent<Player>().team != team)
                            {
                                other.GetComponent<Player>().TakeDamage(damage, team, transform.root.forward);
                            }
                            // Shake is damage/40 plus extraShake, scaled by shakeModifier: damage
                            // 80 with no extra and modifier 1 gives 2.
                            Camera.main.SendMessage("setShake", (damage / 40f + extraShake) * shakeModifier);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the source so hit will not trade with it again; when hp runs out, a normal shot
    /// swaps its explosion for bigBoomO.
    /// </summary>
    public void TakeDamage(float d, Transform other)
    {
        justCollidedWith = other;
        hp -= d;
        if (hp <= 0)
        {
            if (normal)
            {
                obj = "bigBoomO";
            }
            Explode();
        }
    }

    void raycastUpAndDown()
    {
        if (!used)
        {
            RaycastHit2D rayHit = Physics2D.Raycast(transform.position, -transform.up, 1.5f, mask);

            if (rayHit.transform == null)
            {
                rayHit = Physics2D.Raycast(transform.position, transform.up, 1.5f, mask);
            }

            if (rayHit.transform != null)
            {
                rot = Quaternion.LookRotation(rayHit.normal);
                transform.position = rayHit.point;
                hit(rayHit.transform);
            }
        }
    }

    /// <summary>
    /// Marks the shot used and hides it by disabling sound, emission and sprites and deactivating
    /// each object that carries a collider; the shot itself is not destroyed here.
    /// </summary>
    void Explode()
    {
        used = true;
        if (sound != null && disableSound)
        {
            sound.enabled = false;
        }
        foreach (ParticleSystem parts in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            parts.enableEmission = false;
        }
        foreach (SpriteRenderer rend in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            rend.enabled = false;
        }
        foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        {
            c.gameObject.SetActive(false);
        }

        // obj names a prefab under Resources; it is spawned at the current position facing rot,
        // the last hit normal.
        if (obj != string.Empty)
        {
            go = (GameObject)Instantiate(Resources.Load(obj), transform.position, rot);

            if (setParent != null && setParent.GetComponent<MoveBackAndForth>() != null)
            {
                go.transform.SendMessage("SetParent", setParent);
            }
            go.SendMessage("color", myColor);
            go.GetComponent<setColor>().team = team;


            go.layer = transform.root.gameObject.layer;

        }
    }

    /// <summary>
    /// Received by message; stores the colour for Explode to pass on and tints child sprites and
    /// particles.
    /// </summary>
    void color(Color c)
    {
        myColor = c;
        foreach (SpriteRenderer rend in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            rend.color = c;
        }

        foreach (ParticleSystem parts in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            parts.startColor = c;
        }
    }

    /// <summary>
    /// Works once per shot, since justReflected is never cleared. The new team is the shield's
    /// layer minus 20, so layer 21 gives team 1; velocity and facing flip, startPos resets so
    /// pierce and range bonus count from the shield, and all colliders take the shield's layer.
    /// </summary>
    void reflect(Color c, int layer)
    {
        if (!justReflected)
        {
            team = layer - 20;
            justCollidedWith = null;
            rig.velocity *= -1;
            color(c);
            transform.Rotate(Vector3.right * 180);
            startPos = transform.position;
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.gameObject.layer = layer;
            }
            transform.gameObject.layer = layer;
            transform.root.gameObject.layer = layer;
            justReflected = true;

            Camera.main.SendMessage("setShake", 0.5f);

            Instantiate(Resources.Load("shieldO"), transform.position, transform.rotation);
        }
    }
}
