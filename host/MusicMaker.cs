// Builds the MusicMaker scene: the tick manager with its note tables and clips, the piano, bass
// and drum keys, the 400 ticks, the tabs and the play, stop, save and to-world buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class MusicMakerScene
{
    public static void Build()
    {
        Transform canvas = Make.UI("Canvas", null, 1280, 720, typeof(Canvas)).transform;
        ButtonManager bm = Make.Common(canvas);
        Make.Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";

        GameObject manager = Make.Obj("TickManager", null, typeof(TickManager), typeof(MusicMakerUIColors), typeof(SongToWorld));
        TickManager tm = manager.GetComponent<TickManager>();
        TextAsset noteIndex = Make.Data("note_index.txt");
        Make.Set(tm, "noteIndexTxt", noteIndex);
        Make.Set(tm, "placeOfNoteTxt", Make.Data("place_of_note.txt"));
        Make.Set(tm, "BMP", 240);
        string[] keyNames = noteIndex.text.Split('\n').Select(line => line.Split('\t')[1]).ToArray();
        Make.Set(tm, "pianoNotes", keyNames.Take(42).Select(k => new AudioClip("piano " + k)).ToArray());
        Make.Set(tm, "bassNotes", keyNames.Take(42).Select(k => new AudioClip("bass " + k)).ToArray());
        Make.Set(tm, "drumNotes", keyNames.Skip(42).Select(k => new AudioClip("drum " + k)).ToArray());
        Make.Set(manager.GetComponent<SongToWorld>(), "_tm", tm);
        MusicMakerUIColors colors = manager.GetComponent<MusicMakerUIColors>();
        Make.Set(colors, "_noteMenuInactiveColor", new Color32(90, 90, 90, 255));
        Make.Set(colors, "_noteMenuActiveColor", new Color32(255, 200, 0, 255));
        Make.Set(colors, "_tickColor1", new Color32(230, 230, 230, 255));
        Make.Set(colors, "_tickColor2", new Color32(200, 200, 200, 255));
        Make.Set(colors, "_activeTickColor", new Color32(255, 120, 0, 255));
        Make.Set(colors, "_highlightedTickColor", new Color32(255, 240, 120, 255));

        GameObject keys = Make.UI("Keys", canvas, 1280, 200, typeof(ScrollRect));
        string[] panelNames = { "Piano", "Bass", "Drums" };
        RectTransform[] panels = panelNames.Select(n => (RectTransform)Make.UI(n, keys.transform, 1280, 200).transform).ToArray();
        keys.GetComponent<ScrollRect>().content = panels[0];
        GameObject ticks = Make.UI("Ticks", canvas, 1280, 400);

        PianoSceneUIManager ui = Make.Obj("UIManager", canvas, typeof(PianoSceneUIManager)).GetComponent<PianoSceneUIManager>();
        Transform tabs = Make.UI("Tabs", canvas, 300, 40).transform;
        Image[] tabImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            tabImages[i] = Make.Button(panelNames[i], tabs, ui, nameof(PianoSceneUIManager.ChangeActiveMenuItem), i).GetComponent<Image>();
            tabImages[i].color = i == 0 ? colors.ActiveMenuColor : colors.InactiveMenuColor;
            panels[i].gameObject.SetActive(i == 0);
        }
        Make.Set(ui, "_mmuic", colors);
        Make.Set(ui, "_tm", tm);
        Make.Set(ui, "_imgButton", tabImages);
        Make.Set(ui, "_panels", panels);
        Make.Set(ui, "_menuPanelScrollRect", keys.GetComponent<ScrollRect>());
        Make.Set(ui, "_tickParent", ticks.transform);

        GameObject key = Make.Prefab(Make.UI("Key", null, 40, 120, typeof(Image), typeof(Button), typeof(PianoKey)));
        Make.Set(key.GetComponent<PianoKey>(), "button", key.GetComponent<Button>());
        Make.Set(key.GetComponent<PianoKey>(), "label", Make.Text("Label", key.transform, string.Empty));
        GameObject tick = Make.Prefab(Make.UI("Tick", null, 60, 300, typeof(Image), typeof(Button)));
        Make.Text("Text", tick.transform, string.Empty);

        PianoSceneSetup setup = Make.Obj("Setup", null, typeof(PianoSceneSetup)).GetComponent<PianoSceneSetup>();
        Make.Set(setup, "_mmuic", colors);
        Make.Set(setup, "_psuim", ui);
        Make.Set(setup, "_tm", tm);
        Make.Set(setup, "pianoParent", panels[0]);
        Make.Set(setup, "bassParent", panels[1]);
        Make.Set(setup, "drumParent", panels[2]);
        Make.Set(setup, "keyPrefab", key);
        Make.Set(setup, "_tickParent", ticks);
        Make.Set(setup, "_tickPrefab", tick);

        Make.Button("PlayPause", canvas, tm, nameof(TickManager.PlayPause));
        Make.Button("Stop", canvas, tm, nameof(TickManager.StopPlaying));
        Make.Button("Save", canvas, tm, nameof(TickManager.SaveMusic));
        Make.Button("ToWorld", canvas, manager.GetComponent<SongToWorld>(), nameof(SongToWorld.CreateWorldBtn));
        Make.Button("Back", canvas, bm, nameof(ButtonManager.LoadScene), "Menu");
    }
}
