// Stand-in for the Unity engine: objects, components, transforms and behaviours, as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Host.Copy(original, null);
            var t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Copy(original, parent);

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Host.destroys.Add((obj, Time.time + t));
        }

        public static Object FindObjectOfType(Type type) => Host.Live<Component>().FirstOrDefault(type.IsInstanceOfType);
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Host.objects.Add(this);
        }

        /// <summary>A UI object's transform is a RectTransform.</summary>
        internal void UseRectTransform()
        {
            components.Remove(transform);
            transform = Attach(new RectTransform());
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        /// <summary>The scene that the object is in: the active one.</summary>
        public SceneManagement.Scene scene => Host.active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>In a scene: alive, active, and not under a prefab asset.</summary>
        internal bool live => !destroyed && activeInHierarchy && !Root.asset;
        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        public void SetActive(bool value)
        {
            active = value;
            if (value) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = Attach((T)Activator.CreateInstance(typeof(T), true));
            Host.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Matches the whole name only, whereas Unity reads a name containing slashes as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.live && g.name == name);
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.live && g.tag == tag).ToArray();

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                var m = Host.Method(b.GetType(), methodName);
                if (m == null) continue;
                found = true;
                var p = m.GetParameters().Select(x => x.ParameterType).FirstOrDefault();
                object arg = value is IConvertible && p != null && p.IsPrimitive ? Convert.ChangeType(value, p) : value;
                Host.Call(b, m, arg);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        /// <summary>
        /// Read-only in this stub, whereas Unity's Component.tag can also be set.
        /// </summary>
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal float localAngle;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            // Keeps world position and angle but leaves localScale as it is, whereas Unity's
            // parent setter also changes localScale to keep the world scale.
            set
            {
                var world = position;
                float angle = rotation.angle;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
                rotation = new Quaternion(angle);
            }
        }

        internal void SetParentLocal(Transform p)
        {
            _parent = p;
            p?.children.Add(this);
        }

        Vector3 ToParent(Vector3 p) => localPosition + new Quaternion(localAngle) * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
        Vector3 FromParent(Vector3 p)
        {
            var v = new Quaternion(-localAngle) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        Vector3 TransformPoint(Vector3 p) => _parent == null ? ToParent(p) : _parent.TransformPoint(ToParent(p));
        public Vector3 InverseTransformPoint(Vector3 p) => FromParent(_parent == null ? p : _parent.InverseTransformPoint(p));

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => new Quaternion(localAngle + (_parent == null ? 0 : _parent.rotation.angle));
            set => localAngle = Mathf.Repeat(value.angle - (_parent == null ? 0 : _parent.rotation.angle), 360);
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches direct children by whole name only; Unity's Transform.Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        /// <summary>
        /// Only the z angle is used and x and y are ignored, whereas Unity rotates about all three
        /// axes.
        /// </summary>
        public void Rotate(Vector3 euler) => localAngle = Mathf.Repeat(localAngle + euler.z, 360);
        public void Translate(Vector3 v) => position += rotation * v;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float due;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.Resume(c);
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }
}
