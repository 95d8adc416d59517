using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives spawned key prefabs typed access to their label and button, which PianoSceneSetup fills in
/// and wires up.
/// </summary>
public class PianoKey : MonoBehaviour {

    [SerializeField]
    private Text label;
    public Text Label
    {
        get
        {
            return label;
        }
    }
    [SerializeField]
    private Button button;
    public Button Button
    {
        get
        {
            return button;
        }
    }
}
