using UnityEngine;

public static class CreatorDestroyer
{
    /// <summary>
    /// Destroys the creators that DontDestroyOnLoad carried out of the menu and that are still there.
    /// </summary>
    public static void RemoveUnusedCreators()
    {
        string[] creatorNames = { WorldCreator.WORLD_CREATOR_GO_NAME, CharacterCreator.CHARACTER_CREATOR_GO_NAME, SongCreator.SONG_CREATOR_GO_NAME };
        foreach (string creatorName in creatorNames)
        {
            GameObject creator = GameObject.Find(creatorName);
            if (creator != null)
            {
                Object.Destroy(creator);
            }
        }
    }
}
