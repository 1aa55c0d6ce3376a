// The level editor scene (index 1), built in code: what levelEditor and cameraEffectsEditor look up or are wired to.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class EditorScene
{
    /// <summary>
    /// Prefabs are registered first, so the saw and the three pieces exist before the editor fields
    /// that hold them are set; the scene objects and the Canvas come after.
    /// </summary>
    public static void Build()
    {
        // This makes a Resources/maps folder under dataPath, which is a different folder from the
        // maps folder Host.Start creates. CreateDirectory leaves an existing folder as it is.
        Directory.CreateDirectory(Application.dataPath + "/Resources/maps");
        GameObject saw = Kit.Prefab("mapEditor/saw", () =>
        {
            // The saw is set to layer 2, like the pieces that Piece builds, and one object serves
            // both as the mapEditor/saw resource and as ed.bsaw.
            GameObject g = Kit.Obj("saw");
            g.layer = 2;
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<CircleCollider2D>();
            return g;
        });
        Kit.Prefab("Default", () => Default(null));

        // The camera is a child of cameraRig, which is set at x 5.
        GameObject cam = Kit.Obj("Main Camera", Kit.Obj("cameraRig").At(5, 0), "MainCamera");
        cam.AddComponent<Camera>().orthographicSize = 10;
        cam.AddComponent<cameraEffectsEditor>();
        cam.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        cam.AddComponent<SENaturalBloomAndDirtyLens>();
        Kit.Obj("EventSystem").AddComponent<EventSystem>();
        Kit.Obj("MapDataBase").AddComponent<MapDataBaseController>();

        GameObject go = Kit.Obj("LevelEditor");
        // The component is added first and its fields are filled in afterwards.
        levelEditor ed = go.AddComponent<levelEditor>();
        ed.au = Kit.Audio(go, "place");
        ed.mapBase = Kit.Obj("mapBase");
        Default(ed.mapBase);
        // The size becomes the block's scale: 1, 3 and 5 on both axes.
        ed.b1x1 = Piece("1x1", 1);
        ed.b3x3 = Piece("3x3", 3);
        ed.b5x5 = Piece("5x5", 5);
        ed.bsaw = saw;
        // The label "" is not null, so Btn still gives each cell an empty Text child; only a null
        // label skips it.
        ed.cellPrefab = Kit.Prefab(null, () => Kit.Btn("cell", null, "mapSelect", "").gameObject);

        GameObject ui = Kit.Obj("Canvas");
        // One object is both blockMenu and selectableButton.
        ed.blockMenu = ed.selectableButton = Menu(ui, "blockMenu", "BLOCKS", "Blocks", ed.activateBlockMenu, "1x1", "3x3", "5x5");
        ed.hazardMenu = Menu(ui, "hazardMenu", "HAZARDS", "Hazards", ed.activateHazardMenu, "saw");
        Kit.Btn("saveMenu", ui, null, "SAVE", ed.activateSavePopUp);
        Kit.Btn("loadMenu", ui, null, "LOAD", ed.activateLoadPopUp);
        Kit.Btn("mirror", ui, null, "MIRROR", ed.mirrorChanged);
        // A lambda is needed because clear takes an argument that onClick cannot pass.
        Kit.Btn("clear", ui, null, "CLEAR", () => ed.clear(false));
        // Buttons with tags and no handler, such as this BACK button or load, delete and upload,
        // get only the sound listener added at the end.
        Kit.Btn("editor", ui, "editor", "BACK");

        ed.savePopUp = Kit.Obj("savePopUp", ui);
        GameObject name = Kit.Obj("Name", ed.savePopUp);
        ed.mapSaveName = Kit.Label("Text", name);
        // The input field's textComponent is mapSaveName itself, so save and saveRaw read whatever
        // text it shows.
        name.AddComponent<InputField>().textComponent = ed.mapSaveName;
        Kit.Btn("save", ed.savePopUp, null, "SAVE", () => ed.save(""));
        ed.saveText = Kit.Label("saveText", ui, "MAP SAVED!");
        // The text starts fully transparent, while saveTextStartColor is opaque white.
        ed.saveText.color = new Color(1, 1, 1, 0);
        ed.saveTextStartColor = Color.white;

        // loadPopUp, loadDelete and databasePopup start inactive, but savePopUp does not.
        ed.loadPopUp = Kit.Obj("loadPopUp", ui, null, false);
        ed.grid = Kit.Obj("grid", ed.loadPopUp);
        ed.grid.AddComponent<GridLayoutGroup>();
        ed.loadDelete = Kit.Obj("loadDelete", ui, null, false);
        Kit.Btn("load", ed.loadDelete, "load", "LOAD");
        Kit.Btn("delete", ed.loadDelete, "Delete", "DELETE");
        Kit.Btn("upload", ed.loadDelete, "upload", "UPLOAD");
        ed.databasePopup = Kit.Obj("databasePopup", ui, null, false);

        // Nothing in the first commit calls WaitForInput or save(name, content): these buttons do.
        Kit.Btn("confirm", ui, null, "Y/N", () => ed.StartCoroutine(ed.WaitForInput()));
        InputField content = Kit.Obj("content", ui).AddComponent<InputField>();
        // content is captured by the lambda, so both texts are read at click time, not at build
        // time.
        Kit.Btn("saveRaw", ui, null, "SAVE RAW", () => ed.save(ed.mapSaveName.text, content.text));

        buttonSound sound = ui.AddComponent<buttonSound>();
        sound.au = Kit.Audio(ui, null);
        sound.buttonClip = new AudioClip("button");
        sound.clickClip = new AudioClip("click");
        // This runs after every button is made, and the true argument includes inactive popups.
        // The cell prefab has no parent here, so it gets no sound.
        foreach (Button b in ui.GetComponentsInChildren<Button>(true)) b.onClick.AddListener(sound.submitSound);
    }

    /// <summary>Layer 2 (ignore raycast) keeps the held copies out of the editor's ray and overlap tests; placing sets 9.</summary>
    static GameObject Piece(string name, float size) => Kit.Prefab("mapEditor/" + name, () => Kit.Block(name, null, 0, 0, size, size, null, 2));

    static GameObject Default(GameObject parent)
    {
        // The root and its blocks are all tagged "def"; Block's default layer puts the blocks on
        // layer 9.
        GameObject d = Kit.Obj("Default", parent, "def");
        // The three 5 by 5 blocks are centred at x -5, 5 and 15, all at y -8.
        foreach (float x in new float[] { -5, 5, 15 }) Kit.Block("block", d, x, -8, 5, 5, "def");
        return d;
    }

    /// <summary>The menu's own button and label sit on layer 5, so the editor's layer-0 toggle opens and closes only the list.</summary>
    static GameObject Menu(GameObject ui, string name, string label, string list, Action toggle, params string[] entries)
    {
        GameObject menu = Kit.Btn(name, ui, null, label, toggle).gameObject;
        // The chained assignment sets the Text child to layer 5, then the button itself. Btn made
        // that child because the label is not null.
        menu.layer = menu.transform.Find("Text").gameObject.layer = 5;
        // The list starts hidden, and each entry below is a button tagged buildBlock that is both
        // named and labelled by its entry.
        GameObject items = Kit.Obj(list, menu, null, false);
        foreach (string e in entries) Kit.Btn(e, items, "buildBlock", e);
        return menu;
    }
}
