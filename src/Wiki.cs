/*
 * Searches two bundled text databases for item names that start with the typed text and shows
 * every match, sorted, one per line. Each database line contributes its first field; fields are
 * tab-separated in the first database and semicolon-separated in the second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Wiki : MonoBehaviour {

    [SerializeField] private TextAsset _fittingRoomDatabase;
    [SerializeField] private TextAsset _worldPlannerDatabase;
    [SerializeField] private InputField _inputField;
    [SerializeField] private Text                       allItems;

    public void GetInfo()
    {
        // Both the input and the names are upper-cased, so matching ignores case; e.g. "st"
        // matches "Stone".
        var prefix = _inputField.text.ToUpper();
        // Empty input returns early and leaves the previous results on screen.
        if(prefix==string.Empty)
            return;

        var namesFittingRoom = GetNamesFromTextAsset(_fittingRoomDatabase);
        var result           = namesFittingRoom.Where(item => item.ToUpper().StartsWith(prefix)).ToList();
        
        var namesWorldPlanner = GetNamesFromTextAsset(_worldPlannerDatabase, ';');
        var tmpResult         = namesWorldPlanner.Where(item => item.ToUpper().StartsWith(prefix)).ToList();
        // Inserting at Count appends, so a name found in both databases appears twice.
        result.InsertRange(result.Count, tmpResult);
        result.Sort();
        
        allItems.text = string.Join("\n", result.ToArray());
    }

    private System.Collections.Generic.IEnumerable<string> GetNamesFromTextAsset(TextAsset ta, char separator = '\t')
    {
        return ta.text.Split('\n').Select(itemInfo => itemInfo.Split(separator)[0]).ToArray();
    }

}
