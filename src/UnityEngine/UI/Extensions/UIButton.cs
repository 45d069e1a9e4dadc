/*
 * Extends the UI Button with three serializable events that report which pointer button was used,
 * for press, release and click. Press and release force the Pressed and Normal visual states, and
 * a click runs the base submit before calling OnButtonClick.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/UI Button")]
    public class UIButton : Button, IPointerDownHandler, IPointerUpHandler
    {
        public UIButtonEvent OnButtonClick;
        public UIButtonEvent OnButtonPress;
        public UIButtonEvent OnButtonRelease;


        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            base.DoStateTransition(SelectionState.Pressed, false);
            if (OnButtonPress != null)
                OnButtonPress.Invoke(eventData.button);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            base.DoStateTransition(SelectionState.Normal, false);
            if (OnButtonRelease != null)
                OnButtonRelease.Invoke(eventData.button);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // An inactive or non-interactable button ignores the click, and neither the base
            // submit nor OnButtonClick runs.
            if (!IsActive() || !IsInteractable())
                return;
            base.OnSubmit(eventData);
            if (OnButtonClick != null)
                OnButtonClick.Invoke(eventData.button);
        }

        /// <summary>
        /// The event subclass is serializable, so Unity can show and save its listeners in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class UIButtonEvent : UnityEvent<PointerEventData.InputButton>
        {
        }
    }
}
