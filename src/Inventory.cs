/*
 * Switches inventory tabs by index. Children of inventoryGrids and menuParent must share the same
 * order. currentActivePanelId starts at 0, so tab 0 is assumed to be the open one at first. Each
 * switch hides the old grid, shows the new one and recolors both menu buttons. It then points the
 * up and down scroll buttons at the new grid's GridScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour {

    [SerializeField]
    private GridScrollRectHandler upButton;
    [SerializeField]
    private GridScrollRectHandler downButton;

    [SerializeField]
    private RectTransform inventoryGrids;

	[SerializeField]
	private Color activePanelButtonColor = Color.white;

	[SerializeField]
	private Color inActivePanelButtonColor = Color.white;

	[SerializeField]
	private RectTransform menuParent;
    
    [SerializeField]
    private bool isMenuIconButton = true;

	private int currentActivePanelId;
    
    public void ChangeActiveInventory(int id)
    {
		// Returning early for the current tab avoids hiding the grid that is about to be shown.
		if (id == currentActivePanelId) 
		{
			return;
		}

        inventoryGrids.GetChild(currentActivePanelId).gameObject.SetActive(false);
        GameObject activeGrid =inventoryGrids.GetChild(id).gameObject;
        activeGrid.SetActive(true);

		if (isMenuIconButton) 
		{
			IconButton iconButton = menuParent.GetChild (currentActivePanelId).GetComponent<IconButton>();
			iconButton.BackgroundColor = inActivePanelButtonColor;
			// BackgroundColor only stores the color, so the button must be refreshed for it to
			// show.
			iconButton.RefreshButton();

			IconButton iconButton2 = menuParent.GetChild (id).GetComponent<IconButton>();
			iconButton2.BackgroundColor = activePanelButtonColor;
			iconButton2.RefreshButton();
		}
		else 
		{
			Image iconButton = menuParent.GetChild (currentActivePanelId).GetComponent<Image>();
			iconButton.color = inActivePanelButtonColor;

			Image iconButton2 = menuParent.GetChild (id).GetComponent<Image>();
			iconButton2.color = activePanelButtonColor;
		}

        upButton.SetGridScrollRect(activeGrid.GetComponent<GridScrollRect>());
        downButton.SetGridScrollRect(activeGrid.GetComponent<GridScrollRect>());

		currentActivePanelId = id;
    }


}
