/*
 * Turns the ticks held by a TickManager into a grid of block ids, one per world cell, and hands it
 * to a new WorldCreator as the song layer. Each cell from row 4 upward maps to one note slot of
 * one tick. The slot's sound type picks the id, and a None slot or an unknown type gives 0.
 */
using UnityEngine;

public class SongToWorld : MonoBehaviour
{
    const int _pianoNoteId = 1002304;
    const int _sharpPianoNoteId = 1002504;
    const int _flatPianoNoteId = 1002704;
    const int _bassNoteId = 1002303;
    const int _sharpBassNoteId = 1002503;
    const int _flatBassNoteId = 1002703;
    const int _drumId = 1002903;

    [SerializeField] TickManager _tm;

    public void CreateWorldBtn()
    {
        Debug.Log(_tm.SongName);
        CreateWorld(_tm.SongName, _tm.Ticks);
    }

    public void CreateWorld(string worldName, Tick[] ticks)
    {
        WorldCreator wc = new GameObject().AddComponent<WorldCreator>();

        int[,] tickIds = new int[World.WORLD_WIDTH, World.WORLD_HEIGHT];
        for (int x = 0; x < World.WORLD_WIDTH; x++)
        {
            // Rows below 4 stay 0, so they carry no note.
            for (int y = 4; y < World.WORLD_HEIGHT; y++)
            {
                tickIds[x, y] = GetTickNoteIdByWorldCoordinate(x, y, ticks);
            }
        }

        wc.WorldName = worldName;
        wc.IsSongWorld = true;
        wc.SongLayer = tickIds;
        wc.CreateWorld();
    }

    int GetTickNoteIdByWorldCoordinate(int x, int y, Tick[] t)
    {
        int tickIndex = GetTickIndexFromWorldCoordinate(x, y);
        int noteIndex = GetNoteIndexFromWoldCoordinate(y);
        int i = 0;

        switch (t[tickIndex].Notes[noteIndex])
        {
            case Tick.SoundType.None:
                break;
            case Tick.SoundType.Note:
                i = _pianoNoteId;
                break;
            case Tick.SoundType.FlatNote:
                i = _flatPianoNoteId;
                break;
            case Tick.SoundType.SharpNote:
                i = _sharpPianoNoteId;
                break;
            case Tick.SoundType.Bass:
                i = _bassNoteId;
                break;
            case Tick.SoundType.FlatBass:
                i = _flatBassNoteId;
                break;
            case Tick.SoundType.SharpBass:
                i = _sharpBassNoteId;
                break;
            case Tick.SoundType.Drum:
                i = _drumId;
                break;
            default:
                break;
        }
        return i;
    }

    int GetTickIndexFromWorldCoordinate(int x, int y)
    {
        // The tick index runs across the width first, then down the row bands, so each band holds
        // WORLD_WIDTH consecutive ticks.
        int row = GetRow(y);
        int column = x;
        return row * World.WORLD_WIDTH + column;
    }

    int GetNoteIndexFromWoldCoordinate(int y)
    {
        // Within a band, note slot 0 is at the top. For y = 59 the slot is 0, for y = 46 it is 13,
        // and for y = 45 it is 0 again in the next band down.
        return (59 - y) % 14;
    }

    int GetRow(int y)
    {
        // Splits y into bands of 14 rows, with the top band first. y 4–17 gives row 3, 18–31 row
        // 2, 32–45 row 1 and 46–59 row 0. For example, x = 5, y = 46 reads tick 5, slot 13.
        return 3 - (y - 4) / 14;
    }
}
