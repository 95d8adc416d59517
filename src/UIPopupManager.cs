/*
 * Wraps the shared popup with ready-made setups: each Create method sets the type and texts and,
 * where needed, button listeners, then opens the popup. Start publishes the instance in the static
 * pm field, which is why ButtonManager checks it for null before use.
 */
using UnityEngine;

public class UIPopupManager : MonoBehaviour
{

    [SerializeField] private UIPopup uip;
    public static UIPopupManager pm;

    public UIPopup UIP
    {
        get
        {
            return uip;
        }
    }

    void Start()
    {
        pm = this;
    }

    public void RemovePopup(string fileName)
    {
        string s = "Are you sure you want to remove the world, " + fileName + "?";

        // CreateConfirm adds no listeners, so they are replaced right after it: Yes deletes the
        // named world and closes the popup, No just closes it.
        CreateConfirm(s, "Yes", "No");
        uip.FirstButton.onClick.RemoveAllListeners();
        uip.SecondButton.onClick.RemoveAllListeners();
        uip.FirstButton.onClick.AddListener(() =>
        {
            World.DeleteWorldByName(fileName);
            uip.Close();
        });
        uip.SecondButton.onClick.AddListener(() =>
        {
            uip.Close();
        });
    }

    public void CreateConfirm(string contentText, string firstButtonText, string secondButtonText)
    {
        uip.TypeOf = UIPopup.Type.confirm;
        uip.ContentText = contentText;
        uip.SetFirstButtonText(firstButtonText);
        uip.SetSecondButtonText(secondButtonText);
        uip.Open();
    }

    public void CreateAlert(string contentText, string firstButtonText)
    {
        uip.TypeOf = UIPopup.Type.alert;
        uip.ContentText = contentText;
        uip.SetFirstButtonText(firstButtonText);
        uip.FirstButton.onClick.RemoveAllListeners();
        uip.FirstButton.onClick.AddListener(() => uip.Close());
        uip.Open();
    }

    /// <summary>
    /// No listeners are attached here; callers add them through UIP and read the typed text from
    /// UIP.NewName.
    /// </summary>
    public void CreateInput(string firstButtonText, string secondButtonText)
    {
        uip.TypeOf = UIPopup.Type.input;
        uip.SetFirstButtonText(firstButtonText);
        uip.SetSecondButtonText(secondButtonText);
        uip.Open();
    }

    /// <summary>
    /// The wait layout has no buttons, so nothing in the popup itself can close it.
    /// </summary>
    public void CreateWait(string contentText)
    {
        uip.TypeOf = UIPopup.Type.wait;
        uip.ContentText = contentText;
        uip.Open();
    }
}
