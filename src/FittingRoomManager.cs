/*
 * Runs the fitting room: it builds one wardrobe button per equipment entry, puts chosen items into
 * per-type slots, and keeps the Character's flags, the leash and the dragon in step with what is
 * worn. Initialize must run first. It wires the buttons and takes the name from a CharacterCreator
 * left by the menu, loading that character's save file when asked, or else makes a time-stamped
 * name; then it destroys leftover creators. Equip and Unequip both end in UpdateCharacter, which
 * recomputes every flag from the slots instead of toggling them. Saving writes the colours and
 * worn item names to a binary .mrk file under persistent data, and loading reads them back through
 * a binder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Limits deserialization to CharacterData. The assembly name is ignored, and any other type name
/// throws SerializationException, so that type is never built from the file.
/// </summary>
sealed class CharacterBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(CharacterData).FullName)
        {
            return typeof(CharacterData);
        }
        throw new SerializationException("Unexpected type in character file: " + typeName);
    }
}

public class FittingRoomManager : MonoBehaviour
{
    // One slot per Equipment.eType, in the order of the enum.
    [SerializeField]
    private EquipmentItem[] slots = null;
    // The equipment textures, by Equipment.TextureFile.
    [SerializeField]
    private Texture[] textures = null;
    [SerializeField]
    private Transform wardrobe = null;
    [SerializeField]
    private GameObject wardrobeButton = null;
    [SerializeField]
    private ClothingManager clothingManager = null;
    [SerializeField]
    private EquipmentItem leash = null;
    [SerializeField]
    private GameObject legendaryDragon = null;
    [SerializeField]
    private FittingRender fittingRender = null;

    private string characterName;

    public string CharacterName
    {
        get { return characterName; }
    }

    public EquipmentItem Shirt
    {
        get { return slots[(int)Equipment.eType.shirt]; }
    }

    public void Initialize()
    {
        Equipments equipments = GetComponent<Equipments>();

        for (int i = 0; i < equipments.GetEquipmentsCount(); i++)
        {
            // A per-iteration copy for the listener: capturing i itself would make every button
            // equip the index the loop ended with.
            int index = i;
            GameObject go = Instantiate(wardrobeButton);
            go.transform.SetParent(wardrobe);
            go.transform.name = equipments[i].Name;
            go.transform.localScale = Vector3.one;

            IconButton iconButton = go.GetComponent<IconButton>();
            iconButton.IconPosition = new Vector2(equipments[i].X, equipments[i].Y);
            // TextureFile indexes the textures array directly, so each entry needs a texture at
            // that index.
            iconButton.IconTexture = textures[equipments[i].TextureFile];
            iconButton.RefreshButton();

            go.GetComponent<Button>().onClick.AddListener(() => Equip(index));
        }

        GetComponent<Character>().ChangeCharacterColor(GetComponent<Character>().CharacterColor);

        CharacterCreator creator = FindObjectOfType<CharacterCreator>();
        if (creator != null)
        {
            characterName = creator.CharacterName;
            if (creator.Load)
            {
                LoadCharacter();
            }
            Destroy(creator.gameObject);
        }
        else
        {
            DateTime date = DateTime.Now;
            // Month, day and year, then hour through millisecond, are joined without padding; the
            // string.Empty parts add nothing.
            characterName = "Unnamed_" +
                            date.Month + string.Empty + date.Day + string.Empty + date.Year + "_" +
                            date.Hour + string.Empty + date.Minute + string.Empty + date.Second + string.Empty + date.Millisecond;
        }
        CreatorDestroyer.RemoveUnusedCreators();
    }

    public void Equip(int index)
    {
        Equip(GetComponent<Equipments>()[index]);
    }

    private void Equip(Equipment equipment)
    {
        // There is one slot per type, so equipping a second item of the same type overwrites the
        // first item's texture and CurrentEquipment.
        EquipmentItem slot = slots[(int)equipment.Type];
        Texture texture = textures[equipment.TextureFile];

        slot.GetComponent<Renderer>().material.mainTexture = texture;
        if (slot.SecondPiece != null)
        {
            slot.SecondPiece.GetComponent<Renderer>().material.mainTexture = texture;
        }
        slot.Enable();
        slot.CurrentEquipment = equipment;
        clothingManager.SetIcon(equipment, texture);

        UpdateCharacter();
    }

    // Called by the icons of the clothing panel: takes off the item of that type.
    public void Unequip(int type)
    {
        slots[type].Disable();
        // An empty placeholder item of that type, with a null texture, clears that type's icon in
        // the clothing panel.
        clothingManager.SetIcon(new Equipment(0, 0, (Equipment.eType)type), null);

        UpdateCharacter();
    }

    public void ChangeBackgroundColor(Color color)
    {
        Camera.main.backgroundColor = color;
    }

    private bool IsWorn(EquipmentItem slot)
    {
        // A slot counts as worn only while it is active and holds an item with a non-empty name; a
        // disabled slot keeps its last item but no longer counts.
        return slot.gameObject.activeSelf && slot.CurrentEquipment.Name != string.Empty;
    }

    private bool IsWorn(string specialType)
    {
        return slots.Any(slot => IsWorn(slot) && slot.CurrentEquipment.SpecialType == specialType);
    }

    // The character follows what is worn.
    private void UpdateCharacter()
    {
        Character character = GetComponent<Character>();

        character.IsShirtOn = IsWorn(Shirt);
        character.IsPantsOn = IsWorn(slots[(int)Equipment.eType.pants]);
        character.IsHorseOn = IsWorn("horse");
        character.IsMuscleSuit = IsWorn("muscle");
        character.OneRingMode = IsWorn("onering");
        character.NinjaMode = IsWorn("ninja");
        character.CursedMode = IsWorn("cursed");

        // When several worn items carry a leash, the first slot in enum order wins, and the leash
        // takes that item's texture and equipment.
        EquipmentItem leashOwner = slots.FirstOrDefault(slot => IsWorn(slot) && slot.CurrentEquipment.LeashName != "none");
        leash.gameObject.SetActive(leashOwner != null);
        if (leashOwner != null)
        {
            leash.GetComponent<Renderer>().material.mainTexture = textures[leashOwner.CurrentEquipment.TextureFile];
            leash.CurrentEquipment = leashOwner.CurrentEquipment;
        }
        legendaryDragon.SetActive(IsWorn("legendarydragon"));

        character.UpdateHead();
        character.ChangeCharacterColor(character.CharacterColor);
    }

    public void SaveCharacter()
    {
        StartCoroutine("SaveCharacterIEnumerator");
    }

    /// <summary>
    /// The wait popup is created and then yields a frame, so it is on screen before the file work
    /// starts.
    /// </summary>
    IEnumerator SaveCharacterIEnumerator()
    {
        UIPopupManager.pm.CreateWait("Saving character...");
        yield return null;

        yield return new WaitForEndOfFrame();

        string directory = Application.persistentDataPath + CharacterCreator.CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY;
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        CharacterData data = new CharacterData();
        data.characterColor = ColorToArray(GetComponent<Character>().CharacterColor);
        data.backgroundColor = ColorToArray(Camera.main.backgroundColor);
        // Only the names of worn items are stored, in slot order; LoadCharacter equips them again
        // in that same order.
        data.equipped = slots.Where(IsWorn).Select(slot => slot.CurrentEquipment.Name).ToArray();

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites an existing save with the same character name.
        FileStream file = File.Create(directory + characterName + ".mrk");
        bf.Serialize(file, data);
        file.Close();

        fittingRender.RenderCharacterDesign();

        // The wait popup is closed, then a frame passes before the success alert is opened.
        UIPopupManager.pm.UIP.Close();
        yield return null;

        UIPopupManager.pm.CreateAlert("The character was saved successfully.", "OK");
    }

    private void LoadCharacter()
    {
        // With no file at this path, loading does nothing, leaving the default colour and no
        // items.
        string path = Application.persistentDataPath + CharacterCreator.CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY + characterName + ".mrk";
        if (!File.Exists(path))
        {
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new CharacterBinder();
        FileStream file = File.Open(path, FileMode.Open);
        CharacterData data = (CharacterData)bf.Deserialize(file);
        file.Close();

        GetComponent<Character>().ChangeCharacterColor(ArrayToColor(data.characterColor));
        Camera.main.backgroundColor = ArrayToColor(data.backgroundColor);

        Equipments equipments = GetComponent<Equipments>();
        foreach (string equipmentName in data.equipped)
        {
            Equip(equipments.GetEquipmentByName(equipmentName));
        }
    }

    /// <summary>
    /// The order r, g, b, a must match ArrayToColor, which reads four entries back by position.
    /// </summary>
    private static float[] ColorToArray(Color c)
    {
        return new float[] { c.r, c.g, c.b, c.a };
    }

    private static Color ArrayToColor(float[] a)
    {
        return new Color(a[0], a[1], a[2], a[3]);
    }
}
