// The weapons of the game scene: a prefab for each, built from the scripts it carries, and its button in the
// weapon menu, named after the prefab; then the effects the scripts load by name.
using UnityEngine;
using static Kit;

public static class Weapons
{
    // Layers a projectile's ray can hit: map, shield, mapMove and the four teams.
    public const int HitMask = 1 << 9 | 1 << 10 | 1 << 12 | 1 << 21 | 1 << 22 | 1 << 23 | 1 << 24;
    /// <summary>
    /// These are the four team layers, 21 to 24, that Host.Start names team1 to team4.
    /// </summary>
    public const int TeamMask = 1 << 21 | 1 << 22 | 1 << 23 | 1 << 24;

    /// <summary>
    /// Each weapon adds its button before its prefab, and the button is named after the prefab; the
    /// effect prefabs come last.
    /// </summary>
    public static void Build(GameObject grid)
    {
        Button(grid, "gun", 0.3f, 150);
        // The gun's projectile has force 1000, damage 20 and push 300, pierces 3, and explodes as
        // "boom".
        Prefab("gun", () => Shot("gun", "bullet", 1000, 20, 300, "boom", p => p.pierceLength = 3));
        // The boom has radius 1.5, damage 31 and force 2000, while bigBoom has 3, 51 and 3000.
        Prefab("boom", () => Blast("boom", 1.5f, 31, 2000));
        Button(grid, "rocket", 1, 400);
        // tune runs after Shot's defaults, so the rocket's spread, detonation time and range
        // scaling are set last.
        Prefab("rocket", () => Shot("rocket", "missile", 600, 40, 800, "bigBoom", p => { p.spread = 5; p.detonationTime = 1.2f; p.scaleWithRange = true; }));
        Prefab("bigBoom", () => Blast("bigBoom", 3, 51, 3000));
        Button(grid, "laser", 1.5f, 200);
        Prefab("laser", Laser);
        // Shield, katana and charge are the buttons with follow set to true.
        Button(grid, "shield", 1, 0, true);
        Prefab("shield", () =>
        {
            GameObject root = Root("shield", 1);
            root.AddComponent<followPlayer>().followRot = true;
            // The bubble is a shield part of radius 1.5, and followRot makes it follow the
            // player's rotation too.
            Guard<CircleCollider2D>(root, "bubble").radius = 1.5f;
            return root;
        });
        Button(grid, "push", 1, 300);
        Prefab("push", () => Wave("push", false));
        Button(grid, "slow", 2, 100);
        // Damage and force are both 0, so the orb only spawns slowField where it lands.
        Prefab("slow", () => Shot("slow", "orb", 800, 0, 0, "slowField"));
        Prefab("slowField", () =>
        {
            GameObject root = Root("slowField", 5);
            // The field lasts 5, and its trigger has radius 3 with slow set.
            Area(root, "field", 3).slow = true;
            return root;
        });
        Button(grid, "mine", 2, 0);
        Prefab("mine", () =>
        {
            GameObject root = Root("mine", 8);
            // The mine lasts 8, and its 0.5 trigger names mineBoom as the object it makes.
            triggerEffect t = Area(root, "trigger", 0.5f);
            t.mine = true;
            t.objectName = "mineBoom";
            return root;
        });
        Prefab("mineBoom", () =>
        {
            GameObject b = Blast("mineBoom", 2, 31, 2000);
            // mineBoom is a Blast of radius 2 with freeze also set.
            b.GetComponent<explosion>().freeze = true;
            return b;
        });
        Button(grid, "freeze", 2, 100);
        Prefab("freeze", () =>
        {
            GameObject root = Root("freeze", 0.5f);
            root.AddComponent<freeze>();
            return root;
        });
        Button(grid, "katana", 0.5f, 0, true);
        Prefab("katana", () =>
        {
            GameObject root = Root("katana", 0.4f);
            root.AddComponent<followPlayer>();
            GameObject pivot = Obj("pivot", root);
            root.AddComponent<katana>().rot = pivot.transform;
            // The blade is a box shield part, placed 1.5 along z from the pivot that katana.rot
            // turns.
            Guard<BoxCollider2D>(pivot, "blade").transform.localPosition = new Vector3(0, 0, 1.5f);
            return root;
        });
        Button(grid, "charge", 1.5f, 0, true);
        Prefab("charge", () => Wave("charge", true));
        Button(grid, "pillar", 3, 0);
        Prefab("pillar", () =>
        {
            GameObject root = Root("pillar", 5);
            // The pillar lasts 5 and is tagged playerMade. rend2 draws the root, while rend draws
            // the 0.5 by 4 wall child, which carries the collider.
            root.tag = "playerMade";
            pillar p = root.AddComponent<pillar>();
            p.rend2 = root.AddComponent<SpriteRenderer>();
            p.parts = root.AddComponent<ParticleSystem>();
            GameObject wall = Obj("wall", root);
            wall.transform.localPosition = new Vector3(0, 0, 1.5f);
            wall.transform.localScale = new Vector3(0.5f, 4, 1);
            p.rend = wall.AddComponent<SpriteRenderer>();
            wall.AddComponent<BoxCollider2D>();
            return root;
        });
        var random = Button(grid, "?", 1, 100);
        // No prefab named "?" is built, and Host.Click skips a button that is not interactable.
        random.interactable = false;

        Prefab("bigBoomO", () =>
        {
            GameObject o = Effect("bigBoomO");
            // The effects built through Effect last 0.5 each. shieldO uses life instead and has no
            // setColor.
            o.AddComponent<startShake>().shake = 1;
            return o;
        });
        Prefab("bounceO", () =>
        {
            GameObject o = Effect("bounceO");
            o.AddComponent<particleRot>().x = true;
            return o;
        });
        Prefab("bounceO2", () => Effect("bounceO2"));
        Prefab("shieldO", () =>
        {
            GameObject o = Obj("shieldO");
            o.AddComponent<ParticleSystem>();
            o.AddComponent<life>();
            return o;
        });
    }

