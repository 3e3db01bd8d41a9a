// Stand-in for Unity's rendering, animation and audio components: they keep the values set on them; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Orthographic }

    public class Texture : Object
    {
        public int width = 1;
        public int height = 1;
    }
    public class Texture2D : Texture
    {
        // Alpha of each pixel, row by row from the bottom, when the data gives it; opaque white otherwise.
        public float[] alpha;
        public Color GetPixel(int x, int y)
        {
            if (alpha == null || alpha.Length < width * height) return Color.white;
            return new Color(1f, 1f, 1f, alpha[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]);
        }
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public Texture mainTexture = new Texture2D();
        public string[] shaderKeywords = new string[0];

        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            shaderKeywords = source.shaderKeywords.ToArray();
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetFloat(int nameID, float value) { floats["#" + nameID] = value; }
        /// <summary>
        /// The nameID is ignored and the texture always replaces mainTexture, unlike Unity, which
        /// sets the texture property with that ID.
        /// </summary>
        public void SetTexture(int nameID, Texture value) { mainTexture = value; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { floats[propertyName + ".x"] = offset.x; floats[propertyName + ".y"] = offset.y; }
    }

    public class Renderer : Component
    {
        Material shared;
        Material own;
        public bool enabled = true;
        public int sortingOrder;

        public Material sharedMaterial { get { return shared ?? (shared = new Material()); } set { shared = value; own = null; } }
        public Material material
        {
            get { return own ?? (own = new Material(sharedMaterial)); }
            set { own = value; }
        }
        /// <summary>
        /// This gives a new one-element array holding only material, unlike Unity, which returns
        /// every material on the renderer.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera" && c.enabled); }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // A plain orthographic view centred on the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // This and WorldToScreenPoint ignore the camera's rotation and its orthographic flag,
            // unlike Unity, which applies the camera's rotation and uses a perspective projection
            // when orthographic is false.
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Values between keys are blended linearly, unlike Unity, which uses the keys' tangents
        /// for a smooth curve; before the first key or after the last key, that key's value is
        /// returned.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }

    // Keeps the parameters the game sets; no state machine runs.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object { public float length = 1f; }

    // Plays silently: isPlaying stays true until the clip's length has passed (looping clips until stopped).
    public class AudioSource : Behaviour
    {
        float endTime;
        bool playing;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public readonly List<string> played = new List<string>(); // what was heard: not while AudioListener.volume is 0
        bool audible { get { return AudioListener.volume > 0; } }

        public bool isPlaying { get { return playing && (loop || Time.unscaledTime < endTime); } }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            // The end time is the clip length alone, whatever the pitch, unlike Unity, where a
            // higher pitch makes the clip finish sooner.
            endTime = Time.unscaledTime + clip.length;
            if (audible) played.Add(clip.name);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null && audible) played.Add(oneShot.name); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
