// Stand-ins for Unity's UI: graphics and controls that keep their state, UnityEvents, and an event
// system through which the host clicks and types, so that inactive, disabled or non-interactable
// controls ignore input as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    /// <summary>The host's way into the UI: it sends a click or typed text to a control, as the
    /// event system would send it to the handler under the pointer.</summary>
    public static class EventSystem
    {
        /// <summary>Clicks the first active and enabled click handler on the target or above it;
        /// false when nothing takes the click.</summary>
        public static bool Click(GameObject target)
        {
            var handler = Handler<IPointerClickHandler>(target);
            if (handler == null) return false;
            if (handler is UI.Selectable s && !s.IsInteractable()) return false;
            Send(() => handler.OnPointerClick(new PointerEventData()));
            return true;
        }

        /// <summary>Selects all of an input field's text and types over it, one character at a time.</summary>
        public static bool Type(GameObject target, string text)
        {
            var field = target != null && target.activeInHierarchy ? target.GetComponent<UI.InputField>() : null;
            if (field == null || !field.isActiveAndEnabled || !field.IsInteractable()) return false;
            Send(() =>
            {
                if (text.Length == 0) field.text = "";
                for (int i = 0; i < text.Length; i++) field.text = i == 0 ? text.Substring(0, 1) : field.text + text[i];
            });
            return true;
        }

        static readonly List<Component> s_Hovered = new List<Component>();

        /// <summary>Touch-style pointer: while the pointer is down, the enter and exit handlers
        /// whose rectangles (in screen pixels) hold it are told it entered; on release, all exit.</summary>
        internal static void UpdatePointer()
        {
            var now = new List<Component>();
            if (Input.GetMouseButton(0))
            {
                Vector3 p = Input.mousePosition;
                foreach (var root in Engine.Roots())
                    foreach (var c in root.GetComponentsInChildren<Component>())
                        if ((c is IPointerEnterHandler || c is IPointerExitHandler) && c is Behaviour b && b.isActiveAndEnabled &&
                            c.transform is RectTransform rt && Contains(rt, p))
                            now.Add(c);
            }
            foreach (var c in s_Hovered.ToArray())
                if (!now.Contains(c) && !c.m_Destroyed && c is IPointerExitHandler exit) Send(() => exit.OnPointerExit(new PointerEventData()));
            foreach (var c in now)
                if (!s_Hovered.Contains(c) && c is IPointerEnterHandler enter) Send(() => enter.OnPointerEnter(new PointerEventData()));
            s_Hovered.Clear();
            s_Hovered.AddRange(now);
        }

        static bool Contains(RectTransform rt, Vector3 p)
        {
            Vector3 c = rt.position, s = rt.lossyScale;
            float hw = Math.Abs(rt.sizeDelta.x * s.x) / 2f, hh = Math.Abs(rt.sizeDelta.y * s.y) / 2f;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }

        static void Send(Action send)
        {
            try { send(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static T Handler<T>(GameObject target) where T : class
        {
            if (target == null || !target.activeInHierarchy) return null;
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (c is Behaviour b && b.isActiveAndEnabled) return c;
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Interactable itself, and every CanvasGroup above it lets it be.
        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        readonly OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
