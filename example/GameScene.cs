// The game scene (index 0), built in code: camera, intro, the match manager with its menus, options, music, and
// the prefabs its scripts load by name (player, corpse, maps, weapons).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Kit;

public static class GameScene
{
    /// <summary>
    /// The manager is created first so that the camera, the EventSystem helper, the intro and the
    /// menus can hold it. Options and prefabs come last, after the sound listener below has covered
    /// the menu buttons.
    /// </summary>
    public static void Build()
    {
        // GameManager starts inactive; the intro receives it as gameMan, and the countdown and
        // Canvas are built under it.
        GameObject gmObj = Obj("GameManager", null, null, false);
        gameManager gm = gmObj.AddComponent<gameManager>();

        GameObject cam = Obj("Main Camera", Obj("CameraRig").At(0, 0), "MainCamera");
        // The view here is 11 units high at half size, against 10 in the editor.
        cam.AddComponent<Camera>().orthographicSize = 11;
        cam.AddComponent<cameraEffects>().gam = gm;
        // The effects are kept in locals so they can go to BuildOptions later; vig is passed on as
        // both the vignette and the aberration.
        var bloom = cam.AddComponent<SENaturalBloomAndDirtyLens>();
        var fish = cam.AddComponent<Fisheye>();
        var vig = cam.AddComponent<VignetteAndChromaticAberration>();

        GameObject esObj = Obj("EventSystem");
        EventSystem es = esObj.AddComponent<EventSystem>();
        // The EventSystem is switched off when built; dontAcceptFirstFrame receives both it and
        // the manager.
        es.enabled = false;
        esObj.AddComponent<StandaloneInputModule>();
        var first = esObj.AddComponent<dontAcceptFirstFrame>();
        first.gam = gm;
        first.eve = es;

        GameObject introObj = Obj("intro");
        intro introScript = introObj.AddComponent<intro>();
        introScript.au = Audio(introObj, "intro");
        introScript.landf = Obj("landf", introObj, null, false);
        introScript.square = Obj("square", introObj, null, false);
        introScript.gameMan = gmObj;

        GameObject musicObj = Obj("musicManager");
        // This AudioSource has no clip and is added before musicManager, on the same object.
        Audio(musicObj, null);
        musicManager music = musicObj.AddComponent<musicManager>();
        music.musicTracks = new[] { new AudioClip("track1"), new AudioClip("track2"), new AudioClip("track3") };
        music.menuMusic = new AudioClip("menu");
        music.LevelEditor = new AudioClip("editor");
        musicObj.AddComponent<dontDestroy>();
        GameObject light = Obj("light");
        light.AddComponent<Light>();

        // The scene's own views use fixed IDs: 1 here, and 11 to 14 on the colour buttons.
        gmObj.AddComponent<PhotonView>().viewID = 1;
        startText countdown = gmObj.AddComponent<startText>();
        countdown.panel = Obj("panel", gmObj).transform;
        countdown.text = Label("count", gmObj);
        // The beep's AudioSource is on the count Text object, not on GameManager.
        Audio(countdown.text.gameObject, "beep");

        GameObject canvas = Obj("Canvas", gmObj);
        // The same Animator goes to gm.anim and to buttonSound.anim.
        gm.anim = canvas.AddComponent<Animator>();
        canvas.AddComponent<buttonColor>().col = new Color(1, 0.8f, 0);
        buttonSound sound = canvas.AddComponent<buttonSound>();
        sound.au = Audio(canvas, null);
        sound.buttonClip = new AudioClip("button");
        sound.clickClip = new AudioClip("click");
        sound.anim = gm.anim;
        gm.back = Obj("back", canvas);
        gm.scoreText1 = Label("score1", canvas);
        gm.scoreText2 = Label("score2", canvas);
        gm.scoreText3 = Label("score3", canvas);
        gm.scoreText4 = Label("score4", canvas);
        gm.winText = Label("win", canvas);

        GameObject[] menus = new GameObject[7];
        // Slots 1, 2, 3, 4 and 6 are inactive menus tagged "canvas"; slot 5 stays null and gets no
        // gm field.
        foreach (int i in new[] { 1, 2, 3, 4, 6 }) menus[i] = Obj("menu" + i, canvas, "canvas", false);
        // The first menu (state 1) holds the mode panel, menu0, beside the player count: choosing the mode renames
        // the player buttons, which must be active then.
        menus[0] = Obj("menu0", menus[1]);
        // menu0 is created active under menu1, so it appears whenever menu1 is shown.
        gm.menu0 = menus[0]; gm.menu1 = menus[1]; gm.menu2 = menus[2]; gm.menu3 = menus[3]; gm.menu4 = menus[4]; gm.menu6 = menus[6];
        Btn("0", menus[0], "mode", "ONLINE");
        Btn("1", menus[0], "mode", "LOCAL");
        gm.playerButtons = new GameObject[3];
        // For i = 0 the button is named and labelled "2", so the buttons run from "2" to "4". Each
        // is tagged players and calls menuState(true).
        for (int i = 0; i < 3; i++) gm.playerButtons[i] = Btn((i + 2).ToString(), menus[1], "players", (i + 2).ToString(), () => gm.menuState(true)).gameObject;
        gm.playerButtons[0].AddComponent<selectMe>();
        Btn("back", menus[1], null, "QUIT", () => gm.restart(false));
        Slider bots = Obj("bots", menus[1]).AddComponent<Slider>();
        // The slider runs from its default minimum of 0 up to 3.
        bots.maxValue = 3;
        gm.botSlider = bots;
        ShowControls controls = canvas.AddComponent<ShowControls>();
        controls.menu1 = menus[1];
        controls.controllerMenu = Obj("controls", canvas, null, false);
        // The controls screen starts hidden; these two buttons call changeMenu with false and
        // true.
        Btn("back", controls.controllerMenu, null, "BACK", () => controls.changeMenu(false));
        Btn("controls", menus[1], null, "CONTROLS", () => controls.changeMenu(true));

        // menu2: colours, one turn each.
        Color[] colors = { new Color(1, 0.2f, 0.2f), new Color(0.2f, 1, 0.2f), new Color(0.2f, 0.4f, 1), new Color(1, 1, 0.2f) };
        string[] colorNames = { "red", "green", "blue", "yellow" };
        // The colours are paired by index with their names and with view IDs: red 11, green 12,
        // blue 13 and yellow 14.
        for (int i = 0; i < 4; i++)
        {
            Button b = Btn(colorNames[i], menus[2], "color");
            b.GetComponent<Image>().color = colors[i];
            b.gameObject.AddComponent<PhotonView>().viewID = 11 + i;
        }
        gm.colorTurnText = Label("turn", menus[2], "PLAYER 1 COLOR");
        Btn("back", menus[2], null, "BACK", () => gm.restart(false));

        // menu3: maps; menu4: weapons, 12 a screen.
        for (int i = 1; i <= 8; i++) Btn(i.ToString(), menus[3], "mapSelect", "MAP " + i, music.playRandom);
        Btn("back", menus[3], null, "BACK", () => gm.restart(false));
        gm.weaponTurnText = Label("turn", menus[4], "PLAYER 1 WEAPON 1");
        GameObject weaponGrid = Obj("grid", menus[4]);
        // The grid is filled by Weapons.Build before the arrow buttons are assigned to the
        // scroller.
        scrollingMenu scroll = menus[4].AddComponent<scrollingMenu>();
        scroll.grid = weaponGrid.transform;
        Weapons.Build(weaponGrid);
        scroll.left = Btn("left", menus[4], null, "<", scroll.Left);
        scroll.right = Btn("right", menus[4], null, ">", scroll.Right);
        Btn("back", menus[4], null, "BACK", () => gm.restart(false));

        // menu6: the server list.
        gm.serverlist = menus[6];
        // gm.grid holds the GridLayoutGroup component, not the grid object.
        gm.grid = Obj("grid", menus[6]).AddComponent<GridLayoutGroup>();
        // The path is null, so the cell is kept only for gm.cellPrefab. Each cell carries name and
        // size labels.
        gm.cellPrefab = Prefab(null, () =>
        {
            Button cell = Btn("cell", null);
            Label("name", cell.gameObject);
            Label("size", cell.gameObject);
            return cell.gameObject;
        });
        // HOST has a tag and no handler of its own.
        Btn("host", menus[6], "host", "HOST");
        Btn("back", menus[6], null, "BACK", () => gm.restart(false));

        BuildOptions(canvas, menus[1], bloom, fish, vig, light);
        // This comes after BuildOptions, so the options and controls back buttons are included,
        // inactive ones too. The menu music listener is added after each button's existing
        // handler.
        foreach (Button b in canvas.GetComponentsInChildren<Button>(true)) if (b.tag == "mode" || b.name == "back") b.onClick.AddListener(music.playMenu);
        BuildPrefabs();
    }

