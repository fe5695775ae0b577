// Stand-in for Unity's runtime (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events,
// UnityEngine.SceneManagement). Not Unity; only what the game, Play and tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }

    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour
    {
        public Navigation navigation;
        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }

    public class Slider : Selectable
    {
        /// <summary>
        /// This stub has no minValue, so the lower bound is always 0; in Unity, value is clamped
        /// between minValue and maxValue.
        /// </summary>
        private float max = 1, current;
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public float value { get { return current; } set { current = Mathf.Clamp(value, 0, max); } }
    }

    public class LayoutGroup : UIBehaviour { }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    // each frame Submit clicks the selected button, and Up/Down/Left/Right follow its navigation
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        private GameObject selected;
        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject g) { selected = g; }

        void Update()
        {
            if (selected == null || !selected.activeInHierarchy) return;
            var s = selected.GetComponent<UI.Selectable>();
            // Submit here checks only that the button is enabled; Unity's Button also needs it to
            // be interactable.
            if (Input.GetButtonDown("Submit") && s is UI.Button b && b.enabled) b.onClick.Invoke();
            if (s == null) return;
            var nav = s.navigation;
            // The mode is ignored and only the four explicit targets are followed, whereas Unity
            // finds neighbours itself in the Automatic, Horizontal and Vertical modes.
            var next = Input.GetButtonDown("Up") ? nav.selectOnUp : Input.GetButtonDown("Down") ? nav.selectOnDown
                : Input.GetButtonDown("Left") ? nav.selectOnLeft : Input.GetButtonDown("Right") ? nav.selectOnRight : null;
            if (next != null && next.gameObject.activeInHierarchy) selected = next.gameObject;
        }
    }
}

namespace UnityEngine.Events
{
    // a call set in the inspector: a method on an object, with an optional argument; Instantiate re-points it
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentCall(Object target, string methodName, object argument = null)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void Invoke()
        {
            foreach (var c in calls.ToList())
            {
                var args = c.argument == null ? new object[0] : new object[] { c.argument };
                var m = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(x => x.Name == c.methodName && x.GetParameters().Length == args.Length);
                try { m.Invoke(c.target, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name { get { return Host.SceneName(buildIndex); } }
    }

    public static class SceneManager
    {
        // takes effect at the start of the next frame
        public static void LoadScene(int sceneBuildIndex) { Host.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Host.RequestScene(Host.SceneIndex(sceneName)); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.activeScene }; }
    }
}
