using UnityEngine;

public class Scope : MonoBehaviour
{
    public ScopeData myScopeData = new ScopeData(10f, 20f);

    /// <summary>
    /// Calculator multiplies each turret value by distance/100: 2 at 300 m adds 6.
    /// </summary>
    public class ScopeData
    {
        public float valTourrelleX;
        public float valTourrelleY;

        /// <summary>
        /// Starting values come from HowTo.tourrelleStaticX and tourrelleStaticY, copied at
        /// construction; later changes to those statics don't reach this instance.
        /// </summary>
        public ScopeData(float tourrelleX, float tourrelleY)
        {
            valTourrelleX = HowTo.tourrelleStaticX;// Valeur par défaut de la tourrellex
            valTourrelleY = HowTo.tourrelleStaticY; // Valeur par défaut de la tourrelley

        }

        public float GetTourrelleX()
        {

            return valTourrelleX;
        }

        public float GetTourrelleY()
        {
            return valTourrelleY;

        }

        public void SetTourrelleX(float newValue)
        {
             valTourrelleX= newValue;

        }

        public void SetTourrelleY(float newValue)
        {
            valTourrelleY = newValue;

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
