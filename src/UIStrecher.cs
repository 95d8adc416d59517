/*
 * Stretches its RectTransform on one axis to match its parent's rect, both when enabled and
 * whenever the layout system asks it to lay out. It also runs in edit mode, so the editor shows
 * the stretched size.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIStrecher : MonoBehaviour, ILayoutController, ILayoutSelfController
{
    public Direction direction;

    void OnEnable()
    {
        RefreshLayout();
    }

    void Update()
    {
    }

    private void RefreshLayout()
    {
        RectTransform rt = transform.GetComponent<RectTransform>();

        // Without a parent there is nothing to match, so the size is left unchanged.
        if (transform.parent != null)
        {
            RectTransform parentRT = transform.parent.GetComponent<RectTransform>();
            if (direction == Direction.vertical)
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentRT.rect.height);
            }
            else
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRT.rect.width);
            }

        }
    }

    /// <summary>
    /// Both axis callbacks run the full refresh, which only changes the axis set in direction.
    /// </summary>
    public void SetLayoutHorizontal()
    {
        RefreshLayout();
    }

    public void SetLayoutVertical()
    {
        RefreshLayout();
    }
    public enum Direction
    {
        horizontal,
        vertical
    }
}
