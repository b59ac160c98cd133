/*
 * Stores bullet parameters (ballistic coefficient, velocity, bullet weight and start distance) in
 * SetupData and exposes them through getters.
 */
using UnityEngine;

public class Setup : MonoBehaviour
{
    /// <summary>
    /// Defaults, in constructor order, are coefficient 0.350, velocity 2900, weight 135 and start
    /// distance 100; TableData copies them from a Setup it creates.
    /// </summary>
    public SetupData mySetupData = new SetupData(0.350f, 2900.0f, 135.0f, 100.0f);

    public class SetupData
    {
        /// <summary>
        /// The zero initializers are always overwritten, since the only constructor sets all four
        /// fields.
        /// </summary>
        public float valBalisticCoef = 0f;
        public float valVelocity = 0f;
        public float valBulletWeight = 0f;
        public float valStartDistance = 0f;

        public SetupData(float bc, float velocity, float weight, float startdistance)
        {

            valBalisticCoef = bc;
            valVelocity = velocity;
            valBulletWeight = weight;
            valStartDistance = startdistance;
        }

        public float GetBalisticCoef()
        {
            return valBalisticCoef;

        }

        public float GetVelocity()
        {
            return valVelocity;

        }
        public float GetBulletWeight()
        {
            return valBulletWeight;

        }
        public float GetStartDistance()
        {
            return valStartDistance;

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
