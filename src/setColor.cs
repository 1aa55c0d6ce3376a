/*
 * Timer and colour hub for spawned effects. Without disableAllBefore it destroys its root after
 * lifeTime; with it, particles stop at 90% of lifeTime, colliders and sprites go off at lifeTime,
 * and the root is destroyed at four times lifeTime. color, received by message, stores savedColor
 * for other scripts to read and tints every child renderer, trail, laser, light and projectile.
 * SetParent makes the object follow a moving transform at a fixed offset.
 */
using UnityEngine;

public class setColor : MonoBehaviour {
    [HideInInspector]
    public bool sendColorDown;
    [HideInInspector]
    public int team;
    public float lifeTime = 5;
    float life;
    Transform parentTransform;
    Vector3 relativePos;
    public bool disableAllBefore;
    Material lightMat;

    [HideInInspector]
    public Color savedColor = Color.white;

    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        life += Time.deltaTime;

        if (life > lifeTime && !disableAllBefore)
        {
            Destroy(transform.root.gameObject);
        }
        if (life > lifeTime * 4)
        {
            Destroy(transform.root.gameObject);
        }

        if (disableAllBefore && life > lifeTime)
        {
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            foreach (SpriteRenderer rend in gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                rend.enabled = false;
            }
        }
        // With lifeTime 5, emission stops after 4.5 s, the object is hidden at 5 s and destroyed
        // at 20 s.
        if (life > lifeTime - lifeTime / 10f && disableAllBefore)
        {
            foreach (ParticleSystem parts in gameObject.GetComponentsInChildren<ParticleSystem>())
            {
                parts.enableEmission = false;
            }
        }
        if (parentTransform != null)
        {
            transform.position = parentTransform.position + relativePos;
        }
    }

    /// <summary>
    /// The offset is taken at call time, so Update keeps that gap as the parent moves.
    /// </summary>
    void SetParent(Transform t)
    {
        parentTransform = t;
        relativePos = transform.position - t.position;
    }

    void color(Color c)
    {
        savedColor = c;

        foreach (SpriteRenderer rend in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            rend.color = c;
        }

        foreach (ParticleSystem parts in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            parts.startColor = c;
        }

        foreach (projectile proj in gameObject.GetComponentsInChildren<projectile>())
        {
            proj.myColor = c;
        }

        foreach (LineRenderer laser in gameObject.GetComponentsInChildren<LineRenderer>())
        {
            laser.material.SetColor("_Color", c);
        }

        foreach (DynamicLight d in gameObject.GetComponentsInChildren<DynamicLight>())
        {
            d.SendMessage("SetC", c);
        }

        foreach (TrailRenderer t in gameObject.GetComponentsInChildren<TrailRenderer>())
        {
            t.material.color = c;
        }
    }
}
