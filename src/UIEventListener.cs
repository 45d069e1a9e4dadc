/*
 * Turns pointer click, enter and exit into C# events that pass this GameObject to subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIEventListener : MonoBehaviour,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler {

    public delegate void UIEventProxy(GameObject gb);

    public event UIEventProxy OnClick;
    public event UIEventProxy OnMouseEnter;
    public event UIEventProxy OnMouseExit;

    public void OnPointerClick(PointerEventData eventData)
    {
        // If nothing is subscribed, the event is null and the pointer event is ignored.
        if (OnClick != null)
        {
            OnClick(this.gameObject);
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnMouseEnter != null)
        {
            OnMouseEnter(this.gameObject);
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnMouseExit != null)
        {
            OnMouseExit(this.gameObject);
        }
    }
}
