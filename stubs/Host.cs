// Stand-in for Unity's runtime (UnityEngine): the host side, which the start (Play) and the tests drive.
// It registers scenes and resources, runs frames (Start, FixedUpdate, physics, Update, coroutines, end-of-frame
// destroys) on simulated time, and sets the input. Not Unity; only what the game, Play and tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static bool assetMode, deferAwake;
        private static int pendingScene = -1;
        internal static int activeScene = -1;

        /// <summary>Every live object, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return Live; } }

        public static void Reset()
        {
            Live.Clear(); scenes.Clear(); resources.Clear(); destroyQueue.Clear(); coroutines.Clear();
            pendingScene = activeScene = -1;
            Time.frame = 0;
            Input.Clear();
            Physics.contacts.Clear();
            EventSystems.EventSystem.current = null;
        }

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
        public static void AddResource(string path, Object obj) { resources[path] = obj; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }
        internal static string SceneName(int index) { return index < 0 ? "" : scenes[index].name; }
        internal static void RequestScene(int index) { pendingScene = index; }

        /// <summary>Builds a prefab (an asset): not in any scene, never started, copied by Instantiate.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            assetMode = true;
            try { return build(); }
            finally { assetMode = false; }
        }

        internal static void Register(GameObject go)
        {
            go.asset = assetMode;
            if (!assetMode) Live.Add(go);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !deferAwake && !mb.gameObject.asset)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb is EventSystems.EventSystem es) EventSystems.EventSystem.current = es;
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var c in go.components.ToList()) Awake(c);
            foreach (Transform t in go.transform) AwakeTree(t.gameObject);
        }

        // one frame: scene load, Start, FixedUpdate, physics, Update, coroutines, end-of-frame destroys
        public static void Step()
        {
            Time.frame++;
            if (pendingScene >= 0) LoadPending();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, unlike Unity, whose fixed timestep of
            // 0.02 s by default runs it zero or more times per frame.
            Broadcast("FixedUpdate");
            Physics.Step();
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            FlushDestroy();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Press(string name) { Input.Down(name); Step(); }

        public static void Hold(string name, float seconds)
        {
            Input.Down(name);
            Input.held.Add(name);
            Run(seconds);
            Input.held.Remove(name);
        }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        /// <summary>A mouse click on the nth (from 1) active button of that name; false when there is none.</summary>
        public static bool Click(string name, int nth = 1)
        {
            var button = Live.Where(g => g.name == name && g.activeInHierarchy && !g.pendingDestroy)
                .Select(g => g.GetComponent<UI.Button>()).Where(b => b != null && b.enabled).Skip(nth - 1).FirstOrDefault();
            if (button == null) return false;
            Input.Down("Mouse0");
            // onClick is invoked directly here, unlike Unity, where a click reaches a Button
            // through the EventSystem and does nothing when the Button is not interactable.
            try { button.onClick.Invoke(); }
            catch (Exception e) { LogException(e); }
            Step();
            return true;
        }

        private static void LoadPending()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var g in Live.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            activeScene = index;
            int first = Live.Count;
            deferAwake = true;
            try { scenes[index].build(); }
            finally { deferAwake = false; }
            foreach (var g in Live.Skip(first).Where(g => g.transform.parent == null).ToList())
                if (g.activeSelf) AwakeTree(g);
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Live.ToList().Where(g => g.activeInHierarchy && !g.pendingDestroy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in Running().ToList())
                {
                    if (mb.started || !mb.awoken || !mb.enabled || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    any = true;
                    Call(mb, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in Running().ToList())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.pendingDestroy)
                    Call(mb, message);
        }

        private static MethodInfo[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name));
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        // SendMessage: the method of that name, with the value when it takes one
        internal static void Send(MonoBehaviour mb, string name, object value)
        {
            var all = Methods(mb.GetType(), name);
            // A missing method is skipped silently here, unlike Unity's SendMessage with its
            // default RequireReceiver option, which logs an error.
            var m = all.FirstOrDefault(x => x.GetParameters().Length == 1) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(value, ps[0].ParameterType) };
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type);
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.routine == routine)) c.done = true;
        }

        private static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frame;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                c.wait = c.routine.Current;
                // Waits count frames at a fixed 60 per second, unlike Unity, where WaitForSeconds
                // follows scaled game time.
                if (c.wait is WaitForSeconds w) c.resumeAt = Time.frame / 60.0 + w.seconds;
                if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
            }
            catch (Exception e)
            {
                LogException(e);
                c.done = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.gameObject.pendingDestroy || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.lastFrame >= Time.frame) continue;
                bool ready = c.wait is WaitForSeconds ? Time.frame / 60.0 + 1e-6 >= c.resumeAt
                    : c.wait is Coroutine other ? other.done : true;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null) return;
            if (obj is GameObject g) g.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        private static void FlushDestroy()
        {
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var o in queue)
            {
                if (o is GameObject g) DestroyNow(g);
                else if (o is Component c && !(c is Transform)) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
        }

        private static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform t in g.transform) DestroyNow(t.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            Live.Remove(g);
        }
    }

    // Instantiate: copies the hierarchy as Unity serializes it (public and [SerializeField] fields, and the
    // stand-in components' own state); references into the copied hierarchy point at the copy.
    internal static class Cloner
    {
        public static GameObject Clone(GameObject original, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            var copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
            if (copy.activeSelf) Host.AwakeTree(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag };
            map[src] = g;
            map[src.transform] = g.transform;
            if (!src.activeSelf) g.SetActive(false);
            if (parent != null) g.transform.SetParent(parent);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform t in src.transform) CopyTree(t.gameObject, g.transform, map);
            return g;
        }

        private static readonly object Skip = new object();

        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly value-type fields are still copied here, unlike Unity's serializer,
                    // which skips readonly fields.
                    if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly && !f.FieldType.IsValueType) continue;
                    bool own = t.Assembly == typeof(Host).Assembly;
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var v = CopyValue(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (type.IsValueType || type.Attributes.HasFlag(TypeAttributes.Serializable) && !(v is Delegate))
            {
                var n = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                CopyFields(v, n, type, map);
                return n;
            }
            return Skip;
        }
    }
}
