/*
 * Builds the lookup data that the calculator interpolates in: two 20-entry arrays indexed by
 * distance in steps of 100, one for vertical drop and one for wind drift. TableData also copies
 * weather values from a Meteo and bullet values from a Setup, both created with new so they carry
 * their class defaults. Calculator's CalculatorData holds references to these same arrays, so
 * changing an entry here changes its results.
 */
using UnityEngine;

public class Table : MonoBehaviour
{
    public TableData myTableData = new TableData(1000);

    public class TableData
    {
        public float valDistance;
        public float valForceVent;
        public float valDirectionVent;
        public float valTemperature;
        public float valPression;
        public float valBalisticCoef;
        public float valVelocity;
        public float valBulletWeight;
        public float valStartDistance;

        /// <summary>
        /// Fields initialize before the constructor body runs, so these are ready when it reads
        /// them.
        /// </summary>
        private Meteo myMeteo= new Meteo();
        private Setup mySetup = new Setup();

        public float[] DropTableHauteur = new float[20];
        public float[] DirectionTableWind = new float[20];


        /// <summary>
        /// The distance argument is only stored; the arrays are filled with the same fixed values
        /// whatever it is.
        /// </summary>
        public TableData(float distance)
        {
            valDistance = distance;
            valForceVent = myMeteo.myMeteoData.GetForceVent();
            valDirectionVent = myMeteo.myMeteoData.GetDirectionVent();
            valTemperature = myMeteo.myMeteoData.GetTemperature();
            valPression = myMeteo.myMeteoData.GetPression();
            valBalisticCoef = mySetup.mySetupData.GetBalisticCoef();
            valVelocity = mySetup.mySetupData.GetVelocity();
            valBulletWeight = mySetup.mySetupData.GetBulletWeight();
            valStartDistance= mySetup.mySetupData.GetStartDistance();

            // Entry i is the drop at distance i*100: it falls by 10, then by 30, then by 20 per
            // step down to -380 at 1900. At 150, the calculator interpolates -10 + (-30) * 50 /
            // 100 = -25.
            DropTableHauteur[0] = -0f;
            DropTableHauteur[1] = -10f;
            DropTableHauteur[2] = -40f;
            DropTableHauteur[3] = -60f;
            DropTableHauteur[4] = -80f;
            DropTableHauteur[5] = -100f;
            DropTableHauteur[6] = -120f;
            DropTableHauteur[7] = -140f;
            DropTableHauteur[8] = -160f;
            DropTableHauteur[9] = -180f;
            DropTableHauteur[10] = -200f;
            DropTableHauteur[11] = -220f;
            DropTableHauteur[12] = -240f;
            DropTableHauteur[13] = -260f;
            DropTableHauteur[14] = -280f;
            DropTableHauteur[15] = -300f;
            DropTableHauteur[16] = -320f;
            DropTableHauteur[17] = -340f;
            DropTableHauteur[18] = -360f;
            DropTableHauteur[19] =-380f;



            // Wind entries rise by 10 per 100 of distance, reaching 190 at index 19.
            DirectionTableWind[0] = 0f;
            DirectionTableWind[1] = 10f;
            DirectionTableWind[2] = 20f;
            DirectionTableWind[3] = 30f;
            DirectionTableWind[4] = 40f;
            DirectionTableWind[5] = 50f;
            DirectionTableWind[6] = 60f;
            DirectionTableWind[7] = 70f;
            DirectionTableWind[8] = 80f;
            DirectionTableWind[9] = 90f;
            DirectionTableWind[10] = 100f;
            DirectionTableWind[11] = 110f;
            DirectionTableWind[12] = 120f;
            DirectionTableWind[13] = 130f;
            DirectionTableWind[14] = 140f;
            DirectionTableWind[15] = 150f;
            DirectionTableWind[16] = 160f;
            DirectionTableWind[17] = 170f;
            DirectionTableWind[18] = 180f;
            DirectionTableWind[19] = 190f;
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
