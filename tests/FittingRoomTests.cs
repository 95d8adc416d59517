/*
 * Drives the character editor through text commands, as a player would. NewCharacter starts the
 * program, creates a character from the Characters list and waits once more, and Wear clicks an
 * item's wardrobe button by its name. Assertions then read scene objects by path: the meshes,
 * texture cells and material colours under Character, the Clothing slots and the Character
 * component's flags. The tests cover the wardrobe's buttons, putting items on and taking them off,
 * special items, colours, animation, arm turning, and a saved character reopened from the list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FittingRoomTests : GameTest
{
    /// <summary>
    /// The name is typed in lower case in the last test, and the saved files there come out as
    /// HERO, so the name is upper-cased on creation.
    /// </summary>
    void NewCharacter(string name = "HERO")
    {
        Start();
        Create("Characters", name);
        Run("wait 1");
    }

    /// <summary>
    /// Character and HeadColor look the object up again on every read, so after the last test
    /// reopens the character they reach the newly loaded one.
    /// </summary>
    static Character Character => Get<Character>("Character");

    static Color HeadColor => Get<MeshRenderer>("Character/head").material.color;

    void Wear(string item)
    {
        // The path is quoted because item names such as Jar of Flies contain spaces.
        Run($"click \"Canvas/Wardrobe/{item}\"");
    }

    [Fact]
    public void The_wardrobe_has_a_button_per_equipment_of_the_free_database()
    {
        NewCharacter();
        Assert.Equal("HERO", Get<FittingRoomManager>("Character").CharacterName);
        Assert.Null(Find("CharacterCreator"));
        // 15 children, one button for each equipment in the free database; with the full version
        // the same node holds 17.
        Assert.Equal(15, Find("Canvas/Wardrobe").transform.childCount);
        IconButton flies = Get<IconButton>("Canvas/Wardrobe/Jar of Flies");
        Assert.Equal((new Vector2(0, 6), "equipment_1"), (flies.IconPosition, flies.IconTexture.name));

        Equipment shirt = Get<Equipments>("Character").GetEquipmentByName("t-shirt");
        Assert.Equal((Equipment.eType.shirt, true, true), (shirt.Type, shirt.IsTwoPiece, shirt.Is2Colored));
        Assert.Equal((new Color(1, 0, 0, 1), new Color(0, 0, 1, 1)), (shirt.Color1, shirt.Color2));
        // A name that is not in the database gives an equipment whose Name is empty rather than
        // null.
        Assert.Equal(string.Empty, Get<Equipments>("Character").GetEquipmentByName("Firefly Jar").Name);
    }

    [Fact]
    public void Putting_on_shows_the_item_its_pieces_and_icon_and_taking_off_shows_the_empty_marker()
    {
        NewCharacter();
        Wear("T-Shirt");
        Assert.True(Find("Character/Equipment/shirt").activeSelf);
        Assert.Equal(new Vector2(0, 1), Get<MeshCreator>("Character/Equipment/shirt").TexturePosition);
        // Four vertices, a single quad, for the shirt piece.
        Assert.Equal(4, Get<MeshFilter>("Character/Equipment/shirt").mesh.vertices.Length);
        Assert.Equal(("equipment_0", new Color(1, 0, 0, 1)), (Get<Renderer>("Character/Equipment/shirt").material.mainTexture.name, Get<Renderer>("Character/Equipment/shirt").material.color));
        // The second colour of a two-coloured item goes on the Shader child, and the second piece,
        // shirt2, takes the next texture cell to the right.
        Assert.Equal(new Color(0, 0, 1, 1), Get<Renderer>("Character/Equipment/shirt/Shader").material.color);
        Assert.Equal(new Vector2(1, 1), Get<MeshCreator>("Character/Equipment/shirt2").TexturePosition);
        Assert.False(Find("Canvas/Clothing/shirt/Empty").activeSelf);
        Assert.True(Find("Canvas/Clothing/shirt/Color2").activeSelf);
        Assert.True(Character.IsShirtOn);

        Wear("Sneakers");
        Assert.Equal(new Vector2(0, 5), Get<MeshCreator>("Character/Equipment/feet2").TexturePosition);
        // Sneakers leave the feet Shader child off, while the T-Shirt turns its own on, so that
        // child follows the worn item.
        Assert.False(Find("Character/Equipment/feet/Shader").activeSelf);

        // Clicking an occupied Clothing slot takes the item off: both pieces hide and the Empty
        // marker returns.
        Run("click Canvas/Clothing/shirt");
        Assert.False(Find("Character/Equipment/shirt").activeSelf);
        Assert.False(Find("Character/Equipment/shirt2").activeSelf);
        Assert.True(Find("Canvas/Clothing/shirt/Empty").activeSelf);
        Assert.False(Character.IsShirtOn);
    }

    [Fact]
    public void Special_items_change_the_character()
    {
        NewCharacter();
        // The skin colour is captured before any special item is worn, to compare with later.
        Color skin = Character.CharacterColor;
        Wear("Horse");
        Assert.True(Character.IsHorseOn && Character.IsPantsOn);
        Assert.Equal(new Vector2(2, 1), Get<MeshCreator>("Character/head").TexturePosition);
        Wear("Muscle Suit");
        Assert.True(Character.IsMuscleSuit);
        // Under the Muscle Suit the shirt piece takes the skin colour instead of a shirt colour.
        Assert.Equal(skin, Get<Renderer>("Character/Equipment/shirt").material.color);

        Wear("One Ring");
        // One Ring sets the head to new Color(), all channels zero; wearing Jar of Flies then ends
        // that mode and gives the skin back.
        Assert.Equal(new Color(), HeadColor);
        Wear("Jar of Flies");
        Assert.False(Character.OneRingMode);
        Assert.Equal(skin, HeadColor);
        Assert.Equal("Jar of Flies", Get<EquipmentItem>("Character/Equipment/Leash").CurrentEquipment.Name);
        Assert.True(Find("Character/Equipment/Leash").activeSelf);
        // The dragon and the leash exclude each other: wearing the dragon hides the leash.
        Wear("Legendary Dragon");
        Assert.True(Find("Character/Equipment/LegendaryDragon").activeSelf);
        Assert.False(Find("Character/Equipment/Leash").activeSelf);

        Wear("Ninja Mask");
        Assert.Equal(new Color(0.22745098f, 0.22745098f, 0.22745098f, 0.5f), HeadColor);
        Wear("Cursed Pendant");
        // The Cursed Pendant colours the faceShader object rather than the head.
        Assert.Equal(new Color(252 / 255f, 252 / 255f, 119 / 255f), Get<MeshRenderer>("Character/faceShader").material.color);
    }

    [Fact]
    public void Skin_colour_follows_the_control_unless_a_mode_covers_it_and_the_background_colour_too()
    {
        NewCharacter();
        Assert.Equal(Character.CharacterColor, Get<MeshRenderer>("Character/armFront").material.color);
        // A call line names an object path, then Component.Method, then one argument, here a hex
        // colour.
        Run("call Character Character.ChangeCharacterColor #FF0000");
        Assert.Equal(new Color(1, 0, 0, 1), HeadColor);
        Wear("Ninja Mask");
        Run("call Character Character.ChangeCharacterColor #00FF00");
        // While the mask is on, the skin change keeps the head's half alpha and shows on
        // faceShader; clicking the face slot removes the mask and the head takes the new colour in
        // full.
        Assert.Equal(0.5f, HeadColor.a);
        Assert.Equal(new Color(0, 1, 0, 1), Get<MeshRenderer>("Character/faceShader").material.color);
        Run("click Canvas/Clothing/face");
        Assert.Equal(new Color(0, 1, 0, 1), HeadColor);

        Run("call Character FittingRoomManager.ChangeBackgroundColor #0000FF");
        // The background colour is applied to the main camera.
        Assert.Equal(new Color(0, 0, 1, 1), Camera.main.backgroundColor);
    }

    [Fact]
    public void Animated_items_the_leash_and_the_dragon_move_each_step()
    {
        NewCharacter();
        Wear("Wings");
        Wear("Jar of Flies");
        var wings = new HashSet<Vector2>();
        var leash = new HashSet<Vector2>();
        // Six samples 13 wait steps apart: the wings alternate between two texture cells, and the
        // leash reaches cell (2, 0) at least once.
        for (int i = 0; i < 6; i++)
        {
            Run("wait 13");
            wings.Add(Get<MeshCreator>("Character/Equipment/back").TexturePosition);
            leash.Add(Get<MeshCreator>("Character/Equipment/Leash").TexturePosition);
        }
        Assert.Equal(new HashSet<Vector2> { new Vector2(0, 0), new Vector2(1, 0) }, wings);
        Assert.Contains(new Vector2(2, 0), leash);

        Wear("Legendary Dragon");
        var wing = new HashSet<Vector2>();
        for (int i = 0; i < 6; i++)
        {
            Run("wait 13");
            wing.Add(Get<MeshCreator>("Character/Equipment/LegendaryDragon/WingLeft").TexturePosition);
        }
        // Over the same six samples the dragon's left wing shows three distinct cells.
        Assert.Equal(3, wing.Count);
    }

    [Fact]
    public void Hands_turn_with_y_x_or_c_and_the_arrow_keys()
    {
        NewCharacter();
        Transform top = Find("Character/armFront").transform, back = Find("Character/armBack").transform;
        // Held for 5 steps, Y with RightArrow turns only the front arm, by 10 degrees, or 2 per
        // step. X turns the back arm, to -10. C turns both, so the front arm returns to 0 and the
        // back arm goes to -20. Y with no arrow held leaves the angle where it is.
        Run("key Y+RightArrow 5");
        Assert.Equal((10f, 0f), (top.eulerAngles.z, back.eulerAngles.z));
        Run("key X+LeftArrow 5");
        Assert.Equal(-10f, back.eulerAngles.z);
        Run("key C+LeftArrow 5");
        Assert.Equal((0f, -20f), (top.eulerAngles.z, back.eulerAngles.z));
        Run("key Y 5");
        Assert.Equal(0f, top.eulerAngles.z);
    }

    [Fact]
    public void A_saved_character_opens_from_the_list_with_its_colours_and_worn_items()
    {
        NewCharacter("hero");
        Wear("T-Shirt");
        Wear("Horse");
        Run("call Character Character.ChangeCharacterColor #FF0000", "call Character FittingRoomManager.ChangeBackgroundColor #00FF00",
            "click Canvas/Save", "wait 3");
        // Saving needs three wait steps before the confirmation popup can be read.
        Assert.Equal("The character was saved successfully.", Popup);
        // In a PNG, byte 23 is the lowest byte of the IHDR height, so 192 there means a thumbnail
        // 192 pixels high.
        byte[] thumb = File.ReadAllBytes(PathOf("GttCharacters/HERO_thumb.png"));
        Assert.Equal((byte)192, thumb[23]);

        // The list is rebuilt from disk, so the assertions that follow check what was loaded from
        // the saved file, not what stayed in memory.
        Run("click Canvas/Back", "wait 2", "click Canvas/Menu/Characters", "wait 2", "click Canvas/Characters/List/HERO", "wait 2");
        Assert.Equal(new Color(1, 0, 0, 1), Character.CharacterColor);
        Assert.Equal(new Color(0, 1, 0, 1), Camera.main.backgroundColor);
        Assert.True(Character.IsShirtOn && Character.IsHorseOn);
        Assert.Equal("T-Shirt", Get<EquipmentItem>("Character/Equipment/shirt").CurrentEquipment.Name);
    }
}
