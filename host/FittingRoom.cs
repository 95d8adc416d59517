// Builds the FittingRoom scene: the character, its equipment slots, hands, the clothing panel,
// the wardrobe, the render of its thumbnail and the save and back buttons.
using System;
using UnityEngine;
using UnityEngine.UI;

static class FittingRoomScene
{
    public static void Build()
    {
        Transform canvas = Make.UI("Canvas", null, 1280, 720, typeof(Canvas)).transform;
        ButtonManager bm = Make.Common(canvas);

        GameObject mainCamera = Make.Obj("Main Camera", null, typeof(Camera));
        mainCamera.tag = "MainCamera";

        GameObject characterObject = Make.Obj("Character", null, typeof(Equipments), typeof(FittingRoomManager), typeof(Character));
        Make.Set(characterObject.GetComponent<Equipments>(), "database", Make.Data("equipment.txt"));
        Make.Set(characterObject.GetComponent<Equipments>(), "freeDatabase", Make.Data("equipment_free.txt"));
        Character character = characterObject.GetComponent<Character>();
        string[] parts = { "head", "face", "faceShader", "armFront", "armBack", "feetExtension", "feetExtension2", "feet1", "feet2", "severedHead", "horsePants" };
        foreach (string part in parts) Make.Set(character, part, Mesh(part, characterObject.transform));
        character.ArmFront.transform.localPosition = new Vector3(10, 20, 0);
        character.ArmBack.transform.localPosition = new Vector3(-10, 20, 0);

        FittingRoomManager frm = characterObject.GetComponent<FittingRoomManager>();
        Transform animator = Make.Obj("Equipment", characterObject.transform, typeof(EquipmentAnimator)).transform;
        string[] types = Enum.GetNames(typeof(Equipment.eType));
        EquipmentItem[] slots = new EquipmentItem[types.Length];
        for (int i = 0; i < types.Length; i++) slots[i] = Slot(types[i], animator, true);
        foreach (Equipment.eType twoPiece in new[] { Equipment.eType.shirt, Equipment.eType.feet, Equipment.eType.hat })
        {
            Make.Set(slots[(int)twoPiece], "secondPiece", Slot(twoPiece + "2", animator, true));
        }
        EquipmentItem leash = Slot("Leash", animator, false);
        GameObject dragon = Make.Obj("LegendaryDragon", animator);
        foreach (string wing in new[] { "WingRight", "WingLeft", "WingLeft2" }) Mesh(wing, dragon.transform);
        dragon.SetActive(false);
        Texture[] textures = { Make.Texture("equipment_0"), Make.Texture("equipment_1") };
        Make.Set(frm, "slots", slots);
        Make.Set(frm, "textures", textures);
        Make.Set(frm, "leash", leash);
        Make.Set(frm, "legendaryDragon", dragon);

        Transform hands = Make.Obj("Hands", characterObject.transform, typeof(CharacterMovements)).transform;
        CharacterMovements movements = hands.GetComponent<CharacterMovements>();
        Make.Set(movements, "topHandAnchor", Make.Obj("TopHandAnchor", hands).transform);
        Make.Set(movements, "backHandAnchor", Make.Obj("BackHandAnchor", hands).transform);
        hands.GetChild(0).localPosition = new Vector3(10, 40, 0);
        hands.GetChild(1).localPosition = new Vector3(-10, 40, 0);
        Make.Set(movements, "topHand", character.ArmFront.transform);
        Make.Set(movements, "backHand", character.ArmBack.transform);
        Make.Set(movements, "handItem", slots[(int)Equipment.eType.hand].transform);
        Make.Set(movements, "legendaryKatana", Make.Obj("LegendaryKatana", hands).transform);
        Make.Set(movements, "handItemParticle", Make.Obj("HandItemParticle", hands).transform);
        Make.Set(movements, "_rotationSpeed", 2f);

        GameObject clothing = Make.UI("Clothing", canvas, 200, 600, typeof(ClothingManager));
        string[] iconFields = { "back", "shirt", "chest", "face", "feet", "hand", "pants", "hairhair", "hair" };
        for (int i = 0; i < types.Length; i++)
        {
            GameObject icon = Make.UI(types[i], clothing.transform, 64, 64, typeof(Image), typeof(Button), typeof(IconButton));
            Make.UI("Icon", icon.transform, 60, 60, typeof(RawImage));
            Make.UI("Color2", icon.transform, 60, 60, typeof(RawImage)).SetActive(false);
            Make.UI("Empty", icon.transform, 60, 60, typeof(Image));
            Make.Set(icon.GetComponent<IconButton>(), "realTextureSize", 1f / 16f);
            icon.GetComponent<Button>().onClick.AddPersistentListener(frm, nameof(FittingRoomManager.Unequip), i);
            Make.Set(clothing.GetComponent<ClothingManager>(), iconFields[i], icon.GetComponent<IconButton>());
        }
        Make.Set(frm, "clothingManager", clothing.GetComponent<ClothingManager>());

        GameObject button = Make.Prefab(Make.UI("WardrobeButton", null, 64, 64, typeof(Image), typeof(Button), typeof(IconButton)));
        Make.UI("Icon", button.transform, 60, 60, typeof(RawImage));
        Make.Set(button.GetComponent<IconButton>(), "realTextureSize", 1f / 16f);
        Make.Set(frm, "wardrobeButton", button);
        Make.Set(frm, "wardrobe", Make.UI("Wardrobe", canvas, 400, 600, typeof(GridLayoutGroup)).transform);

        FittingRender render = Make.Obj("Render", null, typeof(FittingRender)).GetComponent<FittingRender>();
        GameObject background = Make.Obj("RenderBackground", render.transform, typeof(SpriteRenderer));
        GameObject renderCamera = Make.Obj("RenderCamera", render.transform, typeof(Camera));
        background.SetActive(false);
        renderCamera.SetActive(false);
        Make.Set(render, "_characterRT", new RenderTexture(320, 192, 24));
        Make.Set(render, "_backgroundSR", background.GetComponent<SpriteRenderer>());
        Make.Set(render, "_renderCamera", renderCamera);
        Make.Set(render, "_frm", frm);
        Make.Set(frm, "fittingRender", render);

        Make.Button("Save", canvas, frm, nameof(FittingRoomManager.SaveCharacter));
        Make.Button("Back", canvas, bm, nameof(ButtonManager.LoadScene), "Menu");
    }

    static MeshCreator Mesh(string name, Transform parent)
    {
        MeshCreator mesh = Make.Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCreator)).GetComponent<MeshCreator>();
        mesh.TextureRows = 16;
        mesh.TextureColoumns = 16;
        mesh.ItemSizeInPixel = new Vector2(32, 32);
        return mesh;
    }

    /// <summary>An equipment slot, hidden until something is worn; with its second-colour child when SHADER.</summary>
    static EquipmentItem Slot(string name, Transform parent, bool shader)
    {
        MeshCreator mesh = Mesh(name, parent);
        EquipmentItem slot = mesh.gameObject.AddComponent<EquipmentItem>();
        if (shader) Mesh("Shader", mesh.transform).gameObject.AddComponent<EquipmentItem>();
        mesh.gameObject.SetActive(false);
        return slot;
    }
}