    static void BuildOptions(GameObject canvas, GameObject menu1, SENaturalBloomAndDirtyLens bloom, Fisheye fish, VignetteAndChromaticAberration vig, GameObject light)
    {
        // The options component sits on its own root object; its menu is an inactive child of the
        // canvas.
        options o = Obj("options").AddComponent<options>();
        o.menu1 = menu1;
        o.optionsMenu = Obj("optionsMenu", canvas, null, false);
        o.myBloom = bloom; o.myFish = fish; o.myVig = vig; o.myAberr = vig; o.lightGo = light;
        // Setting names the button after name and labels it in upper case, so "timeSlow" shows
        // TIMESLOW. Each button also gets an empty Text child named value.
        Button Setting(string name, System.Action onClick)
        {
            Button b = Btn(name, o.optionsMenu, null, name.ToUpper(), onClick);
            Label("value", b.gameObject);
            return b;
        }
        o.bloomB = Setting("bloom", o.SetBloom);
        o.screenShakeB = Setting("shake", o.SetScreenShake);
        o.aberrB = Setting("aberration", o.SetAberration);
        o.timeSlowB = Setting("timeSlow", o.SetTimeSlow);
        o.fishEyeB = Setting("fishEye", o.SetFishEye);
        o.vignetteB = Setting("vignette", o.SetVignette);
        o.AAB = Setting("AA", o.SetAA);
        o.resB = Setting("resolution", o.SetResolution);
        o.fullScreenB = Setting("fullScreen", o.setFullScreen);
        o.lightB = Setting("light", o.SetLight);
        o.rumbleB = Setting("rumble", o.SetRumble);
        Slider Volume(string name, System.Action onChange)
        {
            Slider s = Obj(name, o.optionsMenu).AddComponent<Slider>();
            // The volume sliders run from 0 to 10.
            s.maxValue = 10;
            // The slider value v is dropped, so the setter gets nothing from the event itself.
            s.onValueChanged.AddListener(v => onChange());
            return s;
        }
        o.musicVolumeS = Volume("music", o.SetMusic);
        o.masterVolumeS = Volume("master", o.SetMaster);
        Btn("back", o.optionsMenu, null, "BACK", () => o.changeMenu(false));
        // OPTIONS is added to menu1, beside the mode panel and the player buttons.
        Btn("options", menu1, null, "OPTIONS", () => o.changeMenu(true));
    }

