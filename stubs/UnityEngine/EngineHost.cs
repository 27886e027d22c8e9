// The engine stand-in's frame loop and the host's entry points (not Unity's API): register and load
// scenes, run frames for a time, press the mouse for one frame, reset everything between runs.
// A frame runs scene loading, Start for newly active scripts, the physics steps, Update, coroutines,
// then Invoke, as the engine does; an exception thrown by a script is printed and the frame goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
        internal static int frameCount, tapFrame = -1;
        internal static double time, physicsTime;
        static bool building;

        /// <summary>Game time that one frame takes at a time scale of 1.</summary>
        public const float FrameTime = 0.02f;
        /// <summary>Setting: the folder behind Application.persistentDataPath (PlayerPrefs, downloads).</summary>
        public static string DataPath = ".data";
        /// <summary>Setting: the config-server replacement folder that http(s) addresses are read from; null fails as offline.</summary>
        public static string ServerFolder;
        /// <summary>Project setting: the names of the layers.</summary>
        public static readonly string[] LayerNames = new string[32];
        /// <summary>Every exception a script threw since the last reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> Objects => objects;
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Destroys the loaded scene's objects, but those kept by DontDestroyOnLoad, builds the scene, then awakes it.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyTree();
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null) AwakeUnder(go);
        }

        /// <summary>Runs frames until seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-4) Frame();
        }

        /// <summary>A touch: Input.GetMouseButtonDown(0) is true for the one frame that this runs.</summary>
        public static void Tap()
        {
            tapFrame = frameCount + 1;
            Frame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (!go.destroyed) go.DestroyTree();
            objects.Clear();
            components.Clear();
            invokes.Clear();
            Errors.Clear();
            frameCount = 0;
            tapFrame = -1;
            time = physicsTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            UnityEngine.SceneManagement.SceneManager.pending = null;
            PlayerPrefs.Reload();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            AudienceNetwork.AudienceNetworkAds.NoFill = false;
            UnityEngine.Advertisements.Advertisement.Reset();
            Facebook.Unity.FB.Reset();
            Billing.Paid = false;
        }

        internal static void Frame()
        {
            frameCount++;
            UnityEngine.SceneManagement.SceneManager.Tick();
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            MonoBehaviour[] all = components.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && mb.awoken && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            for (physicsTime += Time.deltaTime; physicsTime >= Time.fixedDeltaTime - 1e-6; physicsTime -= Time.fixedDeltaTime)
                Physics.Step(Time.fixedDeltaTime);
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && mb.started) Call(mb, "Update");
            foreach (MonoBehaviour mb in all)
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (mb.coroutines.Contains(c) && c.ready) c.Step();
            foreach (var invoke in invokes.Where(i => i.time <= Time.time + 1e-4).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target) Call(invoke.target, invoke.method);
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Awake for each script under go that is now active in the hierarchy and has not awoken (not while a scene is built).</summary>
        internal static void AwakeUnder(GameObject go)
        {
            if (building) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false).ToList())
                if (!mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
        }

        /// <summary>Calls a message method (Awake, Start, Update, OnCollisionEnter...) whatever its access, if the script has it.</summary>
        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            var key = (mb.GetType(), method);
            if (!messages.TryGetValue(key, out MethodInfo info))
                messages[key] = info = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { info?.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>The fields that the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
            return fields[type] = list;
        }

        /// <summary>As the engine's deserializer does, a new script's serialized lists, arrays, strings and [Serializable] objects are never null.</summary>
        internal static void InitSerialized(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    || (!t.IsSubclassOf(typeof(Object)) && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)))
                    f.SetValue(c, Activator.CreateInstance(t, true));
            }
        }
    }
}
