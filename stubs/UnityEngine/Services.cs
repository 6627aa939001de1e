// Stand-in for the Unity engine (UnityEngine): logging, application, PlayerPrefs, Resources,
// input, time, screen and camera, and the audio, animation and effect components, which hold
// their state and show nothing (AudioSource prints what it plays).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where log lines go; the player and the tests may listen.</summary>
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) => output(message + string.Empty);
        public static void LogWarning(object message) => output("warning: " + message);
        public static void LogError(object message) => output("error: " + message);
    }

    public static class Application
    {
        public static bool isEditor { get; set; }
        public static void OpenURL(string url) => Debug.output("open url: " + url);
        /// <summary>
        /// Only sets Engine.quitRequested, while Unity's Quit shuts the player down (and is ignored
        /// in the Editor).
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 pixels, while Unity reports the size of the actual display or
        /// window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// One fixed camera that is never null, whereas Unity's Camera.main looks up the enabled
        /// camera tagged MainCamera and gives null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();
        /// <summary>Screen points are world points here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores cam and always returns true, while Unity returns false when the screen point's
        /// ray does not meet the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    /// <summary>In memory; Save writes the file when something changed since the last write.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static bool dirty;

        internal static void Reset() { values.Clear(); dirty = false; }

        /// <summary>Reads the file at path, if there is one.</summary>
        public static void Load(string file)
        {
            path = file;
            values.Clear();
            dirty = false;
            if (!File.Exists(file)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var p in doc.RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
        }

        static void Set(string key, object v)
        {
            if (values.TryGetValue(key, out var old) && Equals(old, v)) return;
            values[key] = v;
            dirty = true;
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) dirty = true; }
        public static void Save()
        {
            if (!dirty) return;
            dirty = false;
            File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
    public class Sprite : Object { }
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
    public class AudioClip : Object { }

    /// <summary>Finds Resources/NAME.* beside the program.</summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string name)
        {
            var dir = Path.GetDirectoryName(Path.Combine(folder, name));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(name) + ".*").FirstOrDefault();
            if (file == null) return null;
            if (file.EndsWith(".png")) return new Sprite { name = Path.GetFileNameWithoutExtension(file) };
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
        /// <summary>
        /// Casts what Load built, which is only a Sprite or a TextAsset, so asking for another type
        /// such as AudioClip or Font gives null, where Unity would load that asset.
        /// </summary>
        public static T Load<T>(string name) where T : Object => Load(name) as T;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    /// <summary>The keys the player holds for this frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip)
        {
            if (enabled) Debug.output("sound: " + (clip == null ? "null" : clip.name));
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string lastTrigger, state;
        public bool playing = true;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { lastTrigger = name; }
        public void Play(string stateName) { state = stateName; playing = true; }
        public void Play(int stateNameHash) { state = stateNameHash.ToString(); playing = true; }
        public void Stop() { playing = false; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor, endColor;
        Vector3[] positions = new Vector3[0];
        public int numPositions
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class PropertyAttribute : Attribute { }
    /// <summary>
    /// The tooltip text is dropped, while Unity keeps it in the attribute's tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2, Type type3) { types = new[] { type, type2, type3 }; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