    public static UnityEngine.UI.Button Button(GameObject grid, string name, float cd, float pushback, bool follow = false)
    {
        // Weapon buttons are tagged "weapon" and labelled in upper case; their cooldown holds cd,
        // pushback and the follow flag.
        UnityEngine.UI.Button b = Btn(name, grid, "weapon", name.ToUpper());
        cooldown c = b.gameObject.AddComponent<cooldown>();
        c.cd = cd;
        c.pushback = pushback;
        c.followPlayer = follow;
        return b;
    }

    /// <summary>The root every spawned weapon and effect has: its team, colour and lifetime.</summary>
    static GameObject Root(string name, float lifeTime)
    {
        GameObject root = Obj(name);
        // Every root gets setColor, with the lifetime the caller chose.
        root.AddComponent<setColor>().lifeTime = lifeTime;
        return root;
    }

    static GameObject Effect(string name)
    {
        GameObject o = Root(name, 0.5f);
        o.AddComponent<ParticleSystem>();
        return o;
    }

    /// <summary>A shield part: hurts and pushes enemies it touches at first and reflects their projectiles.</summary>
    static T Guard<T>(GameObject parent, string name) where T : Collider2D
    {
        GameObject g = Obj(name, parent, "shield");
        // Layer 10 is the shield bit in HitMask, so projectile rays can hit these parts.
        g.layer = 10;
        g.AddComponent<shield>();
        g.AddComponent<SpriteRenderer>();
        T c = g.AddComponent<T>();
        c.isTrigger = true;
        return c;
    }

    /// <summary>A round trigger child with a triggerEffect.</summary>
    static triggerEffect Area(GameObject root, string name, float radius)
    {
        GameObject g = Obj(name, root);
        CircleCollider2D c = g.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        g.AddComponent<SpriteRenderer>();
        // The triggerEffect is returned so the caller can set flags such as slow, mine or push.
        return g.AddComponent<triggerEffect>();
    }

    /// <summary>A push wave ahead of the fighter; the charge's rides with the fighter as it dashes.</summary>
    static GameObject Wave(string name, bool charge)
    {
        // A wave lasts 0.3 with radius 1.5. Push puts it 1.5 along z, while charge keeps it at 0
        // and adds followPlayer with charge set and effectTime 0.25.
        GameObject root = Root(name, 0.3f);
        triggerEffect t = Area(root, "wave", 1.5f);
        t.push = true;
        t.transform.localPosition = new Vector3(0, 0, charge ? 0 : 1.5f);
        if (charge)
        {
            followPlayer f = root.AddComponent<followPlayer>();
            f.charge = true;
            f.effectTime = 0.25f;
        }
        return root;
    }

    /// <summary>The laser: a beam of four bouncing segments, one LineRenderer each.</summary>
    static GameObject Laser()
    {
        GameObject root = Root("laser", 1.5f);
        bounce b = root.AddComponent<bounce>();
        // The beam tests only map and mapMove as its mask, and players through maskPlayer; shields
        // are in neither.
        b.mask = 1 << 9 | 1 << 12;
        b.maskPlayer = TeamMask;
        b.lines = new LineRenderer[4];
        for (int i = 0; i < 4; i++) b.lines[i] = Obj("line" + i, root).AddComponent<LineRenderer>();
        return root;
    }

    /// <summary>A weapon root (setColor) over one projectile with a trigger child that relays its hits.</summary>
    public static GameObject Shot(string name, string shot, int forwardForce, int damage, int force, string explosionName, System.Action<projectile> tune = null)
    {
        // The root lasts 5. The projectile is tagged projectile, with upForce 0, normal set and
        // HitMask as its ray mask.
        GameObject root = Root(name, 5);
        GameObject p = Obj(shot, root, "projectile");
        projectile proj = p.AddComponent<projectile>();
        proj.forwardForce = forwardForce;
        proj.upForce = 0;
        proj.damage = damage;
        proj.force = force;
        proj.obj = explosionName;
        proj.normal = true;
        proj.mask = HitMask;
        tune?.Invoke(proj);
        p.AddComponent<SpriteRenderer>();
        // Gravity scale 0.2 gives projectiles a slight fall, while the player and the saw have
        // none.
        p.AddComponent<Rigidbody2D>().gravityScale = 0.2f;
        GameObject col = Obj("hitbox", p);
        // A trigger child of radius 0.2 carries sendHit.
        col.AddComponent<CircleCollider2D>().isTrigger = true;
        col.GetComponent<CircleCollider2D>().radius = 0.2f;
        col.AddComponent<sendHit>();
        return root;
    }

    /// <summary>An explosion whose sprite goes at lifeTime, with a light that fades in its colour.</summary>
    public static GameObject Blast(string name, float aoe, float damage, float force)
    {
        GameObject root = Root(name, 1);
        // The root lasts 1, with disableAllBefore set.
        root.GetComponent<setColor>().disableAllBefore = true;
        explosion e = root.AddComponent<explosion>();
        e.aoe = aoe;
        e.damage = damage;
        e.force = force;
        // The explosion mask covers the teams and the map, but not shield or mapMove.
        e.myMask2 = TeamMask | 1 << 9;
        // The AudioSource gets no clip here.
        root.AddComponent<AudioSource>();
        root.AddComponent<SpriteRenderer>();
        GameObject light = Obj("light", root);
        light.AddComponent<MeshFilter>();
        light.AddComponent<Renderer>();
        light.AddComponent<DynamicLight>();
        light.AddComponent<lightHandler>().light2D = light;
        return root;
    }
}
