/*
 * Describes one equipment item: its slot type, icon cell X and Y, texture file, animation,
 * two-piece and two-color flags and two colors. Properties are set only by the constructors or by
 * LoadDTO, which parses a 13-field string array in a fixed order. Constructors that omit values
 * fill in an empty name, back type, texture file 0, "none" for leash and special type, and white
 * for both colors.
 */
using UnityEngine;

public class Equipment : IDTOLoader {

    private Color color1;

    public Equipment(string name, eType type, byte x, byte y, bool isAnimated, AnimationType animationType, byte textureFile, string leashName, string specialType, bool isTwoPiece, bool is2Colored)
    {
        Name = name;
        this.Type = type;
        this.X = x;
        this.Y = y;
        this.IsAnimated = isAnimated;
        this.AnimType = animationType;
        this.TextureFile = textureFile;
        this.LeashName = leashName;
        this.SpecialType = specialType;
        this.IsTwoPiece = isTwoPiece;
        this.Is2Colored = is2Colored;
        this.Color1 = Color.white;
        this.Color2 = Color.white;
    }

    public Equipment(string name, eType type, byte x, byte y, bool isAnimated, AnimationType animationType, byte textureFile, string leashName, string specialType, bool isTwoPiece, bool is2Colored, Color color1, Color color2)
    {
        Name = name;
        this.Type = type;
        this.X = x;
        this.Y = y;
        this.IsAnimated = isAnimated;
        this.AnimType = animationType;
        this.TextureFile = textureFile;
        this.LeashName = leashName;
        this.SpecialType = specialType;
        this.IsTwoPiece = isTwoPiece;
        this.Is2Colored = is2Colored;
        this.Color1 = color1;
        this.Color2 = color2;
    }

    public Equipment()
    {
        Name = string.Empty;
        Type = eType.back;
        X = 0;
        Y = 0;
        IsAnimated = false;
        AnimType = AnimationType.normal;
        TextureFile = 0;
        LeashName = "none";
        SpecialType = "none";
        IsTwoPiece = false;
        Is2Colored = false;
        Color1 = Color.white;
        Color2 = Color.white;
    }

    public Equipment(byte x, byte y)
    {
        Name = string.Empty;
        Type = eType.back;
        X = x;
        Y = y;
        IsAnimated = false;
        AnimType = AnimationType.normal;
        TextureFile = 0;
        LeashName = "none";
        SpecialType = "none";
        IsTwoPiece = false;
        Is2Colored = false;
        Color1 = Color.white;
        Color2 = Color.white;
    }

    public Equipment(byte x, byte y, eType eType)
    {
        Name = string.Empty;
        Type = eType;
        X = x;
        Y = y;
        IsAnimated = false;
        AnimType = AnimationType.normal;
        TextureFile = 0;
        LeashName = "none";
        SpecialType = "none";
        IsTwoPiece = false;
        Is2Colored = false;
        Color1 = Color.white;
        Color2 = Color.white;
    }

    /// <summary>
    /// Copies e with new coordinates; IsTwoPiece is false on the copy whatever e had.
    /// </summary>
    public Equipment(Equipment e, byte x, byte y)
    {
        Name = e.Name;
        Type = e.Type;
        X = x;
        Y = y;
        IsAnimated = e.IsAnimated;
        AnimType = e.AnimType;
        TextureFile = e.TextureFile;
        LeashName = e.LeashName;
        SpecialType = e.SpecialType;
        IsTwoPiece = false;
        Is2Colored = e.Is2Colored;
        Color1 = e.Color1;
        Color2 = e.Color2;
    }

    public enum eType
    {
        back,
        shirt,
        chest,
        face,
        feet,
        hand,
        pants,
        hair,
        hat
    }

    public string Name { get; private set; }

    public eType Type { get; private set; }

    public byte X { get; private set; }

    public byte Y { get; private set; }

    public bool IsAnimated { get; private set; }

    public AnimationType AnimType { get; private set; }

    public byte TextureFile { get; private set; }

    public bool IsTwoPiece { get; private set; }
    
    public bool Is2Colored { get; private set; }

    public string LeashName { get; private set; }

    public string SpecialType { get; private set; }

    public Color Color1 { get; private set; }

    public Color Color2 { get; private set; }

    public void LoadDTO(string[] args)
    {
        // Expected order: name, type, x, y, animated, animation type, texture file, leash, special
        // type, two-piece, two-colored, color 1, color 2. An array shorter than 13 throws partway
        // through, after the earlier fields have already been replaced.
        Name = args[0];
        // Enum names parse case-insensitively, so "Hat" and "hat" both work; an unknown name
        // throws.
        Type = (eType)System.Enum.Parse(typeof(eType), args[1], true);
        // Convert.ToByte throws on text that is not a number, and on values outside 0–255 such as
        // "300".
        X = System.Convert.ToByte(args[2]);
        Y = System.Convert.ToByte(args[3]);
        // Only the exact lowercase "true" gives true; "True" or "1" give false.
        IsAnimated = args[4] == "true" ? true : false;
        AnimType = (AnimationType)System.Enum.Parse(typeof(AnimationType), args[5], true);
        TextureFile = System.Convert.ToByte(args[6]);
        LeashName = args[7];
        SpecialType = args[8];
        IsTwoPiece = args[9] == "true" ? true : false;
        Is2Colored = args[10] == "true" ? true : false;
        Color1 = ColorHelper.StringToColor(args[11]);
        Color2 = ColorHelper.StringToColor(args[12]);
    }

    /// <summary>
    /// normal is the only value, so args[5] must name it in any letter case.
    /// </summary>
    public enum AnimationType
    {
        normal
    }
}
