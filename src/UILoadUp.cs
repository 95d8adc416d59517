/*
 * Re-runs a UIContentSizeFitter and a UILayoutGroup once per enable and leaves them disabled. For
 * UILayoutGroup, enabling runs its OnEnable, which calls Refresh.
 */
using UnityEngine;
using System.Collections;

public class UILoadUp : MonoBehaviour {

    [SerializeField]
    private bool uIContentSizeFitter;
    [SerializeField]
    private bool uILayoutGroup;

    private void OnEnable()
    {
        StartCoroutine ("Refresh");
    }

    IEnumerator Refresh()
    {
        // Waits two end-of-frame points so the children have their sizes before the layout runs.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
         
        if (uIContentSizeFitter)
        {
            // Enabling then disabling in the same frame runs the component's enable logic once and
            // leaves it off, so it does not keep working afterwards.
            GetComponent<UIContentSizeFitter>().enabled = true;
            GetComponent<UIContentSizeFitter>().enabled = false;
        }
        if (uILayoutGroup)
        {
            GetComponent<UILayoutGroup>().enabled = true;
            GetComponent<UILayoutGroup>().enabled = false;
        }
    }
}
