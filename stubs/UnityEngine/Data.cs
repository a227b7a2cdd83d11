// Stand-in for the Unity engine: time, input, camera, log, scenes, and the plain data components
// (animator, renderers, materials, sound, UI) that only store what they are given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always the fixed 0.02 s step here, whereas Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => Host.Step;
        public static float time => Host.frameCount * Host.Step;
        /// <summary>
        /// Equals game time here; in Unity it is real time since start, unaffected by time scale.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public enum KeyCode
    {
        None, Space, LeftArrow, RightArrow, UpArrow, DownArrow, Escape, LeftControl, Mouse0,
        A, D, E, H, L, N, O, P, Q, S, T, W
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        /// <summary>
        /// Only the left button is reported in this stub, so any other button number always gives
        /// false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message);
        public static void LogError(object message) => Host.Log.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.assets.TryGetValue(path, out var a) ? a : null;
    }

    public static class GUI
    {
        static readonly Dictionary<(float, float), string> shown = new Dictionary<(float, float), string>();
        public static void Label(Rect position, string text)
        {
            // Prints only when the text at that position changes, instead of drawing every OnGUI
            // call as Unity does.
            if (shown.TryGetValue((position.x, position.y), out var old) && old == text) return;
            shown[(position.x, position.y)] = text;
            Host.Screen.WriteLine("label: " + text);
        }
        internal static void Clear() => shown.Clear();
    }

    public class Camera : Behaviour
    {
        internal const float ScreenWidth = 800, ScreenHeight = 600;
        public float orthographicSize = 5;

        public static Camera main =>
            Host.objects.Where(g => g.live && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (ScreenHeight / 2);
            var offset = new Vector3((p.x - ScreenWidth / 2) * unit, (p.y - ScreenHeight / 2) * unit, p.z);
            return transform.position + transform.rotation * offset;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>The triggers set, in order, and the bools, for the host and the tests to read.</summary>
        public List<string> triggers = new List<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Clips that the host gives: a trigger's length and the event sent at its end.</summary>
        public Dictionary<string, (float length, string method)> clips = new Dictionary<string, (float, string)>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (gameObject.live && clips.TryGetValue(name, out var clip))
                Host.timers.Add((Time.time + clip.length, gameObject, clip.method));
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get => _material ??= new Material(null) { name = name + " (Instance)" };
            set => _material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static Shader Find(string name) => Host.shaders.TryGetValue(name, out var s) ? s : null;
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Material : Object
    {
        public Shader shader;
        public Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>How many times it was played, and the clips played once.</summary>
        public int plays;
        public List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => plays++;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>
        /// Interpolates linearly between keys. In Unity, keys made with new Keyframe(time, value)
        /// have zero tangents, so its curve eases in and out instead.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string _text = "";
        public string text
        {
            get => _text;
            set
            {
                if (value == _text) return;
                _text = value;
                if (gameObject.live) Host.Screen.WriteLine(name + ": " + value);
            }
        }
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>False once the scene has begun to unload, while its objects are destroyed.</summary>
        public bool isLoaded => name != null && !Host.unloading;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.active;
        public static void LoadScene(string sceneName) => LoadScene(Host.scenes.FindIndex(s => s.name == sceneName));
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Host.scenes.Count)
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: it is not in the build");
            else
                Host.pendingLoad = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile = new PostProcessingProfile();
    }

    public class PostProcessingProfile
    {
        public BloomModel bloom = new BloomModel();
    }

    public class BloomModel
    {
        public struct BloomSettings { public float intensity; }
        public struct Settings { public BloomSettings bloom; }
        public Settings settings { get; set; }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Host.DestroyNow(obj);
    }
}
