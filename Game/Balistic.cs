using UnityEngine;


public class Balistic : MonoBehaviour
{
	public class meteo
	{
		public float Vent = 12f;//m/s

		public float Température = 33.0F;//en °C

		public float Pression = 33.0f;//pression atmosphérique en HPA

	}

	public class decalageMunitionHauteur//calcul de la hauteur
	{
		/// <summary>
		/// Always returns 50; no input or table is read.
		/// </summary>
		public float tableDecalageY()
		{
			return 50;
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
