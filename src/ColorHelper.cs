/*
 * Parses a six-digit hex colour, with or without a leading '#' and surrounding spaces, into an
 * opaque Color whose alpha is always 255.
 */
using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// Reads a colour written as #RRGGBB.
    /// </summary>
    public static Color StringToColor(string s)
    {
        string hex = s.Trim().TrimStart('#');
        byte r = System.Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = System.Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = System.Convert.ToByte(hex.Substring(4, 2), 16);
        return new Color32(r, g, b, 255);
    }
}
