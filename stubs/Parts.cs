// Stand-in for Unity's runtime (UnityEngine): input, resources, physics, navigation, and the renderer, sound,
// animation, particle and camera parts, which hold state only. Not Unity; only what the game, Play and tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        Mouse0
    }

    // buttons and keys by name, set by the host: down for the frame they go down, held while the host holds them
    public static class Input
    {
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Down(string name) { down.Add(name); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Clear() { down.Clear(); held.Clear(); axes.Clear(); }

        public static bool anyKeyDown { get { return down.Count > 0; } }
        /// <summary>
        /// An unknown button or axis gives false or 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for names not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()) || down.Contains(key.ToString()); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Host.resources.TryGetValue(path, out var o) ? o as T : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Host.resources.Where(r => r.Key.StartsWith(path + "/")).Select(r => r.Value).OfType<T>().ToArray();
        }
    }

    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    public class Renderer : Behaviour { }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// A trigger stays true here until it is set again, and GetBool reads it as true, unlike
        /// Unity, where a trigger resets once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                return Host.Live.Where(g => g.tag == "MainCamera" && g.activeInHierarchy && !g.pendingDestroy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        [NonSerialized] internal Vector3 force;
        public void AddForce(Vector3 f) { force += f; }
    }

    // colliders are spheres
    public class Collider : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    // walks straight toward its destination on the ground plane
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] internal Vector3? destination;
        /// <summary>
        /// This always returns true and keeps no path, unlike Unity, which returns false when the
        /// destination cannot be requested.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }

    internal static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private const float Friction = 0.8f;

        private static bool Usable(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.pendingDestroy; }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            var all = Host.Live.Where(g => g.activeInHierarchy && !g.pendingDestroy).SelectMany(g => g.components).ToList();
            // Gravity is never applied, though useGravity defaults to true, and velocity is scaled
            // by Friction every step, so a body pushed once slows to rest on its own. Unity
            // applies gravity when useGravity is set and adds no damping unless drag is set.
            foreach (var rb in all.OfType<Rigidbody>())
            {
                rb.velocity += rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                rb.transform.position += rb.velocity * dt;
                rb.velocity *= Friction;
                if (rb.velocity.sqrMagnitude < 1e-4f) rb.velocity = Vector3.zero;
            }
            foreach (var agent in all.OfType<NavMeshAgent>())
            {
                agent.velocity = Vector3.zero;
                if (!agent.enabled || agent.destination == null) continue;
                var pos = agent.transform.position;
                var to = new Vector3(agent.destination.Value.x - pos.x, 0, agent.destination.Value.z - pos.z);
                float stepLength = agent.speed * dt;
                var move = to.magnitude <= stepLength ? to : to.normalized * stepLength;
                agent.transform.position = pos + move;
                agent.velocity = move / dt;
                if (to.magnitude <= stepLength) agent.destination = null;
            }
            Contacts(all.OfType<Collider>().Where(c => c.enabled).ToList());
        }

        private static void Contacts(List<Collider> colliders)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (Body(a) == null && Body(b) == null) continue;
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius) now.Add((a, b));
                }
            foreach (var pair in contacts.ToList())
            {
                if (now.Contains(pair)) continue;
                contacts.Remove(pair);
                var (a, b) = pair;
                bool live = Usable(a) && Usable(b) && a.enabled && b.enabled;
                if (live && (a.isTrigger || b.isTrigger)) { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
            }
            // Only enter events are raised for solid contacts, and exit events only for triggers.
            // Unity also sends OnCollisionExit and the stay messages every physics step while
            // contact lasts.
            foreach (var pair in now)
            {
                if (!contacts.Add(pair)) continue;
                var (a, b) = pair;
                if (a.isTrigger || b.isTrigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision { collider = b });
                    Tell(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        private static Rigidbody Body(Collider c)
        {
            for (var t = c.transform; t != null; t = t.parent)
            {
                var rb = t.GetComponent<Rigidbody>();
                if (rb != null) return rb;
            }
            return null;
        }

        /// <summary>
        /// Messages reach only the collider's own object, unlike Unity, which also sends them to
        /// the object holding the attached Rigidbody.
        /// </summary>
        private static void Tell(Collider c, string message, object other)
        {
            if (!Usable(c)) return;
            foreach (var mb in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Call(mb, message, other);
        }
    }
}
