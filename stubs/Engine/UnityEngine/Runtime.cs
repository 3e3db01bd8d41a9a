// Stand-in for Unity's runtime services: Time, Input, Screen, SystemInfo, Application, PlayerPrefs, Resources, Debug, WWW, AssetBundle; the host sets what a device would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
    public enum ScreenOrientation { Portrait }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity's smoothDeltaTime averages recent frames, but here it is exactly deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void Reset()
        {
            timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static Touch[] touchList = new Touch[0];

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// A key given to PressKey is down for one frame and counts as up in the next, like a tap.
        /// Unity reports up only in the frame the key is really released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
        /// <summary>
        /// An axis the host never set gives 0 here. Unity throws an ArgumentException for a name
        /// missing from its input settings, and it smooths keyboard axes, which this does not.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        // Host side: what the device reports for the next frame.
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }
        public static void SetMouseButton(int button, bool isDown)
        {
            if (buttons[button] != isDown) { if (isDown) buttonsDown[button] = true; else buttonsUp[button] = true; }
            buttons[button] = isDown;
        }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
        internal static void EndFrame()
        {
            Array.Clear(buttonsDown, 0, 3);
            Array.Clear(buttonsUp, 0, 3);
        }
        internal static void Reset()
        {
            pressed.Clear(); down.Clear(); up.Clear(); axes.Clear();
            Array.Clear(buttons, 0, 3); EndFrame();
            touchList = new Touch[0];
            acceleration = Vector3.zero; mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These stay 768 by 1024 unless the host assigns them. In Unity both are read-only and
        /// give the real screen size.
        /// </summary>
        public static int width = 768;
        public static int height = 1024;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsAccelerometer { get; set; }
    }

    public static class Application
    {
        static string dataPath;
        public static int loadedLevel { get; internal set; }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This defaults to LinuxPlayer and the host may set it, whereas in Unity it is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath
        {
            get { return dataPath; }
            // This is read-only in Unity. Here, setting it creates the folder and drops the cached
            // PlayerPrefs, so the next access reads that folder's file.
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        /// <summary>
        /// This only prints the address, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    // Kept in a JSON file under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return prefs;
            }
        }
        internal static void Reload() { prefs = null; }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }
        static void Set(string key, object value) { Prefs[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void Save() { if (prefs != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static GameObject LoadPrefab(string name)
        {
            if (prefabs.TryGetValue(name, out GameObject go)) return go;
            string file = Path.Combine(Engine.ResourcesPath, name + ".json");
            string variant = Path.Combine(Engine.ResourcesPath, name + "." + Application.platform + ".json");
            go = File.Exists(variant) ? Loader.BuildPrefab(Variant(File.ReadAllText(file), File.ReadAllText(variant)))
                : File.Exists(file) ? Loader.BuildPrefab(File.ReadAllText(file)) : null;
            return prefabs[name] = go;
        }

        // A platform's build ships its own version of a prefab: <name>.<platform>.json maps object paths to what
        // differs there (its components, other values; children listed are added).
        static string Variant(string json, string variantJson)
        {
            JsonNode root = JsonNode.Parse(json);
            foreach (var pair in JsonNode.Parse(variantJson).AsObject())
            {
                JsonNode node = root;
                foreach (string part in pair.Key.Split('/'))
                    node = node["children"].AsArray().First(c => (string)c["name"] == part);
                foreach (var change in pair.Value.AsObject())
                {
                    if (change.Key != "children") node[change.Key] = change.Value.DeepClone();
                    else foreach (JsonNode child in change.Value.AsArray()) node["children"].AsArray().Add(child.DeepClone());
                }
            }
            return root.ToJsonString();
        }
        internal static void Clear() { prefabs.Clear(); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any type but GameObject gets a new empty object named after the path on each call,
            // never null. Unity returns the asset stored at that path, or null if there is none.
            if (systemTypeInstance == typeof(GameObject)) return LoadPrefab(path);
            var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = path;
            return asset;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Fetches file:// (relative to the player's folder) and http:// addresses when created; done at once.
    public class WWW
    {
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://")) text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, url.Substring(7)));
                else using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) }) text = client.GetStringAsync(url).Result;
            }
            catch (Exception e) { error = e.GetBaseException().Message; text = ""; }
        }
    }

    // A bundle is a JSON file naming its font assets: {"fonts": [{"name": "en_es_pt_fr_it", "atlas": "<texture name>"}]}.
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                var bundle = new AssetBundle { name = Path.GetFileName(path) };
                foreach (JsonNode font in JsonNode.Parse(File.ReadAllText(path))["fonts"].AsArray())
                    bundle.assets.Add(new TMPro.TextMeshProFont { name = (string)font["name"], atlas = new Texture2D { name = (string)font["atlas"] } });
                return bundle;
            }
            catch (Exception) { return null; }
        }
        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }
        // Frees the bundle: nothing more loads from it, and what was loaded from it goes too when unloadAllLoadedObjects.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object asset in assets) Destroy(asset);
            assets.Clear();
        }
    }

    public static class LayerMask
    {
        // Layer names of the project's settings (Resources/Layers.json: {"name": number}); the built-in ones otherwise.
        static Dictionary<string, int> layers;
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
                string file = Path.Combine(Engine.ResourcesPath, "Layers.json");
                if (File.Exists(file))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file))) layers[pair.Key] = pair.Value;
            }
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public class GUIContent { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
