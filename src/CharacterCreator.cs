/*
 * Builds the saved-character list from the .mrk files in GttCharacters and passes the chosen or
 * typed name on to the FittingRoom scene. Awake renames the object, detaches it and marks it
 * DontDestroyOnLoad, so CharacterName and Load are still held after the scene change; it then
 * fills the list. Each list panel gets three handlers: open the character with Load set, remove it
 * after a confirm popup, or rename it after an input popup. _characters and the indices captured
 * by those handlers must stay aligned, so entries are replaced and never removed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterCreator : MonoBehaviour
{
    public const string CHARACTER_CREATOR_GO_NAME = "CharacterCreator";
    public const string CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY = "/GttCharacters/";

    [SerializeField]
    private RectTransform _savedCharacterParent;
    [SerializeField]
    private GameObject _savedCharacterPanel;

    private string _characterName;

    // This is a bit ugly might need a better one
    [SerializeField]
    private Text _characterNameInput;

    private List<string> _characters = new List<string>();

    private bool _load;

    public string CharacterName
    {
        get { return _characterName; }

        set { _characterName = value; }
    }

    public bool Load
    {
        get { return _load; }

        set { _load = value; }
    }

    private void Awake()
    {
        // This is a hot fix, there was a need to set the stuff in the creator to DontDestroyOnLoad
        this.gameObject.transform.name = CHARACTER_CREATOR_GO_NAME;
        // DontDestroyOnLoad acts only on root GameObjects, so any parent is dropped first.
        this.gameObject.transform.SetParent(null);

        DontDestroyOnLoad(this.gameObject.transform.gameObject);

        LoadSavedCharacters();
    }

    public void CreateCharacter()
    {
        // This only applies if we are saving / editing the character
        // But not loading a character
        if (!_load)
        {
            // Uppercased to match the form of the names read from disk.
            _characterName = _characterNameInput.text.ToUpper();
        }

        // Shoddy fix for only sandbox scene as its the only one currently that uses button manager
        // To change scenes
        if (ButtonManager.bm != null)
        {
            ButtonManager.bm.LoadScene("FittingRoom");
        }
        else
        {
            SceneManager.LoadScene("FittingRoom");
        }
    }

    private void LoadSavedCharacters()
    {
        int split;
        int currentIndex = 0;

        if (Directory.Exists(Application.persistentDataPath + CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY))
        {
            // Only .mrk files become entries; thumbnails are looked up later by the derived name.
            string[] characters = Directory.GetFiles(Application.persistentDataPath + CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY, "*.mrk");

            for (int i = 0; i < characters.Length; i++)
            {
                // Keeps the text after the last '/' and then cuts the last four characters:
                // '.../Bob.mrk' becomes 'Bob.mrk', then 'Bob', then 'BOB'.
                split = characters[i].LastIndexOf("/");
                string characterName = characters[i].Remove(0, split + 1);

                characterName = characterName.Remove(characterName.Length - 4, 4);
                characterName = characterName.ToUpper();
                _characters.Add(characterName);

                GameObject currentGO = Instantiate(_savedCharacterPanel);
                currentGO.transform.SetParent(_savedCharacterParent);
                currentGO.transform.name = characterName;
                currentGO.SetActive(true);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one after reparenting.
                currentGO.transform.localScale = Vector3.one;

                LoadPanel currentLP = currentGO.GetComponent<LoadPanel>();
                currentLP.WorldName = characterName;

                Button b = currentGO.GetComponent<Button>();
                // Clears any listeners the panel prefab carries, so a click runs only this
                // handler.
                b.onClick.RemoveAllListeners();
                b.onClick.AddListener(() =>
                {
                    _characterName = currentLP.WorldName;

                    // Load is set before CreateCharacter so it keeps the panel's name instead of
                    // reading the input field.
                    Load = true;

                    this.CreateCharacter();
                });

                string fullPath = Application.persistentDataPath + CHARACTER_PATH_FROM_PERSISTENT_DIRECTORY + characterName + "_thumb.png";
                if (File.Exists(fullPath))
                {
                    byte[] fileData = File.ReadAllBytes(fullPath);
                    // The 320×192 size is only a start; LoadImage resizes the texture to the PNG's
                    // own dimensions.
                    Texture2D tempTex = new Texture2D(320, 192, TextureFormat.ARGB32, false);
                    tempTex.LoadImage(fileData);

                    currentLP.WorldShot = tempTex;
                }

                // A fresh local each iteration, so each panel's remove and rename handlers keep
                // their own slot in _characters after currentIndex moves on.
                int index = currentIndex;
                currentLP.RemoveButton.onClick.AddListener(() =>
                {
                    // The name is read from _characters at click time, so an earlier rename shows
                    // up here.
                    UIPopupManager.pm.CreateConfirm("Are you sure you want to remove the character desing, " + _characters[index] + "?", "Yes", "No");
                    // UIP's buttons are reused across popups, so handlers from earlier popups are
                    // cleared before this popup's are added.
                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        Destroy(currentGO);
                        Character.DeleteCharacterByName(this._characters[index]);
                        // The slot is overwritten with "_" instead of being removed, so the
                        // indices held by other panels stay valid; FindCharacterName then treats
                        // "_" as a name in use.
                        this._characters[index] = "_";
                        
                        UIPopupManager.pm.UIP.Close();
                    });
                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                currentLP.RenameButton.onClick.AddListener(() =>
                {
                    UIPopupManager.pm.CreateInput("Rename", "Cancel");
                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        // Both checks can add text, and any error closes the input popup and shows
                        // an alert without renaming. Renaming to the panel's current name also
                        // fails, because FindCharacterName finds the panel's own entry.
                        string name = UIPopupManager.pm.UIP.NewName.ToUpper();
                        string error = string.Empty;
                        if(name == string.Empty)
                        {
                            error += "The character name has to be at least 1 character long.";
                        }

                        if(FindCharacterName(name) != -1)
                        {
                            error += "Character name is already used. Try adding a number at the end to be more unique.";
                        }

                        if(error == string.Empty)
                        {
                            currentLP.WorldName = name;

                            currentGO.transform.name = name;

                            // Files are moved using the old name still held in _characters[index],
                            // before that slot takes the new name.
                            Character.RenameCharacter(_characters[index], name);
                            _characters[index] = name;
                            UIPopupManager.pm.UIP.Close();
                        }else
                        {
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
                currentIndex++;
            }
        }

        // Moves the parent's first child to the end, after the panels appended above.
        _savedCharacterParent.GetChild(0).SetAsLastSibling();
    }
    public int FindCharacterName(string newName)
    {
        // Linear scan comparing uppercased strings that returns the first match or -1. Example:
        // with ["BOB", "_"], "bob" gives 0 and "ann" gives -1.
        int index = 0;
        while (index < _characters.Count && _characters[index].ToUpper() != newName.ToUpper()) index++;

        if (index < _characters.Count)
            return index;

        return -1;
    }
}
