// The host's scene-building helpers: objects, UI elements and prefabs made in code.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        if (tag != null) g.tag = tag;
        if (!active) g.SetActive(false);
        return g;
    }

    public static GameObject At(this GameObject g, float x, float y, float scale = 1)
    {
        g.transform.localPosition = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(scale, scale, 1);
        return g;
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(string name, GameObject parent, string tag = null, string label = null, Action onClick = null)
    {
        GameObject g = Obj(name, parent, tag);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        if (label != null) Label("Text", g, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static AudioSource Audio(GameObject g, string clip)
    {
        AudioSource au = g.AddComponent<AudioSource>();
        if (clip != null) au.clip = new AudioClip(clip);
        return au;
    }

    /// <summary>A solid block of the map: a sprite and a box collider.</summary>
    public static GameObject Block(string name, GameObject parent, float x, float y, float w, float h, string tag = "map", int layer = 9)
    {
        GameObject g = Obj(name, parent, tag);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(w, h, 1);
        g.layer = layer;
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<BoxCollider2D>();
        return g;
    }

    /// <summary>Builds a prefab and takes it out of the scene; path null keeps it for a script's field only.</summary>
    public static GameObject Prefab(string path, Func<GameObject> build)
    {
        GameObject g = null;
        Engine.Build(() => g = Resources.Register(path, build()));
        return g;
    }
}
