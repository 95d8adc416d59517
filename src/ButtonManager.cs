/*
 * Handles UI button events: loading a scene behind a wait popup, quitting, sliding a side panel in
 * and out, flipping or toggling objects, switching the player's camera-move flag, and writing
 * per-item counts of the world's block and background layers into a text field. Start publishes
 * the instance in the static bm field, so other scripts can reach it only after it has started.
 * The panel slide keeps its open state, measured width and running coroutine in fields, so
 * consecutive toggles stay in step with each other.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour
{

    public static ButtonManager bm;
    private IEnumerator leftMenuCoroutine;
    private bool isLeftMenuOpen;
    /// <summary>
    /// -1 means the width has not been measured yet; ToggleLeftMenu fills it from the first panel
    /// it is given and keeps that value for every later call.
    /// </summary>
    private float panelWidth = -1;

    // Use this for initialization
    void Start()
    {
        bm = this;
    }

    public void LoadScene(string sceneName)
    {
        // The coroutine is started by its method name, so renaming LoadSceneIen silently stops
        // scene loading.
        StartCoroutine("LoadSceneIen", sceneName);

    }

    private IEnumerator LoadSceneIen(string sceneName)
    {
        if (UIPopupManager.pm != null)
        {
            UIPopupManager.pm.CreateWait("Loading...");
        }

        // Waiting one frame and then for the end of the next frame gives the wait popup time to be
        // drawn before the scene load begins.
        yield return null;

        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene(sceneName);
    }

    public void ExitApp()
    {
        Application.Quit();
    }

    public void ToggleLeftMenu(RectTransform rt)
    {
        if (panelWidth == -1)
        {
            // The slide distance is the rect width minus 128; e.g. a 400-wide rect gives
            // panelWidth 272, so the panel moves between x = -272 and x = 0.
            panelWidth = (rt.rect.width) - 128;
        }

        if (leftMenuCoroutine != null)
        {
            // Stopping the running slide keeps two coroutines from moving the panel at once; the
            // new slide snaps to its own start point first.
            StopCoroutine(leftMenuCoroutine);
        }

        // The flag is flipped only after the slide starts, so the first call (flag false) opens
        // the panel, moving it from -panelWidth to 0.
        if (isLeftMenuOpen)
        {
            leftMenuCoroutine = moveRectTransform(rt, new Vector3(0, rt.position.y, rt.position.z), new Vector3(-panelWidth, rt.position.y, rt.position.z), 0.5f);
            StartCoroutine(leftMenuCoroutine);
        }
        else
        {
            leftMenuCoroutine = moveRectTransform(rt, new Vector3(-panelWidth, rt.position.y, rt.position.z), new Vector3(0, rt.position.y, rt.position.z), 0.5f);
            StartCoroutine(leftMenuCoroutine);
        }
        isLeftMenuOpen = !isLeftMenuOpen;
    }

    private IEnumerator moveRectTransform(RectTransform rt, Vector3 startPosition, Vector3 endPosition, float overTime)
    {
        // Progress is elapsed Time.time divided by overTime, so 0.25 s into a 0.5 s slide puts the
        // panel halfway; the loop ends before progress reaches 1, which is why the final
        // assignment places the panel exactly on endPosition.
        float startTime = Time.time;
        rt.position = startPosition;
        while (Time.time < startTime + overTime)
        {
            rt.position = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / overTime);
            yield return null;
        }
        rt.position = endPosition;
    }

    public void RotateHorizontally(RectTransform rt)
    {
        // Negating the x scale mirrors the rect; a second call restores it.
        rt.localScale = new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);
    }

    public void ToggleActivity(GameObject go)
    {
        go.SetActive(!go.activeSelf);
    }

    public void ToggleMoveCamera()
    {
        Player.instance.IsMoveCamera = !Player.instance.IsMoveCamera;
    }

    public void DisableGameObject(GameObject go)
    {
        go.SetActive(false);
    }

    public void TogglePanel(RectTransform rt)
    {
        rt.gameObject.SetActive(!rt.gameObject.activeSelf);
    }

    /// <summary>
    /// Метод для заполнения текстового поля, количеством каждого блока/бэка
    /// </summary>
    /// <param name="text">Текстовое поле</param>
    public void FillInformation(Text text)
    {
        World  w     = FindObjectOfType<World>();
        Items  items = FindObjectOfType<Items>();

        // Ids and counts are parallel lists, so the count for blockIds[k] is blockCount[k]; e.g.
        // scanning ids 4, 4, 9 gives [4, 9] and [2, 1].
        System.Collections.Generic.List<int> blockIds   = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> blockCount = new System.Collections.Generic.List<int>();
        
        System.Collections.Generic.List<int> backIds   = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> backCount = new System.Collections.Generic.List<int>();

        string infoText = string.Empty;

        int id;

        for (int j = 0; j < World.WORLD_HEIGHT; j++)
        {
            for (int i = 0; i < World.WORLD_WIDTH; i++)
            {
                id = w.GetId(i, j, World.RealLayers.block);
                // The else belongs to the inner if, so empty cells (id 0) are skipped entirely and
                // only ids already seen are counted up.
                if(id!=0)
                    if (!blockIds.Contains(id))
                    {
                            blockIds.Add(id);
                            blockCount.Add(1);
                        } else
                        {
                            blockCount[blockIds.IndexOf(id)]++;
                        }
                id = w.GetId(i, j, World.RealLayers.background);
                if(id!=0)
                    if (!backIds.Contains(id))
                    {
                        backIds.Add(id);
                        backCount.Add(1);
                    }
                    else
                    {
                        backCount[backIds.IndexOf(id)]++;
                    }

            }
        }

        // The size tags are rich-text markup for the Text component; entries appear in the order
        // their ids were first met, scanning row by row from j = 0.
        infoText += "<size=\"32\">Blocks: </size>\n";
        for (int i = 0; i < blockIds.Count; i++)
            infoText += items.GetItemById(blockIds[i]).Name + ": " + blockCount[i] + "\n";
        infoText += "<size=\"32\">Backgrounds: </size>\n";
        for (int i = 0; i < backIds.Count; i++)
            infoText += items.GetItemById(backIds[i]).Name + ": " + backCount[i] + "\n";

        text.text = infoText;
        // Fits the rect's height to the whole text.
        text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text.preferredHeight);
    }

    /// <summary>
    /// Метод для "отключения" всех дочерних объектов. Используется для вкл/выкл частиц
    /// </summary>
    /// <param name="t"></param>
    public void SetChildsInactive(Transform t)
    {
        // Only direct children are deactivated; grandchildren keep their own active flag.
        for (int i = 0; i < t.childCount; i++)
        {
            t.GetChild(i).gameObject.SetActive(false);
        }
    }
}
