using UnityEngine;
using UnityEngine.UI;

public class FastInventory : MonoBehaviour {

	private const int FAST_INVENTORY_SIZE = 8;
	[SerializeField]
	public Transform sideMenu;
	[SerializeField]
	private IconButtonColors ibc;
	[SerializeField]
	private IconButton eraserButton;
	[SerializeField]
	private Items items;
	[SerializeField]
	private Text activeItemName;

	private bool destroyer;
	private World.RealLayers destroyerLayer;

	//Use to replace an item from the normal inventory, into the fast iventory.
	public void SetActiveItem (Item item) {
		if (item.Name == Item.EMPTY_ITEM_NAME) {
			if (destroyer == true) {
				if (destroyerLayer != World.RealLayers.block) {
					Player.instance.SetDestroyer (World.RealLayers.block);
					destroyerLayer = World.RealLayers.block;
					eraserButton.IconPosition = new Vector2 (16, 19);
					this.activeItemName.text = "Block eraser";
				} else {
					Player.instance.SetDestroyer (World.RealLayers.background);
					destroyerLayer = World.RealLayers.background;
					eraserButton.IconPosition = new Vector2 (17, 19);
					this.activeItemName.text = "Background eraser";
				}
			} else {
				Player.instance.SetDestroyer (destroyerLayer);
				if (destroyerLayer == World.RealLayers.background) {
					this.activeItemName.text = "Background eraser";
				} else {
					this.activeItemName.text = "Block eraser";
				}
			}
			eraserButton.BackgroundColor = ibc.activeItem;
			eraserButton.RefreshButton ();

			ResetFastInventory ();
			destroyer = true;
		} else {
			eraserButton.BackgroundColor = ibc.destroyer;
			eraserButton.RefreshButton ();
			//Fast inventory befrissítése, ha nem rákattintja a kiválasztott itemet a normál inventoryból, akkor épp rákattint.
			/*	Ha a normális inverntory ból kiválasztott blokkból nem volt a fast inventorybam akkor felülíri a legelső blokkot, és mindegyiket
				továbbtolja egy ponttal hátrébb. Így csak utolsó ideig tárolt blokkot adja hozzá a fastinventoryhoz, ahelyett hogy mindegyik blokkot berakná.
				*/

			destroyer = false;
			activeItemName.text = item.Name;

			int itemIndex = this.IndexInFastInventory (Items.FormatId(item));

			// Ha megvan már a blokk a fast invetoryban, akkor csak át kell állítani a kijelöltet.
			if (itemIndex != -1) {
				ResetFastInventory ();
				IconButton activeButton = sideMenu.GetChild (itemIndex).GetComponent<IconButton> ();
				activeButton.BackgroundColor = ibc.activeItem;
				activeButton.RefreshButton ();
			} else {
				//					Ha nem volt benne a fast inventoryban akkor eltolja az elemeket eggyel hátrébbb és megy az aztán rakja bele
				//if it is not in the fast inventory move the fast invetory items.
				ResetFastInventory ();
				GameObject go;
				IconButton ib1, ib2;
				ItemSetterButton isb1, isb2;
				Item actItem;

				Color bl1 = new Color32 (ibc.blockBackground1.r, ibc.blockBackground1.g, ibc.blockBackground1.b, 255);
				Color bl2 = new Color32 (ibc.blockBackground2.r, ibc.blockBackground2.g, ibc.blockBackground2.b, 255);
				Color bg1 = new Color32 (ibc.backgroundBackground1.r, ibc.backgroundBackground1.g, ibc.backgroundBackground1.b, 255);
				Color bg2 = new Color32 (ibc.backgroundBackground2.r, ibc.backgroundBackground2.g, ibc.backgroundBackground2.b, 255);

				for (int i = sideMenu.childCount - 1; i > (sideMenu.childCount - FAST_INVENTORY_SIZE); i--) {
					//Eltolja a tobbiekete egy ponttal hátrébb.
					//Shifts object one 1 .
					go = sideMenu.GetChild (i).gameObject;
					ib1 = go.GetComponent<IconButton> ();
					isb1 = go.GetComponent<ItemSetterButton> ();

					go = sideMenu.GetChild (i - 1).gameObject;
					ib2 = go.GetComponent<IconButton> ();
					isb2 = go.GetComponent<ItemSetterButton> ();

					ib1.IconPosition = ib2.IconPosition;
					ib1.IconTexture = ib2.IconTexture;
					actItem = this.items.GetItemById (go.GetComponent<ItemSetterButton> ().ID);

					if (actItem.RealLayer == World.RealLayers.block) {
						ib1.BackgroundColor = ((i % 2) == 1 ? bl1 : bl2);
					} else if (actItem.RealLayer == World.RealLayers.background) {
						ib1.BackgroundColor = ((i % 2) == 1 ? bg1 : bg2);
					}
					ib1.RefreshButton ();
					isb1.ID = isb2.ID;
				}

				//Beteszi a kiválasztott blokkot, az első helyre.
				//Placing the selected object into the first place.
				go = sideMenu.GetChild (sideMenu.childCount - FAST_INVENTORY_SIZE).gameObject;
				ib1 = go.GetComponent<IconButton> ();
				isb1 = go.GetComponent<ItemSetterButton> ();

				ib1.IconPosition = new Vector2 (item.X, item.Y);
				ib1.IconTexture = base.GetComponent<FillInventory> ().Textures [((int)item.SubLayer) - 1];
				ib1.BackgroundColor = ibc.activeItem;
				ib1.RefreshButton ();
				isb1.ID = Items.FormatId (item);
			}
		}
	}


