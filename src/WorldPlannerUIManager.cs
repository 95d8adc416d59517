/*
 * Shows or hides the planner's rotation button and swaps which of its first two children is
 * visible; instance holds the most recently awoken copy.
 */
using UnityEngine;

public class WorldPlannerUIManager : MonoBehaviour {

	[SerializeField] private Transform rotationButton;

    public static WorldPlannerUIManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void ToggleRotationButton(){
		// activeInHierarchy is also false while the button itself is hidden.
		bool isCWActive = rotationButton.GetChild (0).gameObject.activeInHierarchy;
		rotationButton.GetChild (0).gameObject.SetActive (!isCWActive);
		rotationButton.GetChild (1).gameObject.SetActive (isCWActive);
	}

	public void ResetRotationButton(){
		rotationButton.GetChild (0).gameObject.SetActive (true);
		rotationButton.GetChild (1).gameObject.SetActive (false);
	}

    public void ShowRotationButton()
    {
        ResetRotationButton();
        rotationButton.gameObject.SetActive(true);
    }

    public void HideRotationButton()
    {
        rotationButton.gameObject.SetActive(false);
    }

}
