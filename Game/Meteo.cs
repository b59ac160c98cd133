/*
 * Holds weather values (wind force, wind direction, temperature and pressure), which are set once
 * through the MeteoData constructor and read back through getters.
 */
using UnityEngine;

public class Meteo : MonoBehaviour
{
    /// <summary>
    /// Defaults are force 5, direction 90, temperature 25 and pressure 990. TableData reads them by
    /// creating its own Meteo, so it gets these values and not those of any other instance.
    /// </summary>
    public MeteoData myMeteoData = new MeteoData(5f, 90f, 25f, 990f);


    public class MeteoData
    {
        public float valForceVent;
        public float valDirectionVent;
        public float valTemperature;
        public float valPression;

        public MeteoData(float vent, float direction, float temperature, float pression)
        {
            valForceVent = vent;
            valDirectionVent = direction;
            valTemperature = temperature;
            valPression = pression;

        }

        public float GetForceVent()
        {
            return valForceVent;
        }

        public float GetDirectionVent()
        {

            return valDirectionVent;
        }

        public float GetTemperature()
        {

            return valTemperature;
        }

        public float GetPression()
        {

            return valPression;
        }

    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
