/*
 * Checks the options menu and several smaller scene components. Open starts the game, waits out
 * the intro and opens optionsMenu; Press submits buttons under it, and Value reads a button's
 * value label. The options tests follow each setting into PlayerPrefs, its button label, and the
 * engine state it drives: camera effects, quality settings, screen mode and audio volumes. The
 * remaining tests build small hierarchies with Kit and step frames with Engine. They check music
 * playback, button colours and sounds, the scrolling menu, child removal, the demo camera and
 * cubes, and camera following.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class OptionsTests
{
    const string M = "GameManager/Canvas/optionsMenu/";

    static void Open()
    {
        Play.Start("game");
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/options");
    }

    static void Press(params string[] buttons)
    {
        foreach (string b in buttons) Play.Run("submit " + M + b);
    }

    static string Value(string button) => Play.Get<Text>(M + button + "/value").text;

    static GameObject Cam => Host.Find("CameraRig/Main Camera");

    [Fact]
    public void FirstStartSavesTheDefaultsAndEscapeReadsBackTheChanges()
    {
        Open();
        // After the first start, FirstTime holds 6 and the defaults for the other keys have been
        // saved.
        Assert.Equal(6, PlayerPrefs.GetInt("FirstTime"));
        Assert.Equal((1, 1, 8, 10, 5), (PlayerPrefs.GetInt("bloom"), PlayerPrefs.GetInt("rumble"), PlayerPrefs.GetInt("AA"),
            PlayerPrefs.GetInt("masterVolume"), PlayerPrefs.GetInt("musicVolume")));
        Assert.Equal(("ON", "8", 5f), (Value("bloom"), Value("AA"), Play.Get<Slider>(M + "music").value));
        // Music volume 5 on the slider gives an AudioSource volume of 0.5.
        Assert.Equal(0.5f, Play.Get<AudioSource>("musicManager").volume);

        Press("bloom", "AA", "back");
        // After Escape and 200 frames, the labels are read back from the saved values. Bloom is
        // OFF, and AA is 0 because one press from the default 8 wraps to 0; bloom intensity and
        // antiAliasing follow.
        Play.Run("submit GameManager/Canvas/menu1/2", "key Escape", "frames 200");
        Assert.Equal(("OFF", "0", 0), (Value("bloom"), Value("AA"), QualitySettings.antiAliasing));
        Assert.Equal(0f, Cam.GetComponent<SENaturalBloomAndDirtyLens>().bloomIntensity);
    }

    [Fact]
    public void EachToggleFlipsSavesAndRelabelsItsButton()
    {
        Open();
        string[] buttons = { "bloom", "shake", "aberration", "timeSlow", "fishEye", "vignette", "light", "rumble" };
        // Button names and PlayerPrefs keys differ for shake and aberration, so the two arrays are
        // paired by index.
        string[] keys = { "bloom", "screenShake", "aberr", "timeSlow", "fishEye", "vignette", "light", "rumble" };
        for (int i = 0; i < buttons.Length; i++)
        {
            Press(buttons[i]);
            Assert.Equal(("OFF", 0), (Value(buttons[i]), PlayerPrefs.GetInt(keys[i])));
        }
        // Pressing bloom again turns it back ON while rumble stays 0, so each toggle saves only
        // its own key.
        Press("bloom");
        Assert.Equal(("ON", 1, 0), (Value("bloom"), PlayerPrefs.GetInt("bloom"), PlayerPrefs.GetInt("rumble")));
    }

    [Fact]
    public void AACyclesAndResolutionStepsThroughTheScreensResolutions()
    {
        Open();
        // Starting from the default 8, AA steps to 0, 2, 4, 8 and wraps back to 0.
        foreach (string aa in new[] { "0", "2", "4", "8", "0" })
        {
            Press("AA");
            Assert.Equal(aa, Value("AA"));
        }
        Assert.Equal(0, PlayerPrefs.GetInt("AA"));

        // With res reset to 0, one press shows 1600 x 900, and full screen ends up on even though
        // it was set off.
        options.res = 0;
        Screen.fullScreen = false;
        Press("resolution");
        Assert.Equal(("1600 x 900", 1600, 900, true), (Value("resolution"), Screen.width, Screen.height, Screen.fullScreen));
        // Toggling full screen off and then stepping twice lands on 1280 x 720, still windowed.
        Press("fullScreen", "resolution", "resolution");
        Assert.Equal(("1280 x 720", 1280, false), (Value("resolution"), Screen.width, Screen.fullScreen));
    }

    [Fact]
    public void SlidersAndFullScreenApplyAtOnce()
    {
        Open();
        // Slider values 3 and 7 give volumes 0.3 and 0.7, applied and saved without leaving the
        // menu.
        Play.Get<Slider>(M + "music").value = 3;
        Play.Get<Slider>(M + "master").value = 7;
        Press("fullScreen");
        Assert.Equal((0.3f, 0.7f), (Play.Get<AudioSource>("musicManager").volume, AudioListener.volume));
        Assert.Equal((3, 7), (PlayerPrefs.GetInt("musicVolume"), PlayerPrefs.GetInt("masterVolume")));
        Assert.Equal(("OFF", false), (Value("fullScreen"), Screen.fullScreen));
    }

    [Fact]
    public void LeavingTheMenuAppliesTheEffectsAndTheLight()
    {
        Open();
        // Each press turns a default-on effect off, and AA goes from 8 to 0. While the menu stays
        // open the vignette, the light and AA 8 are still in effect; leaving through back applies
        // them all.
        Press("bloom", "aberration", "fishEye", "vignette", "light", "AA");
        var vig = Cam.GetComponent<VignetteAndChromaticAberration>();
        Assert.Equal((true, true, 8), (vig.enabled, Host.Find("light").activeSelf, QualitySettings.antiAliasing));

        Press("back");
        Assert.True(Host.Find("GameManager/Canvas/menu1").activeSelf);
        Assert.Equal((0f, 0f, 0f, false), (Cam.GetComponent<SENaturalBloomAndDirtyLens>().bloomIntensity,
            Cam.GetComponent<Fisheye>().strengthX, vig.intensity, vig.enabled));
        Assert.Equal((false, 0), (Host.Find("light").activeSelf, QualitySettings.antiAliasing));
    }

    [Fact]
    public void MusicManagerPlaysItsClipsAndOutlivesTheReloadAlone()
    {
        Play.Start("game");
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/menu0/1");
        musicManager music = Play.Get<musicManager>("musicManager");
        AudioSource au = music.GetComponent<AudioSource>();
        // SetVolume(4) gives 0.4. Submitting the same mode button again leaves the stopped menu
        // clip on and does not restart it.
        music.SetVolume(4);
        au.Stop();
        Play.Run("submit GameManager/Canvas/menu1/menu0/1");
        Assert.Equal((0.4f, "menu", false), (au.volume, au.clip.name, au.isPlaying));
        // playLevelEditor switches to the editor clip and starts it. Starting a local match
        // switches to a clip whose name begins with track.
        music.playLevelEditor();
        Assert.Equal(("editor", true), (au.clip.name, au.isPlaying));
        Play.Run("submit GameManager/Canvas/menu1/2", "submit GameManager/Canvas/menu2/red", "submit GameManager/Canvas/menu2/blue", "submit GameManager/Canvas/menu3/1");
        Assert.StartsWith("track", au.clip.name);
        // playWhat plays a track clip as a one-shot.
        music.playWhat();
        Assert.StartsWith("track", au.lastOneShot.name);
        // After reloading level 0, only the original musicManager remains.
        Application.LoadLevel(0);
        Play.Run("frames 2");
        Assert.Equal(new Object[] { music }, Object.FindObjectsOfType<musicManager>());
    }

    [Fact]
    public void ButtonColorHighlightsEveryButtonToggleAndSliderButTheColourButtons()
    {
        Play.Start("game");
        Play.Run("frames 200");
        Color gold = new Color(1, 0.8f, 0);
        Assert.Equal(gold, Play.Get<Button>("GameManager/Canvas/menu3/1").colors.highlightedColor);
        Assert.Equal(gold, Play.Get<Slider>(M + "music").colors.highlightedColor);
        // Highlight colour is gold on buttons and sliders, but the colour buttons keep their own.
        Assert.NotEqual(gold, Play.Get<Button>("GameManager/Canvas/menu2/red").colors.highlightedColor);
        // changeColor also reaches a toggle created after the scene started.
        Toggle t = Kit.Obj("toggle", Host.Find("GameManager/Canvas")).AddComponent<Toggle>();
        Play.Get<buttonColor>("GameManager/Canvas").changeColor(Color.red);
        Assert.Equal(Color.red, t.colors.highlightedColor);
    }

    [Fact]
    public void ButtonSoundSwallowsTheFirstAndPlaysInTheEditorOrInState1()
    {
        Play.Start("game");
        Play.Run("frames 200");
        buttonSound s = Play.Get<buttonSound>("GameManager/Canvas");
        // Two calls in the scene's starting state play nothing. Once the animator state is 1,
        // Sound plays the button clip and raises chromatic aberration on the camera.
        s.Sound();
        s.Sound();
        Assert.Null(s.au.lastOneShot);
        s.anim.SetInteger("state", 1);
        s.Sound();
        Play.Run("frames 1");
        Assert.Equal("button", s.au.lastOneShot.name);
        Assert.True(Cam.GetComponent<VignetteAndChromaticAberration>().chromaticAberration > 0);

        // In the editor scene a submit plays the click clip without any animator state being set.
        Play.Start("editor");
        Play.Run("submit Canvas/mirror", "frames 1");
        Assert.Equal("click", Play.Get<AudioSource>("Canvas").lastOneShot.name);
        Assert.True(Play.Get<VignetteAndChromaticAberration>("cameraRig/Main Camera").chromaticAberration > 0);
    }

    [Fact]
    public void ScrollingMenuLeavesOnlyTheCurrentScreensButtonsInteractable()
    {
        Play.Start("editor");
        GameObject menu = Kit.Obj("menu"), grid = Kit.Obj("grid", menu);
        // Thirteen buttons fill more than one screen of the grid.
        for (int i = 0; i < 13; i++) Kit.Btn("b" + i, grid);
        Button first = grid.transform.GetChild(0).GetComponent<Button>(), last = grid.transform.GetChild(12).GetComponent<Button>();
        scrollingMenu s = menu.AddComponent<scrollingMenu>();
        s.grid = grid.transform;
        s.left = Kit.Btn("left", menu);
        s.right = Kit.Btn("right", menu);
        Engine.Frames(1);
        // At start only the first screen is interactable, left is off and right is on.
        Assert.Equal((true, false, false, true), (first.interactable, last.interactable, s.left.interactable, s.right.interactable));

        s.Right();
        Engine.Frames(90);
        // One Right step moves the grid to about x = -15.49 over 90 frames and flips
        // interactability to the last screen.
        Assert.Equal(-15.49f, grid.transform.position.x, 2);
        Assert.Equal((false, true, true, false), (first.interactable, last.interactable, s.left.interactable, s.right.interactable));
        // Left changes interactability at once, before the grid has moved back.
        s.Left();
        Assert.Equal((true, false), (first.interactable, last.interactable));
        s.Right();
        // Reset returns the grid to x = 0 and the first screen after a Right step.
        s.Reset();
        Engine.Frames(90);
        Assert.Equal(0f, grid.transform.position.x, 2);
        Assert.Equal((true, false, false), (first.interactable, last.interactable, s.left.interactable));
    }

    [Fact]
    public void ControlsSwapWithTheFirstMenuWhichSelectsItsFirstButtonAgain()
    {
        Play.Start("game");
        Play.Run("frames 200", "submit GameManager/Canvas/menu1/controls", "frames 1");
        GameObject menu1 = Host.Find("GameManager/Canvas/menu1");
        Assert.Equal((true, false), (Host.Find("GameManager/Canvas/controls").activeSelf, menu1.activeSelf));
        Play.Run("submit GameManager/Canvas/controls/back", "frames 1");
        Assert.Equal((false, true), (Host.Find("GameManager/Canvas/controls").activeSelf, menu1.activeSelf));
        // Coming back from controls selects menu1's button 2.
        Assert.Equal(Host.Find("GameManager/Canvas/menu1/2"), EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void RemoveChildrenClearsTheButtonsWhileCustomIsInactive()
    {
        Play.Start("editor");
        removeChildren r = Kit.Obj("list").AddComponent<removeChildren>();
        r.custom = Kit.Obj("custom");
        Button b = Kit.Btn("b", r.gameObject);
        Engine.Frames(1);
        // Unity's overloaded == makes a destroyed component compare equal to null. The button
        // survives while custom is active and is gone a frame after it becomes inactive.
        Assert.True(b != null);
        r.custom.SetActive(false);
        Engine.Frames(1);
        Assert.True(b == null);
    }

    [Fact]
    public void DemoCameraOrbitsTheOriginLookingAtIt()
    {
        Play.Start("editor");
        Transform cam = Kit.Obj("camera").AddComponent<SENBDLCameraAnimation>().transform;
        float near = 50, far = 15;
        // Sampled every 30 frames, 60 times, the distance stays between 15 and 50. Forward points
        // at the origin: forward plus the unit position is near zero.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frames(30);
            float d = cam.position.magnitude;
            Assert.InRange(d, 14.99f, 50.01f);
            Assert.True((cam.forward + cam.position / d).magnitude < 1e-3f);
            near = System.Math.Min(near, d);
            far = Mathf.Max(far, d);
        }
        // Both ends of the range must be nearly reached, so the orbit moves in and out.
        Assert.True(near < 16 && far > 49);
    }

    [Fact]
    public void OrbitingCubeGlowsTheMainCubesInverseWithItsOwnPulse()
    {
        Play.Start("editor");
        Kit.Obj("main").AddComponent<SENBDLMainCube>().glowColor = new Color(1, 0, 0);
        GameObject cube = Kit.Obj("cube");
        Renderer r = cube.AddComponent<Renderer>();
        Light l = cube.AddComponent<Light>();
        cube.AddComponent<SENBDLGlowingOrbitingCube>();
        // With the main cube glowing (1, 0, 0), the light matches the emission colour, green
        // equals blue and red is a tenth of green. Ten frames later the colour has changed.
        Engine.Frames(1);
        Color c = r.material.GetColor("_EmissionColor");
        Assert.Equal(c, l.color);
        Assert.True(c.g > 0 && c.g == c.b);
        Assert.Equal(0.1f, c.r / c.g, 4);
        Engine.Frames(10);
        Assert.NotEqual(c, l.color);
    }

    [Fact]
    public void CameraFollowKeepsToThePlayer()
    {
        Play.Start("editor");
        Transform cam = Kit.Obj("camera").AddComponent<cameraFollow>().transform;
        cam.position = new Vector3(0, 0, -10);
        // A frame with no Player-tagged object must log no exception.
        Assert.DoesNotContain("Exception", Play.Run("frames 1"));
        GameObject player = Kit.Obj("p", null, "Player").At(3, 4);
        Engine.Frames(2);
        // Within two frames the camera takes the player's x and y and keeps its own z of -10. It
        // then follows a move within one frame.
        Assert.Equal(new Vector3(3, 4, -10), cam.position);
        player.transform.position = new Vector3(-1, 2, 0);
        Engine.Frames(1);
        Assert.Equal(new Vector3(-1, 2, -10), cam.position);
    }
}
