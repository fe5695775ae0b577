// Stand-in for Unity's runtime (UnityEngine): the object model. Not Unity; only what the game, Play and tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj) { Host.QueueDestroy(obj); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Cloner.Clone(go, out _);
            var c = (Component)(Object)original;
            Cloner.Clone(c.gameObject, out var map);
            return (T)map[c];
        }

        /// <summary>
        /// For a child object this stub keeps the whole root hierarchy, unlike Unity, where
        /// DontDestroyOnLoad works only on root objects and their components.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        // as in Unity, a destroyed object equals null
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, asset, pendingDestroy;
        private bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            Host.Register(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value && activeInHierarchy) Host.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) Host.Awake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (Transform t in g.transform) Collect(t.gameObject, list);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Host.Send(mb, methodName, value);
        }

        /// <summary>
        /// Only a whole name is matched here, unlike Unity's Find, which also accepts a
        /// slash-separated path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.Live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Host.StopCoroutine(routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }

        // world position is kept; rotation and scale do not carry to children in this stand-in
        public void SetParent(Transform p)
        {
            var world = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = world;
            if (p != null && gameObject.activeInHierarchy) Host.AwakeTree(gameObject);
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// Only direct children are matched by whole name, unlike Unity's Find on a transform,
        /// which also follows a slash-separated path.
        /// </summary>
        public Transform FindChild(string n) { return children.FirstOrDefault(c => c.name == n && !c.gameObject.pendingDestroy); }

        public void LookAt(Transform target)
        {
            if (target != null) LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal double resumeAt;
        internal int lastFrame;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class MissingReferenceException : Exception { }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error rather than to a console, and Warning and Error levels are
        /// not provided.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Time
    {
        internal static int frame;
        /// <summary>
        /// The step is fixed at a sixtieth of a second and time is the frame count divided by 60,
        /// unlike Unity, where both follow real elapsed time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)(frame / 60.0); } }
    }
}