	/// <summary>
	/// Removes the colours of the activeItem in the ficon inventory and set to the default back-ground color.
	/// </summary>
	private void ResetFastInventory () {
		GameObject go;
		IconButton ib;
		Item actItem;

		Color bl1 = new Color32 (ibc.blockBackground1.r, ibc.blockBackground1.g, ibc.blockBackground1.b, 255);
		Color bl2 = new Color32 (ibc.blockBackground2.r, ibc.blockBackground2.g, ibc.blockBackground2.b, 255);
		Color bg1 = new Color32 (ibc.backgroundBackground1.r, ibc.backgroundBackground1.g, ibc.backgroundBackground1.b, 255);
		Color bg2 = new Color32 (ibc.backgroundBackground2.r, ibc.backgroundBackground2.g, ibc.backgroundBackground2.b, 255);

		for (int i = sideMenu.childCount - 1; i > (sideMenu.childCount - FAST_INVENTORY_SIZE - 1); i--) {
			go = sideMenu.GetChild (i).gameObject;
			ib = go.GetComponent<IconButton> ();
			actItem = this.items.GetItemById (go.GetComponent<ItemSetterButton> ().ID);

			if (actItem.RealLayer == World.RealLayers.block) {
				ib.BackgroundColor = ((i % 2) == 1 ? bl1 : bl2);
			} else if (actItem.RealLayer == World.RealLayers.background) {
				ib.BackgroundColor = ((i % 2) == 1 ? bg1 : bg2);
			}
			ib.RefreshButton ();
		}
	}

	/// <summary>
	/// Gets the index of an item in the fast inventory based on the given item ID. If the returned value is -1 then the item is not in the fast inventory.
	/// </summary>
	/// <returns>The index of the item in the fast inventory.</returns>
	/// <param name="id">Identifier.</param>
	private int IndexInFastInventory (int id) {
		int i = 1;
		bool found = false;
		ItemSetterButton actItem;

		while (i < sideMenu.childCount && !found) {
			actItem = this.sideMenu.GetChild (i).GetComponent<ItemSetterButton> ();
			found = (actItem.ID == id);
			i++;
		}

		if (found)
			return i - 1;
		else
			return -1;
	}
}
