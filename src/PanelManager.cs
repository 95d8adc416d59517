/*
 * Shows one panel at a time by index and hides the previous one; -1 means none has been shown yet.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour {

	public GameObject[] panels;

	private int index =-1;

	public void EnablePanelById(int id)
	{
		if (index != -1)
		{
            panels[index].SetActive(false);
		}

        index = id;

        // Asking for the current id hides it and then shows it again, so it ends active.
        panels [id].SetActive (true);

	}
}
