/*
 * Builds the full inventory menu once at start. For every item in Items.instance it clones the
 * icon button prefab, points the icon at the item's texture cell and stores the item's formatted
 * id on its ItemSetterButton. It then parents the button under the grid for its block category, or
 * under the background grid. Background colours alternate so that neighbouring grid cells differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillInventory : MonoBehaviour {
	[SerializeField]
	private Texture[] textures;
	[SerializeField]
	private Transform[] blockParents;
	[SerializeField]
	private Transform backgroundParent;
	[SerializeField]
	private GameObject iconButton;

	/// <summary>
	/// Indexed by the item's SubLayer value minus one, so index 0 holds the texture for SubLayer
	/// value 1; other code reads it the same way.
	/// </summary>
	public Texture[] Textures {
		get {
			return this.textures;
		}
	}

	public Transform[] BlockParents {
		get {
			return this.blockParents;
		}
	}

	public Transform BackgroundParent {
		get {
			return this.backgroundParent;
		}
	}

	// Use this for initialization
	void Start () 
	{
		FillItems ();
	}

	private void FillItems () {
		Item item;
		Items items = base.GetComponent<Items> ();
		IconButtonColors ibc = base.GetComponent<IconButtonColors> ();
		Rect sideMenuRect = blockParents[0].parent.GetComponent<RectTransform> ().rect;
		GridLayoutGroup glg = blockParents[0].GetComponent<GridLayoutGroup> ();
		// The column count assumes the first block grid fills its parent's width, using the cell
		// and spacing y values as the horizontal step. For example, width 400, cell 40 and spacing
		// 10 give 8 columns.
		int colums = Mathf.FloorToInt (sideMenuRect.width / (glg.cellSize.y + glg.spacing.y));

		// A running count per category, used as each new button's position in its grid for
		// colouring and naming.
		int[] blockCategoryAmount = new int[this.blockParents.Length];

		int backgroundAmount = 0;

		for (int i = 0; i < Items.instance.GetItemsCount (); i++)
		{
			item = Items.instance.GetNthItem (i);
			GameObject ic = Instantiate (this.iconButton);
			// The prefab's second child is removed from every inventory copy.
			Destroy (ic.transform.GetChild(1).gameObject);
			IconButton iconButton = ic.GetComponent<IconButton> ();

			iconButton.IconPosition = new Vector2 (item.X, item.Y);
			iconButton.IconTexture = this.textures [((int)item.SubLayer) - 1];

			ItemSetterButton isb = ic.GetComponent<ItemSetterButton> ();
			isb.ID = Items.FormatId (item.SubLayer, item.SpreadType, item.X, item.Y);

			if (item.RealLayer == World.RealLayers.block) {
				int currentBlockCategory = blockCategoryAmount [item.BlockCategory];
				ic.transform.SetParent (this.blockParents [item.BlockCategory]);
				// With an odd column count, plain index parity already gives a checkerboard,
				// because each row starts on the opposite parity.
				if (colums % 2 == 1) {
					iconButton.BackgroundColor = ((currentBlockCategory % 2) == 1 ? ibc.blockBackground1 : ibc.blockBackground2); 
				} else {
					// With an even count, the row parity is added, since + binds tighter than ==.
					// For 4 columns, index 1 gives 1+0=1 and colour 1, while index 5 gives 1+1=2
					// and colour 2.
					iconButton.BackgroundColor = ((currentBlockCategory % 2) + (currentBlockCategory / colums) % 2 == 1 
						? ibc.blockBackground1 : ibc.blockBackground2); 
				}
				ic.transform.name = "ItemButton (block) :: " + currentBlockCategory;
				blockCategoryAmount [item.BlockCategory]++;
			} else if (item.RealLayer == World.RealLayers.background) {
				ic.transform.SetParent (this.backgroundParent);

				if (colums % 2 == 1) {
					iconButton.BackgroundColor = ((backgroundAmount % 2) == 1 ? ibc.backgroundBackground1 : ibc.backgroundBackground2); 
				} else {
					iconButton.BackgroundColor = ((backgroundAmount % 2) + (backgroundAmount / colums) % 2 == 1 
						? ibc.backgroundBackground1 : ibc.backgroundBackground2); 
				}

				ic.transform.name = "ItemButton (background) :: " + backgroundAmount;
				backgroundAmount++;
			}
				
			// Reset to one because SetParent keeps the world scale by default, which can change
			// the local scale.
			ic.transform.localScale = Vector3.one;
		}
	}
}
