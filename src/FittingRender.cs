/*
 * Saves a PNG thumbnail of the current character design. It enables the background sprite and the
 * render camera and gives the background the main camera's color. At end of frame it reads the
 * render texture into a Texture2D and writes it to GttCharacters under persistentDataPath as the
 * character name plus "_thumb.png". It then hides both objects again.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class FittingRender : MonoBehaviour
{
    [SerializeField]
    private RenderTexture _characterRT = null;
    [SerializeField]
    private SpriteRenderer _backgroundSR = null;
    [SerializeField]
    private GameObject _renderCamera = null;
    [SerializeField]
    private FittingRoomManager _frm = null;

	public FittingRender()
	{

	}

    public void RenderCharacterDesign()
    {
        _backgroundSR.gameObject.SetActive(true);
        _renderCamera.gameObject.SetActive(true);

        _backgroundSR.color = Camera.main.backgroundColor;

        StartCoroutine("CreateRender", _characterRT);
    }

    IEnumerator CreateRender(RenderTexture rt)
    {
        // Waits for end of frame so the render camera has drawn into the render texture before it
        // is read.
        yield return new WaitForEndOfFrame();

        var texture = new Texture2D(rt.width, rt.height);
        // ReadPixels copies from the active render texture, so it must be set first.
        RenderTexture.active = rt;

        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
        texture.Apply();

        if (!Directory.Exists(Application.persistentDataPath + "/GttCharacters/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/GttCharacters/");
        }

        File.WriteAllBytes(Application.persistentDataPath + "/GttCharacters/" + _frm.CharacterName + "_thumb.png",
            texture.EncodeToPNG());
        // Frees the temporary texture once its PNG bytes have been written.
        Destroy(texture);

        _backgroundSR.gameObject.SetActive(false);
        _renderCamera.gameObject.SetActive(false);
    }
}
