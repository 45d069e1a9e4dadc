/*
 * Logs pointer events on this object. Clicks are logged only for the left and right mouse buttons.
 */
using UnityEngine;


using UnityEngine.EventSystems;



public class TJEventHandler : MonoBehaviour, IPointerDownHandler , IPointerClickHandler ,IPointerEnterHandler,IPointerExitHandler,IDragHandler

{

	public void OnPointerClick(PointerEventData eventData)

	{

		// Unity gives the left mouse button id -1 and the right -2, while touches use ids of 0 and
		// up, so touch clicks log nothing.
		if (eventData.pointerId == -1)

		{

			Debug.Log("Left Mouse Clicked");

		}

		if(eventData.pointerId == -2)

		{

			Debug.Log("Right Mouse Clicked");

		}

	}



	public void OnPointerEnter(PointerEventData eventData)

	{

		Debug.Log("Pointer Enter");

	}



	public void OnPointerExit(PointerEventData eventData)

	{

		Debug.Log("Pointer Exit");

	}

	

	public void OnPointerDown(PointerEventData eventData)

	{

		Debug.Log("Pointer Down");

	}



	public void OnDrag(PointerEventData eventData)

	{

		Debug.Log("Dragged");

	}

}
