// The weapons of the game scene: a prefab for each, built from the scripts it carries, and its button in the
// weapon menu, named after the prefab.
using UnityEngine;
using static Kit;

public static class Weapons
{
    // Layers a projectile's ray can hit: map, shield, mapMove and the four teams.
    public const int HitMask = 1 << 9 | 1 << 10 | 1 << 12 | 1 << 21 | 1 << 22 | 1 << 23 | 1 << 24;
    public const int TeamMask = 1 << 21 | 1 << 22 | 1 << 23 | 1 << 24;

    public static void Build(GameObject grid)
    {
        Button(grid, "gun", 0.3f, 150);
        Prefab("gun", () => Shot("gun", "bullet", 1000, 20, 300, "boom"));
        Prefab("boom", () => Blast("boom", 1.5f, 31, 2000));
        Button(grid, "rocket", 1, 400);
        Prefab("rocket", () => Shot("rocket", "missile", 600, 40, 800, "bigBoom"));
        Prefab("bigBoom", () => Blast("bigBoom", 3, 51, 3000));
        var random = Button(grid, "?", 1, 100);
        random.interactable = false;
    }

    public static UnityEngine.UI.Button Button(GameObject grid, string name, float cd, float pushback, bool follow = false)
    {
        UnityEngine.UI.Button b = Btn(name, grid, "weapon", name.ToUpper());
        cooldown c = b.gameObject.AddComponent<cooldown>();
        c.cd = cd;
        c.pushback = pushback;
        c.followPlayer = follow;
        return b;
    }

    /// <summary>A weapon root (setColor) over one projectile with a trigger child that relays its hits.</summary>
    public static GameObject Shot(string name, string shot, int forwardForce, int damage, int force, string explosionName)
    {
        GameObject root = Obj(name);
        root.AddComponent<setColor>();
        GameObject p = Obj(shot, root, "projectile");
        projectile proj = p.AddComponent<projectile>();
        proj.forwardForce = forwardForce;
        proj.upForce = 0;
        proj.damage = damage;
        proj.force = force;
        proj.obj = explosionName;
        proj.normal = true;
        proj.mask = HitMask;
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<Rigidbody2D>().gravityScale = 0.2f;
        GameObject col = Obj("hitbox", p);
        col.AddComponent<CircleCollider2D>().isTrigger = true;
        col.GetComponent<CircleCollider2D>().radius = 0.2f;
        col.AddComponent<sendHit>();
        return root;
    }

    public static GameObject Blast(string name, float aoe, float damage, float force)
    {
        GameObject root = Obj(name);
        setColor sc = root.AddComponent<setColor>();
        sc.lifeTime = 1;
        explosion e = root.AddComponent<explosion>();
        e.aoe = aoe;
        e.damage = damage;
        e.force = force;
        e.myMask2 = TeamMask | 1 << 9;
        root.AddComponent<AudioSource>();
        root.AddComponent<SpriteRenderer>();
        return root;
    }
}
