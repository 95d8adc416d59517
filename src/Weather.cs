/*
 * Switches the weather by index, showing the same sprite on this object's UI Image and on the
 * world renderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weather : MonoBehaviour {
    [SerializeField] private SpriteRenderer weatherRenderer;
    [SerializeField] private Sprite[] weathers;
    
    private int weatherIndex;
    
    public int WeatherIndex {
        get => weatherIndex;
        set => weatherIndex = value;
    }

    public void SetWeatherById(int id) {
        // An id outside the array throws before either sprite or the index changes.
        GetComponent<Image>().sprite = weathers[id];
        weatherIndex = id;
        weatherRenderer.sprite = weathers[id];
    }
}
