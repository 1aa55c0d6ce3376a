/*
 * Drives whole matches frame by frame through Play and checks weapons from outside: health,
 * velocities, spawned clones, colours, camera and time scale. Duel starts a local match, runs 300
 * frames and only then fetches the fighters into the shared statics A and B, so each test calls it
 * (or Play.LocalMatch) before the other helpers. Fire, AimLeft and raw Play.Run scripts hold an
 * axis for one frame, release it, then run on. Clones and Spawn find or create effects by resource
 * name for the assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Red matches the colour that Spawn sends, and the tests expect it on fighter 1's shots and
    /// effects.
    /// </summary>
    static readonly Color Red = new Color(1, 0.2f, 0.2f), Blue = new Color(0.2f, 0.4f, 1);
    /// <summary>
    /// Set by Duel and overwritten by each test that calls it.
    /// </summary>
    static Player A, B;

    /// <summary>A started match where both choose w1 and w2; fighter 1 stands left of fighter 2, both still.</summary>
    static void Duel(string w1, string w2 = "gun", float gap = 6, string map = "2")
    {
        // Each fighter gets both weapons: buttons a1 and a2 fire w1 for fighters 1 and 2, and b1
        // and b2 fire w2.
        Play.LocalMatch(w1, w2, map);
        Play.Run("frames 300");
        A = Play.Fighter(1);
        B = Play.Fighter(2);
        // Fighters sit symmetrically about x = 0; with the default gap of 6 they stand at x -3 and
        // 3.
        Place(A, -gap / 2, -5);
        Place(B, gap / 2, -5);
    }

    static void Place(Player p, float x, float y)
    {
        p.transform.position = new Vector3(x, y, 0);
        // Zeroing the velocity keeps a moved fighter from carrying its old motion into the next
        // frame.
        p.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>
    /// The button is held for one frame and released, then `frames` more run, so Fire("a1", 25)
    /// advances 27 frames in all.
    /// </summary>
    static void Fire(string button, int frames = 0) => Play.Run("axis " + button + " 1", "frames 1", "axis " + button + " 0", "frames " + frames);

    /// <summary>
    /// A one-frame tap of -1 on h&lt;slot&gt; is enough to turn that fighter to the left.
    /// </summary>
    static void AimLeft(int slot) => Play.Run("axis h" + slot + " -1", "frames 1", "axis h" + slot + " 0");

    /// <summary>
    /// Unity names instantiated copies name + "(Clone)", and FindObjectsOfType sees only active
    /// objects, so hidden or destroyed effects drop out of the count.
    /// </summary>
    static GameObject[] Clones(string name) => GameObject.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();

    static Vector2 Velocity(Component c) => c.GetComponent<Rigidbody2D>().velocity;

    /// <summary>An effect spawned as a weapon of that team would spawn it.</summary>
    static GameObject Spawn(string name, float x, float y, int team = 1)
    {
        var g = (GameObject)Object.Instantiate(Resources.Load(name), new Vector3(x, y, 0), Quaternion.identity);
        // Team 1 gives layer 21, the same layer the shield test expects on a team 1 shot.
        g.layer = 20 + team;
        g.SendMessage("color", Red);
        g.GetComponent<setColor>().team = team;
        return g;
    }

    [Fact]
    public void AShotHitsTheEnemyPushesItAndSpawnsItsExplosionInTheShootersColourAndTeam()
    {
        Duel("gun", "rocket");
        Fire("a1", 25);
        // Expected health is 100 - 20 - 31 = 49, two separate amounts taken from fighter 2.
        Assert.Equal(100 - 20 - 31, B.health);
        Assert.True(Velocity(B).x > 0);
        setColor boom = Clones("boom").Single().GetComponent<setColor>();
        Assert.Equal((1, Red), (boom.team, boom.savedColor));
        Assert.Equal(100, A.health);
    }

    [Fact]
    public void AProjectileSkipsItsOwnTeam()
    {
        Duel("gun", "rocket");
        // Both fighters are now on team 1, so the shot still bursts once but takes no health.
        B.team = 1;
        Fire("a1", 25);
        Assert.Single(Clones("boom"));
        Assert.Equal(100, B.health);
    }

    [Fact]
    public void ProjectilesTradeHpAndBulletsPierceTheMapUpToPierceLength()
    {
        Duel("gun", "rocket", 10);
        AimLeft(2);
        // Both fire in the same frame, fighter 2 facing left, with a gap of 10 so the shots meet
        // between them.
        Play.Run("axis a1 1", "axis a2 1", "frames 1", "axis a1 0", "axis a2 0", "frames 25");
        Assert.All(Object.FindObjectsOfType<projectile>(), p => Assert.True(p.used));
        Assert.Equal((1, 1), (Clones("boom").Length, Clones("bigBoomO").Length));
        Assert.Equal((100, 100), (A.health, B.health));

        Place(A, 0, -2);
        // Raised to (0, -2) and aiming up for one frame, the next shot is fired into the map
        // above.
        Play.Run("axis v1 1", "frames 1", "axis v1 0");
        Fire("a1");
        // The earlier shots are all used, so the only unused projectile is the new bullet.
        projectile bullet = Object.FindObjectsOfType<projectile>().Single(p => !p.used);
        Play.Run("frames 20");
        Assert.False(bullet.GetComponent<SpriteRenderer>().enabled);
        // Hidden and used but above y = 1, the bullet has passed into the map before stopping, and
        // the boom count still stays at one.
        Assert.True(bullet.used && bullet.transform.position.y > 1);
        Assert.Single(Clones("boom"));
    }

    [Fact]
    public void ARocketSpreadsDetonatesInTheAirAndGainsDamageWithRange()
    {
        Duel("rocket", "gun", 4);
        Place(A, -6, -5);
        Play.Run("axis v1 1", "frames 1", "axis v1 0");
        Fire("a1", 1);
        Vector2 v = Velocity(Object.FindObjectOfType<projectile>());
        Assert.InRange(Vector3.Angle(v, Vector3.up), 0, 5.1f);
        // The speed bounds are per-frame values, about 8.83 to 10.85.
        Assert.InRange(v.magnitude, 530 / 60f, 651 / 60f);
        Play.Run("frames 68");
        // No burst within 70 frames of firing, then one within the next 5, above y = 3 and so in
        // the air.
        Assert.Empty(Clones("bigBoom"));
        Play.Run("frames 5");
        Assert.True(Clones("bigBoom").Single().transform.position.y > 3);

        Place(A, -2, -5);
        Play.Run("frames 60", "axis h1 1", "frames 1", "axis h1 0");
        Fire("a1", 40);
        // The filter on damage 40 picks out the rocket; its damage grew while crossing from x -2
        // to the fighter at 2.
        projectile rocket = Object.FindObjectsOfType<projectile>().Single(p => p.damage != 40);
        Assert.InRange(rocket.damage, 52, 56);
        Assert.Equal("1", Play.Get<UnityEngine.UI.Text>("GameManager/Canvas/score1").text);
    }

    [Fact]
    public void AnExplosionHurtsEnemiesInRangeWithAClearLineAndCanFreezeThem()
    {
        Duel("gun", "rocket");
        // Fighter 2 is 1 unit from the burst at x 2 and fighter 1 is 5 units away, so only fighter
        // 2 is hurt: 100 → 69.
        Spawn("mineBoom", 2, -5);
        Play.Run("frames 1");
        Assert.Equal(69, B.health);
        Assert.Equal(100, A.health);
        // The freeze holds the target where it stands.
        Play.Run("frames 1");
        Assert.Equal(Vector2.zero, Velocity(B));
    }

    [Fact]
    public void ARocketBurstingOnTheFloorHurtsAFighterBesideIt()
    {
        Duel("rocket");
        // Fighter 1 aims down from y -6, so the rocket bursts on the floor beside fighter 2 at (1,
        // -8).
        Place(A, -1, -6);
        Place(B, 1, -8);
        Play.Run("axis v1 -1", "frames 1", "axis v1 0");
        Fire("a1", 30);
        Assert.True(B.health < 100);
    }

    [Fact]
    public void AWallBlocksAnExplosion()
    {
        Duel("gun", "rocket");
        Place(B, 0, -1.5f);
        // The burst at y 1.2 is above the fighter at y -1.5 with map between them, so no damage or
        // push gets through.
        Spawn("bigBoom", 0, 1.2f);
        Play.Run("frames 2");
        Assert.Equal(100, B.health);
        Assert.Equal(Vector2.zero, Velocity(B));
    }

    [Fact]
    public void TheLaserBouncesFourTimesAndHurtsEachEnemyOnce()
    {
        Duel("laser");
        Fire("a1", 30);
        bounce laser = Object.FindObjectOfType<bounce>();
        // The beam widens 0.04 a second drawn, the same for every line.
        Assert.All(laser.lines, l => Assert.Equal(0.4f / 10 * 30 / 60, l.startWidth, 3));
        Play.Run("frames 35");
        // Even-indexed lines sit at x 14.49 and odd ones at -14.49, so consecutive segments end on
        // opposite sides.
        for (int i = 0; i < 4; i++) Assert.Equal(i % 2 == 0 ? 14.49f : -14.49f, laser.lines[i].transform.position.x, 3);
        // 51 health is taken once; the check after 20 more frames shows no second hit.
        Assert.Equal(49, B.health);
        Assert.Equal((4, 1), (Clones("bounceO").Length, Clones("bounceO2").Length));
        Play.Run("frames 20");
        Assert.Equal(49, B.health);
        Assert.Equal(0, laser.lines[0].startWidth);
    }

    [Fact]
    public void AShieldReflectsProjectilesThenHurtsAndPushesCloseEnemiesWithAHitFreeze()
    {
        Duel("shield");
        AimLeft(2);
        // Fighter 2 aims left and fires its gun, then fighter 1 raises the shield 4 frames later.
        Fire("b2", 4);
        Fire("a1", 10);
        projectile shot = Object.FindObjectOfType<projectile>();
        // The reflected shot takes fighter 1's team, colour and layer and now flies back to the
        // right.
        Assert.Equal((1, Red, 21), (shot.team, shot.myColor, shot.gameObject.layer));
        Assert.True(Velocity(shot).x > 0);
        Assert.Single(Clones("shieldO"));
        Transform guard = Object.FindObjectOfType<shield>().transform.root;
        A.transform.rotation = Quaternion.Euler(0, 0, 30);
        Play.Run("frames 1");
        // After one frame the shield's root copies the tilted fighter's position and rotation.
        Assert.Equal((A.transform.position, A.transform.rotation), (guard.position, guard.rotation));
        Play.Run("frames 60");
        Assert.Equal(49, B.health);

        B.health = 100;
        // Placed 1.5 from fighter 1, fighter 2 is close enough for the shield's own hit.
        Place(B, -1.5f, -5);
        Fire("a1", 3);
        Assert.Equal(49, B.health);
        Assert.True(Velocity(B).x > 0);
        Assert.True(options.timeSlow);
        // A time scale of 0 is the hit freeze; it eases back through (0.001, 0.9) and reaches 1
        // after 530 frames.
        Assert.Equal(0, Time.timeScale);
        Play.Run("frames 210");
        Assert.InRange(Time.timeScale, 0.001f, 0.9f);
        Play.Run("frames 320");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ThePushWaveHurtsAndPushesAndAMineGoesOffOnAnEnemyOrAfterSevenSeconds()
    {
        // Gap 3 puts the fighters at x -1.5 and 1.5, within the push wave's reach.
        Duel("push", "mine", 3);
        Fire("a1", 1);
        Assert.Equal(80, B.health);
        Play.Run("frames 200");
        Assert.True(B.transform.position.x > 2);

        Play.Run("frames 400");
        Place(B, 10, -5);
        Fire("b1", 1);
        // Fighter 2 is moved onto fighter 1's mine, and 80 - 20 - 31 = 29 is expected after it
        // bursts.
        Place(B, A.transform.position.x, -4.2f);
        Play.Run("frames 2");
        Assert.Equal(80 - 20 - 31, B.health);
        Assert.Empty(Clones("mine"));
        Assert.Single(Clones("mineBoom"));

        Place(B, 10, -5);
        Play.Run("frames 300");
        // The mine is laid and 411 frames later is still there; by 426 frames it is gone, which
        // brackets seven seconds (420 frames at 60 a second).
        Fire("b1", 410);
        Assert.Single(Clones("mine"));
        Play.Run("frames 15");
        Assert.Empty(Clones("mine"));
        Assert.Single(Clones("mineBoom"));
    }

    [Fact]
    public void TheSlowFieldHurtsFightersInsideAndGivesBackTheSpeedItTookFromProjectiles()
    {
        Duel("slow");
        Fire("a1", 60);
        Assert.Single(Clones("slowField"));
        Assert.True(B.health < 100);

        Place(A, -4, 5);
        Place(B, -10, -5);
        Play.Run("axis h2 1", "frames 1", "axis h2 0");
        // Fighter 2 faces right and fires through the field fighter 1 left, from x -10.
        Fire("b2", 10);
        Rigidbody2D shot = Object.FindObjectsOfType<projectile>().Single(p => p.team == 2).GetComponent<Rigidbody2D>();
        float vx = shot.velocity.x;
        Play.Run("frames 60");
        Assert.True(shot.velocity.x < vx / 2);
        // Frames are stepped until the shot passes x 7 or 300 frames have run, then its speed and
        // gravity scale are compared with those it had before.
        for (int i = 0; i < 300 && shot.transform.position.x < 7; i++) Engine.Frame();
        Assert.Equal(vx, shot.velocity.x, 3);
        Assert.Equal(0.2f, shot.gravityScale, 4);
    }

    [Fact]
    public void TheFreezeConeHoldsAnEnemyInFront()
    {
        Duel("freeze");
        Fire("a1", 1);
        B.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 1);
        Play.Run("frames 1");
        Assert.Equal(Vector2.zero, Velocity(B));
        Play.Run("frames 120");
        // After 120 frames the cone no longer holds fighter 2, so the new velocity stays.
        B.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 1);
        Play.Run("frames 1");
        Assert.NotEqual(Vector2.zero, Velocity(B));
    }

    [Fact]
    public void FollowingWeaponsRideTheFighterTheKatanaSwingsAndTheChargeDashes()
    {
        Duel("katana", "charge");
        Fire("a1", 1);
        Transform pivot = Object.FindObjectOfType<katana>().rot;
        // Maps the Euler angle from [0, 360) to [-180, 180): 320 gives (500 % 360) - 180 = -40.
        float Swing() => (pivot.localRotation.eulerAngles.x + 180) % 360 - 180;
        float from = Swing();
        Place(A, -5, 0);
        Play.Run("frames 20");
        Assert.Equal(A.transform.position, pivot.root.position);
        // The blade ends on the opposite side it started from, at ±40.
        Assert.Equal(from < 0 ? 40 : -40, Swing(), 0);

        Play.Run("frames 60");
        Place(B, 3, 5);
        Fire("b1");
        // The charge dashes fighter 1 right at more than 25.
        Assert.True(Velocity(A).x > 25);
        Play.Run("frames 20");
        Assert.Null(Object.FindObjectOfType<followPlayer>());
    }

    [Fact]
    public void APillarStopsEnemyShotsInTheFightersColourAndGoesAfterAWhile()
    {
        Duel("pillar");
        Fire("a1", 1);
        pillar wall = Object.FindObjectOfType<pillar>();
        Assert.Equal("playerMade", wall.rend.tag);
        Assert.Equal((Red, Red, Red), (wall.rend.color, wall.rend2.color, wall.parts.startColor));
        AimLeft(2);
        Fire("b2", 30);
        // Fighter 2's shot bursts at x -1.5 to -1, before reaching fighter 1 at -3.
        Assert.InRange(Clones("boom").Single().transform.position.x, -1.5f, -1);
        Assert.Equal(100, A.health);
        Play.Run("frames 130");
        // Unity's == reports destroyed objects as null, which is how removal is checked here.
        Assert.True(wall == null);
    }

    [Fact]
    public void EffectsTurnShakeLightUpAndLeaveWhenTheirTimeIsUp()
    {
        Duel("gun", "rocket");
        Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
        Spawn("bigBoomO", 0, 5);
        Play.Run("frames 1");
        Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
        GameObject boom = Spawn("boom", 0, 5), o = Spawn("bounceO", 0, 5);
        o.transform.rotation = Quaternion.Euler(30, 0, 0);
        GameObject shieldO = (GameObject)Object.Instantiate(Resources.Load("shieldO"));
        Play.Run("frames 1");
        // The particle start rotation takes the object's 30° tilt in radians, about 0.5236.
        Assert.Equal(30 * Mathf.Deg2Rad, o.GetComponent<ParticleSystem>().startRotation, 4);
        DynamicLight light = boom.GetComponentInChildren<DynamicLight>();
        Assert.Equal((Red.r, Red.g, Red.b), (light.lightMaterial.color.r, light.lightMaterial.color.g, light.lightMaterial.color.b));
        Assert.InRange(light.lightMaterial.color.a, 0.1f, 0.2f);
        Play.Run("frames 60");
        Assert.False(boom.GetComponent<SpriteRenderer>().enabled);
        // bounceO is destroyed within 61 frames, boom within 251 and shieldO within 611.
        Assert.True(o == null);
        Play.Run("frames 190");
        Assert.True(boom == null);
        Play.Run("frames 360");
        Assert.True(shieldO == null);
    }

    [Fact]
    public void TheSawHurtsWithItsDamageFieldAndExplosionsRideTheMovingPlatform()
    {
        Duel("rocket", "gun", 6, "1");
        // The saw's damage is forced to 30 so the loss can be checked exactly.
        Object.FindObjectOfType<spin>().damage = 30;
        float health = B.health;
        Place(B, -8, 5.4f);
        Play.Run("frames 2");
        Assert.Equal(health - 30, B.health);
        Assert.True(Velocity(B).y > 0);

        Transform platform = Object.FindObjectOfType<MoveBackAndForth>().transform;
        Place(A, platform.position.x, 1);
        Play.Run("axis v1 1", "frames 1", "axis v1 0");
        Fire("a1", 30);
        Transform boom = Clones("bigBoom").Single().transform;
        // The burst keeps its offset from the moving platform yet has no parent, so it follows the
        // platform by its own code.
        float dx = boom.position.x - platform.position.x;
        Play.Run("frames 20");
        Assert.Equal(dx, boom.position.x - platform.position.x, 3);
        Assert.Null(boom.parent);
        Play.Run("frames 240");
        Assert.True(platform != null);
    }

    [Fact]
    public void TheCameraShakesWeakerWithMoreFightersPulsesAndRumbles()
    {
        gameManager gm = Play.LocalMatch();
        Play.Run("frames 300");
        var pad = new InControl.InputDevice();
        // One pad is installed as the only controller so its motor can be read back.
        gm.playerControllers = new[] { new gameManager.PlayerInstance(pad) };
        // With 2 bots added the shake of 1 moves the camera by no more than 0.25.
        gm.botSlider.value = 2;
        Camera.main.SendMessage("setShake", 1f);
        Play.Run("frames 1");
        Assert.InRange(Camera.main.transform.localPosition.magnitude, 0.0001f, 0.25f);
        var vig = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        var bloom = Camera.main.GetComponent<SENaturalBloomAndDirtyLens>();
        Assert.True(vig.chromaticAberration > 0 && bloom.bloomIntensity > 0.15f && pad.LeftMotor > 0);
        Play.Run("frames 60");
        // After 60 frames the aberration and motor return to 0 and bloom to its base 0.15.
        Assert.Equal((0f, 0.15f, 0f), (vig.chromaticAberration, bloom.bloomIntensity, pad.LeftMotor));
        Camera.main.SendMessage("setOther", 0.4f);
        Play.Run("frames 1");
        Assert.True(vig.chromaticAberration > 0);
        // setOther raises aberration without moving the camera.
        Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
    }
}
