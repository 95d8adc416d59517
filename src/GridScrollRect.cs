/*
 * Turns a GridLayoutGroup's children into a scrollable, row-recycling grid inside the `container`
 * viewport. Start caches this RectTransform and starts OrderChildren, which runs after the first
 * frame's layout. OrderChildren switches the layout group off, places every child by hand, hides
 * the rows below the visible window and sizes the content through SetHeight. TheDrag then moves
 * the content by a vertical delta and clamps it to the scroll range. At each call it hides or
 * shows at most one top row and one bottom row, so the number of active rows stays fixed. EndDrag
 * repeats the top-row step until the hidden rows match the final scroll position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(GridLayoutGroup))]
public class GridScrollRect : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	[SerializeField]   
	private RectTransform container; 
	private int coloumnCount; 
	private int rowCount;
	private int maxRowsInRect;
	/// <summary>
	/// Extra rows kept active above and below the visible window, so that row swaps happen off
	/// screen.
	/// </summary>
	private int spareRows = 1;

	private int scrolledRows;
	/// <summary>
	/// Total scroll applied, clamped to the range 0 up to the content height minus the container
	/// height.
	/// </summary>
	private float sumOfScrolls; 

	private RectTransform thisRect;
	private Vector2 startPosition;

    /// <summary>
    /// Counts of rows hidden above and below the active window; `inactive` is their intended sum,
    /// fixed by OrderChildren.
    /// </summary>
    private int topInactive;
	private int bottomInactive;
	private int inactive;

	private GridLayoutGroup glg;

	public int ColoumnCount {
		get 
		{
			return coloumnCount;
		}
	}

	public int RowCount
	{
		get 
		{
			return rowCount;
		}
	}

	private void Start()
	{
		thisRect = GetComponent<RectTransform> ();
		startPosition = thisRect.anchoredPosition;
		glg = GetComponent<GridLayoutGroup> ();
		StartCoroutine ("OrderChildren");
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		TheDrag (eventData.delta.y);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		EndDrag ();
	}

	public void StartDrag()
	{
		
	}

	public void TheDrag(float delta)
	{
        // A container as tall as the content leaves nothing to scroll, so the delta is ignored.
        if (container.rect.height >= thisRect.rect.height)
        {
            return;
        }

		sumOfScrolls += delta;

		if (sumOfScrolls < 0)
		{
			sumOfScrolls = 0;
			thisRect.anchoredPosition = startPosition;
			scrolledRows = 0;
			return;

		}
		// Largest scroll is the content height minus the viewport height; at either clamp the
		// method returns before any rows are recycled.
		if (sumOfScrolls > ((thisRect.rect.height)-container.rect.height))
		{
			sumOfScrolls = (thisRect.rect.height)-container.rect.height;
			thisRect.anchoredPosition = new Vector2(startPosition.x, startPosition.y + (thisRect.rect.height)-container.rect.height);
			scrolledRows = Mathf.FloorToInt (sumOfScrolls / glg.cellSize.y);
			return;
		}

		thisRect.anchoredPosition = new Vector2(thisRect.anchoredPosition.x,thisRect.anchoredPosition.y+delta);

		// With a cell height of 100 and sumOfScrolls of 250, scrolledRows is 2; with spareRows 1
		// and topInactive 0, 2 - 1 - 0 > 0 hides row 0, which is children 0 to coloumnCount-1.
		scrolledRows = Mathf.FloorToInt (sumOfScrolls / glg.cellSize.y);
		
		if (scrolledRows - spareRows - topInactive > 0)
		{
			for (int i = 0; i < coloumnCount; i++)
			{
				int origin = coloumnCount * topInactive;
				transform.GetChild (origin+i).gameObject.SetActive (false);
			}
			topInactive++;
		}
		// Shows the last hidden top row again once scrolling back leaves it no more than one spare
		// row above the view.
		if (topInactive > 0 && scrolledRows - topInactive <= 0)
		{
			for (int i = 0; i < coloumnCount; i++)
			{
				int origin = coloumnCount * (topInactive-1);
				transform.GetChild (origin+i).gameObject.SetActive (true);
			}
			topInactive--;
		}
		// The top steps run first, so these bottom checks see the new topInactive; a newly hidden
		// top row lets one more bottom row show, and the reverse, so the count of hidden rows
		// stays at `inactive`.
		if (inactive > topInactive+bottomInactive)
		{
			for (int i = 0; i < coloumnCount; i++) 
			{
				int origin = coloumnCount * (topInactive + maxRowsInRect + spareRows);
				// The last row can be partial, so indexes past childCount are skipped.
				if (origin + i < transform.childCount)
				{
					transform.GetChild (origin + i).gameObject.SetActive (false);
				}
			}
			bottomInactive++;
		}
		if (bottomInactive >= 0 && inactive < topInactive + bottomInactive)
		{
			for (int i = 0; i < coloumnCount; i++) 
			{
				int origin = coloumnCount * (topInactive-1 + maxRowsInRect + spareRows);
				if (origin + i < transform.childCount)
				{
					transform.GetChild (origin + i).gameObject.SetActive (true);
				}
			}
			bottomInactive--;
		}
	}

	public void EndDrag()
	{
		// TheDrag moves at most one row per call, so this loop finishes the recycling for a large
		// final scroll, pairing each top change with the opposite bottom change.
		while (scrolledRows - spareRows - topInactive > 0)
		{
			for (int i = 0; i < coloumnCount; i++)
			{
				int origin = coloumnCount * topInactive;
				transform.GetChild (origin+i).gameObject.SetActive (false);
			}
			topInactive++;
			if (bottomInactive >= 0 && inactive < topInactive + bottomInactive)
			{
				for (int i = 0; i < coloumnCount; i++) 
				{
					int origin = coloumnCount * (topInactive-1 + maxRowsInRect + spareRows);
					if (origin + i < transform.childCount)
					{
						transform.GetChild (origin + i).gameObject.SetActive (true);
					}
				}
				bottomInactive--;
			}
		}
		while (topInactive > 0 && scrolledRows <= topInactive)
		{
			for (int i = 0; i < coloumnCount; i++)
			{
				int origin = coloumnCount * (topInactive-1);
				transform.GetChild (origin+i).gameObject.SetActive (true);
			}
			topInactive--;
			if (inactive > topInactive+bottomInactive)
			{
				for (int i = 0; i < coloumnCount; i++) 
				{
					int origin = coloumnCount * (topInactive + maxRowsInRect + spareRows);
					if (origin + i < transform.childCount)
					{
						transform.GetChild (origin + i).gameObject.SetActive (false);
					}
				}
				bottomInactive++;
			}
		}
	}

	IEnumerator OrderChildren()
	{
		// Deferred to the end of the frame so the rect sizes below come from a finished layout.
		yield return new WaitForEndOfFrame ();

		// Layout groups skip inactive children, so leaving the grid enabled would re-flow it as
		// rows are hidden; positions are set by hand instead.
		glg.enabled = false;

		coloumnCount = Mathf.FloorToInt (thisRect.rect.width / glg.cellSize.x);
		rowCount = Mathf.CeilToInt ((float)transform.childCount / coloumnCount);
		// A container height of 450 and cell height of 100 give 4 + 2 = 6 rows; with spareRows 1
		// and 3 columns, children from index 21 onward start hidden.
		maxRowsInRect = Mathf.FloorToInt (container.rect.height / glg.cellSize.y) + 2;

		int inactiveCount = 0;

		for (int i = 0; i < transform.childCount; i++)
		{
			RectTransform currentChildRT = transform.GetChild (i).GetComponent<RectTransform> ();
			// Top inset is the row index times the child height, and left inset is the column
			// index times its width.
			currentChildRT.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Top, (i / coloumnCount) * currentChildRT.rect.height, currentChildRT.rect.height);
			currentChildRT.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Left, (i % coloumnCount) * currentChildRT.sizeDelta.x, currentChildRT.sizeDelta.x);

			if (i + 1 > (maxRowsInRect + spareRows)*coloumnCount)
			{
				transform.GetChild (i).gameObject.SetActive (false);
				inactiveCount++;
			}
		}

		// With integer division, a partial last row of hidden children is not counted as a row.
		bottomInactive = inactiveCount / coloumnCount;

		inactive = bottomInactive;

		SetHeight ();
	}

	public void SetHeight()
	{
		thisRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, rowCount * glg.cellSize.y);
		// TheDrag's clamps go back to startPosition, so it is read again after the height changes.
		startPosition = thisRect.anchoredPosition;
	}

}
