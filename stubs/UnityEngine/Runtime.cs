// Stand-in for the rest of the Unity engine that the scripts call: Time, Input, Random, Debug,
// PlayerPrefs (a file under persistentDataPath), Application, Handheld, LayerMask, WWW (file:// from
// disk, http(s) from the config-server replacement folder, empty with an error when it can't be had),
// Texture2D, Sprite, and the state-only components (Camera, AudioSource, Light, ParticleSystem,
// TrailRenderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineHost.time;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 is known, and it reads true only on the frame of a tap. Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.tapFrame == EngineHost.frameCount;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>From min to max, max excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>From min to max, both included.</summary>
        public static float Range(float min, float max) => min + (float)(random.Next(0, 1 << 24) / (double)((1 << 24) - 1)) * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        internal static void Reload() => prefs = null;

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.DataPath;
        /// <summary>The game's own files: src/ as it ships beside the program.</summary>
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "src");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>
        /// The address is only printed; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public struct LayerMask
    {
        public static string LayerToName(int layer) => EngineHost.LayerNames[layer] ?? "";
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(EngineHost.LayerNames, n)).Where(i => i >= 0).Sum(i => 1 << i);
    }

    public class WWW : YieldInstruction, IDisposable
    {
        public byte[] bytes { get; } = new byte[0];
        /// <summary>
        /// The whole answer is read in the constructor, so isDone is always true. Yielding a WWW
        /// holds a coroutine no longer than yielding null.
        /// </summary>
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes);
        /// <summary>Null when the answer was read; else why not, and the answer is empty.</summary>
        public string error { get; }

        /// <summary>Reads the whole answer at once: a file:// address from disk, an http(s) address from ServerFolder/host/path.</summary>
        public WWW(string url)
        {
            Uri uri = new Uri(url);
            string path = uri.IsFile ? uri.LocalPath
                : EngineHost.ServerFolder == null ? null : Path.Combine(EngineHost.ServerFolder, uri.Host, uri.AbsolutePath.TrimStart('/'));
            if (path == null) error = "Cannot resolve destination host";
            else if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "404 Not Found";
        }

        /// <summary>
        /// Only the image size is copied into the texture and no pixels are kept. Unity loads the
        /// pixel data as well.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            var image = StbImageSharp.ImageResult.FromMemory(bytes);
            texture.width = image.Width;
            texture.height = image.Height;
        }

        public void Dispose() { }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        /// <summary>
        /// Only rect is kept; the texture and pivot are ignored, unlike Unity's Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class Material : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// An enabled camera on an inactive object can be returned here. Unity's Camera.main
        /// considers only cameras that are active and enabled.
        /// </summary>
        public static Camera main => EngineHost.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    public class TrailRenderer : Component
    {
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float duration = 1;
        public void Play() { }
    }

    /// <summary>The Android Java bridge: there is no Java VM here, so it fails as it does off Android.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => throw new InvalidOperationException("no Java VM");
        public T GetStatic<T>(string fieldName) => throw new InvalidOperationException("no Java VM");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new InvalidOperationException("no Java VM");
    }
}
