// Stand-in for the game engine's (Unity's) audio, rendering, animation, particle and light components: data holders
// that remember what was asked of them, so that a run can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        public AudioClip lastOneShot;
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        /// <summary>
        /// The volume scale is ignored and nothing is heard; the call only records the clip,
        /// whereas Unity plays it at the scaled volume.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
    }

    public static class AudioListener { public static float volume = 1; }

    public class Animator : Behaviour
    {
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) => parameters.TryGetValue(n, out object v) ? (int)v : 0;
    }

    public class Material : Object
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) { colors[n] = c; }
        public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        /// <summary>
        /// Both arguments are dropped, so no positions are stored, unlike Unity's LineRenderer.
        /// </summary>
        public void SetPosition(int i, Vector3 p) { }
        public void SetWidth(float start, float end) { startWidth = start; }
    }

    public class TrailRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class ParticleSystem : Component
    {
        /// <summary>In radians, as the engine's.</summary>
        public float startRotation;
        public Color startColor = Color.white;
        public bool enableEmission = true;
        public void Play() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
