/*
 * Fighter behaviour in a local two-player match built by Play.LocalMatch: firing, the countdown,
 * damage, death, scoring, respawn and the corpse colour. Tests drive input with axis commands,
 * where a1 fires and j1 jumps for player 1. They count projectile objects and compare colours
 * within a small tolerance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    const string Menu = "submit GameManager/Canvas/menu1/";

    static int Shots() => Object.FindObjectsOfType<projectile>().Length;

    [Fact]
    public void FiringSpawnsTheWeaponInTheFightersColourAndTeamOncePerCooldown()
    {
        Play.LocalMatch();
        // After 300 frames the countdown is over, and holding a1 spawns one projectile for team 1,
        // on layer 21, in player 1's red.
        Play.Run("frames 300", "axis a1 1", "frames 1");
        projectile shot = Object.FindObjectsOfType<projectile>().Single();
        Assert.Equal(1, shot.team);
        Assert.Equal(1, Object.FindObjectsOfType<setColor>().Single().team);
        Assert.Equal(new Color(1, 0.2f, 0.2f), shot.GetComponent<SpriteRenderer>().color);
        Assert.Equal(21, shot.gameObject.layer);
        // No second shot ten frames later, one by twenty, so with gun the cooldown falls between
        // those counts.
        Play.Run("frames 10");
        Assert.Equal(1, Shots());
        Play.Run("frames 10");
        Assert.Equal(2, Shots());
    }

    [Fact]
    public void DuringTheCountdownFightersJumpButCannotFire()
    {
        Play.LocalMatch();
        Player p1 = Play.Fighter(1);
        // Within five frames of starting, fire input makes no projectile while jump still lifts
        // the fighter.
        Play.Run("axis a1 1", "axis j1 1", "frames 5");
        Assert.Equal(0, Shots());
        Assert.True(p1.GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void DamageToZeroKillsOnceScoresForTheAttackerAndTheSlotRespawns()
    {
        gameManager gm = Play.LocalMatch();
        Play.Run("frames 300");
        Player p2 = Play.Fighter(2);
        // After one 60-point hit score1 is still 0. After two more the fighter is destroyed and
        // player 1 is credited exactly one point.
        p2.TakeDamage(60, 1, Vector3.right);
        Assert.Equal("0", Play.Get<Text>("GameManager/Canvas/score1").text);
        p2.TakeDamage(60, 1, Vector3.right);
        p2.TakeDamage(60, 1, Vector3.right);
        Play.Run("frames 20");
        Assert.Equal("1", Play.Get<Text>("GameManager/Canvas/score1").text);
        Assert.True(p2 == null);
        CorpseIsBlue();
        // For 150 frames after death only one fighter exists; 20 frames later player 2 is back
        // with team 2.
        Play.Run("frames 150");
        Assert.Single(Object.FindObjectsOfType<Player>());
        Play.Run("frames 20");
        Assert.Equal(2, Play.Fighter(2).team);
    }

    /// <summary>
    /// Three ways in: the default two-player path, mode 1 then back out of the colour menu, and
    /// mode 0 before mode 1.
    /// </summary>
    [Theory]
    [InlineData(Menu + "2")]
    [InlineData(Menu + "menu0/1", Menu + "2", "click GameManager/Canvas/menu2/back", Menu + "2")]
    [InlineData(Menu + "menu0/0", Menu + "menu0/1", Menu + "2")]
    public void EveryWayIntoALocalMatchSplatsTheCorpseInTheDeadFightersColour(params string[] way)
    {
        Play.LocalMatch("gun", "rocket", "1", way);
        Play.Fighter(2).TakeDamage(200, 1, Vector3.right);
        Play.Run("frames 20");
        CorpseIsBlue();
    }

    /// <summary>The four corpse pieces in player 2's blue.</summary>
    static void CorpseIsBlue()
    {
        corpse[] pieces = Object.FindObjectsOfType<corpse>();
        Assert.Equal(4, pieces.Length);
        Assert.All(pieces, c => Assert.Equal(new Color(0.2f, 0.4f, 1), c.GetComponent<SpriteRenderer>().color, new ColorTolerance()));
    }

    class ColorTolerance : System.Collections.Generic.IEqualityComparer<Color>
    {
        /// <summary>
        /// Equal when the summed channel differences are under 0.02. GetHashCode is constant, so
        /// every colour shares one bucket and Equals decides.
        /// </summary>
        public bool Equals(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) < 0.02f;
        public int GetHashCode(Color c) => 0;
    }
}
