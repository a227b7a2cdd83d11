// Stand-in for the Unity engine: the host's side of it. The host registers the scenes and makes the prefab
// assets; each Frame is one fixed step that calls the scripts' messages, runs the physics step and coroutines,
// and carries out destroys and scene loads. Standard output stands in for the screen, standard error is the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        public static TextWriter Screen = Console.Out, Log = Console.Error;
        public static bool quit;
        public static int frameCount;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float due, GameObject target, string method)> timers = new List<(float, GameObject, string)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        internal static Scene active;
        internal static int? pendingLoad;
        internal static bool unloading;
        internal static int building;

        /// <summary>Forgets every scene, asset, object and input, and starts time again.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); destroys.Clear(); coroutines.Clear(); timers.Clear();
            scenes.Clear(); assets.Clear(); shaders.Clear();
            Input.held.Clear(); Input.previous.Clear(); Input.mousePosition = Vector3.zero;
            Physics2D.Reset(); GUI.Clear();
            active = default; pendingLoad = null; quit = false; frameCount = 0;
        }

        /// <summary>Adds a scene to the build, in order: its name and the code that makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Makes a scene at once, as the engine does at start.</summary>
        public static void Load(string name)
        {
            SceneManager.LoadScene(name);
            LoadPending();
        }

        /// <summary>A prefab: an asset in no scene, found by Resources.Load under its name.</summary>
        public static GameObject Asset(string name)
        {
            var g = new GameObject(name) { asset = true };
            assets[name] = g;
            return g;
        }

        /// <summary>A UI object, whose transform is a RectTransform.</summary>
        public static GameObject UI(string name, Transform parent = null)
        {
            var g = new GameObject(name);
            g.UseRectTransform();
            g.transform.SetParentLocal(parent);
            return g;
        }

        public static Shader MakeShader(string name) => shaders[name] = new Shader { name = name };

        /// <summary>The mouse's position on the stand-in's 800 by 600 screen.</summary>
        public static Vector3 mouse { set => Input.mousePosition = value; }

        /// <summary>Runs frames with these keys held; KeyCode.Mouse0 is the left mouse button.</summary>
        public static void Frames(int count, params KeyCode[] held)
        {
            for (int i = 0; i < count && !quit; i++) Frame(held);
        }

        public static void Frame(params KeyCode[] held)
        {
            Input.previous = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Each("FixedUpdate");
            Physics2D.Step();
            if (Input.GetKeyUp(KeyCode.Mouse0)) Physics2D.MouseUp();
            Each("Update");
            foreach (var t in timers.Where(t => Reached(t.due)).ToList())
            {
                timers.Remove(t);
                if (t.target.live) t.target.SendMessage(t.method, null, SendMessageOptions.DontRequireReceiver);
            }
            RunCoroutines(false);
            Each("OnGUI");
            RunCoroutines(true);
            for (var due = Due(); due.Count > 0; due = Due())
                foreach (var d in due) DestroyNow(d.obj);
            LoadPending();
            frameCount++;
        }

        /// <summary>Whether a time has come, allowing for the steps' rounding.</summary>
        static bool Reached(float due) => due <= Time.time + 1e-4f;

        static List<(Object obj, float due)> Due()
        {
            var due = destroys.Where(d => Reached(d.due)).ToList();
            destroys.RemoveAll(due.Contains);
            return due;
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours().Where(b => b.started))
                if (b.enabled && b.gameObject.live) Send(b, message);
        }

        /// <summary>The components of that type on active scene objects.</summary>
        internal static List<T> Live<T>() => objects.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>The enabled, awoken behaviours of active scene objects: those that get messages.</summary>
        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();

        /// <summary>Sends a message to the behaviours of one object that get messages.</summary>
        internal static void Message(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (b.enabled && b.awoken && g.live) Send(b, message, arg);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A message method of that name, whatever its access, with at most one parameter.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var m = Method(b.GetType(), message);
            if (m != null) Call(b, m, arg);
        }

        /// <summary>An exception thrown by a message goes to the log, and the frame goes on.</summary>
        internal static void Call(MonoBehaviour b, MethodInfo m, object arg)
        {
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Log.WriteLine(e.InnerException);
            }
        }

        /// <summary>Calls Awake on the behaviours of an active scene object and its children that have not had it.</summary>
        internal static void Wake(GameObject g)
        {
            if (building > 0 || !g.live) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in g.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Resume(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.owner && c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Log.WriteLine(e);
            }
            coroutines.Remove(c);
            if (!more) return;
            c.wait = c.routine.Current;
            c.frame = frameCount;
            if (c.wait is WaitForSeconds w) c.due = Time.time + w.seconds;
            coroutines.Add(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (c.wait is WaitForSeconds ? Reached(c.due) : c.frame < frameCount);
                if (!c.owner) coroutines.Remove(c);
                else if (ready) Resume(c);
            }
        }

        /// <summary>Destroys at once: OnDestroy on the object and its children, which then leave the scene.</summary>
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var tree = Tree(g).ToList();
                foreach (var b in tree.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
                    if (b.awoken) Send(b, "OnDestroy");
                foreach (var x in tree)
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                    objects.Remove(x);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        static void LoadPending()
        {
            if (pendingLoad is not int index) return;
            pendingLoad = null;
            unloading = true;
            foreach (var root in objects.Where(g => !g.Root.asset && g.transform.parent == null).ToList()) DestroyNow(root);
            unloading = false;
            destroys.Clear();
            timers.Clear();
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Screen.WriteLine("scene: " + active.name);
            building++;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building--;
            }
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList()) Wake(root);
        }

        /// <summary>Instantiate: copies the whole hierarchy; references into it point into the copy.</summary>
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            var copy = Clone(source, map);
            building--;
            copy.transform.SetParentLocal(parent);
            foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
            Wake(copy);
            return (T)map[original];
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) g.SetActive(false);
            if (source.transform is RectTransform) g.UseRectTransform();
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localAngle = source.transform.localAngle;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var k = (Component)memberwiseClone.Invoke(c, null);
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                g.Attach(k);
                map[c] = k;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParentLocal(g.transform);
            return g;
        }

        /// <summary>A copied component's own lists are its own, and its fields that point into the original point into the copy.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c is Transform) return;
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is System.Collections.ICollection && v.GetType().IsGenericType)
                        f.SetValue(c, Activator.CreateInstance(v.GetType(), v));
                }
            }
        }
    }
}
