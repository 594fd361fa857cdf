// Stand-in for the Unity engine: the UI components (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the
// SceneManagement namespace that the scripts import.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    /// <summary>
    /// Image has no members of its own in this stub, unlike the Unity UI Image, which adds a sprite
    /// and fill settings.
    /// </summary>
    public class Image : Graphic { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        [NonSerialized] private ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick { get { return clicked ?? (clicked = new ButtonClickedEvent()); } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
}
