/// <summary>
/// Holds the sound chosen for each of the TickManager.AUDIO_SOURCE_COUNT note slots at one step of
/// a song, and all slots start as None, the enum's zero value. Stringify writes one line per slot.
/// It uses N for a note, B for bass and D for a drum, adds q for flat and # for sharp, and writes
/// an empty line for None. The Notes setter can swap in a whole new array, and TickManager writes
/// slots through it directly.
/// </summary>
public class Tick
{
    public enum SoundType { None, Note, FlatNote, SharpNote, Bass, FlatBass, SharpBass, Drum }

    SoundType[] _notes;

    public Tick()
    {
        _notes = new SoundType[TickManager.AUDIO_SOURCE_COUNT];
    }

    public SoundType[] Notes
    {
        get { return _notes; }
        set { _notes = value; }
    }

    public void ChangeNote(int index, SoundType s)
    {

    }

    public string Stringify()
    {
        string result = string.Empty;
        for (int i = 0; i < _notes.Length; i++)
        {
            result += string.Format("{0}\n", SoundTypeToString(_notes[i]));
        }
        return result;
    }

    public string SoundTypeToString(SoundType s)
    {
        switch (s)
        {
            case SoundType.Note:
                return "N";
            case SoundType.FlatNote:
                return "Nq";
            case SoundType.SharpNote:
                return "N#";
            case SoundType.Bass:
                return "B";
            case SoundType.FlatBass:
                return "Bq";
            case SoundType.SharpBass:
                return "B#";
            case SoundType.Drum:
                return "D";
            default:
                return string.Empty;
        }
    }
}
