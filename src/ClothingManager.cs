/*
 * Shows an equipment item's icon on the slot button for its type. SetIcon picks the button and
 * points it at cell (e.X, e.Y) of texture t. It then sets up the button's first three children:
 * tint layers 0 and 1, and child 2, which is shown only for equipment with an empty name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClothingManager : MonoBehaviour
{

    [SerializeField]
    private IconButton back;
    [SerializeField]
    private IconButton chest;
    [SerializeField]
    private IconButton shirt;
    [SerializeField]
    private IconButton pants;
    [SerializeField]
    private IconButton face;
    [SerializeField]
    private IconButton feet;
    [SerializeField]
    private IconButton hair;
    [SerializeField]
    private IconButton hairhair;
    [SerializeField]
    private IconButton hand;

    public void SetIcon(Equipment e, Texture t)
    {
        IconButton b = null;
        // eType.hair uses the hairhair button and eType.hat the hair button; a value outside these
        // cases leaves b null, and the call then does nothing.
        switch (e.Type)
            {
            case Equipment.eType.back:
                b = back;
                break;
            case Equipment.eType.shirt:
                b = shirt;
                break;
            case Equipment.eType.chest:
                b = chest;
                break;
            case Equipment.eType.face:
                b = face;
                break;
            case Equipment.eType.feet:
                b = feet;
                break;
            case Equipment.eType.hand:
                b = hand;
                break;
            case Equipment.eType.pants:
                b = pants;
                break;
            case Equipment.eType.hair:
                b = hairhair;
                break;
            case Equipment.eType.hat:
                b = hair;
                break;
            default:
                break;
            }

        if (b != null)
        {
            b.IconPosition = new Vector2(e.X, e.Y);
            b.IconTexture = t;
            b.RefreshButton();

            // Two-colored items tint child 0 with Color1 and show child 1 tinted with Color2;
            // other items reset child 0 to white and hide child 1.
            if (e.Is2Colored)
            {
                b.transform.GetChild(0).GetComponent<RawImage>().color = e.Color1;
                b.transform.GetChild(1).GetComponent<RawImage>().color = e.Color2;
                b.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                b.transform.GetChild(0).GetComponent<RawImage>().color = Color.white;
                b.transform.GetChild(1).gameObject.SetActive(false);
            }

            // Runs after the color step, so a two-colored, two-piece item ends with child 1 white,
            // not Color2; feet keep child 1 as set above.
            if (e.IsTwoPiece && e.Type != Equipment.eType.feet)
            {
                Transform child = b.transform.GetChild(1);
                child.gameObject.SetActive(true);
                child.GetComponent<RawImage>().color = Color.white;
            }

            // An empty Name, as set by the parameterless and coordinate constructors of Equipment,
            // shows child 2.
            if (e.Name == string.Empty)
            {
                b.transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                b.transform.GetChild(2).gameObject.SetActive(false);
            }
        }

        
    }
}
