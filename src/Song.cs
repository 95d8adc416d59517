/*
 * Static helpers that delete or rename song files stored as .mrk under the GttMusic folder in
 * persistent data.
 */
using UnityEngine;

public class Song : MonoBehaviour
{
    public static void DeleteSongByName(string name)
    {
        // The song name becomes a path by appending .mrk, and a missing file is only logged.
        string absolutePath = Application.persistentDataPath + "/GttMusic/" + name + ".mrk";

        if(System.IO.File.Exists(absolutePath))
        {
            System.IO.File.Delete (absolutePath);
        }
        else
        {
            Debug.Log("File doesn't exist!");
        }
    }

    public static void RenameSong(string oldName, string newName)
    {
        string oldAbsolutePath = Application.persistentDataPath + "/GttMusic/" + oldName + ".mrk";
        string newAbsolutePath = Application.persistentDataPath + "/GttMusic/" + newName + ".mrk";

        // A missing old file is skipped without any message.
        if(System.IO.File.Exists(oldAbsolutePath))
        {
            System.IO.File.Move(oldAbsolutePath, newAbsolutePath);
        }
    }
}
