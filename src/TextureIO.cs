using UnityEngine;
using System.Collections;
using System.IO;

public class TextureIO : MonoBehaviour {

    [SerializeField]
    private World world;

    [SerializeField]
    private RenderTexture fullSize;

    [SerializeField]
    private RenderTexture thumbnail;

    [SerializeField]
    private GameObject thumbCamera;

    [SerializeField]
    private GameObject fullCamera;

    [SerializeField]
    private GameObject weather;



#if UNITY_ANDROID
    [SerializeField]
    private AndroidPluginBridge apb;
#endif

    public void RenderWorld()
    {
        weather.SetActive(true);
        fullCamera.SetActive(true);
        StartCoroutine ("renderWorld");
    }

    public void CreateThumbnail()
    {
        weather.SetActive(true);
        thumbCamera.SetActive(true);
        StartCoroutine ("createThumbnail");
    }

    IEnumerator createThumbnail()
    {
        yield return new WaitForEndOfFrame();
        RenderTexture.active = thumbnail;
        Texture2D thumbTex = new Texture2D(320, 192);
        thumbTex.ReadPixels (new Rect (0, 0, thumbTex.width, thumbTex.height), 0, 0);
        thumbTex.Apply();

        if (!Directory.Exists (Application.persistentDataPath+"/GttWorlds/"))
        {
            Directory.CreateDirectory (Application.persistentDataPath+"/GttWorlds/");
        }

        File.WriteAllBytes (Application.persistentDataPath+"/GttWorlds/"+world.WorldName+"_thumb.png", thumbTex.EncodeToPNG ());
        Destroy(thumbTex);
        RenderTexture.active = null;
        weather.SetActive(false);
        thumbCamera.SetActive(false);
    }

    IEnumerator renderWorld()
    {   
        UIPopupManager.pm.CreateWait("Rendering world...");
        yield return null;

        yield return new WaitForEndOfFrame();
        RenderTexture.active = fullSize;

        Texture2D fullTex = new Texture2D(3200, 1920);
        fullTex.ReadPixels (new Rect (0, 0, fullTex.width, fullTex.height), 0, 0);
        fullTex.Apply();

        RenderTexture.active = null;
        weather.SetActive(false);
        fullCamera.SetActive(false);

        byte[] bytes = fullTex.EncodeToPNG();   
        Destroy(fullTex);

        string path = string.Format("{0}/GttWorlds/{1}.png", Application.persistentDataPath, world.WorldName);

        if (!Directory.Exists (Application.persistentDataPath+"/GttWorlds/"))
        {
            Directory.CreateDirectory (Application.persistentDataPath+"/GttWorlds/");
        }

        File.WriteAllBytes(path, bytes);

#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            if (apb.MoveWorldRenderToSDCard(world.WorldName + ".png"))
            {
                Debug.Log("World render moved to sdcard");
            }
            else
            {
                Debug.Log("World render could not be moved to sdcard");
            }

        }
#endif

        UIPopupManager.pm.UIP.Close();
        yield return new WaitForEndOfFrame();
        UIPopupManager.pm.CreateAlert ("The world has been successfully rendered.","OK");
    }
}
