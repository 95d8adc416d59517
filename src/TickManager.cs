/*
 * Holds a song as TICK_COUNT ticks of AUDIO_SOURCE_COUNT note slots, plays it one tick per beat,
 * edits it when keys are clicked, and saves and loads it as binary files. Awake builds an empty
 * song and loads the song named by a SongCreator left over from the previous scene, if any. It
 * then creates one audio source per slot plus one for key previews, and reads two tab-separated
 * text assets into name-to-index tables. Start launches the playback coroutine, which restarts
 * itself each beat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class TickManager : MonoBehaviour
{
    public const int TICK_COUNT = 400;
    /// <summary>
    /// Note slots per tick, with one audio source each. Slots 0–6 are octave 2 and slots 7–13
    /// octave 1, as CreateNameFromTickNote names them.
    /// </summary>
    public const int AUDIO_SOURCE_COUNT = 14;

    Tick[] _ticks;
    /// <summary>
    /// Playback position. It advances only while playing and wraps from 399 back to 0.
    /// </summary>
    int _tickIndex;
    /// <summary>
    /// The tick that ClickKey edits. Start sets it to -1, meaning no tick is selected, so clicks
    /// only preview the sound.
    /// </summary>
    int _activeTickIndex;

    [SerializeField] AudioClip[] pianoNotes;
    [SerializeField] AudioClip[] bassNotes;
    [SerializeField] AudioClip[] drumNotes;
    /// <summary>
    /// Follows the same octave, letter and accidental form that CreateNameFromTickNote builds, such
    /// as "2C#".
    /// </summary>
    string[] _keyNames = { "1Cb", "1C", "1C#", "1Db", "1D", "1D#", "1Eb", "1E", "1E#", "1Fb", "1F", "1F#", "1Gb", "1G", "1G#", "1Ab", "1A", "1A#", "1Bb", "1B", "1B#", "2Cb", "2C", "2C#", "2Db", "2D", "2D#", "2Eb", "2E", "2E#", "2Fb", "2F", "2F#", "2Gb", "2G", "2G#", "2Ab", "2A", "2A#", "2Bb", "2B", "2B#" };
    /// <summary>
    /// Slot i of a drum tick looks up _drumNames[i] in _noteIndexes, so there is one name per slot.
    /// </summary>
    string[] _drumNames = { "1Kick", "1Clap", "1Snare", "1Tom 1", "1Tom 2", "1Tom 3", "1Crash", "2Kick", "2Clap", "2Snare", "2Tom 1", "2Tom 2", "2Tom 3", "2Crash" };
    [SerializeField] TextAsset noteIndexTxt;
    [SerializeField] TextAsset placeOfNoteTxt;
    /// <summary>
    /// The letter for each slot: B at slot 0 down to C at slot 6, then the same again for slots
    /// 7–13.
    /// </summary>
    char[] keys = { 'B', 'A', 'G', 'F', 'E', 'D', 'C', 'B', 'A', 'G', 'F', 'E', 'D', 'C' };

    Dictionary<string, int> _noteIndexes = new Dictionary<string, int>();
    Dictionary<string, int> _placeOfNotes = new Dictionary<string, int>();

    AudioSource[] _audioSources;
    AudioSource _pianoAudioSource;

    /// <summary>
    /// The newest LoopSong instance, replaced on every beat.
    /// </summary>
    IEnumerator _activeCoroutine;

    /// <summary>
    /// Beats per minute, which must be positive. At 120, each tick waits 0.5 seconds.
    /// </summary>
    [SerializeField] int BMP;

    bool _isPlaying;

    public Tick[] Ticks
    {
        get { return _ticks; }
        set { _ticks = value; }
    }

    public int ActiveTickIndex
    {
        get { return _activeTickIndex; }
        set { _activeTickIndex = value; }
    }

    public string[] KeyNames
    {
        get { return _keyNames; }
    }

    public string[] DrumNames
    {
        get { return _drumNames; }
    }

    public string SongName { get; set; }

    public Dictionary<string, int> NoteIndexes
    {
        get { return _noteIndexes; }
    }

    public Dictionary<string, int> PlaceOfNotes
    {
        get { return _placeOfNotes; }
    }

    void Awake()
    {
        // Runs before LoadMusic so the loaded notes have ticks to land in, and any ticks the file
        // lacks stay None.
        InitializeEmptySong();

        // Load the song chosen in the song list.
        SongCreator sc = FindObjectOfType<SongCreator>();
        if (sc != null)
        {
            SongName = sc.SongName;

            LoadMusic();

            // Destroy the gameobject that carried the song choice.
            Destroy(sc.gameObject);
        }

        CreatorDestroyer.RemoveUnusedCreators();

        _audioSources = new AudioSource[AUDIO_SOURCE_COUNT];
        _pianoAudioSource = new AudioSource();

        AssignAudioSources();
        FillNoteIndexes();
        FillPlaceOfNotes();
    }

    // Use this for initialization
    void Start()
    {
        // Playback starts paused at tick 0 with no tick selected for editing.
        ResetIndex();

        _isPlaying = false;
        _activeTickIndex = -1;

        _activeCoroutine = LoopSong();
        StartCoroutine(_activeCoroutine);
    }

    void InitializeEmptySong()
    {
        _ticks = new Tick[TICK_COUNT];
        for (int i = 0; i < TICK_COUNT; i++)
        {
            _ticks[i] = new Tick();
        }
    }

    void AssignAudioSources()
    {
        GameObject go;
        for (int i = 0; i < _audioSources.Length; i++)
        {
            // Each slot gets its own child object and source, so all slots of a tick can sound at
            // once. The extra source made afterward is the one PlayNote uses.
            go = new GameObject("AudioSource");
            go.transform.SetParent(gameObject.transform);
            _audioSources[i] = go.AddComponent<AudioSource>();
        }
        go = new GameObject("AudioSource");
        go.transform.SetParent(gameObject.transform);
        _pianoAudioSource = go.AddComponent<AudioSource>();
    }

    void FillNoteIndexes()
    {
        // Each line holds an index, a tab, then a name. Splitting on '\r' too drops a Windows line
        // ending, so "12\t2C#\r" maps "2C#" to 12. Add throws if a name repeats.
        string[] lines = noteIndexTxt.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] words = lines[i].Split('\t', '\r');
            _noteIndexes.Add(words[1], int.Parse(words[0]));
        }
    }

    void FillPlaceOfNotes()
    {
        // Same format, but each value is the note slot that the key name edits in ClickKey.
        string[] lines = placeOfNoteTxt.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] words = lines[i].Split('\t', '\r');
            _placeOfNotes.Add(words[1], int.Parse(words[0]));
        }
    }

    void PlayTick(int index, Tick t)
    {
        AudioClip clip = null;

        // Every slot is looked up, even None ones, whose plain names like "1B" must also be in
        // _noteIndexes. GetClip then returns null for them.
        for (int i = 0; i < AUDIO_SOURCE_COUNT; i++)
        {
            if (t.Notes[i] != Tick.SoundType.Drum)
            {
                clip = GetClip(_noteIndexes[CreateNameFromTickNote(i, t.Notes[i])], t.Notes[i]);
            }
            else
            {
                // Drum slots are looked up by drum name instead of by note name.
                clip = GetClip(_noteIndexes[_drumNames[i]], t.Notes[i]);
            }

            // A null clip leaves that source untouched, so a sound from an earlier tick keeps
            // playing.
            if (clip != null)
            {

                _audioSources[i].clip = clip;

                _audioSources[i].Play();
            }
        }
    }

    /// <summary>
    /// Flat and sharp sounds use the same arrays as natural ones, because the accidental is already
    /// part of the name that gave the index.
    /// </summary>
    AudioClip GetClip(int index, Tick.SoundType s)
    {
        AudioClip result = null;

        switch (s)
        {
            case Tick.SoundType.None:
                result = null;
            break;
            case Tick.SoundType.Note:
                result = pianoNotes[index];
            break;
            case Tick.SoundType.FlatNote:
                result = pianoNotes[index];
            break;
            case Tick.SoundType.SharpNote:
                result = pianoNotes[index];
            break;
            case Tick.SoundType.Bass:
                result = bassNotes[index];
            break;
            case Tick.SoundType.FlatBass:
                result = bassNotes[index];
            break;
            case Tick.SoundType.SharpBass:
                result = bassNotes[index];
            break;
            case Tick.SoundType.Drum:
                // Wraps the index into 0–13 before reading the drum clips.
                result = drumNotes[index % _drumNames.Length];
            break;
            default:
            break;
        }

        return result;
    }

    IEnumerator LoopSong()
    {
        // Waits one beat first. The tick plays and advances only while playing, so pausing keeps
        // the position.
        yield return new WaitForSeconds(60f / BMP);
        if (_isPlaying)
        {
            PlayTick(_tickIndex, _ticks[_tickIndex]);
            if (_tickIndex < TICK_COUNT - 1)
            {
                _tickIndex++;
            }
            else
            {
                ResetIndex();
            }
        }

        // Instead of looping, each pass stops itself and starts a fresh LoopSong, keeping
        // _activeCoroutine pointed at the running one.
        StopCoroutine(_activeCoroutine);
        _activeCoroutine = LoopSong();
        StartCoroutine(_activeCoroutine);
    }

    public void ResetIndex()
    {
        _tickIndex = 0;
    }

    public void PlayPause()
    {
        _isPlaying = !_isPlaying;
    }

    /// <summary>
    /// Previews the key, then toggles its slot in the active tick. Clicking Note on a None slot
    /// sets Note, clicking Note again clears it, and clicking Bass replaces it with Bass.
    /// </summary>
    public void ClickKey(string name, Tick.SoundType s)
    {
        PlayNote(_noteIndexes[name], s);
        if (_activeTickIndex >= 0)
        {
            if (_ticks[_activeTickIndex].Notes[_placeOfNotes[name]] == s)
            {
                _ticks[_activeTickIndex].Notes[_placeOfNotes[name]] = Tick.SoundType.None;
            }
            else
            {
                _ticks[_activeTickIndex].Notes[_placeOfNotes[name]] = s;
            }
        }
    }

    /// <summary>
    /// For None no clip is set, so Play repeats whatever clip the preview source last had.
    /// </summary>
    void PlayNote(int index, Tick.SoundType s)
    {
        switch (s)
        {
            case Tick.SoundType.None:
            break;
            case Tick.SoundType.Note:
                _pianoAudioSource.clip = pianoNotes[index];
            break;
            case Tick.SoundType.FlatNote:
                _pianoAudioSource.clip = pianoNotes[index];
            break;
            case Tick.SoundType.SharpNote:
                _pianoAudioSource.clip = pianoNotes[index];
            break;
            case Tick.SoundType.Bass:
                _pianoAudioSource.clip = bassNotes[index];
            break;
            case Tick.SoundType.FlatBass:
                _pianoAudioSource.clip = bassNotes[index];
            break;
            case Tick.SoundType.SharpBass:
                _pianoAudioSource.clip = bassNotes[index];
            break;
            case Tick.SoundType.Drum:
                _pianoAudioSource.clip = drumNotes[index];
            break;
            default:
            break;
        }
        _pianoAudioSource.Play();
    }

    void SetTick()
    {

    }

    /// <summary>
    /// Pauses and rewinds. The next play starts from tick 0.
    /// </summary>
    public void StopPlaying()
    {
        _isPlaying = false;
        ResetIndex();
    }

    /// <summary>
    /// Builds the lookup key for a slot. Slot 2 with SharpNote gives "2G#", slot 9 with FlatBass
    /// gives "1Gb", and None or Drum get no accidental.
    /// </summary>
    string CreateNameFromTickNote(int placeOfNote, Tick.SoundType s)
    {
        string octave = "1";
        string accidental = string.Empty;
        if (placeOfNote <= 6)
        {
            octave = "2";
        }
        if (s == Tick.SoundType.SharpBass || s == Tick.SoundType.SharpNote)
        {
            accidental = "#";
        }
        else if (s == Tick.SoundType.FlatBass || s == Tick.SoundType.FlatNote)
        {
            accidental = "b";
        }
        return string.Format("{0}{1}{2}", octave, keys[placeOfNote], accidental);
    }

    void OnGUI()
    {
        GUI.color = Color.black;
        // Shows the playback position and song name in the top-right corner.
        GUI.Label(new Rect(Screen.width - 200, 0, 200, 30), string.Empty + _tickIndex);
        GUI.Label(new Rect(Screen.width - 200, 30, 200, 30), SongName);
    }

    public void SaveMusic()
    {
        StartCoroutine("SaveMusicCoroutine");
    }

    IEnumerator SaveMusicCoroutine()
    {
        UIPopupManager.pm.CreateWait("Saving the song...");
        // Yielding for a frame and then to the end of a frame lets the wait popup draw before the
        // save blocks.
        yield return null;

        yield return new WaitForEndOfFrame();
 
        // Set the save filepath.
        string musicName = string.Empty;
        // Unnamed songs get a name from the current time fields, joined without padding and with
        // "_" only after the year.
        if (SongName == string.Empty || SongName == null)
        {
            System.DateTime dt = System.DateTime.Now;
            musicName = string.Concat("UNNAMED_", dt.Month, string.Empty, dt.Day, string.Empty, dt.Year, "_", dt.Hour, string.Empty, dt.Minute, string.Empty, dt.Second, string.Empty, dt.Millisecond);
        }
        else
        {
            musicName = SongName;
        }

        // Save the song.
        BinaryFormatter bf = new BinaryFormatter();
        if (!Directory.Exists(Application.persistentDataPath + "/GttMusic/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/GttMusic/");
        }
        FileStream file = File.Create(Application.persistentDataPath + "/GttMusic/" + musicName + ".mrk");

        Music m = new Music();
        // Stores each slot as its SoundType's int value, from None = 0 to Drum = 7, indexed [tick,
        // slot].
        int[ , ] notes = new int[TICK_COUNT, AUDIO_SOURCE_COUNT];
        for (int i = 0; i < TICK_COUNT; i++)
        {
            for (int j = 0; j < AUDIO_SOURCE_COUNT; j++)
            {
                notes[i, j] = (int)_ticks[i].Notes[j];
            }
        }
        m.notes = notes;

        // The file and wait popup close even if Serialize throws. An exception ends the coroutine,
        // so the success alert appears only after a clean save.
        try
        {
            bf.Serialize(file, m);
        }
        finally
        {
            file.Close();
            UIPopupManager.pm.UIP.Close();
        }
        yield return null;
        UIPopupManager.pm.CreateAlert("The song was saved successfully.", "OK");
    }

    /// <summary>
    /// If the file is missing, the song is left unchanged, which is empty when this is called from
    /// Awake.
    /// </summary>
    public void LoadMusic()
    {
        string filepath = Application.persistentDataPath + "/GttMusic/" + SongName + ".mrk";

        if (File.Exists(filepath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder lets only Music and int[,] be created; any other type in the file throws
            // SerializationException.
            bf.Binder = new MusicBinder();
            FileStream file = File.Open(filepath, FileMode.Open);
            Music m;
            try
            {
                // The file is closed whether or not Deserialize throws. An exception still leaves
                // this method, and Awake as well.
                m = (Music)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            int[,] notes = m.notes;
            // Loops over the stored array's own dimensions, which must fit within TICK_COUNT by
            // AUDIO_SOURCE_COUNT. Each int is cast back to SoundType by value.
            for (int i = 0; i < notes.GetLength(0); i++)
            {
                for (int j = 0; j < notes.GetLength(1); j++)
                {
                    _ticks[i].Notes[j] = (Tick.SoundType)notes[i, j];
                }
            }
        }
    }
}

[Serializable]
class Music 
{
    /// <summary>
    /// SoundType values as ints, indexed [tick, slot].
    /// </summary>
    public int[,] notes;
}

sealed class MusicBinder : SerializationBinder
{
    /// <summary>
    /// Matches only on the full type name and ignores the assembly name.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(Music).FullName)
        {
            return typeof(Music);
        }
        if (typeName == typeof(int[,]).FullName)
        {
            return typeof(int[,]);
        }
        throw new SerializationException("Unexpected type in song file: " + typeName);
    }
}
