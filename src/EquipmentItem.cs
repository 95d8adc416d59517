/*
 * Represents one piece of worn equipment; assigning its Equipment pushes the data into the mesh
 * and renderers. The setter shows the object unless it has been disabled, points its MeshCreator
 * at the item's atlas cell and sets the tint. A two-colored item tints this renderer with Color1
 * and sets up its first child as an overlay, drawn from the next atlas column and tinted with
 * Color2. A two-piece item forwards an adjacent cell to its paired item. An object named Leash
 * only stores the value.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour 
{
    private Equipment currentEquipment = new Equipment();
    public bool isDisabled = false;
    [SerializeField]
    private EquipmentItem secondPiece = null;

    public EquipmentItem SecondPiece
    {
        get { return secondPiece; }
    }

    public Equipment CurrentEquipment
    {
        get { return currentEquipment; }
        set 
        {
            currentEquipment = value;

            // The leash keeps only the data; its mesh frames are set by EquipmentAnimator.
            if (transform.name == "Leash")
            {
                return;
            }

            // Keeps an item hidden after Disable even when new equipment is assigned.
            gameObject.SetActive(!isDisabled);

            MeshCreator meshCreator = GetComponent<MeshCreator>();

            meshCreator.TexturePosition = new Vector2(currentEquipment.X, currentEquipment.Y);
            meshCreator.GenerateMesh();

            if (currentEquipment.Is2Colored)
            {
                Transform shader = transform.GetChild(0);

                GetComponent<Renderer>().material.color = currentEquipment.Color1;

                EquipmentItem shaderItem = shader.GetComponent<EquipmentItem>();
                // The overlay uses the cell one column right. Convert.ToByte throws an
                // OverflowException if X + 1 passes 255.
                shaderItem.CurrentEquipment = new Equipment(System.Convert.ToByte(currentEquipment.X + 1), System.Convert.ToByte(currentEquipment.Y), currentEquipment.Type);

                Renderer renderer = shader.GetComponent<Renderer>();
                // The overlay shares this item's texture so its cell indexes the same atlas.
                renderer.material.mainTexture = gameObject.GetComponent<Renderer>().material.mainTexture;
                renderer.material.color = currentEquipment.Color2;
            }
            else
            {
                // A single-colored item drops any earlier tint and hides a leftover overlay child.
                GetComponent<Renderer>().material.color = Color.white;
                if (transform.childCount > 0)
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            // Feet use the cell one row down and shirts and hats use the cell one column right.
            // Other two-piece types leave the second piece as it was.
            if (secondPiece != null)
            {
                if (currentEquipment.IsTwoPiece)
                {
                    if (currentEquipment.Type == Equipment.eType.feet)
                    {
                        secondPiece.CurrentEquipment = new Equipment(currentEquipment, currentEquipment.X, System.Convert.ToByte(currentEquipment.Y + 1));
                    }
                    else if (currentEquipment.Type == Equipment.eType.shirt || currentEquipment.Type == Equipment.eType.hat)
                    {
                        secondPiece.CurrentEquipment = new Equipment(currentEquipment, (byte)(currentEquipment.X + 1), currentEquipment.Y);
                    }
                }
                else
                {
                    secondPiece.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The paired piece is hidden along with this one.
    /// </summary>
    private void OnDisable()
    {
        if (secondPiece != null)
        {
            secondPiece.gameObject.SetActive(false);
        }
    }

    public void Disable()
    {
        isDisabled = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only clears the flag; the object shows again at the next CurrentEquipment assignment.
    /// </summary>
    public void Enable()
    {
        isDisabled = false;
    }
}
