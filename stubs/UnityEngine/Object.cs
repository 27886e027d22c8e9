// Stand-in for the Unity engine's object model: Object (with Unity's null for destroyed objects),
// GameObject, Component, Behaviour, MonoBehaviour, coroutines, Invoke and the inspector attributes.
// Only the members the game's scripts call; the frame loop that drives them is in EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Clones the whole GameObject tree of original (under parent, at its local place) and returns the clone of original.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in EngineHost.SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            if (parent != null) copy.transform.SetParent(parent, false);
            EngineHost.AwakeUnder(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.active = source.active;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        /// <summary>Copies a serialized value: references into the cloned tree point at the clones, lists, arrays and [Serializable] objects are copied.</summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object clone) ? clone : o;
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object copied = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in EngineHost.SerializedFields(type))
                f.SetValue(copied, CopyValue(f.GetValue(value), map));
            return copied;
        }

        /// <summary>
        /// The object is removed at once here, while Unity defers Destroy to the end of the frame.
        /// No OnDisable or OnDestroy is sent, and destroying a Transform is silently ignored, where
        /// Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                (c as MonoBehaviour)?.coroutines.Clear();
                c.gameObject.components.Remove(c);
                EngineHost.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            EngineHost.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            EngineHost.components.Add(c);
            return c;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating only clears the coroutines of every MonoBehaviour beneath. Unity also sends
        /// OnDisable to those scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) EngineHost.AwakeUnder(this);
            else foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) mb.coroutines.Clear();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            EngineHost.InitSerialized(c);
            EngineHost.AwakeUnder(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        internal IEnumerable<T> GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (T c in components.OfType<T>()) yield return c;
            foreach (Transform child in transform.children.ToList())
                foreach (T c in child.gameObject.GetComponentsInChildren<T>(includeInactive)) yield return c;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                (c as MonoBehaviour)?.coroutines.Clear();
                EngineHost.components.Remove(c);
            }
            EngineHost.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Setting enabled only stores the flag. Unity also sends OnEnable or OnDisable when the
        /// value changes.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs routine to its first yield at once; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this, frame = EngineHost.frameCount };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return c;
            }
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The end time is fixed when the instance is built, so a cached instance that is yielded
        /// again no longer waits. Unity times the wait from each yield.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
        internal override bool keepWaiting => Time.time < until - 1e-4f;
    }

    /// <summary>
    /// Coroutine does not override keepWaiting, so a routine that yields another Coroutine resumes
    /// on the next frame. In Unity, the caller waits until the yielded coroutine finishes.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal int frame;
        YieldInstruction waitFor;

        internal bool ready => frame < EngineHost.frameCount && !(waitFor?.keepWaiting ?? false);

        internal void Step()
        {
            frame = EngineHost.frameCount;
            try
            {
                if (routine.MoveNext()) { waitFor = routine.Current as YieldInstruction; return; }
            }
            catch (Exception e) { EngineHost.Report(e); }
            owner.coroutines.Remove(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    /// <summary>
    /// The type is ignored, so AddComponent adds nothing extra. Unity's RequireComponent also adds
    /// the named component when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
