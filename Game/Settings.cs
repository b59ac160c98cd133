/*
 * Drives the options UI through indexes into optionPanels, which needs at least nine entries.
 * Start shows or hides panel 8 depending on elapsed days, and Update shows panels 1 and 4–7 while
 * Main.IsSniper is false and hides them otherwise. UI callbacks flip IsSniper, recompute the wind
 * values in Main and load a map scene chosen from the Dropdown on panel 7.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
	public Text countText;
	public GameObject[] optionPanels;
	public float stringToEdit;
	private DateTime datevalue1 = new DateTime (2017, 3, 1);
	private DateTime datevalue2 = System.DateTime.Now;
	public Vector2 scrollPosition = Vector2.zero;

	public void showCanvasSpotter (GameObject selectPanel)
	{
		selectPanel.SetActive (true);
	
	}

	public void hideCanvasSpotter (GameObject selectPanel)
	{
		selectPanel.SetActive (false);
		
	}

	/// <summary>
	/// Flipping the mode also recomputes playerWindDirection and windValueFullEffect from the
	/// current Main values at the moment of the call.
	/// </summary>
	public void SwitchSnieprSpotter ()
	{

        Main.IsSniper = !Main.IsSniper;
      

        print("mapWindDirection"+ Main.mapWindDirection);
		Main.playerWindDirection = Mathf.Round (Main.mapWindDirection - Main.orientationPlayer);
        print("playerWindDirection" + Main.playerWindDirection);
        // Degrees become radians before Cos; a wind at 180 degrees with windValue 10 gives
        // round(10 × -1) = -10, so the sign carries the direction.
        Main.windValueFullEffect = Mathf.Round(Main.windValue * Mathf.Cos(Main.playerWindDirection * 2 * Mathf.PI / 360));
        print("Real Wind" + Main.windValueFullEffect);
       
    }

	void Start ()
	{
		// datevalue2 is set when the component is constructed, so this counts the days from a
		// fixed date to that moment; 30 or more shows panel 8.
		double result = (datevalue2 - datevalue1).TotalDays;

		if (result >= 30) {

			showCanvasSpotter (optionPanels [8]);

		
			
		} else {

			hideCanvasSpotter (optionPanels [8]);


		}


		
		

	}
	
	void Update ()
	{

		// Checked every frame, so panel visibility follows Main.IsSniper even when it is changed
		// elsewhere.
		if (!Main.IsSniper) {
			
			showCanvasSpotter (optionPanels [1]);
			showCanvasSpotter (optionPanels [4]);
			showCanvasSpotter (optionPanels [5]);
			showCanvasSpotter (optionPanels [6]);
			showCanvasSpotter (optionPanels [7]);
          

		} else {



			hideCanvasSpotter (optionPanels [1]);
			hideCanvasSpotter (optionPanels [4]);
			hideCanvasSpotter (optionPanels [5]);
			hideCanvasSpotter (optionPanels [6]);
			hideCanvasSpotter (optionPanels [7]);
          


		}

	}

	public void ActionDropdownMapChange ()
	{

		// Dropdown indexes 0 to 4 load scenes map1 to map5; any other index loads nothing.
		if (optionPanels[7].GetComponent<Dropdown>().value == 0)
		{
			print (" Map 1 !!!!!!!");
			SceneManager.LoadScene("map1");
		}

		if (optionPanels[7].GetComponent<Dropdown> ().value == 1)
		{
			print (" Map 2 !!!!!!!");
			SceneManager.LoadScene("map2");
		}
		if (optionPanels[7].GetComponent<Dropdown> ().value == 2)
		{
			print (" Map 3 !!!!!!!");
			SceneManager.LoadScene("map3");
		}
		if (optionPanels[7].GetComponent<Dropdown> ().value == 3)
		{
			print (" Map 4 !!!!!!!");
			SceneManager.LoadScene("map4");
		}
		if (optionPanels[7].GetComponent<Dropdown> ().value == 4)
		{
			print (" Map 5 !!!!!!!");
			SceneManager.LoadScene("map5");
		}
	}

	void OnGUI ()
	{
		
	}
	 
}
