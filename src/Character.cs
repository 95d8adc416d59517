/*
 * Holds a character's mesh parts and recolors or retextures them based on outfit and mode flags.
 * Callers set the bool flags (shirt, pants, horse, muscle suit and the three modes) first, because
 * ChangeCharacterColor, the Activate methods and UpdateHead read them when they run.
 * ChangeCharacterColor always stores the chosen skin color. It then either paints every body part
 * with it or hands off to the mode methods, which paint fixed colors over the body instead. Static
 * helpers delete or rename a saved character's .mrk file and its _thumb.png in the GttCharacters
 * folder under Application.persistentDataPath.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    //Meshes
    [SerializeField]
    private MeshCreator head;
    [SerializeField]
    private MeshCreator face;
    [SerializeField]
    private MeshCreator faceShader;
    [SerializeField]
    private MeshCreator armFront;
    [SerializeField]
    private MeshCreator armBack;
    [SerializeField]
    private MeshCreator feetExtension;
    [SerializeField]
    private MeshCreator feetExtension2;
    [SerializeField]
    private MeshCreator feet1;
    [SerializeField]
    private MeshCreator feet2;
    [SerializeField]
    private MeshCreator severedHead;
    [SerializeField]
    private MeshCreator horsePants;

    /// <summary>
    /// Outfit flags read by UpdateHead and the coloring methods; the setters only assign, so
    /// nothing is redrawn until one of those methods is called.
    /// </summary>
    private bool isShirtOn = false;
    private bool isPantsOn = false;
    private bool isHorseOn = false;
    private bool isMuscleSuit = false;


    /// <summary>
    /// Starting skin color, returned by CharacterColor until ChangeCharacterColor overwrites it.
    /// </summary>
    private Color characterColor = new Color(0.8745098f, 0.67058825f, 0.58431375f, 1);

    //accessors
    public MeshCreator Face
    {
        get { return face; }
    }
    public MeshCreator FaceShader
    {
        get { return faceShader; }
    }

    public MeshCreator ArmFront
    {
        get { return armFront; }
    }
    public MeshCreator ArmBack
    {
        get { return armBack; }
    }
    public MeshCreator Feet1
    {
        get { return feet1; }
    }
    public MeshCreator Feet2
    {
        get { return feet2; }
    }

    public MeshCreator SeveredHead
    {
        get { return severedHead; }
    }

    public MeshCreator HorsePants
    {
        get { return horsePants; }
    }

    public bool IsShirtOn
    {
        get { return isShirtOn; }
        set { isShirtOn = value; }
    }

    public bool IsPantsOn
    {
        get { return isPantsOn; }
        set { isPantsOn = value; }
    }

    public bool IsHorseOn
    {
        get { return isHorseOn; }
        set { isHorseOn = value; }
    }

    public bool IsMuscleSuit
    {
        get { return isMuscleSuit; }
        set { isMuscleSuit = value; }
    }

    public Color CharacterColor
    {
        get { return characterColor; }
    }



   


    /// <summary>
    /// Mode flags; while any is set, ChangeCharacterColor paints mode colors instead of the skin
    /// color, and setting one recolors nothing by itself.
    /// </summary>
    private bool oneRingMode = false;
    public bool OneRingMode
    {
        get { return oneRingMode; }
        set { oneRingMode = value; }
    }

    private bool ninjaMode = false;
    public bool NinjaMode
    {
        get { return ninjaMode; }
        set { ninjaMode = value; }
    }

    private bool cursedMode = false;
    public bool CursedMode
    {
        get { return cursedMode; }
        set { cursedMode = value; }
    }

    public void ChangeCharacterColor(Color c)
    {
        // Stored before any branch, so CharacterColor reports the chosen skin even while a mode
        // hides it.
        characterColor = c;
        // Mode calls run in a fixed order and later ones win on shared parts: curse paints
        // everything, ninja then repaints the body, one-ring repaints it last. Example: with
        // cursed and one-ring both on, the face shader keeps the curse color and the body gets the
        // one-ring color. With only ninja on, the face shader gets c and the body gets the ninja
        // grey.
        if(OneRingMode == true || NinjaMode == true || CursedMode == true)
        {
            if(CursedMode == false)
            {
                faceShader.GetComponent<MeshRenderer>().material.color = c;
            }else
            {
                ActivateCurse();
            }
            
            if(NinjaMode == true)
            {
                ActivateNinjaMode();
            }
            if(OneRingMode == true)
            {
                ActivateOneRing();
            }
            
            // Returning here keeps the plain skin pass below from overwriting the mode colors.
            return;
        }
        
        head.GetComponent<MeshRenderer>().material.color = c;
        faceShader.GetComponent<MeshRenderer>().material.color = c;
        armFront.GetComponent<MeshRenderer>().material.color = c;
        armBack.GetComponent<MeshRenderer>().material.color = c;
        feetExtension.GetComponent<MeshRenderer>().material.color = c;
        feetExtension2.GetComponent<MeshRenderer>().material.color = c;
        feet1.GetComponent<MeshRenderer>().material.color = c;
        feet2.GetComponent<MeshRenderer>().material.color = c;
        severedHead.GetComponent<MeshRenderer>().material.color = c;

        // The horse pants mesh takes the skin color only while IsPantsOn is false; with pants on,
        // it keeps its current color.
        if (isPantsOn == false)
        {
            horsePants.GetComponent<MeshRenderer>().material.color = c;
        }

        if (isMuscleSuit == true)
        {
            // Requires a FittingRoomManager on this same GameObject; its shirt renderer is tinted
            // along with the body while the muscle suit is on.
            GetComponent<FittingRoomManager>().Shirt.gameObject.GetComponent<Renderer>().material.color = c;
        }

    }

    public void ActivateOneRing()
    {
        // new Color() is zero in all four channels, so the body parts become transparent black;
        // face and face shader are left as they were, unlike in ActivateCurse.
        Color color = new Color();

        head.GetComponent<MeshRenderer>().material.color = color;
        armFront.GetComponent<MeshRenderer>().material.color = color;
        armBack.GetComponent<MeshRenderer>().material.color = color;
        feetExtension.GetComponent<MeshRenderer>().material.color = color;
        feetExtension2.GetComponent<MeshRenderer>().material.color = color;
        feet1.GetComponent<MeshRenderer>().material.color = color;
        feet2.GetComponent<MeshRenderer>().material.color = color;
        severedHead.GetComponent<MeshRenderer>().material.color = color;

        if (isPantsOn == false)
        {
            horsePants.GetComponent<MeshRenderer>().material.color = color;
        }

        if (isMuscleSuit == true)
        {
            GetComponent<FittingRoomManager>().Shirt.gameObject.GetComponent<Renderer>().material.color = color;
        }
    }

    public void ActivateNinjaMode()
    {
        // Half alpha; like ActivateOneRing, this skips face and face shader, so the face keeps its
        // last color.
        Color color = new Color(0.22745098f, 0.22745098f, 0.22745098f, 0.5f);

        head.GetComponent<MeshRenderer>().material.color = color;
        armFront.GetComponent<MeshRenderer>().material.color = color;
        armBack.GetComponent<MeshRenderer>().material.color = color;
        feetExtension.GetComponent<MeshRenderer>().material.color = color;
        feetExtension2.GetComponent<MeshRenderer>().material.color = color;
        feet1.GetComponent<MeshRenderer>().material.color = color;
        feet2.GetComponent<MeshRenderer>().material.color = color;
        severedHead.GetComponent<MeshRenderer>().material.color = color;

        if (isPantsOn == false)
        {
            horsePants.GetComponent<MeshRenderer>().material.color = color;
        }

        if (isMuscleSuit == true)
        {
            GetComponent<FittingRoomManager>().Shirt.gameObject.GetComponent<Renderer>().material.color = color;
        }
    }

    public void ActivateCurse()
    {
        // Integer channels divided by 255f give 0–1 values with alpha defaulting to 1; this is the
        // only mode method that also repaints the face shader.
        Color color = new Color(252 / 255f, 252 / 255f, 119 / 255f);

        head.GetComponent<MeshRenderer>().material.color = color;
        faceShader.GetComponent<MeshRenderer>().material.color = color;
        armFront.GetComponent<MeshRenderer>().material.color = color;
        armBack.GetComponent<MeshRenderer>().material.color = color;
        feetExtension.GetComponent<MeshRenderer>().material.color = color;
        feetExtension2.GetComponent<MeshRenderer>().material.color = color;
        feet1.GetComponent<MeshRenderer>().material.color = color;
        feet2.GetComponent<MeshRenderer>().material.color = color;
        severedHead.GetComponent<MeshRenderer>().material.color = color;

        if (isPantsOn == false)
        {
            horsePants.GetComponent<MeshRenderer>().material.color = color;
        }

        if (isMuscleSuit == true)
        {
            GetComponent<FittingRoomManager>().Shirt.gameObject.GetComponent<Renderer>().material.color = color;
        }
    }

    public void UpdateHead()
    {
        // Picks the head texture cell from the outfit flags: shirt adds 1 to x, pants add 2 to x,
        // and horse sets y to 1, so x runs 0–3 and y 0–1. Example: shirt and pants on, horse off
        // gives (3, 0). GenerateMesh then rebuilds the head with that cell.
        float y = 0;
        float x = 0;

        if (isHorseOn)
        {
            y++;
        }
        if (isShirtOn)
        {
            x++;
        }
        if (isPantsOn)
        {
            x += 2;
        }

        head.TexturePosition = new Vector2(x, y);
        head.GenerateMesh();
    }

    public void ChangeFace(Vector2 texPos)
    {
        face.TexturePosition = new Vector2(texPos.x, texPos.y);
        // The shader uses the same column four rows further along: texPos (2, 1) gives the face
        // (2, 1) and the shader (2, 5).
        faceShader.TexturePosition = new Vector2(texPos.x, texPos.y+4);

        face.GenerateMesh();
        faceShader.GenerateMesh();
    }

    public void SetFeetExtensionsActive(bool active)
    {
        // Both extensions are always toggled together.
        feetExtension.gameObject.SetActive(active);
        feetExtension2.gameObject.SetActive(active);
    }

    public static void DeleteCharacterByName(string name)
    {
        string path = Application.persistentDataPath + "/GttCharacters/" + name + ".mrk";
        // The thumbnail is deleted only when the .mrk existed; with no .mrk, nothing is deleted,
        // even a thumbnail of that name, and only a log line is written.
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
            path = Application.persistentDataPath + "/GttCharacters/" + name + "_thumb.png";
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }
        else
        {
            Debug.Log("File doesn't exist!");
        }
    }

    public static void RenameCharacter(string oldName, string newName)
    {
        string fPath = Application.persistentDataPath + "/GttCharacters/" + oldName + ".mrk";
        string tPath = Application.persistentDataPath + "/GttCharacters/" + newName + ".mrk";
        string fThumb = Application.persistentDataPath + "/GttCharacters/" + oldName + "_thumb.png";
        string tThumb = Application.persistentDataPath + "/GttCharacters/" + newName + "_thumb.png";
        // The thumbnail moves only together with the .mrk, and a missing old .mrk makes the call
        // do nothing. File.Move throws if a target path already exists, which is why
        // CharacterCreator checks the new name against its list first.
        if (System.IO.File.Exists(fPath))
        {
            System.IO.File.Move(fPath, tPath);
            if (System.IO.File.Exists(fThumb))
            {
                System.IO.File.Move(fThumb, tThumb);
            }   
        }
    }
}
