/*
 * Drives one reusable popup that switches between alert, confirm, input and wait layouts. Open
 * shows the parent object and calls Refresh. Refresh shows either the text or the input field plus
 * the buttons for the current type, and resizes the text's container. Close hides the parent and
 * drops all button listeners, so handlers set for one use never fire on the next.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{

    /// <summary>
    /// Read only by Refresh, so a new TypeOf takes effect on the next Open, OnEnable or Refresh.
    /// </summary>
    [SerializeField] private Type type;

    [SerializeField] private Text contentText;
    [SerializeField] private InputField newName;
    [SerializeField] private Button firstButton;
    [SerializeField] private Button secondButton;

    [SerializeField] private string firstButtonText;
    [SerializeField] private string secondButtonText;

    #region getters/setters
    public Type TypeOf {
        set
        {
            type = value;
        }
    }

    public string ContentText
    {
        set
        {
            contentText.text = value;
        }
    }

    public string NewName
    {
        get
        {
            return newName.text;
        }
    }

    public Button FirstButton
    {
        get
        {
            return firstButton;
        }
    }

    public Button SecondButton
    {
        get
        {
            return secondButton;
        }
    }
    #endregion

    public void Close()
    {
        transform.parent.gameObject.SetActive(false);
        firstButton.onClick.RemoveAllListeners();
        secondButton.onClick.RemoveAllListeners();
    }

    public void Open()
    {
        transform.parent.gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        if (type == Type.alert)
        {
            SetContent(true);
            SetButtons(true, false);
        }
        else if (type == Type.confirm)
        {
            SetContent(true);
            SetButtons(true, true);
        }
        else if (type == Type.input)
        {
            SetContent(false);
            SetButtons(true, true);
        }
        else if (type == Type.wait)
        {
            SetContent(true);
            SetButtons(false, false);
        }

        // Sizes the text's parent rect to the text's preferred height so long messages fit. This
        // runs for every type, including input, where the text is hidden.
        contentText.transform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, LayoutUtility.GetPreferredHeight(contentText.rectTransform));
    }

    private void SetButtons(bool firstButtonActivity, bool secondButtonActivity)
    {
        firstButton.gameObject.SetActive(firstButtonActivity);
        secondButton.gameObject.SetActive(secondButtonActivity);
    }

    private void SetContent(bool isText)
    {
        contentText.gameObject.SetActive(isText);
        newName.gameObject.SetActive(!isText);
    }

    public void SetFirstButtonText(string s)
    {
        // The label must be the button's first child and carry a Text component.
        firstButton.transform.GetChild(0).GetComponent<Text>().text = s;
    }

    public void SetSecondButtonText(string s)
    {
        secondButton.transform.GetChild(0).GetComponent<Text>().text = s;
    }

    /// <summary>
    /// Applies the current type's layout even when the popup is reactivated some other way than
    /// Open.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }

    public enum Type
    {
        alert,
        confirm,
        input,
        wait
    }
}
