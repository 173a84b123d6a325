// Stand-in for the game's modified copy of the Time of Day weather component (TOD_Weather) and its cloud and weather types: plain holders, nothing is drawn.
using UnityEngine;

public enum TOD_CloudType
{
    Custom,
    Overcast
}

public enum TOD_WeatherType
{
    Custom,
    Storm
}

public class TOD_Weather : MonoBehaviour
{
    public TOD_CloudType Clouds;
    public TOD_WeatherType Weather;
    public float timer;
    public bool isRainNow;
    public bool changeWeather;
    public int countWeather;
    public RainController rainController = new RainController();

    public class RainController
    {
        public float Intensity;
        public float intensity;
        public float FogRange;
    }

    // The sky and rain would take the new values here; with nothing drawn there is nothing to apply.
    public void UpdateClouds()
    {
    }

    public void UpdateWeather()
    {
    }
}
