/*
 * Drives the music-maker scene through scripted UI commands and checks the TickManager's state and
 * the printed audio lines. NewSong starts the game and creates a song, and each test calls it
 * first. Compose then fills tick 0 on three instruments, and Composed is the label text that this
 * fixed tick 0 must show. The tests cover building the keys and ticks, toggling notes, playback
 * with pause and stop, saving and reopening, and turning a song into a world.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicMakerTests : GameTest
{
    /// <summary>
    /// Creates a song entry in the Songs list under the given name and waits once so the music
    /// scene and its TickManager exist before any assertion.
    /// </summary>
    void NewSong(string name = "TUNE")
    {
        Start();
        Create("Songs", name);
        Run("wait 1");
    }

    static TickManager Manager => Get<TickManager>("TickManager");

    static string TickText(int i) => Get<Text>($"Canvas/Ticks/Tick[{i}]/Text").text;

    /// <summary>Tick 0: 1C# on the piano, 2Bb on the piano, 1B on the bass and 1Tom 1 on the drums.</summary>
    void Compose()
    {
        // Clicks tick 0 first to make it the active tick. If tick 0 is already active, this click
        // clears the choice instead (see the last step of the second test).
        Run("click Canvas/Ticks/Tick[0]", "click Canvas/Keys/Piano/Key[2]", "click Canvas/Keys/Piano/Key[39]",
            "click Canvas/Tabs/Bass", "click Canvas/Keys/Bass/Key[19]", "click Canvas/Tabs/Drums", "click Canvas/Keys/Drums/Key[3]");
    }

    /// <summary>
    /// Expected label of tick 0 after Compose on a fresh song. It is shared by the save test, so a
    /// reopened song must render exactly the same text.
    /// </summary>
    const string Composed = "1\nNq\n\n\nD\n\n\n\nB\n\n\n\n\n\nN#\n";

    [Fact]
    public void Keys_and_ticks_are_built_for_the_chosen_song()
    {
        NewSong();
        Assert.Equal("TUNE", Manager.SongName);
        Assert.Null(Find("SongCreator"));
        // Expects 42 piano keys, 42 bass keys, 14 drum keys and 400 ticks.
        Assert.Equal((42, 42, 14, 400), (Find("Canvas/Keys/Piano").transform.childCount, Find("Canvas/Keys/Bass").transform.childCount,
            Find("Canvas/Keys/Drums").transform.childCount, Find("Canvas/Ticks").transform.childCount));
        Assert.Equal("Piano\n1th\nC#", Get<Text>("Canvas/Keys/Piano/Key[2]/Label").text);
        // An empty tick shows its number followed by 14 blank lines.
        Assert.Equal("1\n" + string.Concat(Enumerable.Repeat("\n", 14)), TickText(0));
        // Neighbouring ticks are expected to have different background colours.
        Assert.NotEqual(Get<Image>("Canvas/Ticks/Tick[0]").color, Get<Image>("Canvas/Ticks/Tick[1]").color);
    }

    [Fact]
    public void Clicking_keys_sets_and_clears_the_notes_of_the_chosen_tick()
    {
        NewSong();
        // With no tick chosen, a key only plays its sound and every note of tick 0 stays None.
        Assert.Contains("audio: piano 1C", Printed("click Canvas/Keys/Piano/Key[1]"));
        Assert.All(Manager.Ticks[0].Notes, n => Assert.Equal(Tick.SoundType.None, n));

        Run("click Canvas/Ticks/Tick[0]", "click Canvas/Keys/Piano/Key[1]");
        // Piano key 1 is expected to set index 13 of the tick's Notes.
        Assert.Equal(Tick.SoundType.Note, Manager.Ticks[0].Notes[13]);
        // Clicking the active tick clears the choice, so Compose's own first click selects tick 0
        // again rather than deselecting it.
        Run("click Canvas/Ticks/Tick[0]");
        Compose();
        Assert.Equal(Composed, TickText(0));
        // Compose ends on the Drums tab, which hides the piano keys.
        Assert.False(Find("Canvas/Keys/Piano").activeSelf);

        // A second click on the same drum key still plays the sound but clears Notes[3].
        Assert.Contains("audio: drum 1Tom 1", Printed("click Canvas/Keys/Drums/Key[3]"));
        Assert.Equal(Tick.SoundType.None, Manager.Ticks[0].Notes[3]);
        Run("click Canvas/Ticks/Tick[0]");
        Assert.Equal(-1, Manager.ActiveTickIndex);
    }

    [Fact]
    public void Play_sounds_the_ticks_in_turn_pause_holds_and_stop_starts_again()
    {
        NewSong();
        Compose();
        Run("click Canvas/Ticks/Tick[1]", "click Canvas/Tabs/Piano", "click Canvas/Keys/Piano/Key[7]");
        string played = Printed("click Canvas/PlayPause", "wait 40");
        string[] sounds = played.Split('\n').Where(l => l.StartsWith("audio:")).ToArray();
        // Tick 0's four notes are followed by tick 1's piano 1E, in the order this list fixes.
        Assert.Equal(new[] { "audio: piano 2Bb", "audio: drum 1Tom 1", "audio: bass 1B", "audio: piano 1C#", "audio: piano 1E" }, sounds);

        // The beat that is already waiting when pause or Stop is pressed stays silent.
        Run("click Canvas/Stop", "click Canvas/PlayPause", "wait 20");
        // Pause is pressed after Stop and play, so nothing sounds for 40 waits.
        Assert.DoesNotContain("audio:", Printed("click Canvas/PlayPause", "wait 40"));
        Run("click Canvas/PlayPause", "wait 20");
        // Stop pressed mid-playback also silences the rest.
        Assert.DoesNotContain("audio:", Printed("click Canvas/Stop", "wait 40"));
        // The first sound after Stop and play is tick 0's first note, so Stop rewinds to the
        // start.
        Assert.StartsWith("audio: piano 2Bb", Printed("click Canvas/PlayPause", "wait 32").Split('\n').First(l => l.StartsWith("audio:")));
    }

    [Fact]
    public void A_saved_song_opens_from_the_list_with_its_notes_also_after_a_rename()
    {
        NewSong("tune");
        Compose();
        Run("click Canvas/Save", "wait 3");
        Assert.Equal("The song was saved successfully.", Popup);
        // The song was created as "tune" but is listed and opened as TUNE.
        Run("click Canvas/Back", "wait 2", "click Canvas/Menu/Songs", "wait 2", "click Canvas/Songs/List/TUNE", "wait 2");
        Assert.Equal(Composed, TickText(0));
        // Bass key 19 is stored with type Bass at index 7.
        Assert.Equal(Tick.SoundType.Bass, Manager.Ticks[0].Notes[7]);

        Run("click Canvas/Back", "wait 2", "click Canvas/Menu/Songs", "wait 2");
        Rename("Songs", "TUNE", "melody");
        Run("click Canvas/Songs/List/MELODY", "wait 2");
        // After the rename the song opens as MELODY, and its notes are unchanged.
        Assert.Equal(("MELODY", Composed), (Manager.SongName, TickText(0)));
    }

    [Fact]
    public void A_song_without_a_name_is_saved_as_unnamed()
    {
        NewSong("\"\"");
        Run("click Canvas/Save", "wait 3");
        // The test expects the saved file to be the only one in GttMusic and its name to start
        // with UNNAMED_.
        Assert.StartsWith("UNNAMED_", Path.GetFileName(Directory.GetFiles(PathOf("GttMusic")).Single()));
    }

    [Fact]
    public void A_song_becomes_a_world_of_sheet_music_backgrounds()
    {
        NewSong();
        Compose();
        // The song's name carries over as the world's name, and the WorldPlanner scene is loaded.
        Run("click Canvas/ToWorld", "wait 3");
        Assert.Equal(("WorldPlanner", "TUNE"), (Engine.LoadedScene, World.w.WorldName));
        int Background(int x, int y) => World.w.GetId(x, y, World.RealLayers.background);
        Assert.Equal((1002504, 1002704, 1002303, 1002903), (Background(0, 46), Background(0, 59), Background(0, 52), Background(0, 56)));
        Assert.Equal((1001303, 1000801), (Background(0, 47), Background(1, 47)));
        Assert.Equal(1400427, World.w.GetId(0, 0, World.RealLayers.block));
    }
}
