/*
 * Serializable holder for character and background color arrays and equipped item names.
 */
using UnityEngine;

[System.Serializable]
class CharacterData
{
    public float[] characterColor;
    public float[] backgroundColor;
    public string[] equipped;
}
