/*
 * Keeps one object alive across scenes that holds the settings of the world to open, and fills the
 * saved-world menu with one panel per .mrk file from two save folders. Awake detaches and
 * preserves the object, then builds the list. Clicking a panel stores its name, sets Load and
 * IsOld, and calls CreateWorld, which loads the WorldPlanner scene. Both folders feed one shared
 * worlds list whose positions match the panels, so the delete and rename handlers reach their
 * entry through a captured index. FindWorldName searches that list without regard to case.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class WorldCreator : MonoBehaviour {

	public const string WORLD_CREATOR_GO_NAME = "WorldCreator";
	private string worldName;
	private int weatherID;

    public RectTransform savedWorldsParent;
	[SerializeField] private GameObject savedWorldPanel;
	[SerializeField] private GameObject oldSavedWorldPanel;
    public Color32 oldWorldButtonColor;

    public Text worldNameInput;

    /// <summary>
    /// Set true when an existing file is opened, which stops CreateWorld from reading the name
    /// input.
    /// </summary>
    private bool load;
    private bool isOld;

    /// <summary>
    /// Upper-cased names in the order the panels were made, newer folder first; a deleted entry
    /// becomes "_" instead of being removed, so later indices stay in place.
    /// </summary>
    private List<string> worlds = new List<string>();

    public string WorldName {
		get{ return worldName; }
		set{ worldName = value; }
	}

	public int WeatherID {
		get{ return weatherID; }
		set{ weatherID = value; }
	}

	public int[,] SongLayer {
		get;
		set;
	}

	public bool IsSongWorld {
		get;
		set;
	}

    public bool Load {
		get{ return load; }
		set{ load = value; }
	}

    public bool IsOld {
		get{ return isOld; }
		set{ isOld = value; }
	}

    private void Awake(){
		// Gets the fixed name, then moves to the root, because DontDestroyOnLoad only applies to
		// root objects; this keeps the chosen settings alive after the scene change.
		name = WORLD_CREATOR_GO_NAME;
		transform.SetParent (null);
		DontDestroyOnLoad (gameObject);

		LoadSavedWorlds ();
	}

	public void CreateWorld(){
		// A loaded or song world already has its name set, so only a fresh world takes the typed
		// text.
		if (!load && !IsSongWorld)
        {
            worldName = worldNameInput.text.ToUpper();
        }

		// Goes through ButtonManager when one exists, otherwise loads the scene directly.
		if (ButtonManager.bm != null) {
			ButtonManager.bm.LoadScene("WorldPlanner");
		}
		else {
			SceneManager.LoadScene("WorldPlanner");
		}
	}

    private void LoadSavedWorlds()
    {
        // Scenes without a panel template skip building the list entirely.
        if(savedWorldPanel == null)
        {
            return;
        }

        // Shared by both folder loops so that each panel's index matches its slot in worlds.
        int i = 0;

        if (Directory.Exists(Application.persistentDataPath + "/GttWorlds/"))
        {
            string[] fileLocations = Directory.GetFiles(Application.persistentDataPath + "/GttWorlds/", "*.mrk");

            for (int cont = 0; cont < fileLocations.Length; cont++)
            {
                // Strips the folder and the four-character extension, then upper-cases, so
                // ".../GttWorlds/castle.mrk" gives "CASTLE".
                int lastPathSepparator = fileLocations[cont].LastIndexOf("/");
                string fileName = fileLocations[cont].Remove(0, lastPathSepparator + 1);
                fileName = fileName.Remove(fileName.Length - 4, 4);
                fileName = fileName.ToUpper();

                worlds.Add(fileName);

                GameObject currentGO = Instantiate(savedWorldPanel);
                currentGO.transform.SetParent(savedWorldsParent);
                currentGO.name = fileName;
                currentGO.SetActive(true);
				currentGO.transform.localScale = Vector3.one;

                LoadPanel currentLP = currentGO.GetComponent<LoadPanel>();
                currentLP.WorldName = fileName;

                Button newWorldButton = currentGO.GetComponent<Button>();
				newWorldButton.onClick.RemoveAllListeners ();
                newWorldButton.onClick.AddListener(() =>
                {
                    WorldName = currentLP.WorldName;
                    Load = true;
                    IsOld = false;
                    CreateWorld();
                });

                //Load world thumbnail
                string thumbLocation = Application.persistentDataPath + "/GttWorlds/" + fileName + "_thumb.png";
                if (File.Exists(thumbLocation))
                {
                    byte[] fileData = File.ReadAllBytes(thumbLocation);
                    // The size is only a starting value; LoadImage replaces it with the PNG's own
                    // dimensions.
                    Texture2D thumb = new Texture2D(320, 192, TextureFormat.ARGB32, false);
                    thumb.LoadImage(fileData);

                    currentLP.WorldShot = thumb;
                }

                //Remove button
                int index = i;
                // index is copied each iteration because the lambdas would otherwise all see the
                // final value of i.
                currentLP.RemoveButton.onClick.AddListener(() =>
                {
                    //Create confirm popup
                    UIPopupManager.pm.CreateConfirm("Are you sure you want to remove the world, " + worlds[index] + "?", "Yes", "No");

                    // The popup's buttons are reused between popups, so old listeners are cleared
                    // before each new action is attached.
                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        Destroy(currentGO);
                        World.DeleteWorldByName(worlds[index]);
                        // The slot is marked "_" rather than removed so that other panels'
                        // captured indices still point at their own names.
                        worlds[index] = "_";

                        UIPopupManager.pm.UIP.Close();
                    });

                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                //Rename button
                currentLP.RenameButton.onClick.AddListener(() =>
                {
                    UIPopupManager.pm.CreateInput("Rename", "Cancel");

                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        // Upper-cases the input, then checks that it is non-empty and not already
                        // in worlds (either folder, case ignored); if both checks fail, both
                        // messages are joined.
                        string newName = UIPopupManager.pm.UIP.NewName.ToUpper();

                        string alertText = string.Empty;

                        if (newName == string.Empty)
                        {
                            alertText += "The world name has to be at least 1 character long.";
                        }

                        //Confirm that new name is available 
                        if (FindWorldName(newName) != -1)
                        {
                            alertText += "World name is already used. Try adding a number at the end to be more unique.";
                        }

                        // Only when there is no alert are the panel, object and file renamed, and
                        // worlds updated so that later lookups and deletes use the new name.
                        if(alertText == string.Empty)
                        {
                            currentLP.WorldName = newName;
                            currentGO.name = newName;
                            World.RenameWorld(worlds[index], newName);
                            worlds[index] = newName;

                            UIPopupManager.pm.UIP.Close();
                        }
                        else
                        {
                            UIPopupManager.pm.UIP.Close();

                            // The input popup closes before the alert opens, so a failed rename
                            // has to be started again.
                            UIPopupManager.pm.CreateAlert(alertText, "OK");
                        }

                    });

                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                i++;
            }
        }


        if (Directory.Exists(Application.persistentDataPath + "/Worlds/"))
        {
            string[] fileLocations = Directory.GetFiles(Application.persistentDataPath + "/Worlds/", "*.mrk");

            for (int cont = 0; cont < fileLocations.Length; cont++)
            {
                // Same name parsing as for the newer folder.
                int lastPathSepparator = fileLocations[cont].LastIndexOf("/");
                string fileName = fileLocations[cont].Remove(0, lastPathSepparator + 1);
                fileName = fileName.Remove(fileName.Length - 4, 4);
                fileName = fileName.ToUpper();

                worlds.Add(fileName);

                // Older worlds use their own template and open with IsOld true.
                GameObject currentGO = Instantiate(oldSavedWorldPanel);
                currentGO.transform.SetParent(savedWorldsParent);
                currentGO.name = fileName;
                currentGO.SetActive(true);
                currentGO.transform.localScale = Vector3.one;

                LoadPanel currentLP = currentGO.GetComponent<LoadPanel>();
                currentLP.WorldName = fileName;

                Button button = currentGO.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    WorldName = currentLP.WorldName;
                    Load = true;
                    IsOld = true;
                    CreateWorld();
                });

                //Remove button
                int index = i;
                currentLP.RemoveButton.onClick.AddListener(() =>
                {
                    //Create confirm popup
                    UIPopupManager.pm.CreateConfirm("Are you sure you want to remove the world, " + fileName + "?", "Yes", "No");

                    UIPopupManager.pm.UIP.FirstButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.FirstButton.onClick.AddListener(() =>
                    {
                        Destroy(currentGO);
                        worlds[index] = "_";

                        World.DeleteOldWorldByName(fileName);

                        UIPopupManager.pm.UIP.Close();
                    });

                    UIPopupManager.pm.UIP.SecondButton.onClick.RemoveAllListeners();
                    UIPopupManager.pm.UIP.SecondButton.onClick.AddListener(() =>
                    {
                        UIPopupManager.pm.UIP.Close();
                    });
                });

                //Hide rename button
                currentLP.RenameButton.gameObject.SetActive(false);

                i++;
            }
        }

        // Moves whatever sits first under the parent (an existing child if there was one, else the
        // first panel) to the end of the sibling list.
        savedWorldsParent.GetChild(0).SetAsLastSibling();
    }

    public int FindWorldName(string worldName)
    {
        int i = 0;
        // Linear, case-insensitive scan: with worlds ["CASTLE","FARM"], "farm" returns 1 and
        // "lake" returns -1.
        for (; i < worlds.Count && worlds[i].ToUpper() != worldName.ToUpper(); i++);
        if(i < worlds.Count)
        {
			return i;
        }
		return -1;
    }

    public bool IsWorldsEmpty()
    {
        // Deleted worlds stay as "_", so this stays false after deleting everything.
        return worlds.Count == 0;
    }
}
