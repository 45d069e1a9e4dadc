// Stand-ins for the parts of Unity's UI system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events) the game's test scenes and UI extension use: Button/Selectable with their visual
// state, pointer event data and handler interfaces, EventTrigger, UnityEvent. The host's click sends the
// pointer events a touch would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>Hands each pointer event to its virtual method.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, ISubmitHandler, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler
    {
        /// <summary>
        /// Each handler here does nothing, while Unity's EventTrigger invokes the callbacks
        /// registered in its triggers list for that event.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }

    /// <summary>Sends a touch on an object as the pointer events a real touch would, to every handler on it.</summary>
    public static class ExecuteEvents
    {
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            // A mouse button's pointer id is -1 for the left, -2 for the right, -3 for the middle.
            PointerEventData data = new PointerEventData { button = button, pointerId = -1 - (int)button, pointerPress = target, pointerEnter = target, clickCount = 1 };
            Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data));
        }

        /// <summary>Calls each handler of the target; one that throws is logged and the others still run, as in Unity.</summary>
        static void Execute<T>(GameObject target, Action<T> call)
        {
            // Calls components whatever their enabled state, while Unity's ExecuteEvents skips a
            // Behaviour that is not active and enabled.
            foreach (T h in target.GetComponents<T>())
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Disabled = 3,
        }

        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// Reads only the field; Unity also returns false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        /// <summary>The visual state the last transition asked for.</summary>
        public string State { get; private set; } = "Normal";

        protected virtual void DoStateTransition(SelectionState state, bool instant) { State = state.ToString(); }

        /// <summary>
        /// Reacts to any button, where Unity's Selectable ignores all but the left one.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { if (m_Interactable) DoStateTransition(SelectionState.Pressed, false); }
        /// <summary>
        /// Goes to Normal even when not interactable or still under the pointer; Unity re-evaluates
        /// the state here, so it can pick Disabled or Highlighted, and only for the left button.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { DoStateTransition(SelectionState.Normal, false); }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && interactable) m_OnClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            // Unity's Button also shows Pressed and fades back after a submit; this stub only
            // invokes onClick.
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }
}
