/*
 * A hold-to-scroll button for a GridScrollRect. While the pointer is down, each FixedUpdate calls
 * TheDrag with ±scrollSpeed. Releasing or leaving the button calls EndDrag, which finishes row
 * recycling. SetGridScrollRect lets Inventory point the button at another grid.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GridScrollRectHandler : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    [SerializeField]
    private GridScrollRect gridScrollRect;

   
	/// <summary>
	/// positive sends a negative delta that moves the content down, and negative does the reverse.
	/// </summary>
	public enum Direction{positive, negative};
    [SerializeField]
    private Direction direction;

    private RectTransform rt;

	[SerializeField]
	private float scrollSpeed = 120;

    private bool mouseDown = false;

    public void OnPointerDown(PointerEventData eventData)
	{
        if (rt == null)
        {
            rt = gridScrollRect.GetComponent<RectTransform>();
        }
        mouseDown = true;
        gridScrollRect.StartDrag();
	}

	/// <summary>
	/// Runs per fixed step, so scroll speed is per physics tick rather than per second.
	/// </summary>
	void FixedUpdate () 
	{
		if (mouseDown)
		{
			switch (direction)
			{
			case Direction.positive:
				gridScrollRect.TheDrag(-scrollSpeed);
				break;
			case Direction.negative:
				gridScrollRect.TheDrag(scrollSpeed);
				break;
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
        mouseDown = false;
		gridScrollRect.EndDrag ();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
       
        mouseDown = false;
		gridScrollRect.EndDrag ();
		
	}

    public void SetGridScrollRect(GridScrollRect gsr)
    {
        if (gridScrollRect != gsr)
        {
            gridScrollRect = gsr;
        }
    }
}
