/*
 * Builds the piano scene UI at startup. It makes one button per entry in TickManager's key names
 * under both the piano and bass parents, one per drum name under the drum parent, then TICK_COUNT
 * tick buttons. Each key click sends the name and its sound type to TickManager, then asks
 * PianoSceneUIManager to refresh the tick text. Each tick click activates that tick's index. Keys
 * are built before ticks, and tick labels read the current state of TickManager.Ticks.
 */
using UnityEngine;
using UnityEngine.UI;
public class PianoSceneSetup : MonoBehaviour
{
    [SerializeField]
    private MusicMakerUIColors _mmuic;
    [SerializeField]
    private PianoSceneUIManager _psuim;
    [SerializeField]
    private TickManager _tm;

    [SerializeField]
    private Transform pianoParent;
    [SerializeField]
    private Transform bassParent;
    [SerializeField]
    private Transform drumParent;

    [SerializeField]
    private GameObject keyPrefab;

    [SerializeField]
    private GameObject _tickParent;
    [SerializeField]
    private GameObject _tickPrefab;

    void Start()
    {
        InstantiateKeys();
        InstantiateTicks();
    }

    private void InstantiateTicks()
    {
        for (int i = 0; i < TickManager.TICK_COUNT; i++)
        {
            // A C# for-loop variable is shared by every lambda that captures it, so a
            // per-iteration copy is needed for each button to activate its own tick.
            int j = i;
            GameObject go = Instantiate(_tickPrefab);
            go.transform.SetParent(_tickParent.transform);

            // Even indices get TickColor1 and odd ones TickColor2, so adjacent ticks alternate.
            if (i % 2 == 0)
            {
                go.GetComponent<Image>().color = _mmuic.TickColor1;
            }
            else
            {
                go.GetComponent<Image>().color = _mmuic.TickColor2;
            }
            Button b = go.GetComponent<Button>();
            b.onClick.AddListener(() => _psuim.ActivateTick(j));

            // The label shows the one-based tick number over the tick's Stringify text; index 0
            // shows as 1.
            go.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0}\n{1}", (i + 1), (_tm.Ticks[j]).Stringify());
            // SetParent keeps world scale by default, which can change the local scale under a
            // scaled canvas, so it is reset to one.
            go.transform.localScale = Vector3.one;
        }
    }
    private void InstantiateKeys()
    {
        GameObject go;
        for (int i = 0; i < _tm.KeyNames.Length; i++)
        {
            int x = i;
            go = Instantiate(keyPrefab);
            go.transform.SetParent(pianoParent);
            PianoKey pk = go.GetComponent<PianoKey>();
            // Listeners run in the order added, so the tick text refresh sees the state ClickKey
            // just changed.
            pk.Button.onClick.AddListener(() => _tm.ClickKey(_tm.KeyNames[x], NoteNameToNote(_tm.KeyNames[x], Tick.SoundType.Note)));
            pk.Button.onClick.AddListener(() => _psuim.RefreshTickText());
            
            // The first character is shown as the note letter and the rest as the octave, so "C#4"
            // gives C and "#4".
            string octave = _tm.KeyNames[i].Substring(1);
            pk.Label.text = string.Format("{0}\n{1}th\n{2}", "Piano", _tm.KeyNames[i][0], octave);
            go.transform.localScale = Vector3.one;
        }

        for (int i = 0; i < _tm.KeyNames.Length; i++)
        {
            int x = i;
            go = Instantiate(keyPrefab);
            go.transform.SetParent(bassParent);
            PianoKey pk = go.GetComponent<PianoKey>();
            pk.Button.onClick.AddListener(() => _tm.ClickKey(_tm.KeyNames[x], NoteNameToNote(_tm.KeyNames[x], Tick.SoundType.Bass)));
            pk.Button.onClick.AddListener(() => _psuim.RefreshTickText());

            string octave = _tm.KeyNames[i].Substring(1);
            pk.Label.text = string.Format("{0}\n{1}th\n{2}", "Bass", _tm.KeyNames[i][0], octave);
            go.transform.localScale = Vector3.one;
        }   

        for (int i = 0; i < _tm.DrumNames.Length; i++)
        {
            int x = i;
            go = Instantiate(keyPrefab);
            go.transform.SetParent(drumParent);
            PianoKey pk = go.GetComponent<PianoKey>();
            // Drum keys pass Drum directly without NoteNameToNote, because drum names carry no
            // sharp or flat.
            pk.Button.onClick.AddListener(() => _tm.ClickKey(_tm.DrumNames[x], Tick.SoundType.Drum));
            pk.Button.onClick.AddListener(() => _psuim.RefreshTickText());

            string octave = _tm.DrumNames[i].Substring(1);
            pk.Label.text = string.Format("{0}\n{1}th\n{2}", "Drum", _tm.DrumNames[i][0], octave);
            go.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Maps a key name and base instrument to its sharp, flat or plain variant. '#' is checked
    /// before 'b', and any lowercase b counts as flat: "C#4" with Note gives SharpNote and "Bb3"
    /// with Bass gives FlatBass. Instruments other than Note, Bass and Drum give None.
    /// </summary>
    private Tick.SoundType NoteNameToNote(string name, Tick.SoundType instrument)
    {
        Tick.SoundType returnValue = Tick.SoundType.None;

        bool isSharp = name.Contains("#"), isFlat = name.Contains("b");

        switch (instrument)
        {
            case Tick.SoundType.Note:
                {
                    if (isSharp)
                    {
                        return Tick.SoundType.SharpNote;
                    }
                    else if (isFlat)
                    {
                        return Tick.SoundType.FlatNote;
                    }
                    else
                    {
                        return Tick.SoundType.Note;
                    }
                }
            case Tick.SoundType.Bass:
                {
                    if (isSharp)
                    {
                        return Tick.SoundType.SharpBass;
                    }
                    else if (isFlat)
                    {
                        return Tick.SoundType.FlatBass;
                    }
                    else
                    {
                        return Tick.SoundType.Bass;
                    }
                }
            case Tick.SoundType.Drum:
                {
                    return Tick.SoundType.Drum;
                }
            default:
                {
                    break;
                }
        }

        return returnValue;
    }
}
