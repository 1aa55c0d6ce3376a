// Stand-in for the game engine's (Unity's) UI (UnityEngine.UI), events (UnityEngine.Events), event system
// (UnityEngine.EventSystems) and scene management namespace: the components hold their data; the host presses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// These components only hold data and fire their listeners when the host acts on them. Unlike
    /// Unity's UI, none of them draws anything or reads input by itself.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        List<Action> listeners = new List<Action>();
        public void AddListener(Action a) { listeners.Add(a); }
        public void Invoke() { foreach (Action a in listeners.ToList()) a(); }
        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent)MemberwiseClone();
            e.listeners = new List<Action>(listeners);
            return e;
        }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) { listeners.Add(a); }
        public void Invoke(T v) { foreach (Action<T> a in listeners.ToList()) a(v); }
        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent<T>)MemberwiseClone();
            e.listeners = new List<Action<T>>(listeners);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color highlightedColor;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable { }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue = 1;
        float current;
        /// <summary>
        /// The value is clamped to 0..maxValue, because this stub has no minValue, unlike Unity's
        /// Slider.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, 0, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public Text textComponent;
        string value = "";
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (textComponent != null) textComponent.text = value;
            }
        }
    }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }
    }

    public class BaseEventData
    {
        public GameObject selectedObject;
        public BaseEventData(EventSystem eventSystem) { selectedObject = eventSystem == null ? null : eventSystem.currentSelectedGameObject; }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit";
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManager { }
}
