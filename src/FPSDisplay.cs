/*
 * Shows the frame time and frame rate in a UI text every frame. If no text is assigned, it first
 * creates the display from a prefab under the scene's canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour 
{
    float deltaTime = 0.0f;

	public Text text;
	public GameObject fpsDisplayer;

	float msec;
	float fps;
	string s;

	void Update() 
	{
		if (text == null)
		{
			GameObject go = Instantiate(fpsDisplayer);
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.SetParent(FindObjectOfType<Canvas>().transform);
			rt.anchoredPosition = new Vector2(-10f, 10f);
			text = rt.GetChild(0).GetComponent<Text>();
		}

		msec = deltaTime * 1000.0f;
        fps = 1.0f / deltaTime;
		s = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		text.text = s;

        // Moves the smoothed frame time a tenth of the way toward the latest frame. It starts at
        // 0, so the first frame shows 0 ms and an infinite rate.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
