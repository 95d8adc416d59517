/*
 * Holds a set of serialized colors and has no behaviour of its own.
 */
using UnityEngine;

public class IconButtonColors : MonoBehaviour {
    public Color32 activeItem;
    public Color32 destroyer;
    public Color32 blockBackground1;
    public Color32 blockBackground2;
    public Color32 backgroundBackground1;
    public Color32 backgroundBackground2;
}
