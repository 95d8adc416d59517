using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIContentSizeFitter : MonoBehaviour, ILayoutController
{

	/**
	* This script intends to do several things:
	* - depending on the choice of direction : [horizontal,vertical,both] we set the size of the rect...
	* 		horizontal or vertical: only the width or only the height is set, the other dimension is left as it is
	* 		both: width and height are both set
	*
	* - determineBy: [self,children] sets the dimensions of the image, gameobject or utility. Fits the dimensions to its own size or to the sum sizes of the children.
	* 		self: width and height are taken from the preferred size of the object itself
	*       children: Sets the dimensions of the image, gameobject or utility to the summed dimensions of its children
	*
	* - type: [preferred, normal] use preferred size will use the preferred size from the layout groups or components attached the children elements. whenever possible
	*		this should be selected. normal uses the rect sizes of the children.
	*
	* - IsUILayoutGroup: is layout group, such as gridLayout, Vertical or Horizontal
	*
	* - inset is added on both sides of the fitted dimension
	* */

	public enum Direction {
		horizontal,
		vertical,
		both

	};

	public enum DetermineBy {
		self,
		children
	};

	public enum Type {
		preferred,
		normal
	};

	//configuration
	[SerializeField] float inset = 0;
	[SerializeField] Direction direction = Direction.horizontal;
	[SerializeField] DetermineBy determineBy = DetermineBy.self;
	[SerializeField] Type type = Type.preferred;
	[SerializeField] bool IsUILayoutGroup;
	[SerializeField] bool IsGridLayoutGroup;


	public Direction Dir {
		get {
			return direction;
		}
	}
	public DetermineBy DetBy {
		get {
			return determineBy;
		}
	}

	void OnEnable ()
	{
		Refresh ();
	}

	void Update ()
	{
	
	}

	public void Refresh() 
	{

		RectTransform thisRect = transform.GetComponent<RectTransform> ();

		float Hdim = 0.0f;
		float Vdim = 0.0f;

		if (IsUILayoutGroup) {
            float groupSpacing = GetComponent<UILayoutGroup>().spacing;
			if (determineBy == DetermineBy.children) {
				Hdim += (transform.childCount - 1) * groupSpacing;
				Vdim += (transform.childCount - 1) * groupSpacing;
			}
		}

		int lineCount = 1;
		Vector2 cellSize = Vector2.zero;
		Vector2 spacing = Vector2.zero;
		if (IsGridLayoutGroup) {
            GridLayoutGroup glg = GetComponent<GridLayoutGroup> ();
			Rect gr = glg.GetComponent <RectTransform> ().rect;
			spacing = glg.spacing;
			cellSize = glg.cellSize;
			//wish to find out how much will the layout group itself take
			//to do so we need to know how many cell will fit into the justification containers
			lineCount= Mathf.Max (1, Mathf.FloorToInt(gr.height/(cellSize.y+spacing.y)));
		}

		switch (determineBy) {

		case DetermineBy.self: {
				//PREFERED SIZE SHOULD ONLY BE USED CHILDREN
				if (type == Type.preferred) {
					Vdim = LayoutUtility.GetPreferredHeight (thisRect);
					Hdim = LayoutUtility.GetPreferredWidth (thisRect);
				} else if (type == Type.normal) {
					Debug.Log ("UIContentSizeFitter :: Fitting the size to be its own size doesn't make any sense");
				}
			
				break;
			}
		case DetermineBy.children: {
				RectTransform part;
				for (int i = 0; i < transform.childCount; i++) {
					part = thisRect.GetChild (i).GetComponent<RectTransform> ();
					if (part.gameObject.activeInHierarchy) {
						if (type == Type.preferred) {
							Vdim += LayoutUtility.GetPreferredHeight (part);
							Hdim += LayoutUtility.GetPreferredWidth (part);
						} else if (type == Type.normal) {
							Vdim += part.rect.height;
							Hdim += part.rect.width;
						}
					}
				}
			
				if (IsGridLayoutGroup) {
					Hdim = Mathf.CeilToInt ((float)transform.childCount / lineCount) * cellSize.x;
					Hdim += Mathf.FloorToInt ((float)(transform.childCount - 1) / lineCount) * spacing.x;
				}



				break;	
			}
		default: {
				
				break;	
			}
		}
		
		switch (direction) {
		case Direction.vertical: {
				thisRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, (Vdim + 2 * inset));
				break;
			}
		case Direction.horizontal: {
				thisRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, (Hdim + 2 * inset));
				break;
			}
		case Direction.both: {
				thisRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, (Vdim + 2 * inset));
				thisRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, (Hdim + 2 * inset));
				break;
			}
		default: {
				break;
			}
		}

	}

	public void SetLayoutHorizontal ()
	{
		Refresh ();
	}

	public void SetLayoutVertical ()
	{
		Refresh ();
	}
}
