/*
 * Runs a ballistic calculator screen. It shows Main's shared settings in UI objects picked by
 * index from optionBalistic, and buttons, sliders and dropdowns change them. Many handlers write
 * Main and then restart the Refresh coroutine, which waits one second and calls refreshTable to
 * build a TableCreator and fill the range table through TablesUpdateYards. Each frame Update
 * derives the player-relative wind, steps turret clicks for held scope buttons and calls
 * updateCalculPaper, which reads the tables at the target's row to set Main's correction totals
 * before UpdateScope adds the turret clicks. Wind, altitude, temperature and distance are stored
 * in mph, feet, Fahrenheit and yards; other units are for display only.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class BalisticController : MonoBehaviour
{
    public float keyDelay =1f;

    /// <summary>
    /// UI objects addressed only by position. Indices 0 to 136 are read, so the array needs at
    /// least 137 entries. Each slot must also carry the component its code asks for (Text, Slider
    /// or Dropdown), or GetComponent returns null and the write that follows throws.
    /// </summary>
    public GameObject[] optionBalistic;

    /// <summary>
    /// Seconds since the last scope-button poll in Update. It is reset to 0 on each poll, so any
    /// time past 0.05 is dropped rather than carried over.
    /// </summary>
    private float timePassed;

    /// <summary>
    /// Only changeName writes this, with the caption taken from the rifle dropdown.
    /// </summary>
    public string nameRifle = "308 Rifle width 150 grains";
    /// <summary>
    /// These initializers copy Main's static values when the component object is created. The
    /// slider handlers later write both these fields and Main, while the change* setters write only
    /// these fields. refreshTable reads only Main.
    /// </summary>
    public float BC = Main.BCValue;
    public float weight = Main.WeightValue;
    public float velocity = Main.VelocityValue;
    public float zeroRange = Main.ZeroRangeValue;
    /// <summary>
    /// Flags written by the change* setters. windDefaultUnit also follows the wind and distance
    /// dropdowns, and pressureDefaultUnit is flipped on every pressure dropdown change.
    /// </summary>
    public bool velocityUnit = true;
    public bool windDefaultUnit = true;
    public bool altitudeDefaultUnit = true;
    public bool pressureDefaultUnit = true;
    public bool angleDefaultUnit = true;

    /// <summary>
    /// Counter kept between 1 and 12 by ActionWindDirectionHourChangeTo1, which wraps 13 back to 1.
    /// It starts at 3.
    /// </summary>
    public int windDirectionHour = 3;
    /// <summary>
    /// Static, so other classes can read them. refreshTable replaces these starting arrays with the
    /// ones TableCreator returns, sharing the same array objects rather than copying them, so from
    /// then on the lengths come from TableCreator. Rows up to index 160 are read in
    /// TablesUpdateYards, and the target's row is read in updateCalculPaper.
    /// </summary>
    public static float[] DropTable = new float[220];
    public static float[] WindTable = new float[220];
    public static float[] VelocityTable = new float[330];

    /// <summary>
    /// Bullet path per row, shown by TablesUpdateYards and read at the target row by
    /// updateCalculPaper. Inside TablesUpdateYards, the parameter of the same name hides this
    /// field.
    /// </summary>
    public static float[] BulletPathArray = new float[220];
    /// <summary>
    /// Copied from TableCreator's DistanceUnitMeter on every refreshTable.
    /// </summary>
    public static bool DistanceUnitMeterTable;
   
    public float altitudeValueData = 0f;

    /// <summary>
    /// Turret click counters. Up and Right subtract one, and Down and Left add one. The displays
    /// show the negated value, so one Up press from 0 shows 1 in mils or .25 in MOA. UpdateScope
    /// adds both counters to Main's totals every frame.
    /// </summary>
    public float clicTourrelleX = 0f;
    public float clicTourrelleY = 0f;

    public float delacallageBulletX = 0f;
    public float delacallageBulletY = 0f;

    public Button yourButton;
   
    /// <summary>
    /// Set by the ButtonScope...IsPressed handlers and cleared by the matching ...IsRelease ones.
    /// While a flag stays true, Update calls its ActionButtonScope method on every poll.
    /// </summary>
    public bool scopeUpButtonIsPressed;
    public bool scopeDownButtonIsPressed;
    public bool scopeRightButtonIsPressed;
    public bool scopeLeftButtonIsPressed;

    /// <summary>
    /// Order matters within a frame: scope steps first, then the wind values, then
    /// updateCalculPaper. updateCalculPaper overwrites the totals the scope steps wrote, and
    /// UpdateScope then adds the counters back.
    /// </summary>
    private void Update()
    {
        // Once ButtonStartIsPressed has set Main.IsStart, slots 135 and 136 are hidden again on
        // every frame. Reactivating them elsewhere therefore lasts only until this component's
        // next Update.
        if (Main.IsStart)//desactive l'affichage de l'image du tableau avec dolly
        {
           optionBalistic[135].SetActive(false);
           optionBalistic[136].SetActive(false);
        }

        // Incrémente le temps écoulé depuis la frame précédente
        timePassed += Time.deltaTime;
        // Si le temps écoulé est plus grand que le délai déterminé, 
        if (timePassed >= 0.05f) //verifie toutes les 0.05 secondes les boutons knob scopes
        {
            //met timepassed a zero pour verifier de nouveau dans 0.05 secondes les boutons presses
            timePassed = 0f;
            // Each held button steps once per poll. Above 20 frames a second that gives about 20
            // steps a second; at lower frame rates the poll runs once per frame. Several buttons
            // can step in the same poll.
            if(scopeUpButtonIsPressed)
                {
              ActionButtonScopeUp();
            }
            if (scopeDownButtonIsPressed)
            {
                ActionButtonScopeDown();
            }
            if (scopeRightButtonIsPressed)
            {
                ActionButtonScopeRight();
            }
            if (scopeLeftButtonIsPressed)
            {
                ActionButtonScopeLeft();
            }
            
        }
        
        // Wind angle relative to where the player faces, rounded to whole degrees, and the
        // effective wind at that angle; updateCalculPaper reads both every frame.
        Main.playerWindDirection = Mathf.Round(Main.mapWindDirection - Main.orientationPlayer);
        // The degrees are turned into radians by × 2π / 360. Example: windValue 10 at
        // playerWindDirection 60 gives 10 × cos 60° = 5. At 90 the cosine is about 0 and rounds to
        // 0, and at 180 the result is -10.
        Main.windValueFullEffect = Mathf.Round(Main.windValue * (Mathf.Cos(Main.playerWindDirection * 2f * Mathf.PI / 360f)));
        
        // Sets the arrow's angle absolutely as z = 270 − playerWindDirection, keeping this
        // object's own x and y: 0 → 270, 90 → 180. Any other rotation of slot 37 is overwritten
        // here on the next frame.
        optionBalistic[37].transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, (-Main.playerWindDirection + 270));
        // Main.windValue is held in mph. The m/s view multiplies by 0.44704 only for display, e.g.
        // 10 → 4.47 → 4. Because slot 8 is rewritten here every frame, wind text set by any
        // handler lasts only until the next frame.
        if (Main.IsWindMph)
        {
            // Slot 133 gets a fixed scale caption for each unit.
            // GetComponent<Text>().GetComponentInChildren<Text>() resolves to the object's own
            // Text, because GetComponentInChildren checks the object itself first. A slot without
            // a Text throws a NullReferenceException on the second call.
            optionBalistic[133].GetComponent<Text>().GetComponentInChildren<Text>().text = ("5 mPh");
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue)).ToString();
        }
        if (!Main.IsWindMph)
        {
            optionBalistic[133].GetComponent<Text>().GetComponentInChildren<Text>().text = ("2 m/s");
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue*0.44704f)).ToString();
        }
        // Turns slot 36 by windValue degrees on every frame, so its speed depends on both wind and
        // frame rate. For example, 10 mph at 60 frames a second turns 600° a second. Zero wind
        // stops it.
        optionBalistic[36].transform.Rotate(new Vector3(0, 0, Main.windValue));
        // TargetDistanceTelemetry is in yards, and the metric view divides by 1.093: 500 → 457.46
        // → 457.
        if (Main.DistanceIsYard)
        {
            optionBalistic[22].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TargetDistanceTelemetry).ToString();
        }
        else
        {
            optionBalistic[22].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.TargetDistanceTelemetry/1.093f)).ToString();
        }
        
        // Runs after the wind values above, so updateCalculPaper uses this frame's angle and
        // effective wind.
        updateCalculPaper();
      

    }
    /// <summary>
    /// Delays table rebuilds. Every caller first stops all coroutines on this component, so a run
    /// of changes less than a second apart rebuilds once, one second after the last change.
    /// StopAllCoroutines would also cancel any other coroutine started on this component.
    /// </summary>
    IEnumerator Refresh()
    {
        yield return new WaitForSeconds(1f);
       refreshTable();
        
    }
    
    /// <summary>
    /// Shows Main's starting values, positions the sliders and picks altitude or pressure labels
    /// from dropdown 21. It then builds the tables directly instead of through Refresh, so the
    /// static tables are rebuilt before the first Update reads them.
    /// </summary>
    private void Start()
    {
        // Slot 11 starts as raw feet; the pressure and metric branches below overwrite it.
        optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.AltitudeValue).ToString();
        optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValue).ToString();
        optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TemperatureValue).ToString();
        // Start sets normalized slider positions, while the slider handlers read raw slider
        // values, so the two agree only for matching ranges. BC's value/100 equals BCValue when
        // the slider runs 0 to 100 (0.233 → 23.3 → 0.233). Weight needs 0 to 1000. Zero range,
        // which its handler multiplies by 100, needs 0 to 10 (100 → 0.1 → 1 → 100). Velocity is
        // set as a plain value.
        optionBalistic[4].GetComponent<Slider>().normalizedValue = Main.BCValue ;
        optionBalistic[32].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.BCValue).ToString();
        
        optionBalistic[5].GetComponent<Slider>().normalizedValue = Main.WeightValue/1000f;

        optionBalistic[33].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.WeightValue).ToString();
        optionBalistic[34].GetComponent<Text>().GetComponentInChildren<Text>().text = (velocity).ToString();

        optionBalistic[7].GetComponent<Slider>().normalizedValue = Main.ZeroRangeValue/1000f;
        optionBalistic[35].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.ZeroRangeValue).ToString();

        optionBalistic[6].GetComponent<Slider>().value = Main.VelocityValue;
        // The counters start at 0, so these show 0 until a scope button or a scope unit change
        // rewrites them.
        optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (clicTourrelleY).ToString();
        optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (clicTourrelleX).ToString();

        // The pressure view shows a straight-line estimate from altitude in feet, 1013 − altitude
        // / 5.25. For example, 2500 ft → 1013 − 476.2 = 536.8 → 537 hPa. In the feet view, slot 11
        // keeps the raw altitude written above.
        if (optionBalistic[21].GetComponent<Dropdown>().value == 1)
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = "hPa";
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = "Pressure";
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(1013 - Main.AltitudeValue / 5.25f)).ToString();
            
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && Main.DistanceIsYard)//par default on est en feet
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = "feet";
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = "Altitude";
        }
        // Metric altitude view: slot 11 is rewritten from feet, e.g. 2500 → 762.
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && !Main.DistanceIsYard)
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = "m";
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = "Altitude";
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue / 3.28084f)).ToString();
        }
        // TemperatureValue stays in Fahrenheit, and only the display converts: 59 °F → (59 − 32) /
        // 1.8 = 15 °C. This check reads Main.IsFahrenheit, whereas the temperature buttons choose
        // their display from dropdown 18's value.
        if ( !Main.IsFahrenheit)
        {
            float tempCelsius = Mathf.Round((Main.TemperatureValue - 32) / 1.8f);
            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (tempCelsius).ToString();
            optionBalistic[30].GetComponent<Text>().GetComponentInChildren<Text>().text = "°C";
        }
        refreshTable();
    }
    
    
    
   
    /// <summary>
    /// Sets the shared start flag, after which Update hides slots 135 and 136 every frame. Nothing
    /// in this class clears it.
    /// </summary>
    public void ButtonStartIsPressed()
    {
        Main.IsStart = true;
        
    }

    /// <summary>
    /// Press and release handlers only set or clear flags; the stepping happens in Update's 0.05 s
    /// poll. A press and release that both fall between two polls produce no step.
    /// </summary>
    public void ButtonScopeUpIsPressed()
    {
        scopeUpButtonIsPressed = true;
    }
    public void ButtonScopeUpIsRelease()
    {
        scopeUpButtonIsPressed = false;
    }

    public void ButtonScopeDownIsPressed()
    {
        scopeDownButtonIsPressed = true;
    }
    public void ButtonScopeDownIsRelease()
    {
        scopeDownButtonIsPressed = false;
        
    }
    public void ButtonScopeRightIsPressed()
    {
        scopeRightButtonIsPressed = true;
    }
    public void ButtonScopeRightIsRelease()
    {
        scopeRightButtonIsPressed = false;
    }

    public void ButtonScopeLeftIsPressed()
    {
        scopeLeftButtonIsPressed = true;
    }
    public void ButtonScopeLeftIsRelease()
    {
        scopeLeftButtonIsPressed = false;
    }

    /// <summary>
    /// Recomputes the player-relative wind exactly as Update does. It then builds the tables from
    /// Main's current inputs, publishes the result arrays in the static fields and writes the table
    /// cells. TableCreator runs synchronously, so its cost falls on the frame that calls this.
    /// </summary>
    public void refreshTable()
    {
        print("mapWindDirection" + Main.mapWindDirection);
        Main.playerWindDirection = Mathf.Round(Main.mapWindDirection-Main.orientationPlayer);
        print("playerWindDirection" + Main.playerWindDirection);
        Main.windValueFullEffect = Mathf.Round(Main.windValue * (Mathf.Cos(Main.playerWindDirection * 2f * Mathf.PI / 360f)));
        print("Real Wind" + Main.windValueFullEffect);


        // None of the TableData arguments is a wind value, so wind changes alone do not change the
        // tables' inputs.
        TableCreator createur = new TableCreator();

        createur.myTableData = new TableCreator.TableData(
            Main.VelocityValue,                     // V0 = 3000f,
            Main.WeightValue,                     // weight = 500f,                   
            Main.BCValue,                     // G7Bc = 0.233f
            0,                     // Angle = 0,      
            100,                     // TableSizeYards = 200,
            Main.AltitudeValue,                     // altitude = 2500,
            Main.TemperatureValue,                     // refAirTemp = 59,
            1.09f,                     // basicStep = 1.09f,
            Main.ZeroRangeValue,                     // ZeroRangeYard = 100,
            false                   // english_units = false
        );

        // These assignments share the TableData arrays rather than copying them, and the earlier
        // static arrays are dropped.
        DropTable = createur.myTableData.Drop;
        BulletPathArray = createur.myTableData.BulletPathArray;
        WindTable = createur.myTableData.Wind;
        VelocityTable = createur.myTableData.Velocity;
        DistanceUnitMeterTable = createur.myTableData.DistanceUnitMeter;
        // Passes the new arrays directly. TablesUpdateYards reads rows 10 to 160, which must exist
        // in each array.
        TablesUpdateYards(createur.myTableData.Drop, createur.myTableData.BulletPathArray, createur.myTableData.Wind, createur.myTableData.Velocity);
    }
    /// <summary>
    /// One Up step. The counter drops by 1, then the running total grows by the whole new counter
    /// rather than by one step: from 0, two steps add −1 and then −2. When called from Update,
    /// updateCalculPaper resets that total later in the same frame and UpdateScope adds the counter
    /// again, so the counter is what carries over.
    /// </summary>
    public void ActionButtonScopeUp()
    {
        
        clicTourrelleY--;
        Main.DecalageTotalBulletHauteurClic += clicTourrelleY;
        if (Main.IsMOA)
        {
            // Clicks × click size at the target distance (set by updateCalculPaper, inches per
            // click in yard mode) × 2.54 gives centimetres. Example: 4 clicks × 1.309 in at 500 yd
            // × 2.54 = 13.3 → 13.
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMoa * 2.54f);
            // The MOA display is the negated counter in quarter MOA, formatted #.00, which drops
            // the leading zero: counter −1 → .25, −6 → 1.50, 0 → .00.
            var displayClicTourelleMOA = -clicTourrelleY / 4f;
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMOA).ToString("#.00");
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMils * 2.54f);
            // The mils display shows the negated counter as whole clicks.
            var displayClicTourelleMils = -clicTourrelleY;
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMils).ToString();
        }
            print("Décallage Hauteur CM :" + Main.DecalageTotalBulletHauteurCm);
    }
    /// <summary>
    /// Mirror of ActionButtonScopeUp with the counter rising, so the displayed value falls. The
    /// same running-total, centimetre and same-frame reset rules apply.
    /// </summary>
    public void ActionButtonScopeDown()
    {
        
        clicTourrelleY++;
        Main.DecalageTotalBulletHauteurClic += clicTourrelleY;
        print("Main.DecalageTotalBulletHauteurClic :" + Main.DecalageTotalBulletHauteurClic);
        if (Main.IsMOA)
        {
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMoa * 2.54f);
            var displayClicTourelleMOA = -clicTourrelleY / 4f;
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMOA).ToString("#.00");
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMils * 2.54f);
            var displayClicTourelleMils = -clicTourrelleY;
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMils).ToString();
        }
        print("Décallage Hauteur CM :" + Main.DecalageTotalBulletHauteurCm);
    }
    /// <summary>
    /// Horizontal counterpart of ActionButtonScopeUp. Right lowers clicTourrelleX and updates the
    /// direction total, its centimetre value and slot 25.
    /// </summary>
    public void ActionButtonScopeRight()
    {
        
        clicTourrelleX--;
        Main.DecalageTotalBulletDirectionClic += clicTourrelleX;
        if (Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMoa * 2.54f);
            var displayClicTourelleMOA = -clicTourrelleX/4f;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMOA ).ToString("#.00");
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMils * 2.54f);
            var displayClicTourelleMils = -clicTourrelleX;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMils).ToString();
        }
        print("Décallage Direction CM :" + Main.DecalageTotalBulletDirectionCm);
    }
    /// <summary>
    /// Left raises clicTourrelleX, mirroring ActionButtonScopeRight.
    /// </summary>
    public void ActionButtonScopeLeft()
    {
        
        clicTourrelleX++;
        Main.DecalageTotalBulletDirectionClic += clicTourrelleX;
        if (Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMoa * 2.54f);
            var displayClicTourelleMOA = -clicTourrelleX / 4f;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMOA).ToString("#.00");
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMils * 2.54f);
            var displayClicTourelleMils = -clicTourrelleX;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMils).ToString();
        }
        print("Décallage Direction CM :" + Main.DecalageTotalBulletDirectionCm);
    }
    /// <summary>
    /// Must follow updateCalculPaper's reset of both totals, because it adds the turret counters
    /// onto them; a second call without that reset would add the counters twice. Example in MOA at
    /// 500 yd: a computed total of 13 plus counter −1 gives 12, and 12 × 1.309 × 2.54 = 39.9 → 40
    /// cm.
    /// </summary>
    public void UpdateScope()
    {
        
        Main.DecalageTotalBulletHauteurClic += clicTourrelleY;
        Main.DecalageTotalBulletDirectionClic += clicTourrelleX;
        if (Main.IsMOA)
        {
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMoa * 2.54f);
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletHauteurCm = Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMils * 2.54f);
        }

        if (Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMoa * 2.54f);
        }
        if (!Main.IsMOA)
        {
            Main.DecalageTotalBulletDirectionCm = Mathf.Round(Main.DecalageTotalBulletDirectionClic * Main.ValeurClicMils * 2.54f);
        }
    }
    /// <summary>
    /// Rewrites both turret displays in the unit the dropdown now shows, then flips Main.IsMOA
    /// instead of reading the dropdown. IsMOA therefore matches the dropdown only while every call
    /// follows a real change. changeTourrelleDefaultUnit sets it from the dropdown directly.
    /// </summary>
    public void ActionDropdownUnitScopeChange()
    {
        if (optionBalistic[38].GetComponent<Dropdown>().value == 0)
        {
            // The caption written here is the first Text found under the dropdown. The same /4 and
            // #.00 rules apply as for the scope buttons.
            optionBalistic[38].GetComponent<Dropdown>().GetComponentInChildren<Text>().text = ("MOA");
            var displayClicTourelle = -clicTourrelleY /4f;
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelle).ToString("#.00");
            var displayClicTourelleH = -clicTourrelleX/4f;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleH).ToString("#.00");
        }
        if (optionBalistic[38].GetComponent<Dropdown>().value == 1)
        {
            optionBalistic[38].GetComponent<Dropdown>().GetComponentInChildren<Text>().text = ("Mils");
            var displayClicTourelleMils = -clicTourrelleX;
            var displayClicTourelleMilsV = -clicTourrelleY;
            optionBalistic[25].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMils ).ToString();
            optionBalistic[24].GetComponent<Text>().GetComponentInChildren<Text>().text = (displayClicTourelleMilsV ).ToString();
        }
        
        Main.IsMOA = !Main.IsMOA;
        if (Main.IsMOA)
        {
            optionBalistic[120].GetComponent<Text>().GetComponentInChildren<Text>().text = ("MOA");
        }
        else
        {
            optionBalistic[120].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Mils");
        }
        // The rebuild redraws the table's correction column (slots 72 to 87), whose formula
        // depends on IsMOA.
        StopAllCoroutines();
        StartCoroutine(Refresh());

    }
    /// <summary>
    /// Switching distance also switches wind: metres force m/s (dropdown 13 set to 1, IsWindMph
    /// false) and yards force mph. Slot 8 gets the m/s figure in both branches, but Update rewrites
    /// it from IsWindMph on the next frame. Setting dropdown 13's value raises that dropdown's
    /// onValueChanged event.
    /// </summary>
    public void ActionDropSelectDistanceUnitChange()//modifier vitesse avec dropselect dans options
    {
       
        if (optionBalistic[23].GetComponent<Dropdown>().value == 1)
        {
            optionBalistic[23].GetComponent<Dropdown>().GetComponentInChildren<Text>().text = ("M");
            optionBalistic[39].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Vertical adjustment cm");
            optionBalistic[121].GetComponent<Text>().GetComponentInChildren<Text>().text = ("M");
            // 3.28084 is the feet-per-metre factor: the stored altitude, in feet, is divided by it
            // for display.
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue / 3.28084f)).ToString();
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue*0.44704f)).ToString();
            optionBalistic[13].GetComponent<Dropdown>().value = 1;
            Main.IsWindMph = false;
            windDefaultUnit = false;
            Main.DistanceIsYard = false;
        }
        if (optionBalistic[23].GetComponent<Dropdown>().value == 0)
        {
            optionBalistic[23].GetComponent<Dropdown>().GetComponentInChildren<Text>().text = ("Y");
            optionBalistic[39].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Vertical adjustment Inch");
            optionBalistic[121].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Y");
            // The yards view shows the stored altitude in feet unchanged.
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue)).ToString();
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue*0.44704f)).ToString();
            optionBalistic[13].GetComponent<Dropdown>().value = 0;
            Main.IsWindMph = true;
            windDefaultUnit = true;
            Main.DistanceIsYard = true;
        }
        StopAllCoroutines();
        StartCoroutine(Refresh());
        
    }
   
    /// <summary>
    /// Acts only in yard mode. With distance in metres neither branch runs and wind stays in m/s,
    /// though a rebuild is still scheduled. The number shown is the stored mph value, or that value
    /// × 0.44704 for m/s.
    /// </summary>
    public void ActionDropWindUnitChange()
    {
        
        if (optionBalistic[13].GetComponent<Dropdown>().value == 0 && Main.DistanceIsYard)
        {
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue)).ToString();
            Main.IsWindMph = true;
            windDefaultUnit = true;
        }
        if (optionBalistic[13].GetComponent<Dropdown>().value == 1 && Main.DistanceIsYard)
        {
            optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue*0.44704f)).ToString();
            Main.IsWindMph = false;
            windDefaultUnit = false;
        }
        StopAllCoroutines();
        StartCoroutine(Refresh());

    }
   
    /// <summary>
    /// The effective wind is computed here from the value before the increment; the next frame and
    /// the refreshTable scheduled below compute it from the new speed.
    /// </summary>
    public void ActionButtonWindPlus()
    {
        
        Main.playerWindDirection = Mathf.Round(Main.mapWindDirection - Main.orientationPlayer);
        print("mapWindDirection" + Main.mapWindDirection);
        print("playerWindDirection" + Main.playerWindDirection);
        Main.windValueFullEffect = Mathf.Round(Main.windValue * (Mathf.Cos(Main.playerWindDirection * 2f * Mathf.PI / 360f)));
        print("Real Wind" + Main.windValueFullEffect);
        // The step runs while windValue ≤ 20, so stepping from 20 ends at 21 in mph mode and 22 in
        // m/s mode. In m/s mode each press adds 2 mph, about 0.89 m/s, so the rounded display can
        // repeat: 8 and 10 mph both show 4.
        if (Main.windValue <= 20)
        {
            if (Main.IsWindMph)
            {
                Main.windValue++;
            
                optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValue).ToString();
            }
            if (!Main.IsWindMph)
            {
                Main.windValue+=2;

                optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue * 0.44704f)).ToString();
            }


        }
        // The rebuild is scheduled even when the cap blocked the step.
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// As in ActionButtonWindPlus, the effective wind computed at the top uses the value before the
    /// change. The step runs only while windValue ≥ 1. mph mode lowers by 1, and m/s mode lowers by
    /// 2 clamped at 0, so 1 → 0.
    /// </summary>
    public void ActionButtonWindMinus()
    {
        
        Main.playerWindDirection = Mathf.Round(Main.mapWindDirection - Main.orientationPlayer);
        print("mapWindDirection" + Main.mapWindDirection);
        print("playerWindDirection" + Main.playerWindDirection);
        Main.windValueFullEffect = Mathf.Round(Main.windValue * (Mathf.Cos(Main.playerWindDirection * 2f * Mathf.PI / 360f)));
        print("Real Wind" + Main.windValueFullEffect);
        if (Main.windValue >= 1)
        {
            if (Main.IsWindMph)
            {
                Main.windValue--;

           
                optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValue).ToString();
            }
            if (!Main.IsWindMph)
            {
                Main.windValue = Mathf.Max(0, Main.windValue - 2);

                optionBalistic[8].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue * 0.44704f)).ToString();
            }
        }
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// Changes only the display, and flips Main.IsFahrenheit instead of reading dropdown 18. No
    /// rebuild is scheduled because TemperatureValue stays in Fahrenheit. Example: 77 °F shows as
    /// 25 °C.
    /// </summary>
    public void ActionDropTemperatureUnitChange()
    {

        if (optionBalistic[18].GetComponent<Dropdown>().value == 0)
        {
            optionBalistic[30].GetComponent<Text>().GetComponentInChildren<Text>().text = ("°F");
            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TemperatureValue).ToString();
        }
        if (optionBalistic[18].GetComponent<Dropdown>().value == 1)
        {
            float tempCelsius = Mathf.Round((Main.TemperatureValue - 32) / 1.8f);
            optionBalistic[30].GetComponent<Text>().GetComponentInChildren<Text>().text = ("°C");
            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (tempCelsius).ToString();
        }
        Main.IsFahrenheit = !Main.IsFahrenheit;
    }
    /// <summary>
    /// Each press adds 1 °F whatever the view, up to 150 °F because the check is ≤ 149. In the
    /// Celsius view the shown value moves by 0 or 1: 59 → 15, 60 → 16 (15.6), 61 → 16 (16.1). The
    /// two ifs test different dropdown values, so at most one runs.
    /// </summary>
    public void ActionButtonTemperaturePlus()
    {
        
        if (Main.TemperatureValue <= 149 && optionBalistic[18].GetComponent<Dropdown>().value == 0) 
        {
            Main.TemperatureValue++;

            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TemperatureValue).ToString();
        }
        if (Main.TemperatureValue <= 149 && optionBalistic[18].GetComponent<Dropdown>().value == 1) //Celsius
        {
            Main.TemperatureValue++;
            float tempCelsius = Mathf.Round((Main.TemperatureValue - 32) / 1.8f);

            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (tempCelsius).ToString();
        }


        
            StopAllCoroutines();
            StartCoroutine(Refresh());
    }
    /// <summary>
    /// Same 1 °F steps, downward to 0 °F; in the Celsius view, 0 °F shows as −18 (−17.8).
    /// </summary>
    public void ActionButtonTemperatureMinus()
    {
        
        if (Main.TemperatureValue >= 1 && optionBalistic[18].GetComponent<Dropdown>().value == 0)
        {
            Main.TemperatureValue--;

            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TemperatureValue).ToString();
        }
        if (Main.TemperatureValue >= 1 && optionBalistic[18].GetComponent<Dropdown>().value == 1) //Celsius
        {
            Main.TemperatureValue--;
            float tempCelsius = Mathf.Round((Main.TemperatureValue - 32) / 1.8f);

            optionBalistic[31].GetComponent<Text>().GetComponentInChildren<Text>().text = (tempCelsius).ToString();
        }
       
            StopAllCoroutines();
            StartCoroutine(Refresh());
    }
    /// <summary>
    /// Display only: the stored altitude is shown as feet, metres or the derived hPa figure.
    /// pressureDefaultUnit is flipped rather than read from the dropdown. No rebuild is scheduled
    /// because AltitudeValue is unchanged.
    /// </summary>
    public void ActionDropPressureUnitChange()
    {
        
        if (optionBalistic[21].GetComponent<Dropdown>().value == 1)
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = ("hPa");
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Pressure");
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(1013 - Main.AltitudeValue / 5.25f)).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && Main.DistanceIsYard)//FEET
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = ("feet");
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Altitude");
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.AltitudeValue).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && !Main.DistanceIsYard)//METER
        {
            optionBalistic[12].GetComponent<Text>().GetComponentInChildren<Text>().text = ("m");
            optionBalistic[10].GetComponent<Text>().GetComponentInChildren<Text>().text = ("Altitude");
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue/3.28084f)).ToString();
        }
        pressureDefaultUnit = !pressureDefaultUnit;
    }
    /// <summary>
    /// Altitude in feet is the stored value in every view. In the altitude views the button adds 10
    /// ft, so the metre view moves by about 3 m (2500 ft → 762 m, 2510 → 765). In the pressure view
    /// it lowers altitude by 10 ft, because the shown pressure falls as altitude rises: 2500 → 537
    /// hPa, 2490 → 539.
    /// </summary>
    public void ActionButtonPressurePlus()
    {
        
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && !Main.DistanceIsYard)//METERS
        {
           
            Main.AltitudeValue= Main.AltitudeValue+10;

            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue / 3.28084f)).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && Main.DistanceIsYard)//FEET
        {
       
            Main.AltitudeValue = Main.AltitudeValue+10;

            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.AltitudeValue).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 1)
        {
            
            Main.AltitudeValue = Main.AltitudeValue-10;
            
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(1013 - Main.AltitudeValue / 5.25f)).ToString();
        }
        // Altitude is floored at 0 ft after the step.
        if(Main.AltitudeValue <= 0)
        {
            Main.AltitudeValue = 0;
        }
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// Mirror of ActionButtonPressurePlus: 10 ft down in the altitude views and 10 ft up in the
    /// pressure view, then floored at 0 ft.
    /// </summary>
    public void ActionButtonPressureMinus()
    {
        
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && !Main.DistanceIsYard)//METERS
        {
        
            Main.AltitudeValue = Main.AltitudeValue-10;
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.AltitudeValue / 3.28084f)).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 0 && Main.DistanceIsYard)//feet
        {
           
            Main.AltitudeValue = Main.AltitudeValue-10;

            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.AltitudeValue).ToString();
        }
        if (optionBalistic[21].GetComponent<Dropdown>().value == 1)
        {
            
            Main.AltitudeValue = Main.AltitudeValue+10;
        
            optionBalistic[11].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(1013 - Main.AltitudeValue / 5.25f)).ToString();
        }
        if (Main.AltitudeValue <= 0)
        {
            Main.AltitudeValue = 0;
        }
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// Slider value / 100 becomes the BC for this component and for Main, e.g. 23.3 → 0.233. The
    /// label shows the result with default float formatting.
    /// </summary>
    public void ActionSliderBCChange()
    {
        BC = (optionBalistic[4].GetComponent<Slider>().value/100);
        optionBalistic[32].GetComponent<Text>().GetComponentInChildren<Text>().text = (BC).ToString();

        Main.BCValue=BC;
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// The slider value is used as the weight unchanged and written to both this field and Main.
    /// </summary>
    public void ActionSliderWeightChange()
    {
        weight = (optionBalistic[5].GetComponent<Slider>().value);
        optionBalistic[33].GetComponent<Text>().GetComponentInChildren<Text>().text = (weight ).ToString();

        Main.WeightValue = weight;
        print("Weight change");
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// The slider value is used as the velocity unchanged, matching Start, which puts
    /// Main.VelocityValue straight into the slider.
    /// </summary>
    public void ActionSliderVelocityChange()
    {
        velocity = (optionBalistic[6].GetComponent<Slider>().value);
        optionBalistic[34].GetComponent<Text>().GetComponentInChildren<Text>().text = (velocity).ToString();

        Main.VelocityValue=velocity;
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
    /// <summary>
    /// Slider value × 100 is the zero range, e.g. 1.5 → 150. Main gets it floored to a whole
    /// number, while the label and the local field keep the product: 1.234 → 123.4 shown, 123
    /// stored.
    /// </summary>
    public void ActionSliderZeroChange()
    {
        zeroRange = (optionBalistic[7].GetComponent<Slider>().value * 100);
        print("zeroRange" +zeroRange);
        optionBalistic[35].GetComponent<Text>().GetComponentInChildren<Text>().text = (zeroRange).ToString();

        Main.ZeroRangeValue =Mathf.FloorToInt(zeroRange);
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }
   /// <summary>
   /// Moves the map wind 30° (one clock hour) without wrapping, so mapWindDirection can grow past
   /// 360. The cosine in the effective-wind formula and the angle wrap in updateCalculPaper both
   /// cope with that. No rebuild is scheduled because no table input is a wind value.
   /// </summary>
   public void ActionWindDirectionHourChangeTo1()
    {
        Main.mapWindDirection+=30;
        print("mapWindDirection" + Main.mapWindDirection);
        Main.playerWindDirection = Mathf.Round(Main.mapWindDirection - Main.orientationPlayer);
        print("playerWindDirection" + Main.playerWindDirection);
        Main.windValueFullEffect = Mathf.Round(Main.windValue * (Mathf.Cos(Main.playerWindDirection * 2f*Mathf.PI/360f)));
        print("Real Wind" + Main.windValueFullEffect);
        // Keeps the counter in 1 to 12: 12 → 13 → 1.
        windDirectionHour++;
        if (windDirectionHour == 13)
        {
            windDirectionHour = 1;
        }
        // Rotating by 330° equals −30°, the same change that Update's absolute angle gets from +30
        // on mapWindDirection. Update sets the angle again on the next frame anyway.
        optionBalistic[37].transform.Rotate(new Vector3(0, 0, 330));
    }
    
    /// <summary>
    /// Writes 16 rows of each column: rows 10 to 160 in steps of 10, which is 100 to 1600 at 10
    /// units per row. Drop goes to slots 40–55, path to 56–71, elevation correction to 72–87, wind
    /// to 88–103 and velocity to 104–119.
    /// </summary>
    public void TablesUpdateYards(float[] DropArray, float[] BulletPathArray, float[] WindArray, float[] VelocityArray)
    {
        if (Main.DistanceIsYard)
        {
            optionBalistic[40].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[10].ToString();
            optionBalistic[41].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[20].ToString();
            optionBalistic[42].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[30].ToString();
            optionBalistic[43].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[40].ToString();
            optionBalistic[44].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[50].ToString();
            optionBalistic[45].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[60].ToString();
            optionBalistic[46].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[70].ToString();
            optionBalistic[47].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[80].ToString();
            optionBalistic[48].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[90].ToString();
            optionBalistic[49].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[100].ToString();
            optionBalistic[50].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[110].ToString();
            optionBalistic[51].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[120].ToString();
            optionBalistic[52].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[130].ToString();
            optionBalistic[53].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[140].ToString();
            optionBalistic[54].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[150].ToString();
            optionBalistic[55].GetComponent<Text>().GetComponentInChildren<Text>().text = DropArray[160].ToString();

            optionBalistic[56].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[10].ToString();
            optionBalistic[57].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[20].ToString();
            optionBalistic[58].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[30].ToString();
            optionBalistic[59].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[40].ToString();
            optionBalistic[60].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[50].ToString();
            optionBalistic[61].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[60].ToString();
            optionBalistic[62].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[70].ToString();
            optionBalistic[63].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[80].ToString();
            optionBalistic[64].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[90].ToString();
            optionBalistic[65].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[100].ToString();
            optionBalistic[66].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[110].ToString();
            optionBalistic[67].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[120].ToString();
            optionBalistic[68].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[130].ToString();
            optionBalistic[69].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[140].ToString();
            optionBalistic[70].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[150].ToString();
            optionBalistic[71].GetComponent<Text>().GetComponentInChildren<Text>().text = BulletPathArray[160].ToString();


            // MOA column: path ÷ size of one MOA at that row, where each divisor is 1.0475 ×
            // row/10 (row 50 → 5.2375); the × 4 × 0.25 leaves the value unchanged. Example: path
            // −20 at row 50 → −3.82, shown with #.00.
            if (Main.IsMOA)
            {
                float MOA_CorrectionHauteur = 0;
                MOA_CorrectionHauteur = (BulletPathArray[10] / 1.0475f) * 4f * 0.25f;
                optionBalistic[72].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00"); //corrige le 0.000 en décimales
                MOA_CorrectionHauteur = (BulletPathArray[20] / 2.095f) * 4f * 0.25f;
                optionBalistic[73].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[30] / 3.1425002f) * 4f * 0.25f;
                optionBalistic[74].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[40] / 4.19f) * 4f * 0.25f;
                optionBalistic[75].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[50] / 5.2375f) * 4f * 0.25f;
                optionBalistic[76].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[60] / 6.2850003f) * 4f * 0.25f;
                optionBalistic[77].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[70] / 7.3325005f) * 4f * 0.25f;
                optionBalistic[78].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[80] / 8.38f) * 4f * 0.25f;
                optionBalistic[79].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[90] / 9.427501f) * 4f * 0.25f;
                optionBalistic[80].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[100] / 10.475f) * 4f * 0.25f;
                optionBalistic[81].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[110] / 11.5225f) * 4f * 0.25f;
                optionBalistic[82].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[120] / 12.570001f) * 4f * 0.25f;
                optionBalistic[83].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[130] / 13.6175f) * 4f * 0.25f;
                optionBalistic[84].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[140] / 14.665001f) * 4f * 0.25f;
                optionBalistic[85].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[150] / 15.712501f) * 4f * 0.25f;
                optionBalistic[86].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[160] / 16.76f) * 4f * 0.25f;
                optionBalistic[87].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
            }
            // The mils column divides every row by Main.ValeurClicMils, which updateCalculPaper
            // sets from the current target distance rather than the row's distance, then divides
            // by 10 and rounds. At a 500 yd target that is 1.8, so a path of −20 gives −1.11 → −1
            // on any row. A target distance of 0 makes ValeurClicMils 0, and float division then
            // gives infinity or NaN instead of throwing.
            if (!Main.IsMOA)//si melses
            {
                float MILS_CorrectionHauteur = 0;
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[10] / Main.ValeurClicMils / 10f);
                optionBalistic[72].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[20] / Main.ValeurClicMils / 10f);
                optionBalistic[73].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[30] / Main.ValeurClicMils / 10f);
                optionBalistic[74].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[40] / Main.ValeurClicMils / 10f);
                optionBalistic[75].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[50] / Main.ValeurClicMils / 10f);
                optionBalistic[76].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[60] / Main.ValeurClicMils / 10f);
                optionBalistic[77].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[70] / Main.ValeurClicMils / 10f);
                optionBalistic[78].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[80] / Main.ValeurClicMils / 10f);
                optionBalistic[79].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[90] / Main.ValeurClicMils / 10f);
                optionBalistic[80].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[100] / Main.ValeurClicMils / 10f);
                optionBalistic[81].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[110] / Main.ValeurClicMils / 10f);
                optionBalistic[82].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[120] / Main.ValeurClicMils / 10f);
                optionBalistic[83].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[130] / Main.ValeurClicMils / 10f);
                optionBalistic[84].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[140] / Main.ValeurClicMils / 10f);
                optionBalistic[85].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[150] / Main.ValeurClicMils / 10f);
                optionBalistic[86].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round(BulletPathArray[160] / Main.ValeurClicMils / 10f);
                optionBalistic[87].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
            }
        }
        // Inches become centimetres by × 2.54 and rounding, e.g. path −20 → −50.8 → −51.
        if (Main.DistanceIsYard == false)//entre un donne en cm mais affiche en meters
        {
            optionBalistic[40].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[10]*2.54f)).ToString();
            optionBalistic[41].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[20]*2.54f)).ToString();
            optionBalistic[42].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[30]*2.54f)).ToString();
            optionBalistic[43].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[40]*2.54f)).ToString();
            optionBalistic[44].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[50]*2.54f)).ToString();
            optionBalistic[45].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[60]*2.54f)).ToString();
            optionBalistic[46].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[70]*2.54f)).ToString();
            optionBalistic[47].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[80]*2.54f)).ToString();
            optionBalistic[48].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[90]*2.54f)).ToString();
            optionBalistic[49].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[100]*2.54f)).ToString();
            optionBalistic[50].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[110]*2.54f)).ToString();
            optionBalistic[51].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[120]*2.54f)).ToString();
            optionBalistic[52].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[130]*2.54f)).ToString();
            optionBalistic[53].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[140]*2.54f)).ToString();
            optionBalistic[54].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[150]*2.54f)).ToString();
            optionBalistic[55].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(DropArray[160]*2.54f)).ToString();
            optionBalistic[56].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[10]*2.54f)).ToString();
            optionBalistic[57].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[20]*2.54f)).ToString();
            optionBalistic[58].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[30]*2.54f)).ToString();
            optionBalistic[59].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[40]*2.54f)).ToString();
            optionBalistic[60].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[50]*2.54f)).ToString();
            optionBalistic[61].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[60]*2.54f)).ToString();
            optionBalistic[62].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[70]*2.54f)).ToString();
            optionBalistic[63].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[80]*2.54f)).ToString();
            optionBalistic[64].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[90]*2.54f)).ToString();
            optionBalistic[65].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[100]*2.54f)).ToString();
            optionBalistic[66].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[110]*2.54f)).ToString();
            optionBalistic[67].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[120]*2.54f)).ToString();
            optionBalistic[68].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[130]*2.54f)).ToString();
            optionBalistic[69].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[140]*2.54f)).ToString();
            optionBalistic[70].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[150]*2.54f)).ToString();
            optionBalistic[71].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(BulletPathArray[160]*2.54f)).ToString();
            // Uses the same MOA divisors as the yard branch, so the MOA column does not depend on
            // the distance unit.
            if (Main.IsMOA)
            {
                float MOA_CorrectionHauteur = 0;
                MOA_CorrectionHauteur = (BulletPathArray[10] / 1.0475f) * 4f * 0.25f;
                optionBalistic[72].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00"); //corrige le 0.000 en décimales
                MOA_CorrectionHauteur = (BulletPathArray[20] / 2.095f) * 4f * 0.25f;
                optionBalistic[73].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[30] / 3.1425002f) * 4f * 0.25f;
                optionBalistic[74].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[40] / 4.19f) * 4f * 0.25f;
                optionBalistic[75].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[50] / 5.2375f) * 4f * 0.25f;
                optionBalistic[76].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[60] / 6.2850003f) * 4f * 0.25f;
                optionBalistic[77].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[70] / 7.3325005f) * 4f * 0.25f;
                optionBalistic[78].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[80] / 8.38f) * 4f * 0.25f;
                optionBalistic[79].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[90] / 9.427501f) * 4f * 0.25f;
                optionBalistic[80].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[100] / 10.475f) * 4f * 0.25f;
                optionBalistic[81].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[110] / 11.5225f) * 4f * 0.25f;
                optionBalistic[82].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[120] / 12.570001f) * 4f * 0.25f;
                optionBalistic[83].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[130] / 13.6175f) * 4f * 0.25f;
                optionBalistic[84].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[140] / 14.665001f) * 4f * 0.25f;
                optionBalistic[85].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[150] / 15.712501f) * 4f * 0.25f;
                optionBalistic[86].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
                MOA_CorrectionHauteur = (BulletPathArray[160] / 16.76f) * 4f * 0.25f;
                optionBalistic[87].GetComponent<Text>().GetComponentInChildren<Text>().text = (MOA_CorrectionHauteur).ToString("#.00");
            }
            // Metric mils: path ÷ 10 × 2.54, rounded, e.g. −20 → −5.08 → −5. Unlike the yard
            // branch, this does not use ValeurClicMils.
            if (!Main.IsMOA)//si melses
            {
                float MILS_CorrectionHauteur = 0;
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[10] / 10f) * 2.54f);
                optionBalistic[72].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[20] / 10f) * 2.54f);
                optionBalistic[73].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[30] / 10f) * 2.54f);
                optionBalistic[74].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[40] / 10f) * 2.54f);
                optionBalistic[75].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[50] / 10f) * 2.54f);
                optionBalistic[76].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[60] / 10f) * 2.54f);
                optionBalistic[77].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[70] / 10f) * 2.54f);
                optionBalistic[78].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[80] / 10f) * 2.54f);
                optionBalistic[79].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[90] / 10f) * 2.54f);
                optionBalistic[80].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[100] / 10f) * 2.54f);
                optionBalistic[81].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[110] / 10f) * 2.54f);
                optionBalistic[82].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[120] / 10f) * 2.54f);
                optionBalistic[83].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[130] / 10f) * 2.54f);
                optionBalistic[84].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[140] / 10f) * 2.54f);
                optionBalistic[85].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[150] / 10f) * 2.54f);
                optionBalistic[86].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
                MILS_CorrectionHauteur = Mathf.Round((BulletPathArray[160] / 10f) * 2.54f);
                optionBalistic[87].GetComponent<Text>().GetComponentInChildren<Text>().text = (MILS_CorrectionHauteur).ToString();
            }
        }
        // Wind columns are raw in yard mode and are overwritten with × 2.54, rounded, whenever
        // wind is in m/s. With yards and m/s both blocks run and the centimetre figures remain.
        // With metres and mph neither runs and the cells keep their earlier text.
        if (Main.DistanceIsYard == true)
            {
            optionBalistic[88].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[10]).ToString();
            optionBalistic[89].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[20]).ToString();
            optionBalistic[90].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[30]).ToString();
            optionBalistic[91].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[40]).ToString();
            optionBalistic[92].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[50]).ToString();
            optionBalistic[93].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[60]).ToString();
            optionBalistic[94].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[70]).ToString();
            optionBalistic[95].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[80]).ToString();
            optionBalistic[96].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[90]).ToString();
            optionBalistic[97].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[100]).ToString();
            optionBalistic[98].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[110]).ToString();
            optionBalistic[99].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[120]).ToString();
            optionBalistic[100].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[130]).ToString();
            optionBalistic[101].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[140]).ToString();
            optionBalistic[102].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[150]).ToString();
            optionBalistic[103].GetComponent<Text>().GetComponentInChildren<Text>().text = (WindArray[160]).ToString();
            }
        if (Main.IsWindMph == false)
        {
            optionBalistic[88].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[10]*2.54f)).ToString();
            optionBalistic[89].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[20]*2.54f)).ToString();
            optionBalistic[90].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[30]*2.54f)).ToString();
            optionBalistic[91].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[40]*2.54f)).ToString();
            optionBalistic[92].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[50]*2.54f)).ToString();
            optionBalistic[93].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[60]*2.54f)).ToString();
            optionBalistic[94].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[70]*2.54f)).ToString();
            optionBalistic[95].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[80]*2.54f)).ToString();
            optionBalistic[96].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[90]*2.54f)).ToString();
            optionBalistic[97].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[100]*2.54f)).ToString();
            optionBalistic[98].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[110]*2.54f)).ToString();
            optionBalistic[99].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[120]*2.54f)).ToString();
            optionBalistic[100].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[130]*2.54f)).ToString();
            optionBalistic[101].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[140]*2.54f)).ToString();
            optionBalistic[102].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[150]*2.54f)).ToString();
            optionBalistic[103].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(WindArray[160]*2.54f)).ToString();
        }
        // The velocity column is shown as returned, in every unit mode.
        optionBalistic[104].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[10]).ToString();
        optionBalistic[105].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[20]).ToString();
        optionBalistic[106].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[30]).ToString();
        optionBalistic[107].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[40]).ToString();
        optionBalistic[108].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[50]).ToString();
        optionBalistic[109].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[60]).ToString();
        optionBalistic[110].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[70]).ToString();
        optionBalistic[111].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[80]).ToString();
        optionBalistic[112].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[90]).ToString();
        optionBalistic[113].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[100]).ToString();
        optionBalistic[114].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[110]).ToString();
        optionBalistic[115].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[120]).ToString();
        optionBalistic[116].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[130]).ToString();
        optionBalistic[117].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[140]).ToString();
        optionBalistic[118].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[150]).ToString();
        optionBalistic[119].GetComponent<Text>().GetComponentInChildren<Text>().text = (VelocityArray[160]).ToString();

    }
    /// <summary>
    /// Runs every frame from Update. It sets the click sizes at the target distance and turns the
    /// wind angle into a clock hour. It then reads WindTable and BulletPathArray at the target's
    /// row to set Main's windage and elevation corrections and click totals, writes the worked
    /// texts, and ends in UpdateScope. The mph and m/s branches compute the same numbers and differ
    /// mainly in their texts.
    /// </summary>
    public void updateCalculPaper()
    {
        if (Main.DistanceIsYard)
        {
            optionBalistic[122].GetComponent<Text>().GetComponentInChildren<Text>().text = ("yards");
        }
        else
        {
            optionBalistic[122].GetComponent<Text>().GetComponentInChildren<Text>().text = ("meters");
        }
        if (Main.DistanceIsYard)
        {
            optionBalistic[123].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.TargetDistanceTelemetry).ToString();
        }
        else
        {
            optionBalistic[123].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.TargetDistanceTelemetry/1.093f)).ToString();
        }
        // Click sizes at the target: 0.261875 is 1.0475 / 4, inches per quarter MOA per 100 yards,
        // and 0.36 in is 0.1 mil at 100 yards. For 500 yd that gives 1.309 in and 1.8 in, shown
        // with #.0 as 1.3 and 1.8.
        if (Main.DistanceIsYard)
        {
            Main.ValeurClicMoa= (Main.TargetDistanceTelemetry / 100f) * 0.261875f;
            optionBalistic[124].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.ValeurClicMoa).ToString("#.0") + (" inch");
            Main.ValeurClicMils =(Main.TargetDistanceTelemetry / 100f)*0.36f;
            optionBalistic[126].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.ValeurClicMils).ToString("#.0") + (" inch");
        }
        // Metric sizes take the yard distance converted to metres (÷ 1.093). The mils size is 1 cm
        // per 100 m: 500 yd → 457 m → 4.6 cm. The MOA size is that value × 0.29, about 1.3.
        if (!Main.DistanceIsYard)
        {
            Main.ValeurClicMoa = (Main.TargetDistanceTelemetry / 100f) * 0.29f / 1.093f;
            optionBalistic[124].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.ValeurClicMoa).ToString("#.0") + (" cm");
            Main.ValeurClicMils = (Main.TargetDistanceTelemetry / 100f) / 1.093f;
            optionBalistic[126].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.ValeurClicMils).ToString("#.0") + (" cm");
        }
     
        // 270 − playerWindDirection, the same angle Update gives the arrow: 0 → 270, 120 → 150,
        // −120 → 390, which the wrap turns into 30.
        var windDegrees = Mathf.Round(-Main.playerWindDirection + 270f);
        // Brings the angle into 0 to 359: one full turn off for values of 360 and above, full
        // turns added to values below 0.
        if (windDegrees >= 360)
        {
            windDegrees = windDegrees - 360;
        }
        while (windDegrees < 0)
        {
            windDegrees = windDegrees + 360;
        }
        // Clock hour from the angle, one hour per 30°, counted back from 12: 270 → 3, 180 → 6, 0 →
        // 0, which the check below turns into 12. Mathf.Round sends halves to the even integer, so
        // 15° → 11.5 → 12 and 45° → 10.5 → 10. For windDegrees from 0 to 359 the result is 1 to
        // 12.
        var HTable = Mathf.Round(12f - (windDegrees / 30f));
        if (HTable == 0)
        {
            HTable = 12;
        }
        optionBalistic[128].GetComponent<Text>().GetComponentInChildren<Text>().text = (HTable+" H");
        if (Main.IsWindMph)
        {
            optionBalistic[127].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValue).ToString() + (" mPh");
            // Slot 129 shows the raw wind and the clock angle as worked text. The value actually
            // used is windValueFullEffect from Update's cosine formula.
            optionBalistic[129].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValue).ToString() + (" x SIN ( "+windDegrees+" °)");
            // For example, 10 mph at a player-relative angle of 60° shows 5 mPh.
            optionBalistic[130].GetComponent<Text>().GetComponentInChildren<Text>().text = (Main.windValueFullEffect).ToString() + (" mPh");//windValue corrigée du bon vent du joueur
            // Table row for the target distance at 10 units per row, e.g. 503 → 50, and at least row
            // 1. It must stay below the table length or the read throws.
            var tableRow = Mathf.Max(1, Mathf.FloorToInt(Mathf.Round(Main.TargetDistanceTelemetry / 10f)));//pour donner la bonne valeur par 10m a la distance centralisée
            float GetWind = WindTable[tableRow];
            // GetWind is the table's drift for that row, scaled linearly by effective wind / 5.
            // With effective 10 and GetWind 8.5 the drift is 17, kept rounded in
            // DecalageBulletDirection and unrounded for the MOA step below. At row 50, 17 / 5.2375
            // = 3.25 MOA after quarter rounding.
            Main.DecalageBulletDirection = Mathf.Round((Main.windValueFullEffect * GetWind )/5f);
            float correctionDirection = (Main.windValueFullEffect * GetWind )/ 5f;
            // Converts the drift to MOA at the row distance (1.0475 in per 100), then rounds to a
            // quarter MOA, e.g. 1.13 → 1.25.
            correctionDirection = (Mathf.Round(correctionDirection / (0.010475f * tableRow * 10f) / 0.25f)) * 0.25f;
            // Quarter-MOA clicks, so 1.25 MOA → 5 clicks, in both branches.
            Main.DecalageTotalBulletDirectionClic = correctionDirection * 4f;
                // Mils view only: the quarter-rounded MOA value ÷ 0.293, rounded, e.g. 3.25 →
                // 11.09 → 11. This changes only the displayed correction; the click total above
                // was already taken from the MOA value.
                if (Main.IsMOA == false)//si mils change le clic de mon string correctionDirection
                {
                correctionDirection = Mathf.Round(correctionDirection / 0.293f);
                }
            // Same quarter-MOA rounding as the windage, using the bullet path at the target row.
            Main.DecalageBulletHauteur = (Mathf.Round(BulletPathArray[tableRow] / (0.010475f * tableRow * 10f) / 0.25f)) * 0.25f;
            // In MOA the total is in quarter-MOA clicks, e.g. 2.5 MOA → 10. In mils the rounded ÷
            // 0.293 figure itself becomes the total, e.g. 2.5 → 8.53 → 9.
            if (Main.IsMOA==true)
            {
            Main.DecalageTotalBulletHauteurClic = Main.DecalageBulletHauteur*4;
            }
            if (Main.IsMOA == false)//si mils change le string vertical clic
            {
                Main.DecalageBulletHauteur = Mathf.Round(Main.DecalageBulletHauteur / 0.293f);
                Main.DecalageTotalBulletHauteurClic = Main.DecalageBulletHauteur;
            }
            // The three checks run in order and the last match wins. A positive value gets ↑ and a
            // negative one ↓. Exactly 0 passes the first two checks but ends as " 0 ". #.00 on the
            // absolute value drops a leading zero, so 0.75 shows as ↑ .75.
            if (Main.DecalageBulletHauteur >= 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = ("↑ " + (Mathf.Abs(Main.DecalageBulletHauteur)).ToString("#.00"));
            }
            if (Main.DecalageBulletHauteur <= 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = ("↓ " + (Mathf.Abs(Main.DecalageBulletHauteur)).ToString("#.00"));
            }
            if (Main.DecalageBulletHauteur == 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = (" 0 ");
            }
        
        // Worked text for the drift: effective wind × (GetWind / 5) = the rounded drift with its
        // sign flipped, e.g. 10x(8.5/5) = -17.
        optionBalistic[131].GetComponent<Text>().GetComponentInChildren<Text>().text = ((Main.windValueFullEffect).ToString()+"x("+ GetWind + "/5) = "+ (Main.DecalageBulletDirection * -1f).ToString());
     
            // Same order-of-checks rule for the windage arrow: → for positive, ← for negative, and
            // " 0 " for zero.
            if (correctionDirection >= 0)
            {
               optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = ("→ " + (Mathf.Abs(correctionDirection)).ToString("#.00"));
            }
            if (correctionDirection <= 0)
            {
                optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = ("← " + (Mathf.Abs(correctionDirection)).ToString("#.00"));
            }
            if (correctionDirection == 0)
            {
               optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = (" 0 ");
            }
            // With orientationPlayer from 180 to 360 inclusive, both correction texts become ?
            // after they were written. Main's totals are still set. Only the mph branch has this
            // check.
            if ((Main.orientationPlayer) >= 180 && (Main.orientationPlayer) <= 360)
            {
                optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = (" ? ");
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = (" ? ");
            }
        }
        // Metric branch. It runs whenever wind is in m/s, so one of the two branches sets the click
        // totals on every frame before UpdateScope adds the turret offsets.
        if (!Main.IsWindMph)
        {
            // The texts show m/s figures (× 0.44704). The numbers below still come from the
            // mph-based windValueFullEffect and GetWind / 5, so the corrections equal those of the
            // mph branch.
            optionBalistic[127].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue * 0.44704f)).ToString() + (" m/s");
            optionBalistic[129].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValue * 0.44704f)).ToString() + (" x COS ( " + windDegrees + " °)");
            optionBalistic[130].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValueFullEffect * 0.44704f)).ToString() + (" m/s");//windValue corrigée du bon vent du joueur
            // Same row rule and table bound as in the mph branch.
            var tableRow = Mathf.Max(1, Mathf.FloorToInt(Mathf.Round(Main.TargetDistanceTelemetry / 10f)));//pour donner la bonne valeur par 10m a la distance centralisée
            float GetWind = WindTable[tableRow];
            Main.DecalageBulletDirection = Mathf.Round((Main.windValueFullEffect * GetWind) / 5f);
            float correctionDirection = (Main.windValueFullEffect * GetWind) / 5f;
            correctionDirection = (Mathf.Round(correctionDirection / (0.010475f * tableRow * 10f) / 0.25f)) * 0.25f;
            Main.DecalageTotalBulletDirectionClic = correctionDirection * 4f;
            if (Main.IsMOA == false)//si mils change le clic de mon string correctionDirection
            {
                correctionDirection = Mathf.Round(correctionDirection / 0.293f);
            }
            // Same quarter-MOA elevation rounding as the mph branch, with the same ÷ 0.293 step
            // for mils.
            Main.DecalageBulletHauteur = (Mathf.Round(BulletPathArray[tableRow] / (0.010475f * tableRow * 10f) / 0.25f)) * 0.25f;
            if (Main.IsMOA == false)//si mils change le string vertical clic
            {
                Main.DecalageBulletHauteur = Mathf.Round(Main.DecalageBulletHauteur / 0.293f);
            }
            // Same result as the mph branch's two ifs: clicks × 4 in MOA, and the mils figure as
            // it is.
            Main.DecalageTotalBulletHauteurClic = Main.IsMOA ? Main.DecalageBulletHauteur * 4 : Main.DecalageBulletHauteur;
            if (Main.DecalageBulletHauteur >= 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = ("↑ " + (Mathf.Abs(Main.DecalageBulletHauteur)).ToString("#.00"));
            }
            if (Main.DecalageBulletHauteur <= 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = ("↓ " + (Mathf.Abs(Main.DecalageBulletHauteur)).ToString("#.00"));
            }
            if (Main.DecalageBulletHauteur == 0)
            {
                optionBalistic[134].GetComponent<Text>().GetComponentInChildren<Text>().text = (" 0 ");
            }

            // The text shows GetWind ÷ 0.44704 and a /2 label, while the drift after = is the one
            // computed above with /5. With 10 mph effective and GetWind 8.5 it reads 4x(19/2) =
            // -17.
            optionBalistic[131].GetComponent<Text>().GetComponentInChildren<Text>().text = (Mathf.Round(Main.windValueFullEffect * 0.44704f)).ToString() +"x("+ (Mathf.Round(GetWind / 0.44704f)).ToString() + "/2) = " + (Main.DecalageBulletDirection * -1f).ToString();

            if (correctionDirection >= 0)
            {
                optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = ("→ " + (Mathf.Abs(correctionDirection)).ToString("#.00"));
            }
            if (correctionDirection <= 0)
            {
                optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = ("← " + (Mathf.Abs(correctionDirection)).ToString("#.00"));
            }
            if (correctionDirection == 0)
            {
                optionBalistic[132].GetComponent<Text>().GetComponentInChildren<Text>().text = (" 0 ");
            }
        }
        // Must come after both branches: it adds the turret counters to the totals just set and
        // converts them to centimetres.
        UpdateScope();
    }
    /// <summary>
    /// Uses the first Text under the rifle dropdown as the rifle name.
    /// </summary>
    public void ActionSelectRifleClicked()
    {
        changeName(optionBalistic[0].GetComponent<Dropdown>().GetComponentInChildren<Text>().text);
    }
    
    /// <summary>
    /// Saving only commits the scope unit from dropdown 38 to Main.IsMOA.
    /// </summary>
    public void ActionSaveClicked()
    {
        changeTourrelleDefaultUnit();
    }
   
    public void changeName(string newName)
    {
        nameRifle = newName;
    }
    /// <summary>
    /// These setters write only this component's fields. refreshTable reads Main, so changeBC,
    /// changeWeight, changeVelocity and changeZeroRange do not change the tables.
    /// </summary>
    public void changeBC(float newBC)
    {
        BC = newBC;
        
       
    }
    /// <summary>
    /// The int argument is stored in the float field; Main.WeightValue is not touched.
    /// </summary>
    public void changeWeight(int newWeight)
    {
        weight = newWeight;
       
    }
    public void changeVelocity(int newVelocity)
    {
        velocity = newVelocity;
        
    }
    public void changeZeroRange(int newZeroRange)
    {
        zeroRange = newZeroRange;
    }
    public void changeVelocityUnit(bool newVelocityUnit)
    {
        velocityUnit = newVelocityUnit;
    }
    public void changeWindDefaultUnit(bool newWindDefaultUnit)
    {
        windDefaultUnit = newWindDefaultUnit;
    }

    /// <summary>
    /// Writes Main.DistanceIsYard directly. Update and updateCalculPaper switch units on the next
    /// frame, but the table cells keep their old unit until the next rebuild. The wind unit is not
    /// switched, unlike in ActionDropSelectDistanceUnitChange.
    /// </summary>
    public void changeDistanceDefaultUnit(bool newDistanceDefaultUnit)
    {
    
        Main.DistanceIsYard = newDistanceDefaultUnit;
    }
    /// <summary>
    /// Sets Main.IsFahrenheit without rewriting the temperature text. The temperature buttons go by
    /// dropdown 18, not by this flag.
    /// </summary>
    public void changeTemperatureDefaultUnit(bool newTemperatureDefaultUnit)
    {
       
        Main.IsFahrenheit = newTemperatureDefaultUnit;
    }
    public void changeAltitudeDefaultUnit(bool newAltitudeDefaultUnit)
    {
        altitudeDefaultUnit = newAltitudeDefaultUnit;
    }
    /// <summary>
    /// ActionDropPressureUnitChange also flips pressureDefaultUnit, so a value set here is inverted
    /// by each later dropdown change.
    /// </summary>
    public void changePressureDefaultUnit(bool newPressureDefaultUnit)//Si true en pressure
    {
       
        pressureDefaultUnit = newPressureDefaultUnit;
    }
    public void changeAngleDefaultUnit(bool newAngleDefaultUnit)
    {
        angleDefaultUnit = newAngleDefaultUnit;
    }
    /// <summary>
    /// Stores the turret unit chosen in the scope dropdown: 0 is MOA, 1 is mils.
    /// </summary>
    public void changeTourrelleDefaultUnit()
    {
        // Unlike ActionDropdownUnitScopeChange, which flips IsMOA, this reads the dropdown and so
        // brings the flag back in line with it. The correction texts follow on the next frame, but
        // the table's correction column changes only at the next rebuild.
        Main.IsMOA= optionBalistic[38].GetComponent<Dropdown>().value == 0;
    }
}
