using UnityEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void LifeDestroysItsObjectAfterTenSecondsOfFrames()
    {
        Play.Start("editor");
        GameObject g = new GameObject("shortLived");
        g.AddComponent<life>();
        Engine.Frames(590);
        Assert.True(g != null);
        Engine.Frames(20);
        Assert.True(g == null);
    }

    [Fact]
    public void SetColorColoursItsChildrenThroughSendMessage()
    {
        Play.Start("editor");
        GameObject root = new GameObject("effect");
        root.AddComponent<setColor>();
        SpriteRenderer child = new GameObject("child").AddComponent<SpriteRenderer>();
        child.transform.parent = root.transform;
        root.SendMessage("color", Color.blue);
        Assert.Equal(Color.blue, child.color);
        Assert.Equal(Color.blue, root.GetComponent<setColor>().savedColor);
    }
}
