// Stand-in for the Unity engine: UI components, events and scene management, with only the
// members that src/ and the host use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call) => calls.Add(call);

        /// <summary>Calls each listener; an exception is logged, as Unity's.</summary>
        public void Invoke()
        {
            foreach (Action call in calls.ToArray()) Engine.Guard(call);
        }

        internal UnityEvent Copy()
        {
            var copy = new UnityEvent();
            copy.calls.AddRange(calls);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Pointer down and up on a control.</summary>
    public class EventTrigger : Behaviour
    {
        public Events.UnityEvent pointerDown = new Events.UnityEvent();
        public Events.UnityEvent pointerUp = new Events.UnityEvent();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public Events.UnityEvent onValueChanged = new Events.UnityEvent();

        /// <summary>Fires onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
