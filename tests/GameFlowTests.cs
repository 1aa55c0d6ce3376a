/*
 * End-to-end checks of the game scene, driven through the Play helpers. Each test starts a fresh
 * host, advances frames, submits menu buttons by hierarchy path, and then asserts on GameObjects,
 * UI text and gameManager state. The local setup chain runs menu1 (mode and player count), then
 * menu2 (colours), menu3 (map) and menu4 (weapons). The tests also cover the intro handover, back
 * buttons undoing picks, Escape, and the end-of-match sequence. The asserted states depend on the
 * frame counts run between steps, so changing timings in the scene can break them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests
{
    [Fact]
    public void IntroHandsOverToTheFirstMenuAndTheEventSystemWakesAfter()
    {
        // After 100 frames the intro still owns the screen: GameManager is inactive and the
        // EventSystem is disabled, so no menu input is taken yet.
        Play.Start("game");
        Play.Run("frames 100");
        Assert.False(Host.Find("GameManager").activeSelf);
        Assert.False(Object.FindObjectOfType<EventSystem>().enabled);
        // After 160 frames in total the handover is done. The other tests wait 200 frames before
        // their first submit for the same reason.
        Play.Run("frames 60");
        Assert.True(Host.Find("GameManager/Canvas/menu1").activeInHierarchy);
        Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
    }

    [Fact]
    public void LocalMatchSetUpThroughTheMenusStarts()
    {
        Play.Start("game");
        // Mode button menu0/1 is followed by three players on menu1, and the first red submit
        // gives red to player 1.
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/menu0/1", "submit GameManager/Canvas/menu1/3",
            "submit GameManager/Canvas/menu2/red");
        // A taken colour's button becomes non-interactable, so the second red submit does not give
        // red to player 2, and the turn label stays on player 2.
        Assert.False(Play.Get<Button>("GameManager/Canvas/menu2/red").interactable);
        Play.Run("submit GameManager/Canvas/menu2/red");
        Assert.Equal("PLAYER 2 COLOR", Play.Get<Text>("GameManager/Canvas/menu2/turn").text);
        // Blue goes to player 2 and green to player 3, and map 2 then opens the weapon menu.
        Play.Run("submit GameManager/Canvas/menu2/blue", "submit GameManager/Canvas/menu2/green", "submit GameManager/Canvas/menu3/2");
        Assert.True(Host.Find("GameManager/Canvas/menu4").activeInHierarchy);
        // ChooseWeapons makes four picks and the next line makes two more. That is six picks, two
        // for each of three players, which leaves player 3 with rocket as fire2.
        Play.ChooseWeapons("gun", "rocket");
        Play.Run("submit GameManager/Canvas/menu4/grid/gun", "submit GameManager/Canvas/menu4/grid/rocket", "frames 40");

        gameManager gm = Play.Get<gameManager>("GameManager");
        Assert.True(gm.playing);
        Assert.NotNull(Host.Find("map2(Clone)"));
        Player[] fighters = Object.FindObjectsOfType<Player>();
        Assert.Equal(3, fighters.Length);
        Assert.Equal(new Color(0.2f, 0.4f, 1), Play.Fighter(2).color);
        Assert.Equal("rocket", Play.Fighter(3).fire2);
        // Forty frames after the last pick, the count text reads 3, and each fighter's
        // enablePlayer label shows its own team number.
        Assert.Equal("3", Play.Get<Text>("GameManager/count").text);
        Assert.Equal("2", Play.Fighter(2).GetComponent<enablePlayer>().text.text);
    }

    [Fact]
    public void GoingBackReenablesColourAndWeaponButtons()
    {
        Play.Start("game");
        // Back on the colour menu undoes player 1's red pick, so red is interactable again.
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/2", "submit GameManager/Canvas/menu2/red", "click GameManager/Canvas/menu2/back");
        Assert.True(Play.Get<Button>("GameManager/Canvas/menu2/red").interactable);
        Play.Run("submit GameManager/Canvas/menu1/2", "submit GameManager/Canvas/menu2/red", "submit GameManager/Canvas/menu2/blue",
            "submit GameManager/Canvas/menu3/1", "submit GameManager/Canvas/menu4/grid/gun");
        // A picked weapon button is disabled until back is clicked on the weapon menu. Back
        // re-enables gun but leaves the ? cell non-interactable, so it does not enable the whole
        // grid.
        Assert.False(Play.Get<Button>("GameManager/Canvas/menu4/grid/gun").interactable);
        Play.Run("click GameManager/Canvas/menu4/back");
        Assert.True(Play.Get<Button>("GameManager/Canvas/menu4/grid/gun").interactable);
        Assert.False(Play.Get<Button>("GameManager/Canvas/menu4/grid/?").interactable);
    }

    [Fact]
    public void EscapeQuitsOnTheFirstMenuAndReloadsElsewhere()
    {
        Play.Start("game");
        // Escape held for three frames away from the first menu returns to menu1 without a quit
        // request, and the intro object stays inactive. Only a second Escape, on menu1, requests
        // quit.
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/2", "hold Escape", "frames 3", "release Escape");
        Assert.False(Application.quitRequested);
        Assert.True(Host.Find("GameManager/Canvas/menu1").activeInHierarchy);
        Assert.False(Host.Find("intro").activeSelf);
        Play.Run("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OneWinPerMatchEndThenTheWeaponMenuWithTheNextMapAndScoresReset()
    {
        // The match is played on map 8, so the next map after a win can be checked.
        gameManager gm = Play.LocalMatch(map: "8");
        // Both players pass pointsToWin (10 for two players) in the same frame.
        for (int i = 0; i < 10; i++)
        {
            gm.addScore(1);
            gm.addScore(2);
        }
        // Sixty frames after the double win the match has stopped but the win text is still empty;
        // it appears after 70 more frames.
        Play.Run("frames 60");
        Assert.False(gm.playing);
        Assert.Equal("", Play.Get<Text>("GameManager/Canvas/win").text);
        Play.Run("frames 70");
        // Both players reached ten in the same frame, yet only player 1 is announced, and every
        // fighter has been removed.
        Assert.Equal("PLAYER 1 WINS!", Play.Get<Text>("GameManager/Canvas/win").text);
        Assert.Empty(Object.FindObjectsOfType<Player>());
        Play.Run("frames 190");
        Assert.True(Host.Find("GameManager/Canvas/menu4").activeInHierarchy);
        Play.ChooseWeapons("gun", "rocket");
        // After map 8 the next match loads map1.
        Assert.NotNull(Host.Find("map1(Clone)"));
        Assert.Equal("0", Play.Get<Text>("GameManager/Canvas/score1").text);
        // Nine points for player 2 is one short of ten, so the match keeps running. This also
        // shows the scores were reset to zero.
        for (int i = 0; i < 9; i++) gm.addScore(2);
        Play.Run("frames 1");
        Assert.True(gm.playing);
    }
}
