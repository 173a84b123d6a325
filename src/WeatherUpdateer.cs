/*
 * When use is on, copies the inspector fields isRainNow, Clouds and Weather into the TOD_Weather
 * on the same GameObject every frame. It calls that component's update methods only for values
 * that changed.
 */
using UnityEngine;


public class WeatherUpdateer : MonoBehaviour 
{
    private TOD_Weather weather;

    public bool use;

    public bool isRainNow;
    public TOD_CloudType Clouds;
    public TOD_WeatherType Weather;

    void Start()
    {
        weather = gameObject.GetComponent<TOD_Weather>();
    }

    void Update()
    {
        if (!use)
            return;

        // A rain change refreshes both clouds and weather.
        if (weather.isRainNow != isRainNow)
        {
            weather.isRainNow = isRainNow;
            weather.UpdateClouds();
            weather.UpdateWeather();
        }

        if (weather.Clouds != Clouds)
        {
            weather.Clouds = Clouds;
            weather.UpdateClouds();
        }

        if (weather.Weather != Weather)
        {
            weather.Weather = Weather;
            weather.UpdateWeather();
        }
    }

}
