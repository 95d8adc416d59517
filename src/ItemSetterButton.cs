/*
 * Stores an item id and, when activated, looks the item up through Items.instance and hands it to
 * Player.instance.SetActiveItem.
 */
using UnityEngine;

public class ItemSetterButton : MonoBehaviour 
{
    private int id;

	public int ID {
		get {return id;}
		set {id = value;}
	}

    public void ActivateItem()
    {
        Item item = Items.instance.GetItemById(id);
        Player.instance.SetActiveItem(item);
    }
}
