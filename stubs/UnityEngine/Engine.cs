// Stand-in for the game engine's (Unity's) player loop, driven by a host: scenes registered by the host and built
// in code, Awake/Start/Update/FixedUpdate/OnDisable, coroutines, SendMessage, Instantiate and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            internal IEnumerator body;
            internal float waitUntil;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int building;
        static int? levelToLoad;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject[] Roots() => Live().Where(g => g.transform.parent == null).ToArray();

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        internal static void Add(GameObject g) { objects.Add(g); }

        /// <summary>Clears every object, scene, prefab and setting, as a new run of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); doomed.Clear(); pendingAwake.Clear(); scenes.Clear();
            levelToLoad = null; building = 0;
            Resources.Clear(); PlayerPrefs.DeleteAll(); Input.Clear(); Time.Clear(); Random.InitState(0); InControl.InputManager.Devices.Clear();
            Application.loadedLevel = 0;
            PhotonPeerClient.Leave(); PhotonNetwork.Disconnect(); PhotonNetwork.offlineMode = false;
            PhotonNetwork.cloud.Clear(); PhotonPeerClient.received.Clear();
        }

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Builds objects with their fields wired before any of them wakes, as a scene or prefab load does.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) WakePending();
        }

        public static void LoadScene(int index)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keep && !g.isAsset)) DestroyNow(g);
            Application.loadedLevel = index;
            Build(scenes[index].build);
        }
        public static void LoadScene(string name) { LoadScene(SceneIndex(name)); }
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static void RequestLoad(int index) { levelToLoad = index; }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.Advance();
            List<Behaviour> live = Behaviours();
            foreach (Behaviour b in live.Where(b => !b.started))
            {
                if (!Running(b)) continue;
                b.started = true;
                Call(b, "Start");
            }
            // Physics, with FixedUpdate, runs before Update, and not at all while time stands still.
            if (Time.deltaTime > 0)
            {
                // This stub runs FixedUpdate once and steps physics by the whole frame time,
                // unlike Unity, which runs them on a fixed timestep, zero or more times per frame.
                foreach (Behaviour b in live.Where(b => b.started)) if (Running(b)) Call(b, "FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            foreach (Behaviour b in live.Where(b => b.started)) if (Running(b)) Call(b, "Update");
            foreach (MonoBehaviour m in live.OfType<MonoBehaviour>()) Resume(m);
            EndFrame();
        }

        static void EndFrame()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            if (levelToLoad != null)
            {
                int index = levelToLoad.Value;
                levelToLoad = null;
                LoadScene(index);
            }
            Input.EndFrame();
            InControl.InputManager.EndFrame();
        }

        static List<Behaviour> Behaviours() =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToList();

        static bool Running(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.activeInHierarchy) WakeOrDefer(b);
        }

        static void WakeOrDefer(Behaviour b)
        {
            if (building > 0) pendingAwake.Add(b);
            else Wake(b);
        }

        static void WakePending()
        {
            List<Behaviour> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Behaviour b in list) if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (Behaviour b in g.GetComponentsInChildren<Behaviour>(true).ToList())
            {
                if (!ActiveBelow(b.gameObject, g)) continue;
                if (nowActive && !b.awoken) WakeOrDefer(b);
                else if (b.awoken && b.enabled)
                {
                    if (!nowActive && b is MonoBehaviour m) m.routines.Clear();
                    Call(b, nowActive ? "OnEnable" : "OnDisable");
                }
            }
        }

        /// <summary>Whether o is active as far up as top: only those change with top's own state.</summary>
        static bool ActiveBelow(GameObject o, GameObject top)
        {
            for (Transform t = o.transform; t != top.transform; t = t.parent)
            {
                if (!t.gameObject.activeSelf) return false;
            }
            return true;
        }

        internal static MethodInfo[] Methods(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type x = t; x != null; x = x.BaseType) list.AddRange(x.GetMethods(All | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
                methods[(t, name)] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a parameterless engine message such as Update; an exception is logged, as the engine does.</summary>
        internal static void Call(Component c, string name)
        {
            MethodInfo m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            object result = Invoke(m, c, null);
            if (result is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + target.GetType().Name + "." + m.Name + ")");
                return null;
            }
        }

        /// <summary>
        /// SendMessage: every MonoBehaviour of the object with a method of that name, private ones included. args null
        /// means no value.
        /// </summary>
        internal static bool Send(GameObject g, string name, object[] args, bool requireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour c in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (c.destroyed) continue;
                MethodInfo[] ms = Methods(c.GetType(), name);
                if (ms.Length == 0) continue;
                received = true;
                MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                MethodInfo one = args == null ? null : ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(args[0], m.GetParameters()[0].ParameterType));
                if (one != null) Invoke(one, c, new[] { Convert(args[0], one.GetParameters()[0].ParameterType) });
                else if (none != null) Invoke(none, c, null);
                else if (args == null) Debug.LogError("Calling function " + name + " with no parameters but the function requires " + ms[0].GetParameters().Length + ".");
                else Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name);
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return received;
        }

        static bool Fits(object v, Type t) => v == null ? !t.IsValueType : t.IsInstanceOfType(v) || v is IConvertible && t.IsPrimitive;
        static object Convert(object v, Type t) => v == null || t.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, t);

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator body)
        {
            var r = new Routine { body = body };
            if (Step(m, r)) m.routines.Add(r);
            return new Coroutine();
        }

        static bool Step(MonoBehaviour m, Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + m.GetType().Name + " coroutine)");
                return false;
            }
            // Only WaitForSeconds delays a routine here, and any other yielded value, a Coroutine
            // or WaitForFixedUpdate included, resumes it on the next frame. In Unity, yielding a
            // Coroutine waits until that coroutine ends.
            r.waitUntil = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }

        static void Resume(MonoBehaviour m)
        {
            foreach (Routine r in m.routines.ToList())
            {
                // Because Running checks enabled, disabling the script pauses its coroutines here.
                // In Unity, coroutines keep running on a disabled MonoBehaviour and stop only when
                // its object goes inactive or it is destroyed.
                if (!Running(m) || !m.routines.Contains(r)) return;
                if (Time.time < r.waitUntil) continue;
                if (!Step(m, r)) m.routines.Remove(r);
            }
        }

        internal static void Destroy(Object o)
        {
            if (o && !doomed.Contains(o)) doomed.Add(o);
        }

        /// <summary>
        /// Destroying a Transform does nothing in this stub, and it gives none of the error Unity
        /// logs for that.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToList()) RemoveComponent(c, active);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                RemoveComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void RemoveComponent(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour m) m.routines.Clear();
            c.destroyed = true;
        }

        /// <summary>
        /// Given a component or a child object, this stub keeps its whole root. Unity's
        /// DontDestroyOnLoad only warns and keeps nothing when its object is not a root.
        /// </summary>
        internal static void KeepOnLoad(Object o)
        {
            if (o is Component c) o = c.gameObject;
            ((GameObject)o).transform.root.gameObject.keep = true;
        }

        internal static void MakeAsset(GameObject g)
        {
            foreach (Behaviour b in g.GetComponentsInChildren<Behaviour>(true)) pendingAwake.Remove(b);
            g.isAsset = true;
            objects.Remove(g);
            foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
        }

        /// <summary>Instantiate: copies the tree and its components' serialized fields, re-pointing inner references.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            foreach (Behaviour b in copy.GetComponentsInChildren<Behaviour>()) ComponentAdded(b);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, selfActive = source.selfActive };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.Where(t => !t.destroyed))
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(g.transform, false);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    // Outside the engine's own types only public fields are copied. A private
                    // field marked SerializeField therefore starts fresh in the clone, and a
                    // public field marked NonSerialized is copied, both unlike Unity's
                    // Instantiate.
                    if (f.IsInitOnly || !engine && !f.IsPublic) continue;
                    if (engine && (f.Name == "awoken" || f.Name == "started" || f.FieldType == typeof(List<Routine>))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A Material field gets a new Material in the clone, unlike Unity's Instantiate,
                // which keeps the reference to the same material.
                case Material m: return new Material(m);
                case Object o: return map.TryGetValue(o, out Object n) ? n : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map), i);
                    return arr;
                case Events.UnityEventBase e: return e.Copy();
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in list) nl.Add(CopyValue(x, map));
                    return nl;
                // A dictionary is copied into a new one of the same type here. Unity does not
                // serialize dictionaries, so its clone holds only what the constructor and field
                // initializers give.
                case IDictionary d: return Activator.CreateInstance(v.GetType(), d);
                default: return v;
            }
        }
    }
}
