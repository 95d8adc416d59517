/*
 * Switches the highlighted menu button and visible panel in the piano scene, and highlights one
 * tick at a time among the tick parent's children. The active menu index lives here, while the
 * active tick index is kept on the tick manager, where -1 means no tick is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PianoSceneUIManager : MonoBehaviour
{
    // UI colors (set up in Inspector)
    [SerializeField]
    private MusicMakerUIColors _mmuic;

    // Tick manager
    [SerializeField]
    private TickManager _tm;

    [SerializeField]
    private Image[] _imgButton;
    [SerializeField]
    private RectTransform[] _panels;

    [SerializeField]
    private ScrollRect _menuPanelScrollRect;
    [SerializeField]
    private Transform _tickParent;
    /// <summary>
    /// Index 0 is treated as the initially active button and panel.
    /// </summary>
    private int _activeMenuIndex = 0; // music menu

    public void ChangeActiveMenuItem(int i)
    {
        if(i == _activeMenuIndex) return;

        // if i is outside the range of panels, set it to the other side
        i %= _imgButton.Length;

        // Change menu button color
        ChangeActiveButton(i);

        // Change active panel
        ChangeActivePanel(i);

        // Change active menu index
        _activeMenuIndex = i;
    }

    // Disable current active, activate new panel
    private void ChangeActivePanel(int i)
    {
        // This runs before ChangeActiveMenuItem updates the index, so _activeMenuIndex still names
        // the old panel here.
        _panels[_activeMenuIndex].gameObject.SetActive(false);
        _menuPanelScrollRect.content = _panels[i];
        _panels[i].gameObject.SetActive(true);
    }

    private void ChangeActiveButton(int i)
    {
        DisableActiveButton();
        _imgButton[i].color = _mmuic.ActiveMenuColor;
    }

    private void DisableActiveButton()
    {
        _imgButton[_activeMenuIndex].color = _mmuic.InactiveMenuColor;
    }

    public void ActivateTick(int index)
    {
        bool current = index == _tm.ActiveTickIndex;

        // Clicking the active tick turns it off; otherwise a valid previous tick is reset first.
        // Example: with 3 active, clicking 3 leaves -1; with -1 active, clicking 5 just highlights
        // 5.
        if(_tm.ActiveTickIndex >= 0 && _tm.ActiveTickIndex < TickManager.TICK_COUNT || current)
        {
            DeactivateTick(_tm.ActiveTickIndex);
            if(current) return;
        }

        _tm.ActiveTickIndex = index;
        _tickParent.GetChild(_tm.ActiveTickIndex).GetComponent<Image>().color = _mmuic.ActiveTickColor;
    }

    public void DeactivateTick(int index)
    {
        // Even ticks get the first color and odd ticks the second, which gives alternating
        // stripes.
        if(index % 2 == 0) _tickParent.GetChild(index).GetComponent<Image>().color = _mmuic.TickColor1;
        else _tickParent.GetChild(index).GetComponent<Image>().color = _mmuic.TickColor2;

        _tm.ActiveTickIndex = -1;
    }

    public void RefreshTickText()
    {
        if(_tm.ActiveTickIndex == -1) return;
        Text tmpText = _tickParent.GetChild(_tm.ActiveTickIndex).GetChild(0).GetComponent<Text>();
        // Keeps the first text line as the label and replaces the rest with the tick's string
        // form.
        tmpText.text = string.Format("{0}\n{1}", tmpText.text.Split('\n')[0], _tm.Ticks[_tm.ActiveTickIndex].Stringify());
    }
}
