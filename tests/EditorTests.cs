/*
 * Drives the level editor through text commands sent to Play.Run. It checks results through the
 * editor's private fields (read by reflection), the scene hierarchy and the map files on disk. The
 * helpers build command sequences: Mouse turns a world cell into screen pixels, Click presses and
 * releases, Hold picks a block from the block menu, and Save types a name and presses save.
 * Placement is mirrored across column 5, so most placements count twice. The default map holds 3
 * tiles, which is why the tile counts start from 3.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so Play.Start runs once per test. The folder it
    /// returns, plus /maps/, is where the editor keeps its .sqbrwlMap files.
    /// </summary>
    readonly string maps = Play.Start("editor") + "/maps/";

    /// <summary>
    /// Reads a private instance field of the levelEditor component on the LevelEditor object by
    /// reflection. The cast fails if that field is not of type T.
    /// </summary>
    static T F<T>(string field) => (T)typeof(levelEditor).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Get<levelEditor>("LevelEditor"));
    static int Tiles => F<levelEditor.Map>("currentMap").tiles.Count;
    static bool Has(float x, float y) => F<levelEditor.Map>("currentMap").getTileAt(new Vector2(x, y)) != null;
    /// <summary>
    /// mapBase keeps one child, Default(Clone), even after a clear, so that child is subtracted to
    /// count only the placed blocks.
    /// </summary>
    static int Placed => Host.Find("mapBase").transform.childCount - 1;
    static bool On(string path) => Host.Find("Canvas/" + path).activeSelf;
    static string Label => Play.Get<Text>("Canvas/savePopUp/save/Text").text;
    /// <summary>The mouse over world cell (x, y): the camera shows 36 pixels a unit, (5, 0) at the screen's centre.</summary>
    static string Mouse(float x, float y) => "mouse " + (640 + 36 * (x - 5)) + " " + (360 + 36 * y);
    /// <summary>
    /// Each press and each release is followed by one frame, so the editor sees the button go down
    /// and come up in separate updates.
    /// </summary>
    static string Click(float x, float y) => Play.Run(Mouse(x, y), "frames 1", "mousebutton 0 1", "frames 1", "mousebutton 0 0", "frames 1");
    static void Hold(string block) => Play.Run("click Canvas/blockMenu", "submit Canvas/blockMenu/Blocks/" + block);
    static string Save(string name) => Play.Run("type Canvas/savePopUp/Name " + name, "click Canvas/savePopUp/save");
    static void Select() => Play.Run("click Canvas/loadMenu", "frames 1", "submit Canvas/loadPopUp/grid/cell(Clone)");

    [Fact]
    public void MouseClickAndDragPlaceMirroredAcrossFiveTheCentreColumnOnce()
    {
        Hold("1x1");
        // Dragging from (8, 2) to (9, 2) places both cells plus their mirrors (2, 2) and (1, 2).
        // The click on (5, 4) lies on the centre column and adds a single tile, giving 3 base + 5
        // tiles and 5 placed blocks.
        Play.Run(Mouse(8, 2), "frames 1", "mousebutton 0 1", "frames 1", Mouse(9, 2), "frames 1", "mousebutton 0 0", "frames 1");
        Assert.True(Has(8, 2) && Has(2, 2) && Has(9, 2) && Has(1, 2));
        Click(5, 4);
        Assert.Equal(3 + 5, Tiles);
        Assert.Equal(5, Placed);
    }

    [Fact]
    public void GamepadPlacesAndDeletesWithTheMirrorAndWithoutIt()
    {
        // The right trigger deletes, and with no block held it must not throw.
        Assert.DoesNotContain("Exception", Play.Run("pad righttrigger 1", "frames 1", "pad righttrigger 0", "frames 1"));
        Hold("1x1");
        // A full right stick moves the cursor 2 pixels a frame. So 54 frames move it 108 pixels,
        // which is 3 cells, from the centre (5, 0) to (8, 0), where the left trigger places the
        // block.
        Play.Run("pad rightstick 1 0", "frames 54", "pad rightstick 0 0", "pad lefttrigger 1", "frames 1", "pad lefttrigger 0", "frames 1");
        Assert.True(Has(8, 0) && Has(2, 0));
        Play.Run("pad righttrigger 1", "frames 1", "pad righttrigger 0", "frames 1");
        Assert.Equal(3, Tiles);
        Assert.Equal(0, Placed);
        // The mirror button turns mirroring off, so the same placement adds only (8, 0).
        Play.Run("click Canvas/mirror", "frames 1", "pad lefttrigger 1", "frames 1", "pad lefttrigger 0", "frames 1");
        Assert.True(Has(8, 0) && !Has(2, 0));
    }

    [Fact]
    public void NoPlacingIntoAnOccupiedCellOrOutsideTheBoundary()
    {
        Hold("3x3");
        Click(8, 2);
        // The second click hits occupied cells and (-12.8, 2) lies outside the boundary. Only the
        // first 3x3 and its mirror count.
        Click(8, 2);
        Click(-12.8f, 2);
        Assert.Equal(2, Placed);
        Assert.Equal(5, Tiles);
    }

    [Fact]
    public void NoMirrorIsPlacedIntoAnOccupiedCellByClickOrDrag()
    {
        Hold("1x1");
        Play.Run("click Canvas/mirror");
        Click(8, 5);
        Click(9, 5);
        // With mirroring back on, the drag places (2, 5) and (1, 5). Their mirrors (8, 5) and (9,
        // 5) already exist, so they are not placed again: 4 placed blocks and 3 + 4 tiles.
        Play.Run("click Canvas/mirror", Mouse(2, 5), "frames 1", "mousebutton 0 1", "frames 1", Mouse(1, 5), "frames 1", "mousebutton 0 0", "frames 1");
        Assert.Equal(4, Placed);
        Assert.Equal(7, Tiles);
    }

    [Fact]
    public void MenusOpenAndCloseTheirLists()
    {
        Play.Run("click Canvas/blockMenu");
        Assert.True(On("blockMenu/Blocks") && On("blockMenu/Blocks/5x5") && !On("hazardMenu"));
        // Opening the hazard menu closes the block list and hides the block menu button. The save
        // menu then closes the hazard list and shows that button again.
        Play.Run("click Canvas/blockMenu", "click Canvas/hazardMenu");
        Assert.True(!On("blockMenu/Blocks") && On("hazardMenu/Hazards") && !On("blockMenu"));
        Play.Run("click Canvas/saveMenu");
        Assert.True(!On("hazardMenu/Hazards") && On("blockMenu"));
        Play.Run("click Canvas/loadMenu");
        Assert.True(On("loadPopUp"));
        Play.Run("click Canvas/loadMenu");
        Assert.False(On("loadPopUp"));
    }

    [Fact]
    public void SaveListLoadClearAndDelete()
    {
        Hold("5x5");
        // This places a 5x5 at (10, 0) with its mirror at (0, 0). The saved JSON writes x with one
        // decimal.
        Click(10, 0);
        Save("arena");
        Assert.Contains("\"x\": 10.0", File.ReadAllText(maps + "arena.sqbrwlMap"));
        // Clear leaves the 3 base tiles and the default block.
        Play.Run("click Canvas/clear", "frames 1");
        Assert.True(Tiles == 3 && Placed == 0 && Host.Find("mapBase/Default(Clone)/block"));
        // Select opens the load list and submits its first cell. Loading restores both blocks and
        // puts the map's name back into the name field.
        Select();
        Play.Run("submit Canvas/loadDelete/load", "frames 1");
        Assert.True(Tiles == 5 && Has(10, 0) && Has(0, 0));
        Assert.Equal("arena", Play.Get<InputField>("Canvas/savePopUp/Name").text);
        Select();
        Play.Run("submit Canvas/loadDelete/delete");
        Assert.False(File.Exists(maps + "arena.sqbrwlMap"));
    }

    [Fact]
    public void ABlankNameTakesTheFirstFreeCustomName()
    {
        // Custom1 is taken, so a blank name goes to Custom2.
        File.WriteAllText(maps + "Custom1.sqbrwlMap", "{}");
        Save("");
        Assert.True(File.Exists(maps + "Custom2.sqbrwlMap"));
    }

    [Fact]
    public void AnotherExistingNameOpensTheOverwriteWindowAndSavingWithinItOverwritesWithAFlash()
    {
        options.aberr = true;
        File.WriteAllText(maps + "old.sqbrwlMap", "{}");
        // The first save of an existing name asks to overwrite. 185 frames later, about 3 s at 60
        // frames a second, the label is back to SAVE. After that, one save asks again and the next
        // overwrites, resets the label and flashes the chromatic aberration above 9.
        Save("old");
        Assert.Equal("OVERWRITE?", Label);
        Play.Run("frames 185");
        Assert.Equal("SAVE", Label);
        Save("old");
        string log = Save("old") + Play.Run("frames 1");
        Assert.Contains("tiles", File.ReadAllText(maps + "old.sqbrwlMap"));
        Assert.Equal("SAVE", Label);
        Assert.DoesNotContain("requires", log);
        Assert.True(Play.Get<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>("cameraRig/Main Camera").chromaticAberration > 9);
    }

    [Fact]
    public void WaitForInputSavesOnYAndNotOnN()
    {
        // N cancels the confirm prompt, and a Y pressed after that saves nothing. Clicking confirm
        // again while Y is still held writes the file.
        Play.Run("type Canvas/savePopUp/Name w", "click Canvas/confirm", "hold N", "frames 1", "release N", "hold Y", "frames 1");
        Assert.False(File.Exists(maps + "w.sqbrwlMap"));
        Play.Run("click Canvas/confirm");
        Assert.True(File.Exists(maps + "w.sqbrwlMap"));
    }

    [Fact]
    public void SaveWithContentWritesItUnderResourcesMaps()
    {
        // saveRaw writes the content field's text unchanged into Resources/maps, beside the maps
        // folder.
        Play.Run("type Canvas/savePopUp/Name raw", "type Canvas/content {\"tiles\":[]}", "click Canvas/saveRaw");
        Assert.Equal("{\"tiles\":[]}", File.ReadAllText(maps + "../Resources/maps/raw.sqbrwlMap"));
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("pad menu")]
    [InlineData("submit Canvas/editor")]
    public void EscapeThePadsMenuButtonAndTheEditorButtonLoadTheGame(string command)
    {
        // Each of these commands must load level 0.
        Play.Run(command, "frames 1");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void TheCameraShakesAndPulsesOnSetShakeAndPulsesOnSetOther()
    {
        options.screenShake = options.aberr = options.bloom = true;
        GameObject cam = Host.Find("cameraRig/Main Camera");
        var aberr = cam.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        // setOther pulses the aberration above 4 and the bloom above 0.15 without moving the
        // camera. setShake moves it, and after 60 more frames both the position and the aberration
        // are back to zero.
        cam.SendMessage("setOther", 1f);
        Play.Run("frames 1");
        Assert.True(cam.transform.localPosition == Vector3.zero && aberr.chromaticAberration > 4 && cam.GetComponent<SENaturalBloomAndDirtyLens>().bloomIntensity > 0.15f);
        cam.SendMessage("setShake", 1f);
        Play.Run("frames 1");
        Assert.NotEqual(Vector3.zero, cam.transform.localPosition);
        Play.Run("frames 60");
        Assert.True(cam.transform.localPosition == Vector3.zero && aberr.chromaticAberration == 0);
    }

    [Fact]
    public void TypingNHoldsTheStickCursorLikeTheOtherLetters()
    {
        // A 0.2 stick moves the cursor 0.4 pixels a frame, so 90 frames give 36 pixels, one cell,
        // from 640 to 676. Holding N keeps it there for another 90 frames.
        Play.Run("pad rightstick 0.2 0", "frames 90");
        Assert.Equal(676, F<Vector3>("cursorPosition").x, 1);
        Play.Run("hold N", "frames 90");
        Assert.Equal(676, F<Vector3>("cursorPosition").x, 1);
    }

    [Fact]
    public void DeletingAMapWhoseFileIsGoneThrows()
    {
        Save("gone");
        Select();
        File.Delete(maps + "gone.sqbrwlMap");
        // The file is removed after selecting, so deleting it makes the editor log a
        // FileNotFoundException.
        Assert.Contains("error: FileNotFoundException: File does not exists, cannot delete (levelEditor.OnSubmit)", Play.Run("submit Canvas/loadDelete/delete"));
    }

    [Fact]
    public void TheLoadListShowsTheNameWithoutTheExtensionAndLoadsIt()
    {
        // Only .sqbrwlMap files are listed, so notes.txt adds no cell, and only the last extension
        // is cut from v1.2. The loaded map replaces the base tiles, which gives 1 tile.
        File.WriteAllText(maps + "v1.2.sqbrwlMap", "{\"tiles\":[{\"x\":8.0,\"y\":2.0,\"type\":3}]}");
        File.WriteAllText(maps + "notes.txt", "");
        Select();
        Assert.Equal("v1.2", Play.Get<Text>("Canvas/loadPopUp/grid/cell(Clone)/Text").text);
        Assert.Equal(1, Host.Find("Canvas/loadPopUp/grid").transform.childCount);
        Play.Run("submit Canvas/loadDelete/load");
        Assert.True(Tiles == 1 && Has(8, 2));
    }
}
