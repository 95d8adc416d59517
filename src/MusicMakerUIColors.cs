/*
 * Holds the colors set in the Inspector for the music-maker UI and exposes them only through
 * read-only getters, so other scripts cannot change the palette at runtime. PianoSceneSetup
 * alternates the two tick colors across the row of ticks. The menu, active and highlighted colors
 * are for the code that shows note-menu and tick states.
 */
using UnityEngine;
public class MusicMakerUIColors : MonoBehaviour {

    [SerializeField]
    private Color32 _noteMenuInactiveColor;
    [SerializeField]
    private Color32 _noteMenuActiveColor;
    [SerializeField]
    private Color32 _tickColor1;
    [SerializeField]
    private Color32 _tickColor2;
    [SerializeField]
    private Color32 _activeTickColor;
    [SerializeField]
    private Color32 _highlightedTickColor;

    public Color32 InactiveMenuColor
    {
        get
        {
            return _noteMenuInactiveColor;
        }
    }

    public Color32 ActiveMenuColor
    {
        get
        {
            return _noteMenuActiveColor;
        }
    }

    public Color32 TickColor1
    {
        get
        {
            return _tickColor1;
        }
    }
    public Color32 TickColor2
    {
        get
        {
            return _tickColor2;
        }
    }

    public Color32 ActiveTickColor
    {
        get
        {
            return _activeTickColor;
        }
    }

    public Color32 HighlightedTickColor
    {
        get
        {
            return _highlightedTickColor;
        }
    }
}