    static void BuildPrefabs()
    {
        Prefab("player", () =>
        {
            // The player is tagged "player", and its rigidbody has no gravity, a mass of 2 and a
            // drag of 5. Its PhotonView gets no fixed viewID, unlike the scene views.
            GameObject p = Obj("player", null, "player");
            Player play = p.AddComponent<Player>();
            p.AddComponent<SpriteRenderer>();
            p.AddComponent<CircleCollider2D>();
            Rigidbody2D rig = p.AddComponent<Rigidbody2D>();
            rig.gravityScale = 0;
            rig.mass = 2;
            rig.drag = 5;
            p.AddComponent<PhotonView>();
            enablePlayer enable = p.AddComponent<enablePlayer>();
            enable.play = play;
            // The number label sits two levels down, at label/number.
            enable.text = Label("number", Obj("label", p));
            return p;
        });
        Prefab("corpse", () =>
        {
            GameObject c = Obj("corpse");
            c.AddComponent<corpseParent>();
            c.AddComponent<PhotonView>();
            for (int i = 0; i < 4; i++)
            {
                // Integer i/2 lays the pieces out in a 2 by 2 grid: i 0 to 3 go to (-0.5,-0.5),
                // (0.5,-0.5), (-0.5,0.5) and (0.5,0.5).
                GameObject piece = Obj("piece" + i, c).At(i % 2 - 0.5f, i / 2 - 0.5f);
                piece.AddComponent<SpriteRenderer>();
                piece.AddComponent<BoxCollider2D>();
                piece.AddComponent<Rigidbody2D>();
                piece.AddComponent<corpse>();
            }
            return c;
        });
        for (int n = 1; n <= 8; n++)
        {
            // Copying n gives each lambda its own map number, even if the lambda runs after the
            // loop has moved on.
            int m = n;
            Prefab("map" + m, () =>
            {
                GameObject map = Obj("map" + m);
                // Every map has a 30-wide floor at y -9 and 20-high walls at x -15 and 15.
                Block("floor", map, 0, -9, 30, 1);
                Block("left", map, -15, 0, 1, 20);
                Block("right", map, 15, 0, 1, 20);
                // The middle bar sits at y = m % 4 - 2 and is 4 + m wide. Map 1 gives y -1 and
                // width 5, map 4 gives y -2 and width 8, and map 8 gives y -2 and width 12.
                Block("middle", map, 0, m % 4 - 2, 4 + m, 1);
                if (m == 1) Hazards(map);
                return map;
            });
        }
    }

    /// <summary>Map 1's hazards: a saw and a moving platform.</summary>
    static void Hazards(GameObject map)
    {
        // Obj sets no layer, so layer 9 is set by hand here, unlike Block; the saw is at (-8, 4)
        // with scale 2.
        GameObject saw = Obj("saw", map, "map").At(-8, 4, 2);
        saw.layer = 9;
        saw.AddComponent<SpriteRenderer>();
        saw.AddComponent<CircleCollider2D>();
        saw.AddComponent<Rigidbody2D>().gravityScale = 0;
        saw.AddComponent<spin>();
        // The platform goes on layer 12, which Host.Start names mapMove, instead of Block's
        // default 9.
        GameObject platform = Block("platform", map, 6, 4, 4, 1, "map", 12);
        platform.AddComponent<MoveBackAndForth>();
    }
}
