// Stand-in for the Unity engine's services and plain components: Debug, Application, Screen,
// Handheld, Resources (JSON data assets beside the assembly), Renderer, Material, Sprite,
// AudioClip/AudioSource, Camera, ParticleSystem, Canvas, CanvasGroup, GUI, Font. Components here keep
// their state only; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        /// <summary>
        /// DrawRay draws nothing in this stub, where Unity draws the ray as a line in the Scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, tvOS }

    public static class Application
    {
        static string dataPath;
        // The save folder: the PERSISTENT_DATA_PATH setting, or a folder in the user's data folder.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                               ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unlike Unity, where persistentDataPath is read-only, this stub lets the host set the
            // save folder.
            set { dataPath = value; }
        }
        /// <summary>
        /// Unity's platform and systemLanguage are read-only and report the real device. In this
        /// stub both are settable and start fixed at LinuxPlayer and English.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// The URL is only printed; Unity opens it in the browser or handling app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 and settable here, while Unity's Screen.width
        /// and Screen.height are read-only and give the real display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Handheld
    {
        /// <summary>
        /// The movie is only printed, and the call returns at once. Unity plays it full screen on a
        /// handheld device.
        /// </summary>
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode = FullScreenMovieControlMode.Full) =>
            Console.WriteLine("PlayFullScreenMovie: " + path);
    }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // A data asset is Resources/<path>.json beside the assembly, read into a new
        // ScriptableObject of the asked type; other assets come back as blank named placeholders.
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path + "|" + type.Name, out var cached)) return cached;
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (File.Exists(file))
                {
                    asset = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                }
            }
            else if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                asset = (Object)Activator.CreateInstance(type, true);
            if (asset != null) asset.name = Path.GetFileName(path);
            loaded[path + "|" + type.Name] = asset;
            return asset;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { }
    public class Sprite : Object { public Texture2D texture; public Rect rect; }
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        [NoClone] bool visible;
        [NoClone] bool enabledValue = true;
        public Material material = new Material();
        public bool enabled
        {
            get => enabledValue;
            set { enabledValue = value; if (gameObject.activeInHierarchy) { if (value) Activate(); else Deactivate(); } }
        }
        internal override bool IsEnabled => enabledValue;
        // An active renderer counts as visible.
        internal override void Activate()
        {
            base.Activate();
            if (!visible) { visible = true; gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver); }
        }
        internal override void Deactivate()
        {
            if (visible) { visible = false; gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver); }
        }
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { public float length; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake;
        [NoClone] bool playing, paused;
        public bool isPlaying => playing && !paused;
        public float time { get; set; }
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        /// <summary>
        /// In this stub, volumeScale is ignored and the clip is only remembered in lastOneShot.
        /// Unity plays it at that volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
        public AudioClip lastOneShot { get; private set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour { }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }

    // A font whose characters all advance by 0.6 of the font size.
    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { index = ch, size = size, advance = Mathf.RoundToInt(size * 0.6f) };
            return true;
        }
    }
    public struct CharacterInfo { public int index, size, advance; }
    public class GUISkin : Object { public GUIStyle box = new GUIStyle(), label = new GUIStyle(); }
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; normal = other.normal; }
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUIStyleState { public Color textColor; public Texture2D background; }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public static class GUI
    {
        // Every text OnGUI has drawn, oldest first and never cleared, so a host or test can read the latest.
        public static readonly List<string> drawn = new List<string>();
        public static void Label(Rect position, string text) => drawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
        public static void Box(Rect position, string text) => drawn.Add(text);
        public static void Box(Rect position, string text, GUIStyle style) => drawn.Add(text);
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position; public Color32 startColor; public float startSize, remainingLifetime; }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }
        public int maxParticles = 1000;
        public bool playOnAwake = true;
        [NoClone] bool playing, started;
        public MainModule main => new MainModule { ps = this };
        public bool isPlaying => playing;
        /// <summary>
        /// Pause also clears playing, so a paused system counts as stopped here. In Unity,
        /// isStopped stays false while paused.
        /// </summary>
        public bool isStopped => !playing;
        internal override void OnAwake() { if (playOnAwake) playing = true; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) c.playing = true; }
        public void Stop() => Stop(true);
        /// <summary>
        /// The stop behavior argument is ignored here: particles are never cleared, unlike Unity
        /// with StopEmittingAndClear.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) c.playing = false;
        }
        public void Pause() { playing = false; }
        public void Clear() { }
        // Playback position; Simulate fast-forwards it by t (from 0 on restart), then pauses.
        public float time { get; set; }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren, bool restart) { time = (restart ? 0 : time) + t; playing = false; }
        /// <summary>
        /// GetParticles always reports 0 particles and SetParticles does nothing here, where Unity
        /// copies the live particles in and out.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}
