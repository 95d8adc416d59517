using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of one saved file in a menu list: its name, its thumbnail and its remove and rename buttons.
/// </summary>
public class LoadPanel : MonoBehaviour
{
    [SerializeField]
    private Text label;
    [SerializeField]
    private RawImage shot;
    [SerializeField]
    private Button removeButton;
    [SerializeField]
    private Button renameButton;

    public string WorldName
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public Texture WorldShot
    {
        set { shot.texture = value; }
    }

    public Button RemoveButton
    {
        get { return removeButton; }
    }

    public Button RenameButton
    {
        get { return renameButton; }
    }
}
