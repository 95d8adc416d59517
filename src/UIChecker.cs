/*
 * Reports through Player.instance.IsPointerOverUI whether the pointer is over this element: true
 * on enter and press, false on exit and release, so a release while still hovering also clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIChecker : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler {


        public void OnPointerEnter (PointerEventData eventData)
	{
		Player.instance.IsPointerOverUI = true;
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		Player.instance.IsPointerOverUI = false;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		Player.instance.IsPointerOverUI = false;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		Player.instance.IsPointerOverUI = true;
	}
}
