/*
 * Styles a button in edit mode and at runtime. It applies the serialized color and sprite to its
 * Image and shows one cell of an atlas texture in child 0, plus the next cell to the right in
 * child 1 when present. After a frame it pads those icons inside the button. The property setters
 * only store values, so callers must run RefreshButton afterwards, as Inventory does.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[ExecuteInEditMode]
public class IconButton : MonoBehaviour {
	
	[SerializeField] 
	private Color32 backgroundColor;
	[SerializeField] 
	private Sprite backgroundImage;

	[SerializeField]
	private Vector2 iconPadding;
	[SerializeField]
	private Vector2 iconPosition;

	[SerializeField] 
	private Texture iconTexture;
	/// <summary>
	/// Size of one atlas cell as a fraction of the texture; 0 is replaced by 1/32, a 32-by-32 grid.
	/// </summary>
	[SerializeField] 
	private float realTextureSize;

	public Color32 BackgroundColor {
		get{ return backgroundColor; }
		set{ backgroundColor = value; }
	}

	public Sprite BackgroundImage {
		get{ return backgroundImage; }
		set{ backgroundImage = value; }
	}

	public Vector2 IconPadding {
		get{ return iconPadding; }
		set{ iconPadding = value; }
	}

	public Vector2 IconPosition {
		get{ return iconPosition; }
		set{ iconPosition = value; }
	}

	public Texture IconTexture {
		get { return iconTexture; }
		set { iconTexture = value; }
	}

	void Start()
    {
        RefreshButton();
    }

    private void OnEnable()
    {
        RefreshButton();
    }

	void Update()
	{
	}

	public void RefreshButton()
	{
		Image img = GetComponent<Image> ();

		img.color = backgroundColor;
		img.sprite =backgroundImage;

		SetIcon (iconTexture,iconPosition);
		StartCoroutine ("SetIconPadding", iconPadding);
	}

	public void SetIcon(Texture tex, Vector2 texturePosition)
	{
		// Expects at least one child, which holds the main icon.
		RawImage icon = transform.GetChild (0).GetComponent<RawImage> ();

        RawImage borderIcon = null;

        if (transform.childCount > 1)
        {
            borderIcon = transform.GetChild(1).GetComponent<RawImage>(); 
        }

        if (realTextureSize == 0)
        {
            realTextureSize = (1f / 32f);
        }
        if (icon != null)
		{
			icon.texture = tex;
			// UV origin is bottom-left while rows count from the top, hence 1 - (row+1)*size; at
			// position (3,0) with size 1/32 this gives x 0.09375, y 0.96875.
			icon.uvRect = new Rect (texturePosition.x*realTextureSize, 1f - (texturePosition.y+1f) * realTextureSize,realTextureSize,realTextureSize);
		}
        if (borderIcon != null)
        {
            borderIcon.texture = tex;
            // The border icon uses the cell one step to the right of the main icon.
            borderIcon.uvRect = new Rect(texturePosition.x * realTextureSize + (1f * realTextureSize), 1f - (texturePosition.y + 1f) * realTextureSize, realTextureSize, realTextureSize);
        }
	}

	IEnumerator SetIconPadding(Vector2 iconPadding)
	{
		// Waits for the end of the frame, after layout has run, so that the button's rect size is
		// final.
		yield return new WaitForEndOfFrame ();

        for (int i =0 ;i <= 1; i++)
        {
            if (transform.childCount > i)
            {
                RectTransform iconRT = transform.GetChild(i).GetComponent<RectTransform>();
                RectTransform buttonRT = GetComponent<RectTransform>();

                // A 100×100 button with padding (10,10) yields an 80×80 icon inset 10 from every
                // edge; the Left and Bottom calls come last and set the final position on each
                // axis.
                iconRT.sizeDelta = buttonRT.rect.size - iconPadding * 2;

                iconRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, iconPadding.x, iconRT.sizeDelta.x);
                iconRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, iconPadding.y, iconRT.sizeDelta.y);
                iconRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, iconPadding.x, iconRT.sizeDelta.x);
                iconRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, iconPadding.y, iconRT.sizeDelta.y);

                iconRT.pivot = new Vector2(0.5f, 0.5f);

            }
        }
        
    }
}
