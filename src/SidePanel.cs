/*
 * Slides a side panel over half a second between its starting position, taken as closed, and the
 * position of openAnchor. Each toggle flips the open flag and mirrors the arrow image. Any slide
 * still running is stopped first. The new slide begins by snapping to its own start point, so a
 * mid-slide toggle jumps to the opposite end before moving back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SidePanel : MonoBehaviour {

	[SerializeField]
	private RectTransform sidePanel;

    [SerializeField]
    private Image buttonArrow;

    [SerializeField]
    private RectTransform openAnchor;

	private Vector3 openAnchorPosition;
	private Vector3 closeAnchorPosition;

	private IEnumerator sidePanelCoroutine;

	private bool isSidePanelOpen = false;

	private float panelWidth = -1;

	/// <summary>
	/// Both positions are read once at Start, so the panel must begin in its closed place.
	/// </summary>
	void Start()
	{
        openAnchorPosition = openAnchor.anchoredPosition;
		closeAnchorPosition = sidePanel.anchoredPosition;
	}

	public void ToggleSidePanel()
	{
		if (panelWidth == -1)
		{
			panelWidth = sidePanel.rect.width-128;
		}

		
		if (sidePanelCoroutine != null)
		{
			StopCoroutine (sidePanelCoroutine);
		}

		if (isSidePanelOpen)
		{
			sidePanelCoroutine = moveRectTransform (sidePanel, openAnchorPosition, closeAnchorPosition, 0.5f);
			StartCoroutine (sidePanelCoroutine);
		}
		else
		{
			sidePanelCoroutine = moveRectTransform (sidePanel, closeAnchorPosition, openAnchorPosition, 0.5f);
			StartCoroutine (sidePanelCoroutine);
		}
		isSidePanelOpen = !isSidePanelOpen;

		RotateHorizontally (buttonArrow.rectTransform);

	}

	public void RotateHorizontally(RectTransform rt)
	{
		// Negating the x scale mirrors the arrow, so it points the other way after each toggle.
		rt.localScale = (new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z));
	}

	private IEnumerator moveRectTransform(RectTransform rt, Vector3 startPosition,Vector3 endPosition, float overTime)
	{
		float startTime = Time.time;
		rt.anchoredPosition = startPosition;

		while (Time.time < startTime + overTime)
		{
            // Lerp progress is the elapsed time over the duration; the assignment after the loop
            // snaps exactly to the end point.
            rt.anchoredPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / overTime);
			yield return null;
		}

        rt.anchoredPosition = endPosition;
	}
}
