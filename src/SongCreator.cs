/*
 * Builds a scrollable list of the saved songs in the persistent data folder, one panel per .mrk
 * file, each with load, remove and rename buttons. It then carries the chosen song name into the
 * MusicMaker scene. The object renames itself, moves to the scene root and survives scene loads,
 * so TickManager can find it by type there and read SongName. Remove and rename open
 * UIPopupManager popups. Their handlers change the file through Song, then update both the panel
 * and the _songs list, which is indexed by panel creation order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.IO;

public class SongCreator : MonoBehaviour
{
    public const string SONG_CREATOR_GO_NAME = "SongCreator";

    string _songName;

    [SerializeField] RectTransform _savedSongsParent;
    [SerializeField] GameObject _savedSongPanel;

    [SerializeField] Text _songNameInput;

    /// <summary>
    /// When true, CreateSong keeps the _songName already set by a panel's load button instead of
    /// reading the input field.
    /// </summary>
    bool _load;

    /// <summary>
    /// Upper-cased song names, one per panel in the order the panels were made. A removed song's
    /// entry becomes "_" instead of being deleted, so the counters captured by later panels'
    /// handlers still point at their own entries.
    /// </summary>
    List<string> _songs = new List<string>();

    public string SongName
    {
        get { return _songName; }
        set { _songName = value; }
    }

    public bool Load
    {
        get { return _load; }
        set { _load = value; }
    }

    void Awake()
    {
        gameObject.name = SONG_CREATOR_GO_NAME;
        // Unity only keeps root objects across scene loads, so the object is detached before
        // DontDestroyOnLoad.
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);

        LoadSavedSongs();
    }

    public void CreateSong()
    {
        // A new song takes its name from the input field, upper-cased. "my tune" becomes "MY
        // TUNE".
        if (!Load)
        {
            _songName = _songNameInput.text.ToUpper();
        }
        // ButtonManager.bm is used when present; otherwise the scene loads directly.
        if (ButtonManager.bm != null)
        {
            ButtonManager.bm.LoadScene("MusicMaker");
        }
        else
        {
            SceneManager.LoadScene("MusicMaker");
        }
    }

    void LoadSavedSongs()
    {
        int index;
        int songCounter = 0;

        if (Directory.Exists(Application.persistentDataPath + "/GttMusic/"))
        {
            // Read all the song names to put into the scroll.
            string[] files = Directory.GetFiles(Application.persistentDataPath + "/GttMusic/", "*.mrk");
            for (int i = 0; i < files.Length; i++)
            {
                // Remove the characters from the beginning of the file.
                index = files[i].LastIndexOf("/");

                // Remove the characters from the beginning and end of the file to get a proper file name.
                string fileName = files[i].Remove(0, index + 1);
                // Drops the four characters of ".mrk".
                fileName = fileName.Remove(fileName.Length - 4, 4);
                fileName = fileName.ToUpper();
                _songs.Add(fileName);

                // Create the panel.
                GameObject currentGO = Instantiate(_savedSongPanel);
                // SetParent keeps the world scale by default, so the local scale is reset to one
                // afterward.
                currentGO.transform.SetParent(_savedSongsParent);
                currentGO.transform.name = fileName;
                currentGO.SetActive(true);
                currentGO.transform.localScale = Vector3.one;

                // Manage these panels.
                LoadPanel currentLP = currentGO.GetComponent<LoadPanel>();
                currentLP.WorldName = fileName;

                // Load this song on button pressed.
                Button b = currentGO.GetComponent<Button>();
                b.onClick.RemoveAllListeners();
                // Uses the panel's WorldName, which follows renames, and sets Load so CreateSong
                // does not overwrite the name from the input field.
                b.onClick.AddListener(() =>
                {
                    _songName = currentLP.WorldName;
                    Load = true;
                    CreateSong();
                });

                // Delete the song permanently.
                int tempCounter = songCounter;
                currentLP.RemoveButton.onClick.AddListener(() =>
                {
                    UIPopupManager.pm.CreateConfirm("Are you sure you want to remove the song, " + _songs[tempCounter] + "?", "Yes", "No");
                    // Clears earlier handlers on the popup's buttons so only this panel's action
                    // runs on Yes or No.
                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        Destroy(currentGO);
                        Song.DeleteSongByName(_songs[tempCounter]);
                        // Marks the entry as removed. FindSongName will then report "_" as a name
                        // already in use.
                        _songs[tempCounter] = "_";
                        UIPopupManager.pm.UIP.Close();
                    });
                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                // Rename the song.
                currentLP.RenameButton.onClick.AddListener(() =>
                {
                    UIPopupManager.pm.CreateInput("Rename", "Cancel");
                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        string songName = UIPopupManager.pm.UIP.NewName.ToUpper();
                        string error = string.Empty;
                        // Both checks run, so an empty name and a taken name can produce two
                        // messages joined together in one alert.
                        if (songName == string.Empty)
                        {
                            error += "The song name has to be at least 1 character long.";
                        }
                        // The search covers every entry, including this panel's current name, so
                        // renaming a song to its own name is refused.
                        if (FindSongName(songName) != -1)
                        {
                            error += "Song name is already used. Try adding a number at the end to be more unique.";
                        }
                        if (error == string.Empty)
                        {
                            currentLP.WorldName = songName;
                            currentGO.transform.name = songName;
                            // The old name is read from _songs before the entry is overwritten, so
                            // Song.RenameSong gets both the old and new names.
                            Song.RenameSong(_songs[tempCounter], songName);
                            _songs[tempCounter] = songName;
                            UIPopupManager.pm.UIP.Close();
                        }
                        else
                        {
                            // Closes the input popup before opening the alert in its place.
                            UIPopupManager.pm.UIP.Close();
                            UIPopupManager.pm.CreateAlert(error, "OK");
                        }
                    });
                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                songCounter++;
            }
        }

        // This runs even when the folder is missing, so the parent must have at least one child.
        // New panels are appended at the end, so this moves the child that was first before the
        // panels to after all of them.
        _savedSongsParent.GetChild(0).SetAsLastSibling();
    }

    /// <summary>
    /// Returns the index of the first entry equal to newName ignoring case, or -1. With _songs =
    /// {"A", "B"}, "b" gives 1 and "c" gives -1.
    /// </summary>
    int FindSongName(string newName)
    {
        int i;
        // The empty loop body stops at the first match or at the end of the list.
        for (i = 0; i < _songs.Count && _songs[i].ToUpper() != newName.ToUpper(); i++) ;
        if (i < _songs.Count)
        {
            return i;
        }
        else
        {
            return -1;
        }
    }
}
