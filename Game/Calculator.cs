/*
 * Turns a distance into vertical and horizontal offsets by interpolating in per-100-unit drop and
 * wind tables and then adding a turret term. CalculatorData gathers turret values from a new Scope
 * and the tables from a new Table, sharing the Table's arrays. Each calculation writes its result
 * into valDecallageY or valDecallageX and returns it.
 */
using UnityEngine;

public class Calculator : MonoBehaviour
{


    public CalculatorData myCalculatorData = new CalculatorData(1200f);

    public class CalculatorData
    {
        public float valDistance;
        public float valTourrelleX;
        public float valTourrelleY;

        public float valDecallageX;
        public float valDecallageY;

        public Scope myScope= new Scope();
        public Table myTable = new Table();

        public float[] DropTable = new float[20];
        public float[] WindTable = new float[20];

        #region Constructor

        /// <summary>
        /// Field initializers run first, so myScope and myTable already exist here; DropTable and
        /// WindTable then point at the Table's own arrays instead of their fresh ones.
        /// </summary>
        public CalculatorData(float distance)
        {
            valDistance = distance;
            valTourrelleX = myScope.myScopeData.valTourrelleX;
            valTourrelleY = myScope.myScopeData.valTourrelleY;
            valDecallageX = 0f;
            valDecallageY = 0f;
            DropTable = myTable.myTableData.DropTableHauteur;
            WindTable = myTable.myTableData.DirectionTableWind;

        }

        #endregion

        #region Methods

        public float GetDistance()
        {
            return valDistance;

        }

        public float GetTourrelleX()
        {

            return valTourrelleX;
        }

        public float GetTourrelleY()
        {

            return valTourrelleY;
        }



        public float GetDecallageX()
        {

            return valDecallageX;
        }

        public void SetDistance(float newValue)
        {
            valDistance = newValue;

        }

        public void SetTourrelleX(float newValue)
        {
            valTourrelleX = newValue;

        }

        public void SetTourrelleY(float newValue)
        {
            valTourrelleY = newValue;

        }

        public void SetDecallageY(float distance)
        {
            valDecallageY = distance;
        }

        #endregion

    }

    /// <summary>
    /// Each pass overwrites valDecallageY, so only the last pass counts, where i is the largest
    /// multiple of 100 below distance. A distance of 0 or less returns the earlier value, and
    /// distance must stay at or below 1900 to keep indexB/100 inside the table. At 250: i=200,
    /// entries -40 and -60, mesurInter -10, result -50 plus turret Y times 2.5.
    /// </summary>
    public float CalculDecallageY(float distance)
    {
        for (int i = 0; i < distance; i += 100)
        {
            int indexA = i;
            int indexB = i + 100;

            float decalage = distance - indexA;

            float mesurInter = ((myCalculatorData.DropTable[indexB / 100]) - (myCalculatorData.DropTable[indexA / 100])) / 100 * decalage;

            myCalculatorData.valDecallageY = myCalculatorData.DropTable[indexA / 100] + mesurInter;

            float valeurTourrelleY = myCalculatorData.GetTourrelleY() * distance / 100;//valeur affiché sur la tourrelle Y

            myCalculatorData.valDecallageY += valeurTourrelleY;

        }

        return myCalculatorData.valDecallageY;
    }

    public float CalculDecallageX(float distance, float forceVent, float directionVent)
    {
        // Adds 90 and wraps once, so direction 90 becomes 180 with a cosine near -1, and direction
        // 0 gives a cosine near 0.
        directionVent += 90f;

        if (directionVent >= 360f)
        {
            directionVent -= 360f;

        }

        // Degrees to radians, with 3.14 used for pi.
        directionVent = (directionVent / 360) * 2 * 3.14f;


        for (int i = 0; i < distance; i += 100)
        {

            int indexA = i;
            int indexB = i + 100;

            float decalage = distance - indexA;

            float mesurInter = (myCalculatorData.WindTable[indexB / 100] - myCalculatorData.WindTable[indexA / 100]) / 100 * decalage;

            // At distance 250, force 5 and direction 90: 25 * 5/10 * about -1 gives near -12.5
            // before the turret term.
            myCalculatorData.valDecallageX = (myCalculatorData.WindTable[indexA / 100] + mesurInter) * forceVent / 10 * Mathf.Cos(directionVent);


            float valeurTourrelleX = myCalculatorData.GetTourrelleX() * distance / 100;//valeur affiché sur la tourrelle X

            myCalculatorData.valDecallageX += valeurTourrelleX;


        }
        return myCalculatorData.valDecallageX;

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
