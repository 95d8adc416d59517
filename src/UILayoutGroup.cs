/*
 * Stacks its active children in a row or column, in edit mode too, and Unity's layout calls reach
 * Refresh through the ILayoutController methods. Vertical stacking goes downward from y 0;
 * horizontal goes right from x 0. Inactive children take no space.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILayoutGroup : MonoBehaviour, ILayoutController {

	public enum Direction{horizontal, vertical};
	public int spacing;
	public Direction direction;

    private void OnEnable()
    {
		Refresh ();    
    }

	void Update()
    {
    }

	public void Refresh()
	{
		if (transform.childCount > 0)
		{
			RectTransform child;
			float totalSpacing = 0;
			
			
			for (int i = 0; i < transform.childCount; i++)
			{
				child = transform.GetChild (i).GetComponent<RectTransform> ();

				if (child.gameObject.activeInHierarchy)
				{
					if (direction == Direction.vertical)
					{
						child.anchoredPosition = new Vector2 (0, totalSpacing);
						// Heights 50 and 30 with spacing 10 place children at y 0 and -60, with
						// the next at -100.
						totalSpacing -= child.rect.height + spacing;
					} else
					{
						child.anchoredPosition = new Vector2 (totalSpacing, 0);
						totalSpacing += child.rect.width + spacing;
					}
				}
				

			}
		}
	}

	public void SetLayoutHorizontal()
	{
		Refresh ();
	}

	public void SetLayoutVertical()
	{
		Refresh ();
	}
}
