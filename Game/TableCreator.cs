/*
 * Builds a set of ballistic lookup tables for a Unity component. The field initializer runs the
 * TableData constructor once with fixed inputs, and nothing else on the component reads or changes
 * the result. The constructor lays out 17 coarse distances and seeds coefficient rows. For each
 * distance it searches a breakpoint column to pick a row, solves that row's quadratic for
 * remaining velocity, and then derives drop, wind and sight-line path values. The coarse results
 * are extended to 22 entries by 10% growth and expanded tenfold into the public Drop,
 * BulletPathArray, Wind and Velocity arrays. Every step shares scratch arrays by slot number, so
 * the order of the steps matters.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Builds its ballistic tables once, when the component instance is created, because the field
/// initializer below runs the whole TableData constructor. Start and Update add nothing to that.
/// </summary>
public class TableCreator : MonoBehaviour
{
    /// <summary>
    /// The arguments are, in order: muzzle velocity 2900, bullet weight 135, ballistic coefficient
    /// 0.30, start distance 0, range step 100, altitude 0, temperature 65, scope height 1.09, zero
    /// range 200, and imperial units.
    /// </summary>
    public TableData myTableData = new TableData(2900,135,0.30f,0,100,0,65, 1.09f,200,false);

    void Start()
    {

    }

    void Update()
    {

    }
    /// <summary>
    /// Holds the finished per-step tables. Every value is computed in the constructor, and the
    /// arrays are not touched after that.
    /// </summary>
    public class TableData
    {

        /// <summary>
        /// When true, the constructor multiplies Drop by 0.9144 as its last step. Wind, Velocity
        /// and BulletPathArray are left unconverted, except that BulletPathArray shares the Drop
        /// array when zeroRange is 0.
        /// </summary>
        public bool DistanceUnitMeter;

        /// <summary>
        /// Interpolation fills indices 10 to 200, ten fine steps per table entry. Indices 0 to 9
        /// and 201 to 219 stay 0.
        /// </summary>
        public float[] Drop = new float[220];
        
        /// <summary>
        /// Fine indices 10 to 200 are filled from the sight-line values in drop_adjust_moa, and
        /// they are negated when zeroRange is above 100. When zeroRange is exactly 0, the
        /// constructor points this field at the Drop array instead. The array allocated here is
        /// then replaced, and from then on both fields name one array.
        /// </summary>
        public float[] BulletPathArray = new float[220];
        
        /// <summary>
        /// Fine indices 10 to 200 are filled by expanding coarse wind entries 0 to 19. Indices 0 to
        /// 9 and 201 to 219 keep their initial 0.
        /// </summary>
        public float[] Wind = new float[220];
        
        /// <summary>
        /// Velocity is filled from index 0 to 300, because it interpolates 30 coarse entries
        /// instead of the 22 the other tables use.
        /// </summary>
        public float[] Velocity = new float[330];
        /// <summary>
        /// The coefficient tables use only slots 33 to 54 (22 rows). Slots 5 to 21 of G1, G1a and
        /// G7a are reused as scratch space for the 17 coarse distances.
        /// </summary>
        public TableData(float velocity, float bullet_weight, float ballisticCoefficient, float startDistance, int rangeIncrement, float altitude, float temperature, float scopeHeight, float zeroRange, bool isUnitMeter = false)
        {
            // print is a static member of MonoBehaviour, so this nested class can call it by
            // simple name through its enclosing class even though it does not derive from
            // MonoBehaviour. Each of these three lines writes one input to the Unity console every
            // time a TableData is built.
            print("velocity" + velocity);
            print("ballisticCoefficient" + ballisticCoefficient);
            print("zeroRange" + zeroRange);

            // This is stored first but read only at the very end, where it decides whether Drop is
            // scaled. Every calculation before that uses the inputs in their own units, unchanged.
            DistanceUnitMeter = isUnitMeter;
            // Holds 17 coarse distances, startDistance + k * rangeIncrement for k = 0 to 16. For
            // example, start 0 and step 100 give 0, 100, ..., 1600.
            float[] Range = new float[17];

            // Range feeds only the wind formula. The velocity, drop and path steps read the same
            // distances back from G1 slots 5 to 21 instead. Each product rangeIncrement * k is
            // computed in int before it is added to the float start, so an increment above
            // int.MaxValue / 16 wraps before the addition.
            Range[0] = startDistance;
            Range[1] = startDistance + rangeIncrement;
            Range[2] = startDistance + rangeIncrement * 2;
            Range[3] = startDistance + rangeIncrement * 3;
            Range[4] = startDistance + rangeIncrement * 4;
            Range[5] = startDistance + rangeIncrement * 5;
            Range[6] = startDistance + rangeIncrement * 6;
            Range[7] = startDistance + rangeIncrement * 7;
            Range[8] = startDistance + rangeIncrement * 8;
            Range[9] = startDistance + rangeIncrement * 9;
            Range[10] = startDistance + rangeIncrement * 10;
            Range[11] = startDistance + rangeIncrement * 11;
            Range[12] = startDistance + rangeIncrement * 12;
            Range[13] = startDistance + rangeIncrement * 13;
            Range[14] = startDistance + rangeIncrement * 14;
            Range[15] = startDistance + rangeIncrement * 15;
            Range[16] = startDistance + rangeIncrement * 16;

            // Acts as a ascending breakpoint column. The row searches below stop at the first row
            // whose value reaches the target.
            float[] G1a_LookupTable = new float[55];
            {
                // Only slots 33 to 54 are set. Slots 0 to 32 stay 0, but no search reads them,
                // because every loop indexes 33 + x with x below 22. The searches compare each
                // value here with 1 / target, so a larger target stops a search at an earlier row.
                G1a_LookupTable[33] = 2.323366e-05f;
                G1a_LookupTable[34] = 2.7274562e-05f;
                G1a_LookupTable[35] = 3.1757525e-05f;
                G1a_LookupTable[36] = 3.6866903e-05f;
                G1a_LookupTable[37] = 4.2707485e-05f;
                G1a_LookupTable[38] = 4.9199283e-05f;
                G1a_LookupTable[39] = 5.5928722e-05f;
                G1a_LookupTable[40] = 6.212878e-05f;
                G1a_LookupTable[41] = 6.479496e-05f;
                G1a_LookupTable[42] = 6.60053e-05f;
                G1a_LookupTable[43] = 6.713978e-05f;
                G1a_LookupTable[44] = 6.7574416e-05f;
                G1a_LookupTable[45] = 6.799853e-05f;
                G1a_LookupTable[46] = 6.841396e-05f;
                G1a_LookupTable[47] = 6.921805e-05f;
                G1a_LookupTable[48] = 7.288364e-05f;
                G1a_LookupTable[49] = 8.110103e-05f;
                G1a_LookupTable[50] = 9.834679e-05f;
                G1a_LookupTable[51] = 0.000120007244f;
                G1a_LookupTable[52] = 0.0001492749f;
                G1a_LookupTable[53] = 0.00019064141f;
                G1a_LookupTable[54] = 0.00025264584f;
            }
            // Acts as an ascending breakpoint column. Array.IndexOf finds Change[33] = 2750 here
            // at index 51, so that lookup never returns -1.
            float[] G7_LookupTable = new float[55];
            {
                // Array.IndexOf compares floats for exact equality and scans from index 0. A
                // Change value that is none of these 22 breakpoints returns -1, and the array
                // reads built on that index then throw. A value of 0 matches slot 0, which was
                // never set, instead of a coefficient row.
                G7_LookupTable[33] = 350f;
                G7_LookupTable[34] = 450f;
                G7_LookupTable[35] = 550f;
                G7_LookupTable[36] = 650f;
                G7_LookupTable[37] = 750f;
                G7_LookupTable[38] = 850f;
                G7_LookupTable[39] = 950f;
                G7_LookupTable[40] = 1025f;
                G7_LookupTable[41] = 1062.5f;
                G7_LookupTable[42] = 1087.5f;
                G7_LookupTable[43] = 1105f;
                G7_LookupTable[44] = 1115f;
                G7_LookupTable[45] = 1125f;
                G7_LookupTable[46] = 1140f;
                G7_LookupTable[47] = 1200f;
                G7_LookupTable[48] = 1375f;
                G7_LookupTable[49] = 1750f;
                G7_LookupTable[50] = 2250f;
                G7_LookupTable[51] = 2750f;
                G7_LookupTable[52] = 3250f;
                G7_LookupTable[53] = 3750f;
                G7_LookupTable[54] = 4250f;
            }
            // Rows 33 to 54 of G1, G1a and G1b act as one set of polynomial coefficients per
            // breakpoint row, and they are always copied together.
            float[] G1 = new float[55];
            {
                // Slot 33 + r holds the constant term of row r of a quadratic in (velocity −
                // reference velocity). G1a and G1b hold that row's linear and squared terms. Slots
                // 0 to 4 and 22 to 32 are never written and stay 0.
                G1[33] = 39663.2f;
                G1[34] = 33958.1f;
                G1[35] = 29218.7f;
                G1[36] = 25192f;
                G1[37] = 21792f;
                G1[38] = 19020.1f;
                G1[39] = 16906.5f;
                G1[40] = 15747.2f;
                G1[41] = 15288.1f;
                G1[42] = 15019.2f;
                G1[43] = 14846f;
                G1[44] = 14751.9f;
                G1[45] = 14661.2f;
                G1[46] = 14530.6f;
                G1[47] = 14062.5f;
                G1[48] = 12977.5f;
                G1[49] = 11189.1f;
                G1[50] = 9222.059f;
                G1[51] = 7492.73f;
                G1[52] = 5950.45f;
                G1[53] = 4582.38f;
                G1[54] = 3369.09f;
            }
            // All 22 linear terms are negative. Slots 5 to 21 are later reused for the solved
            // remaining velocities, one per coarse distance. Those are read back for the G7
            // quadratic, for the velocity-ratio factor and for the Velocity table.
            float[] G1a = new float[55];
            {
                G1a[33] = -63.768f;
                G1a[34] = -51.756f;
                G1a[35] = -43.64f;
                G1a[36] = -37.095f;
                G1a[37] = -30.896f;
                G1a[38] = -24.4588f;
                G1a[39] = -17.8388f;
                G1a[40] = -13.2423f;
                G1a[41] = -11.3183f;
                G1a[42] = -10.2383f;
                G1a[43] = -9.58136f;
                G1a[44] = -9.231361f;
                G1a[45] = -8.930021f;
                G1a[46] = -8.482001f;
                G1a[47] = -7.2568f;
                G1a[48] = -5.5464f;
                G1a[49] = -4.31589f;
                G1a[50] = -3.66916f;
                G1a[51] = -3.26733f;
                G1a[52] = -2.90704f;
                G1a[53] = -2.57414f;
                G1a[54] = -2.29123f;
            }
            // The squared term is also the divisor in the velocity solve, as 2 × G1b_vt. A slot
            // whose search left its coefficients at 0 therefore divides by zero there. G1b is read
            // only through its copies in G1b_vt.
            float[] G1b = new float[55];
            {
                G1b[33] = 0.0758391f;
                G1b[34] = 0.0473157f;
                G1b[35] = 0.035161f;
                G1b[36] = 0.0311391f;
                G1b[37] = 0.0313196f;
                G1b[38] = 0.0330303f;
                G1b[39] = 0.0325134f;
                G1b[40] = 0.0276581f;
                G1b[41] = 0.023346f;
                G1b[42] = 0.0199585f;
                G1b[43] = 0.0164795f;
                G1b[44] = 0.0165939f;
                G1b[45] = 0.0147629f;
                G1b[46] = 0.0116909f;
                G1b[47] = 0.00850001f;
                G1b[48] = 0.00306207f;
                G1b[49] = 0.000960342f;
                G1b[50] = 0.00045401f;
                G1b[51] = 0.000371407f;
                G1b[52] = 0.000348885f;
                G1b[53] = 0.000310524f;
                G1b[54] = 0.000257709f;
            }
            // The values of G7a, G7b and G7c are copied into G7_vt, G7a_vt and G7b_vt. The names
            // are shifted by one letter, so the index inside each name does not match the source
            // table.
            float[] G7a = new float[55];
            {
                // Slots 33 to 54 are copied into G7_vt as the constant term of a second quadratic.
                // That quadratic is evaluated once at the muzzle velocity and once at each solved
                // remaining velocity. Slots 5 to 21 are later reused to hold the signed, rounded
                // drop per coarse distance.
                G7a[33] = 49.669f;
                G7a[34] = 35.269f;
                G7a[35] = 25.7322f;
                G7a[36] = 18.9904f;
                G7a[37] = 14.1144f;
                G7a[38] = 10.6366f;
                G7a[39] = 8.27886f;
                G7a[40] = 7.10211f;
                G7a[41] = 6.66207f;
                G7a[42] = 6.41183f;
                G7a[43] = 6.25378f;
                G7a[44] = 6.16907f;
                G7a[45] = 6.08802f;
                G7a[46] = 5.97274f;
                G7a[47] = 5.57228f;
                G7a[48] = 4.72557f;
                G7a[49] = 3.56969f;
                G7a[50] = 2.57801f;
                G7a[51] = 1.88267f;
                G7a[52] = 1.36656f;
                G7a[53] = 0.974457f;
                G7a[54] = 0.670381f;
            }
            // Copied into G7a_vt as the linear term of the second quadratic. Every value here is
            // negative.
            float[] G7b = new float[55];
            {
                G7b[33] = -0.1845f;
                G7b[34] = -0.115879f;
                G7b[35] = -0.079629f;
                G7b[36] = -0.057305f;
                G7b[37] = -0.041349f;
                G7b[38] = -0.0288527f;
                G7b[39] = -0.01884f;
                G7b[40] = -0.0129298f;
                G7b[41] = -0.0106524f;
                G7b[42] = -0.00941688f;
                G7b[43] = -0.00866849f;
                G7b[44] = -0.00828369f;
                G7b[45] = -0.00793184f;
                G7b[46] = -0.00745342f;
                G7b[47] = -0.006058f;
                G7b[48] = -0.00405656f;
                G7b[49] = -0.00249074f;
                G7b[50] = -0.00163915f;
                G7b[51] = -0.0011924f;
                G7b[52] = -0.000897071f;
                G7b[53] = -0.0006880031f;
                G7b[54] = -0.000540083f;
            }
            // Copied into G7b_vt as the squared term of the second quadratic. Every value here is
            // positive.
            float[] G7c = new float[55];
            {
                G7c[33] = 0.000482396f;
                G7c[34] = 0.000234824f;
                G7c[35] = 0.000136695f;
                G7c[36] = 0.0000920586f;
                G7c[37] = 0.0000693810f;
                G7c[38] = 0.0000558719f;
                G7c[39] = 0.0000441677f;
                G7c[40] = 0.0000332035f;
                G7c[41] = 0.0000268757f;
                G7c[42] = 0.0000226110f;
                G7c[43] = 0.0000203960f;
                G7c[44] = 0.0000183284f;
                G7c[45] = 0.0000170991f;
                G7c[46] = 0.0000150953f;
                G7c[47] = 0.0000096174f;
                G7c[48] = 0.00000372586f;
                G7c[49] = 0.00000127366f;
                G7c[50] = 0.000000568494f;
                G7c[51] = 0.000000352828f;
                G7c[52] = 0.000000245908f;
                G7c[53] = 0.000000174925f;
                G7c[54] = 0.000000124357f;
            }
            // Slots 33 to 49 are overwritten further down, one per coarse distance. The seeded
            // values never reach the output.
            float[] MachTable = new float[55];
            {
                MachTable[33] = 1.7117486f;
                MachTable[34] = 2.0410779f;
                MachTable[35] = 2.4013712f;
                MachTable[36] = 2.8096561f;
                MachTable[37] = 3.2561479f;
                MachTable[38] = 3.7744074f;
                MachTable[39] = 4.3445870f;
                MachTable[40] = 5.0004510f;
                MachTable[41] = 5.7193317f;
                MachTable[42] = 6.5309224f;
                MachTable[43] = 7.4049120f;
                MachTable[44] = 8.3307880f;
                MachTable[45] = 9.3312790f;
                MachTable[46] = 10.332218f;
                MachTable[47] = 11.424540f;
                MachTable[48] = 12.568901f;
                MachTable[49] = 13.707849f;
                MachTable[50] = 0f;
                MachTable[51] = 0f;
                MachTable[52] = 0f;
                MachTable[53] = 0f;
                MachTable[54] = 0f;
            }
            // Slots 33 to 49 are read as the reference velocity of each distance's polynomial
            // expansion. They must keep these seeded values until the MachTable and A_NOT_LOWER
            // steps are done. The loops further down overwrite them only after that.
            float[] Change = new float[55];
            {
                // The velocity solve pairs Change[k] with the coefficients in vt slot k. With the
                // default inputs, slots 33 to 35 keep row 51, whose breakpoint 2750 matches these
                // seeds. Slots 36 and 37 keep row 50 (2250), and slot 38 keeps row 49 (1750),
                // which also match the seeded values below.
                Change[33] = 2750f;
                Change[34] = 2750f;
                Change[35] = 2750f;
                Change[36] = 2250f;
                Change[37] = 2250f;
                Change[38] = 1750f;
                Change[39] = 1750f;
                Change[40] = 1375f;
                Change[41] = 1375f;
                Change[42] = 1200f;
                Change[43] = 1062f;
                Change[44] = 1025f;
                Change[45] = 950f;
                Change[46] = 950f;
                Change[47] = 850f;
                Change[48] = 850f;
                Change[49] = 750f;
                Change[50] = 0f;
                Change[51] = 0f;
                Change[52] = 0f;
                Change[53] = 0f;
                Change[54] = 0f;
            }
            // Slots 33 to 49 are overwritten with one value per distance, and that value then
            // drives both the drop and the wind results.
            float[] A_NOT_LOWER = new float[55];
            {
                A_NOT_LOWER[33] = 0f;
                A_NOT_LOWER[34] = 0.1092243f;
                A_NOT_LOWER[35] = 0.22871798f;
                A_NOT_LOWER[36] = 0.36412844f;
                A_NOT_LOWER[37] = 0.5122105f;
                A_NOT_LOWER[38] = 0.6840947f;
                A_NOT_LOWER[39] = 0.87319857f;
                A_NOT_LOWER[40] = 1.0907204f;
                A_NOT_LOWER[41] = 1.3291422f;
                A_NOT_LOWER[42] = 1.5983115f;
                A_NOT_LOWER[43] = 1.8881762f;
                A_NOT_LOWER[44] = 2.1952490f;
                A_NOT_LOWER[45] = 2.5270689f;
                A_NOT_LOWER[46] = 2.8590372f;
                A_NOT_LOWER[47] = 3.221313f;
                A_NOT_LOWER[48] = 3.6008482f;
                A_NOT_LOWER[49] = 3.9785876f;
                A_NOT_LOWER[50] = 0f;
                A_NOT_LOWER[51] = 0f;
                A_NOT_LOWER[52] = 0f;
                A_NOT_LOWER[53] = 0f;
                A_NOT_LOWER[54] = 0f;
            }
            // Slots 33 to 49 are overwritten with a velocity-ratio factor per distance, which is
            // used in the drop formula.
            float[] FIRING_2750_TO_1750_FPS = new float[55];
            {
                FIRING_2750_TO_1750_FPS[33] = 16.076685f;
                FIRING_2750_TO_1750_FPS[34] = 15.557063f;
                FIRING_2750_TO_1750_FPS[35] = 15.034703f;
                FIRING_2750_TO_1750_FPS[36] = 14.517575f;
                FIRING_2750_TO_1750_FPS[37] = 14.002353f;
                FIRING_2750_TO_1750_FPS[38] = 13.509827f;
                FIRING_2750_TO_1750_FPS[39] = 13.040944f;
                FIRING_2750_TO_1750_FPS[40] = 12.625948f;
                FIRING_2750_TO_1750_FPS[41] = 12.260859f;
                FIRING_2750_TO_1750_FPS[42] = 11.998170f;
                FIRING_2750_TO_1750_FPS[43] = 11.819587f;
                FIRING_2750_TO_1750_FPS[44] = 11.668734f;
                FIRING_2750_TO_1750_FPS[45] = 11.543736f;
                FIRING_2750_TO_1750_FPS[46] = 11.434249f;
                FIRING_2750_TO_1750_FPS[47] = 11.335079f;
                FIRING_2750_TO_1750_FPS[48] = 11.2408695f;
                FIRING_2750_TO_1750_FPS[49] = 11.157301f;
                FIRING_2750_TO_1750_FPS[50] = 0f;
                FIRING_2750_TO_1750_FPS[51] = 0f;
                FIRING_2750_TO_1750_FPS[52] = 0f;
                FIRING_2750_TO_1750_FPS[53] = 0f;
                FIRING_2750_TO_1750_FPS[54] = 0f;
            }
            // Copies the same 17 distances as Range into G1 slots 5 to 21. The code reads them
            // back from here when it builds the per-distance terms.
            G1[5] = startDistance;
            // Each slot adds one step to the slot before it, so these lines must run in this
            // order. With start 0 and step 100, slot 21 ends at 1600, the same value as Range[16].
            // Slot 5 + k is read into target tempvt2[33 + k].
            G1[6] = G1[5] + rangeIncrement;
            G1[7] = G1[6] + rangeIncrement;
            G1[8] = G1[7] + rangeIncrement;
            G1[9] = G1[8] + rangeIncrement;
            G1[10] = G1[9] + rangeIncrement;
            G1[11] = G1[10] + rangeIncrement;
            G1[12] = G1[11] + rangeIncrement;
            G1[13] = G1[12] + rangeIncrement;
            G1[14] = G1[13] + rangeIncrement;
            G1[15] = G1[14] + rangeIncrement;
            G1[16] = G1[15] + rangeIncrement;
            G1[17] = G1[16] + rangeIncrement;
            G1[18] = G1[17] + rangeIncrement;
            G1[19] = G1[18] + rangeIncrement;

            G1[20] = G1[19] + rangeIncrement;
            G1[21] = G1[20] + rangeIncrement;

            // These arrays use only slots 33 to 49. Slot 33 + k holds the coefficients chosen for
            // coarse distance k. Slot 33 is filled by an exact breakpoint match, and slots 34 to
            // 49 by the row searches. The three G1 arrays feed the velocity solve, and the three
            // G7 arrays feed the second quadratic.
            float[] G1_vt = new float[55];
            float[] G1a_vt = new float[55];
            float[] G1b_vt = new float[55];
            float[] G7_vt = new float[55];
            float[] G7a_vt = new float[55];
            float[] G7b_vt = new float[55];

            // tempvt2 gives each slot its own role. Slots 33 to 49 hold one target per distance.
            // Slots 50 and 51 hold the G7 and G1 quadratics evaluated at the muzzle. Slot 52 holds
            // the combined density factor, 53 the altitude factor and 54 the temperature ratio.
            float[] tempvt2 = new float[55];


            // IMPERIAL
            G1_vt[33] = G1[Array.IndexOf(G7_LookupTable, Change[33])];
            // All six reads use the row whose breakpoint equals the seeded Change[33]. With 2750
            // that is row 51, so slot 33 starts from row 51 whatever the inputs are.
            G1a_vt[33] = G1a[Array.IndexOf(G7_LookupTable, Change[33])];
            G1b_vt[33] = G1b[Array.IndexOf(G7_LookupTable, Change[33])];
            G7_vt[33] = G7a[Array.IndexOf(G7_LookupTable, Change[33])];
            G7a_vt[33] = G7b[Array.IndexOf(G7_LookupTable, Change[33])];
            G7b_vt[33] = G7c[Array.IndexOf(G7_LookupTable, Change[33])];
            // Evaluates the G7 quadratic at the muzzle with dv = velocity − Change[33]. With the
            // defaults dv is 150, giving 1.88267 − 0.17886 + 0.00794 ≈ 1.7117, which is also the
            // seeded MachTable[33].
            tempvt2[50] = G7_vt[33] + G7a_vt[33] * (velocity - Change[33]) + G7b_vt[33] * (velocity - Change[33]) * (velocity - Change[33]);
            // Same evaluation with the G1 row: 7492.73 − 3.26733 × 150 + 0.000371407 × 150² ≈
            // 7010.99 for the defaults. This is the target at distance 0, and every later target
            // is this value plus a distance term.
            tempvt2[51] = G1_vt[33] + G1a_vt[33] * (velocity - Change[33]) + G1b_vt[33] * (velocity - Change[33]) * (velocity - Change[33]);
            // Altitude factor. It is exactly 1 at altitude 0.
            tempvt2[53] = 1 - 0.0000359596f * altitude + 0.00000000047741f * altitude * altitude;
            // Temperature ratio against 518.67 on the Rankine scale (59 °F). For example, 65 °F
            // gives 518.67 / 524.67 ≈ 0.9886, and any temperature above 59 °F gives a value below
            // 1.
            tempvt2[54] = (518.67f / (459.67f + temperature));
            // Combines the altitude and temperature factors into one density factor. A_NOT_LOWER
            // later divides the ballistic coefficient by it.
            tempvt2[52] = tempvt2[53] * tempvt2[54];
            // Adds the muzzle term to 3 * distance / (BC / temperature ratio). This makes the
            // target values rise with distance, which the row search below relies on. A ballistic
            // coefficient of 0 divides by zero here.
            tempvt2[33] = tempvt2[51] + 3 * G1[5] / (ballisticCoefficient / tempvt2[54]);
            // Each later target adds the same amount per step. With the defaults that is 3 × 100 /
            // (0.30 / 0.98856) ≈ 988.6, so the targets run about 7011, 7999.6, 8988.1 and so on,
            // up to about 22828 at distance 1600.
            tempvt2[34] = tempvt2[51] + 3 * G1[6] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[35] = tempvt2[51] + 3 * G1[7] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[36] = tempvt2[51] + 3 * G1[8] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[37] = tempvt2[51] + 3 * G1[9] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[38] = tempvt2[51] + 3 * G1[10] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[39] = tempvt2[51] + 3 * G1[11] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[40] = tempvt2[51] + 3 * G1[12] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[41] = tempvt2[51] + 3 * G1[13] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[42] = tempvt2[51] + 3 * G1[14] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[43] = tempvt2[51] + 3 * G1[15] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[44] = tempvt2[51] + 3 * G1[16] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[45] = tempvt2[51] + 3 * G1[17] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[46] = tempvt2[51] + 3 * G1[18] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[47] = tempvt2[51] + 3 * G1[19] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[48] = tempvt2[51] + 3 * G1[20] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[49] = tempvt2[51] + 3 * G1[21] / (ballisticCoefficient / tempvt2[54]);

            // Rebuilds slot 33 from the same row as before. Slot 33 is never searched, so its
            // coefficients come only from this exact breakpoint match.
            G1_vt[33] = G1[Array.IndexOf(G7_LookupTable, Change[33])];
            G1a_vt[33] = G1a[Array.IndexOf(G7_LookupTable, Change[33])];
            G1b_vt[33] = G1b[Array.IndexOf(G7_LookupTable, Change[33])];
            G7_vt[33] = G7a[Array.IndexOf(G7_LookupTable, Change[33])];
            G7a_vt[33] = G7b[Array.IndexOf(G7_LookupTable, Change[33])];
            G7b_vt[33] = G7c[Array.IndexOf(G7_LookupTable, Change[33])];
            // Only G1_vt is reset here. The other five arrays still hold their initial 0 in this
            // slot, so a break on the very first row leaves all six coefficients at 0.
            G1_vt[34] = 0;
            // Scans rows 33 to 54 and stops at the first row whose breakpoint reaches 1 / target.
            // The x++ runs before the copy, so the row kept is the last one still below the
            // target. If row 33 already reaches it, the coefficients of this slot stay 0. If no
            // row reaches it, row 54 is kept.
            for (int x = 0; x < 22;)
            {
                // 1 / tempvt2 is float division. A target of 0 gives infinity, which no row
                // reaches, so row 54 is kept. A negative target gives a negative inverse, which
                // row 33 already exceeds, so the slot stays 0.
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[33])
                {
                    break;
                }
                x++;
                // x has just been incremented, so x + 32 is the row that failed the test on this
                // pass. With the defaults the inverse is about 0.0001426: row 51 (0.000120) fails,
                // row 52 (0.000149) passes, and row 51 remains in the slot.
                G1_vt[34] = G1[x + 32];
                G1a_vt[34] = G1a[x + 32];
                G1b_vt[34] = G1b[x + 32];
                G7_vt[34] = G7a[x + 32];
                G7a_vt[34] = G7b[x + 32];
                G7b_vt[34] = G7c[x + 32];
            }
            // With the defaults this search uses the distance-0 target of about 7011, just as the
            // one above did, so slot 35 also keeps row 51.
            G1_vt[35] = 0;
            // Same search as the one above, for the next distance. Slot k+1 is always paired with
            // target tempvt2[k].
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[34])
                {
                    break;
                }
                x++;
                G1_vt[35] = G1[x + 32];
                G1a_vt[35] = G1a[x + 32];
                G1b_vt[35] = G1b[x + 32];
                G7_vt[35] = G7a[x + 32];
                G7a_vt[35] = G7b[x + 32];
                G7b_vt[35] = G7c[x + 32];
            }
            // Here the distance-100 target of about 7999.6 has an inverse of about 0.000125. Row
            // 51 (0.000120) is the last row below it, so slot 36 keeps row 51 with the defaults.
            G1_vt[36] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[35])
                {
                    break;
                }
                x++;
                G1_vt[36] = G1[x + 32];
                G1a_vt[36] = G1a[x + 32];
                G1b_vt[36] = G1b[x + 32];
                G7_vt[36] = G7a[x + 32];
                G7a_vt[36] = G7b[x + 32];
                G7b_vt[36] = G7c[x + 32];
            }
            G1_vt[37] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[36])
                {
                    break;
                }
                x++;
                G1_vt[37] = G1[x + 32];
                G1a_vt[37] = G1a[x + 32];
                G1b_vt[37] = G1b[x + 32];
                G7_vt[37] = G7a[x + 32];
                G7a_vt[37] = G7b[x + 32];
                G7b_vt[37] = G7c[x + 32];
            }
            // With the defaults, the distance-300 target of about 9976.7 has an inverse of about
            // 0.0001002. That lies between rows 50 and 51, so slot 38 keeps row 50, breakpoint
            // 2250.
            G1_vt[38] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[37])
                {
                    break;
                }
                x++;
                G1_vt[38] = G1[x + 32];
                G1a_vt[38] = G1a[x + 32];
                G1b_vt[38] = G1b[x + 32];
                G7_vt[38] = G7a[x + 32];
                G7a_vt[38] = G7b[x + 32];
                G7b_vt[38] = G7c[x + 32];
            }
            G1_vt[39] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[38])
                {
                    break;
                }
                x++;
                G1_vt[39] = G1[x + 32];
                G1a_vt[39] = G1a[x + 32];
                G1b_vt[39] = G1b[x + 32];
                G7_vt[39] = G7a[x + 32];
                G7a_vt[39] = G7b[x + 32];
                G7b_vt[39] = G7c[x + 32];
            }
            G1_vt[40] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[39])
                {
                    break;
                }
                x++;
                G1_vt[40] = G1[x + 32];
                G1a_vt[40] = G1a[x + 32];
                G1b_vt[40] = G1b[x + 32];
                G7_vt[40] = G7a[x + 32];
                G7a_vt[40] = G7b[x + 32];
                G7b_vt[40] = G7c[x + 32];
            }
            G1_vt[41] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[40])
                {
                    break;
                }
                x++;
                G1_vt[41] = G1[x + 32];
                G1a_vt[41] = G1a[x + 32];
                G1b_vt[41] = G1b[x + 32];
                G7_vt[41] = G7a[x + 32];
                G7a_vt[41] = G7b[x + 32];
                G7b_vt[41] = G7c[x + 32];
            }
            G1_vt[42] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[41])
                {
                    break;
                }
                x++;
                G1_vt[42] = G1[x + 32];
                G1a_vt[42] = G1a[x + 32];
                G1b_vt[42] = G1b[x + 32];
                G7_vt[42] = G7a[x + 32];
                G7a_vt[42] = G7b[x + 32];
                G7b_vt[42] = G7c[x + 32];
            }
            G1_vt[43] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[42])
                {
                    break;
                }
                x++;
                G1_vt[43] = G1[x + 32];
                G1a_vt[43] = G1a[x + 32];
                G1b_vt[43] = G1b[x + 32];
                G7_vt[43] = G7a[x + 32];
                G7a_vt[43] = G7b[x + 32];
                G7b_vt[43] = G7c[x + 32];
            }
            G1_vt[44] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[43])
                {
                    break;
                }
                x++;
                G1_vt[44] = G1[x + 32];
                G1a_vt[44] = G1a[x + 32];
                G1b_vt[44] = G1b[x + 32];
                G7_vt[44] = G7a[x + 32];
                G7a_vt[44] = G7b[x + 32];
                G7b_vt[44] = G7c[x + 32];
            }
            G1_vt[45] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[44])
                {
                    break;
                }
                x++;
                G1_vt[45] = G1[x + 32];
                G1a_vt[45] = G1a[x + 32];
                G1b_vt[45] = G1b[x + 32];
                G7_vt[45] = G7a[x + 32];
                G7a_vt[45] = G7b[x + 32];
                G7b_vt[45] = G7c[x + 32];
            }
            G1_vt[46] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[45])
                {
                    break;
                }
                x++;
                G1_vt[46] = G1[x + 32];
                G1a_vt[46] = G1a[x + 32];
                G1b_vt[46] = G1b[x + 32];
                G7_vt[46] = G7a[x + 32];
                G7a_vt[46] = G7b[x + 32];
                G7b_vt[46] = G7c[x + 32];
            }
            G1_vt[47] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[46])
                {
                    break;
                }
                x++;
                G1_vt[47] = G1[x + 32];
                G1a_vt[47] = G1a[x + 32];
                G1b_vt[47] = G1b[x + 32];
                G7_vt[47] = G7a[x + 32];
                G7a_vt[47] = G7b[x + 32];
                G7b_vt[47] = G7c[x + 32];
            }
            G1_vt[48] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[47])
                {
                    break;
                }
                x++;
                G1_vt[48] = G1[x + 32];
                G1a_vt[48] = G1a[x + 32];
                G1b_vt[48] = G1b[x + 32];
                G7_vt[48] = G7a[x + 32];
                G7a_vt[48] = G7b[x + 32];
                G7b_vt[48] = G7c[x + 32];
            }
            // The last search uses the distance-1500 target of about 21839, whose inverse is about
            // 0.0000458. That lies between rows 37 and 38, so slot 49 keeps row 37, breakpoint
            // 750.
            G1_vt[49] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[48])
                {
                    break;
                }
                x++;
                G1_vt[49] = G1[x + 32];
                G1a_vt[49] = G1a[x + 32];
                G1b_vt[49] = G1b[x + 32];
                G7_vt[49] = G7a[x + 32];
                G7a_vt[49] = G7b[x + 32];
                G7b_vt[49] = G7c[x + 32];
            }

            // Recomputes the muzzle values and all 17 targets from the same inputs and the
            // unchanged slot-33 coefficients. Each result is therefore equal to the value it had
            // before the searches.
            tempvt2[50] = G7_vt[33] + G7a_vt[33] * (velocity - Change[33]) + G7b_vt[33] * (velocity - Change[33]) * (velocity - Change[33]);
            tempvt2[51] = G1_vt[33] + G1a_vt[33] * (velocity - Change[33]) + G1b_vt[33] * (velocity - Change[33]) * (velocity - Change[33]);
            tempvt2[53] = 1 - 0.0000359596f * altitude + 0.00000000047741f * altitude * altitude;
            tempvt2[54] = (518.67f / (459.67f + temperature));
            tempvt2[52] = tempvt2[53] * tempvt2[54];
            tempvt2[33] = tempvt2[51] + 3 * G1[5] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[34] = tempvt2[51] + 3 * G1[6] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[35] = tempvt2[51] + 3 * G1[7] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[36] = tempvt2[51] + 3 * G1[8] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[37] = tempvt2[51] + 3 * G1[9] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[38] = tempvt2[51] + 3 * G1[10] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[39] = tempvt2[51] + 3 * G1[11] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[40] = tempvt2[51] + 3 * G1[12] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[41] = tempvt2[51] + 3 * G1[13] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[42] = tempvt2[51] + 3 * G1[14] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[43] = tempvt2[51] + 3 * G1[15] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[44] = tempvt2[51] + 3 * G1[16] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[45] = tempvt2[51] + 3 * G1[17] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[46] = tempvt2[51] + 3 * G1[18] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[47] = tempvt2[51] + 3 * G1[19] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[48] = tempvt2[51] + 3 * G1[20] / (ballisticCoefficient / tempvt2[54]);
            tempvt2[49] = tempvt2[51] + 3 * G1[21] / (ballisticCoefficient / tempvt2[54]);

            // Solves a + b·dv + c·dv² = target for dv and keeps the root with minus the square
            // root, then adds the reference velocity back. The result is the rounded remaining
            // velocity at the first distance. A negative discriminant makes Mathf.Sqrt return NaN,
            // and c = 0 divides by zero. In either case the bad value carries into every later
            // table.
            G1a[5] = Mathf.Round(Change[33] + ((-G1a_vt[33] - Mathf.Sqrt(G1a_vt[33] * G1a_vt[33] - 4 * G1b_vt[33] * (G1_vt[33] - tempvt2[33]))) / (2 * G1b_vt[33])));
            // The G1a slots 5 to 21 now hold remaining velocity per coarse distance. Further down,
            // the velocity table reads them starting at slot 5.
            G1a[6] = Mathf.Round(Change[34] + ((-G1a_vt[34] - Mathf.Sqrt(G1a_vt[34] * G1a_vt[34] - 4 * G1b_vt[34] * (G1_vt[34] - tempvt2[34]))) / (2 * G1b_vt[34])));
            // With the defaults, distance 0 solves to dv ≈ 150.0 and rounds back to 2900, and
            // distance 100 solves to about 2598. Here distance 200 has a target of about 8988.1.
            // The discriminant is about 10.675 + 2.222 ≈ 12.897 with a root of about 3.591, so dv
            // ≈ (3.267 − 3.591) / 0.000743 ≈ −436 and the result is about 2314.
            G1a[7] = Mathf.Round(Change[35] + ((-G1a_vt[35] - Mathf.Sqrt(G1a_vt[35] * G1a_vt[35] - 4 * G1b_vt[35] * (G1_vt[35] - tempvt2[35]))) / (2 * G1b_vt[35])));
            G1a[8] = Mathf.Round(Change[36] + ((-G1a_vt[36] - Mathf.Sqrt(G1a_vt[36] * G1a_vt[36] - 4 * G1b_vt[36] * (G1_vt[36] - tempvt2[36]))) / (2 * G1b_vt[36])));
            G1a[9] = Mathf.Round(Change[37] + ((-G1a_vt[37] - Mathf.Sqrt(G1a_vt[37] * G1a_vt[37] - 4 * G1b_vt[37] * (G1_vt[37] - tempvt2[37]))) / (2 * G1b_vt[37])));
            G1a[10] = Mathf.Round(Change[38] + ((-G1a_vt[38] - Mathf.Sqrt(G1a_vt[38] * G1a_vt[38] - 4 * G1b_vt[38] * (G1_vt[38] - tempvt2[38]))) / (2 * G1b_vt[38])));
            G1a[11] = Mathf.Round(Change[39] + ((-G1a_vt[39] - Mathf.Sqrt(G1a_vt[39] * G1a_vt[39] - 4 * G1b_vt[39] * (G1_vt[39] - tempvt2[39]))) / (2 * G1b_vt[39])));
            G1a[12] = Mathf.Round(Change[40] + ((-G1a_vt[40] - Mathf.Sqrt(G1a_vt[40] * G1a_vt[40] - 4 * G1b_vt[40] * (G1_vt[40] - tempvt2[40]))) / (2 * G1b_vt[40])));
            G1a[13] = Mathf.Round(Change[41] + ((-G1a_vt[41] - Mathf.Sqrt(G1a_vt[41] * G1a_vt[41] - 4 * G1b_vt[41] * (G1_vt[41] - tempvt2[41]))) / (2 * G1b_vt[41])));
            G1a[14] = Mathf.Round(Change[42] + ((-G1a_vt[42] - Mathf.Sqrt(G1a_vt[42] * G1a_vt[42] - 4 * G1b_vt[42] * (G1_vt[42] - tempvt2[42]))) / (2 * G1b_vt[42])));
            G1a[15] = Mathf.Round(Change[43] + ((-G1a_vt[43] - Mathf.Sqrt(G1a_vt[43] * G1a_vt[43] - 4 * G1b_vt[43] * (G1_vt[43] - tempvt2[43]))) / (2 * G1b_vt[43])));
            G1a[16] = Mathf.Round(Change[44] + ((-G1a_vt[44] - Mathf.Sqrt(G1a_vt[44] * G1a_vt[44] - 4 * G1b_vt[44] * (G1_vt[44] - tempvt2[44]))) / (2 * G1b_vt[44])));
            G1a[17] = Mathf.Round(Change[45] + ((-G1a_vt[45] - Mathf.Sqrt(G1a_vt[45] * G1a_vt[45] - 4 * G1b_vt[45] * (G1_vt[45] - tempvt2[45]))) / (2 * G1b_vt[45])));
            G1a[18] = Mathf.Round(Change[46] + ((-G1a_vt[46] - Mathf.Sqrt(G1a_vt[46] * G1a_vt[46] - 4 * G1b_vt[46] * (G1_vt[46] - tempvt2[46]))) / (2 * G1b_vt[46])));
            G1a[19] = Mathf.Round(Change[47] + ((-G1a_vt[47] - Mathf.Sqrt(G1a_vt[47] * G1a_vt[47] - 4 * G1b_vt[47] * (G1_vt[47] - tempvt2[47]))) / (2 * G1b_vt[47])));
            G1a[20] = Mathf.Round(Change[48] + ((-G1a_vt[48] - Mathf.Sqrt(G1a_vt[48] * G1a_vt[48] - 4 * G1b_vt[48] * (G1_vt[48] - tempvt2[48]))) / (2 * G1b_vt[48])));
            G1a[21] = Mathf.Round(Change[49] + ((-G1a_vt[49] - Mathf.Sqrt(G1a_vt[49] * G1a_vt[49] - 4 * G1b_vt[49] * (G1_vt[49] - tempvt2[49]))) / (2 * G1b_vt[49])));

            // Evaluates the G7-based polynomial at the remaining velocity just solved. The
            // difference from the muzzle value, tempvt2[50], becomes A_NOT_LOWER.
            MachTable[33] = G7_vt[33] + G7a_vt[33] * (G1a[5] - Change[33]) + G7b_vt[33] * (G1a[5] - Change[33]) * (G1a[5] - Change[33]);
            // With the defaults, G1a[6] ≈ 2598 gives dv ≈ −152, so this evaluates to about 1.8827
            // + 0.1812 + 0.0082 ≈ 2.072. Subtracting the muzzle value 1.712 in the A_NOT_LOWER
            // step leaves about 0.360.
            MachTable[34] = G7_vt[34] + G7a_vt[34] * (G1a[6] - Change[34]) +
                            G7b_vt[34] * (G1a[6] - Change[34]) * (G1a[6] - Change[34]);
            MachTable[35] = G7_vt[35] + G7a_vt[35] * (G1a[7] - Change[35]) +
                             G7b_vt[35] * (G1a[7] - Change[35]) * (G1a[7] - Change[35]);
            MachTable[36] = G7_vt[36] + G7a_vt[36] * (G1a[8] - Change[36]) +
                             G7b_vt[36] * (G1a[8] - Change[36]) * (G1a[8] - Change[36]);
            MachTable[37] = G7_vt[37] + G7a_vt[37] * (G1a[9] - Change[37]) +
                             G7b_vt[37] * (G1a[9] - Change[37]) * (G1a[9] - Change[37]);
            MachTable[38] = G7_vt[38] + G7a_vt[38] * (G1a[10] - Change[38]) +
                             G7b_vt[38] * (G1a[10] - Change[38]) * (G1a[10] - Change[38]);
            MachTable[39] = G7_vt[39] + G7a_vt[39] * (G1a[11] - Change[39]) +
                             G7b_vt[39] * (G1a[11] - Change[39]) * (G1a[11] - Change[39]);
            MachTable[40] = G7_vt[40] + G7a_vt[40] * (G1a[12] - Change[40]) +
                             G7b_vt[40] * (G1a[12] - Change[40]) * (G1a[12] - Change[40]);
            MachTable[41] = G7_vt[41] + G7a_vt[41] * (G1a[13] - Change[41]) +
                             G7b_vt[41] * (G1a[13] - Change[41]) * (G1a[13] - Change[41]);
            MachTable[42] = G7_vt[42] + G7a_vt[42] * (G1a[14] - Change[42]) +
                             G7b_vt[42] * (G1a[14] - Change[42]) * (G1a[14] - Change[42]);
            MachTable[43] = G7_vt[43] + G7a_vt[43] * (G1a[15] - Change[43]) +
                             G7b_vt[43] * (G1a[15] - Change[43]) * (G1a[15] - Change[43]);
            MachTable[44] = G7_vt[44] + G7a_vt[44] * (G1a[16] - Change[44]) +
                             G7b_vt[44] * (G1a[16] - Change[44]) * (G1a[16] - Change[44]);
            MachTable[45] = G7_vt[45] + G7a_vt[45] * (G1a[17] - Change[45]) +
                             G7b_vt[45] * (G1a[17] - Change[45]) * (G1a[17] - Change[45]);
            MachTable[46] = G7_vt[46] + G7a_vt[46] * (G1a[18] - Change[46]) +
                             G7b_vt[46] * (G1a[18] - Change[46]) * (G1a[18] - Change[46]);
            MachTable[47] = G7_vt[47] + G7a_vt[47] * (G1a[19] - Change[47]) +
                             G7b_vt[47] * (G1a[19] - Change[47]) * (G1a[19] - Change[47]);
            MachTable[48] = G7_vt[48] + G7a_vt[48] * (G1a[20] - Change[48]) +
                             G7b_vt[48] * (G1a[20] - Change[48]) * (G1a[20] - Change[48]);
            MachTable[49] = G7_vt[49] + G7a_vt[49] * (G1a[21] - Change[49]) +
                             G7b_vt[49] * (G1a[21] - Change[49]) * (G1a[21] - Change[49]);

            // Scales that difference by ballistic coefficient over density factor. This value
            // feeds both the drop formula, where it is squared, and the wind formula.
            A_NOT_LOWER[33] = ballisticCoefficient / tempvt2[52] * (MachTable[33] - tempvt2[50]);
            // With the defaults the density factor is 1 × 0.98856, so the scale is about 0.3035.
            // Distance 0 gives exactly 0 whenever G1a[5] rounds back to the muzzle velocity,
            // because MachTable[33] then repeats the tempvt2[50] sum term for term. Distance 100
            // gives about 0.3035 × 0.360 ≈ 0.109.
            A_NOT_LOWER[34] = ballisticCoefficient / tempvt2[52] * (MachTable[34] - tempvt2[50]);
            A_NOT_LOWER[35] = ballisticCoefficient / tempvt2[52] * (MachTable[35] - tempvt2[50]);
            A_NOT_LOWER[36] = ballisticCoefficient / tempvt2[52] * (MachTable[36] - tempvt2[50]);
            A_NOT_LOWER[37] = ballisticCoefficient / tempvt2[52] * (MachTable[37] - tempvt2[50]);
            A_NOT_LOWER[38] = ballisticCoefficient / tempvt2[52] * (MachTable[38] - tempvt2[50]);
            A_NOT_LOWER[39] = ballisticCoefficient / tempvt2[52] * (MachTable[39] - tempvt2[50]);
            A_NOT_LOWER[40] = ballisticCoefficient / tempvt2[52] * (MachTable[40] - tempvt2[50]);
            A_NOT_LOWER[41] = ballisticCoefficient / tempvt2[52] * (MachTable[41] - tempvt2[50]);
            A_NOT_LOWER[42] = ballisticCoefficient / tempvt2[52] * (MachTable[42] - tempvt2[50]);
            A_NOT_LOWER[43] = ballisticCoefficient / tempvt2[52] * (MachTable[43] - tempvt2[50]);
            A_NOT_LOWER[44] = ballisticCoefficient / tempvt2[52] * (MachTable[44] - tempvt2[50]);
            A_NOT_LOWER[45] = ballisticCoefficient / tempvt2[52] * (MachTable[45] - tempvt2[50]);
            A_NOT_LOWER[46] = ballisticCoefficient / tempvt2[52] * (MachTable[46] - tempvt2[50]);
            A_NOT_LOWER[47] = ballisticCoefficient / tempvt2[52] * (MachTable[47] - tempvt2[50]);
            A_NOT_LOWER[48] = ballisticCoefficient / tempvt2[52] * (MachTable[48] - tempvt2[50]);
            A_NOT_LOWER[49] = ballisticCoefficient / tempvt2[52] * (MachTable[49] - tempvt2[50]);

            // Change is reassigned only after every read of its seeded values is done. Moving
            // these loops earlier would change the reference velocities used above.
            Change[33] = 0f;
            // 1.1 * velocity is evaluated as a double, and each float breakpoint is widened to
            // double for the comparison. A velocity of 0 or less makes row 33 reach the threshold
            // at once, which leaves Change[33] at 0.
            for (int x = 0; x < 22;)
            {
                // Uses its own threshold of 1.1 × muzzle velocity against the velocity
                // breakpoints. For example, 2900 gives 3190, so the row kept is the one with
                // breakpoint 2750.
                if (G7_LookupTable[33 + x] >= 1.1 * velocity)
                {
                    break;
                }
                x++;
                Change[33] = G7_LookupTable[x + 32];
            }
            Change[34] = 0f;
            // This search repeats the one for vt slot 34 with the same target. It stores the
            // breakpoint of the kept row instead of that row's coefficients, so with the defaults
            // it sets Change[34] to 2750.
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[33])
                {
                    break;
                }
                x++;
                Change[34] = G7_LookupTable[x + 32];
            }
            Change[35] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[34])
                {
                    break;
                }
                x++;
                Change[35] = G7_LookupTable[x + 32];
            }
            Change[36] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[35])
                {
                    break;
                }
                x++;
                Change[36] = G7_LookupTable[x + 32];
            }
            Change[37] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[36])
                {
                    break;
                }
                x++;
                Change[37] = G7_LookupTable[x + 32];
            }
            Change[38] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[37])
                {
                    break;
                }
                x++;
                Change[38] = G7_LookupTable[x + 32];
            }
            Change[39] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[38])
                {
                    break;
                }
                x++;
                Change[39] = G7_LookupTable[x + 32];
            }
            Change[40] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[39])
                {
                    break;
                }
                x++;
                Change[40] = G7_LookupTable[x + 32];
            }
            Change[41] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[40])
                {
                    break;
                }
                x++;
                Change[41] = G7_LookupTable[x + 32];
            }
            Change[42] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[41])
                {
                    break;
                }
                x++;
                Change[42] = G7_LookupTable[x + 32];
            }
            Change[43] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[42])
                {
                    break;
                }
                x++;
                Change[43] = G7_LookupTable[x + 32];
            }
            Change[44] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[43])
                {
                    break;
                }
                x++;
                Change[44] = G7_LookupTable[x + 32];
            }
            Change[45] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[44])
                {
                    break;
                }
                x++;
                Change[45] = G7_LookupTable[x + 32];
            }
            Change[46] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[45])
                {
                    break;
                }
                x++;
                Change[46] = G7_LookupTable[x + 32];
            }
            Change[47] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[46])
                {
                    break;
                }
                x++;
                Change[47] = G7_LookupTable[x + 32];
            }
            Change[48] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[47])
                {
                    break;
                }
                x++;
                Change[48] = G7_LookupTable[x + 32];
            }
            Change[49] = 0;
            for (int x = 0; x < 22;)
            {
                if (G1a_LookupTable[33 + x] >= 1 / tempvt2[48])
                {
                    break;
                }
                x++;
                Change[49] = G7_LookupTable[x + 32];
            }

            // This is a quadratic in (remaining velocity / muzzle velocity − 0.65). At the muzzle
            // the ratio is 1, so the result is 14.0069 + 6.59285·0.35 − 1.94051·0.1225 ≈ 16.0767,
            // which matches the seeded slot 33.
            FIRING_2750_TO_1750_FPS[33] = 14.0069f + 6.59285f * ((G1a[5]) / velocity - .650f) -
                 1.94051f * ((G1a[5]) / velocity - .650f) * ((G1a[5]) / velocity - .650f);
            // With the defaults, the distance-100 ratio is 2598 / 2900 ≈ 0.896, and 0.896 − 0.65 ≈
            // 0.246. That gives 14.0069 + 1.621 − 0.117 ≈ 15.51. A muzzle velocity of 0 makes
            // every ratio here a division by zero.
            FIRING_2750_TO_1750_FPS[34] = 14.0069f + 6.59285f * ((G1a[6]) / velocity - .650f) -
                 1.94051f * ((G1a[6]) / velocity - .650f) * ((G1a[6]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[35] = 14.0069f + 6.59285f * ((G1a[7]) / velocity - .650f) -
                 1.94051f * ((G1a[7]) / velocity - .650f) * ((G1a[7]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[36] = 14.0069f + 6.59285f * ((G1a[8]) / velocity - .650f) -
                 1.94051f * ((G1a[8]) / velocity - .650f) * ((G1a[8]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[37] = 14.0069f + 6.59285f * ((G1a[9]) / velocity - .650f) -
                 1.94051f * ((G1a[9]) / velocity - .650f) * ((G1a[9]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[38] = 14.0069f + 6.59285f * ((G1a[10]) / velocity - .650f) -
                  1.94051f * ((G1a[10]) / velocity - .650f) * ((G1a[10]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[39] = 14.0069f + 6.59285f * ((G1a[11]) / velocity - .650f) -
                  1.94051f * ((G1a[11]) / velocity - .650f) * ((G1a[11]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[40] = 14.0069f + 6.59285f * ((G1a[12]) / velocity - .650f) -
                  1.94051f * ((G1a[12]) / velocity - .650f) * ((G1a[12]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[41] = 14.0069f + 6.59285f * ((G1a[13]) / velocity - .650f) -
                  1.94051f * ((G1a[13]) / velocity - .650f) * ((G1a[13]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[42] = 14.0069f + 6.59285f * ((G1a[14]) / velocity - .650f) -
                  1.94051f * ((G1a[14]) / velocity - .650f) * ((G1a[14]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[43] = 14.0069f + 6.59285f * ((G1a[15]) / velocity - .650f) -
                  1.94051f * ((G1a[15]) / velocity - .650f) * ((G1a[15]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[44] = 14.0069f + 6.59285f * ((G1a[16]) / velocity - .650f) -
                  1.94051f * ((G1a[16]) / velocity - .650f) * ((G1a[16]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[45] = 14.0069f + 6.59285f * ((G1a[17]) / velocity - .650f) -
                  1.94051f * ((G1a[17]) / velocity - .650f) * ((G1a[17]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[46] = 14.0069f + 6.59285f * ((G1a[18]) / velocity - .650f) -
                  1.94051f * ((G1a[18]) / velocity - .650f) * ((G1a[18]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[47] = 14.0069f + 6.59285f * ((G1a[19]) / velocity - .650f) -
                  1.94051f * ((G1a[19]) / velocity - .650f) * ((G1a[19]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[48] = 14.0069f + 6.59285f * ((G1a[20]) / velocity - .650f) -
                  1.94051f * ((G1a[20]) / velocity - .650f) * ((G1a[20]) / velocity - .650f);
            FIRING_2750_TO_1750_FPS[49] = 14.0069f + 6.59285f * ((G1a[21]) / velocity - .650f) -
                  1.94051f * ((G1a[21]) / velocity - .650f) * ((G1a[21]) / velocity - .650f);

            // Drop at each coarse distance is −12 × factor × A², rounded. The sign is negative,
            // and drop_mils takes its absolute value.
            G7a[5] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[33] * A_NOT_LOWER[33] * A_NOT_LOWER[33]);
            // With the defaults, distance 100 gives −12 × 15.51 × 0.109² ≈ −2.2, which rounds to
            // −2. Distance 0 gives −0, because its A_NOT_LOWER is 0.
            G7a[6] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[34] * A_NOT_LOWER[34] * A_NOT_LOWER[34]);
            G7a[7] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[35] * A_NOT_LOWER[35] * A_NOT_LOWER[35]);
            G7a[8] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[36] * A_NOT_LOWER[36] * A_NOT_LOWER[36]);
            G7a[9] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[37] * A_NOT_LOWER[37] * A_NOT_LOWER[37]);
            G7a[10] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[38] * A_NOT_LOWER[38] * A_NOT_LOWER[38]);
            G7a[11] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[39] * A_NOT_LOWER[39] * A_NOT_LOWER[39]);
            G7a[12] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[40] * A_NOT_LOWER[40] * A_NOT_LOWER[40]);
            G7a[13] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[41] * A_NOT_LOWER[41] * A_NOT_LOWER[41]);
            G7a[14] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[42] * A_NOT_LOWER[42] * A_NOT_LOWER[42]);
            G7a[15] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[43] * A_NOT_LOWER[43] * A_NOT_LOWER[43]);
            G7a[16] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[44] * A_NOT_LOWER[44] * A_NOT_LOWER[44]);
            G7a[17] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[45] * A_NOT_LOWER[45] * A_NOT_LOWER[45]);
            G7a[18] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[46] * A_NOT_LOWER[46] * A_NOT_LOWER[46]);
            G7a[19] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[47] * A_NOT_LOWER[47] * A_NOT_LOWER[47]);
            G7a[20] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[48] * A_NOT_LOWER[48] * A_NOT_LOWER[48]);
            G7a[21] = Mathf.Round(-12 * FIRING_2750_TO_1750_FPS[49] * A_NOT_LOWER[49] * A_NOT_LOWER[49]);

            // Holds 22 coarse wind entries. Slots 0 to 16 are computed from A_NOT_LOWER and Range,
            // and slots 17 to 21 are grown from slot 16.
            float[] windage_adjust_moa = new float[22];
            // Wind entry = 176 × (A − 3 × range / muzzle velocity) / 2 × (1 − BC / 2), rounded.
            // For example, BC 0.30 gives a multiplier of 0.85.
            windage_adjust_moa[0] = Mathf.Round((176 * (A_NOT_LOWER[33] - 3 * Range[0] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            // With the defaults at distance 100, the subtracted term is 3 × 100 / 2900 ≈ 0.1034.
            // Against A ≈ 0.109 that leaves about 0.006, and 176 × 0.006 / 2 × 0.85 ≈ 0.44, which
            // rounds to 0. Distance 0 gives exactly 0, since both A and the range are 0.
            windage_adjust_moa[1] = Mathf.Round((176 * (A_NOT_LOWER[34] - 3 * Range[1] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[2] = Mathf.Round((176 * (A_NOT_LOWER[35] - 3 * Range[2] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[3] = Mathf.Round((176 * (A_NOT_LOWER[36] - 3 * Range[3] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[4] = Mathf.Round((176 * (A_NOT_LOWER[37] - 3 * Range[4] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[5] = Mathf.Round((176 * (A_NOT_LOWER[38] - 3 * Range[5] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[6] = Mathf.Round((176 * (A_NOT_LOWER[39] - 3 * Range[6] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[7] = Mathf.Round((176 * (A_NOT_LOWER[40] - 3 * Range[7] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[8] = Mathf.Round((176 * (A_NOT_LOWER[41] - 3 * Range[8] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[9] = Mathf.Round((176 * (A_NOT_LOWER[42] - 3 * Range[9] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[10] = Mathf.Round((176 * (A_NOT_LOWER[43] - 3 * Range[10] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[11] = Mathf.Round((176 * (A_NOT_LOWER[44] - 3 * Range[11] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[12] = Mathf.Round((176 * (A_NOT_LOWER[45] - 3 * Range[12] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[13] = Mathf.Round((176 * (A_NOT_LOWER[46] - 3 * Range[13] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[14] = Mathf.Round((176 * (A_NOT_LOWER[47] - 3 * Range[14] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[15] = Mathf.Round((176 * (A_NOT_LOWER[48] - 3 * Range[15] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            windage_adjust_moa[16] = Mathf.Round((176 * (A_NOT_LOWER[49] - 3 * Range[16] / velocity) / 2)
                * (1 - ballisticCoefficient / 2));
            // Entries past 16 have no computed distance, so each one extrapolates as the previous
            // entry plus 10%, rounded. For example, 40 becomes 44, then 48.
            windage_adjust_moa[17] = Mathf.Round(windage_adjust_moa[16] + windage_adjust_moa[16] / 10);
            // Each slot depends on the one before, so these lines must stay in order. An entry of
            // 0 stays 0 through all five slots, and a negative entry grows more negative.
            windage_adjust_moa[18] = Mathf.Round(windage_adjust_moa[17] + windage_adjust_moa[17] / 10);
            windage_adjust_moa[19] = Mathf.Round(windage_adjust_moa[18] + windage_adjust_moa[18] / 10);
            windage_adjust_moa[20] = Mathf.Round(windage_adjust_moa[19] + windage_adjust_moa[19] / 10);
            windage_adjust_moa[21] = Mathf.Round(windage_adjust_moa[20] + windage_adjust_moa[20] / 10);

            float[] drop_mils = new float[22];
            // Mathf.Round leaves these values unchanged, because every G7a slot read here was
            // already rounded when it was written. Abs turns the negative drops positive, and
            // turns the −0 at distance 0 into 0.
            drop_mils[0] = Mathf.Round(Mathf.Abs(G7a[5]));
            drop_mils[1] = Mathf.Round(Mathf.Abs(G7a[6]));
            drop_mils[2] = Mathf.Round(Mathf.Abs(G7a[7]));
            drop_mils[3] = Mathf.Round(Mathf.Abs(G7a[8]));
            drop_mils[4] = Mathf.Round(Mathf.Abs(G7a[9]));
            drop_mils[5] = Mathf.Round(Mathf.Abs(G7a[10]));
            drop_mils[6] = Mathf.Round(Mathf.Abs(G7a[11]));
            drop_mils[7] = Mathf.Round(Mathf.Abs(G7a[12]));
            drop_mils[8] = Mathf.Round(Mathf.Abs(G7a[13]));
            drop_mils[9] = Mathf.Round(Mathf.Abs(G7a[14]));
            drop_mils[10] = Mathf.Round(Mathf.Abs(G7a[15]));
            drop_mils[11] = Mathf.Round(Mathf.Abs(G7a[16]));
            drop_mils[12] = Mathf.Round(Mathf.Abs(G7a[17]));
            drop_mils[13] = Mathf.Round(Mathf.Abs(G7a[18]));
            drop_mils[14] = Mathf.Round(Mathf.Abs(G7a[19]));
            drop_mils[15] = Mathf.Round(Mathf.Abs(G7a[20]));
            drop_mils[16] = Mathf.Round(Mathf.Abs(G7a[21]));
            // Same 10% extrapolation as the wind entries. Mathf.Round sends .5 to the even
            // integer, so 60.5 becomes 60.
            drop_mils[17] = Mathf.Round(drop_mils[16] + drop_mils[16] / 10);
            // For example, 100 grows to 110, then 121, then 133.1 rounded to 133, and then 146.3
            // rounded to 146.
            drop_mils[18] = Mathf.Round(drop_mils[17] + drop_mils[17] / 10);
            drop_mils[19] = Mathf.Round(drop_mils[18] + drop_mils[18] / 10);
            drop_mils[20] = Mathf.Round(drop_mils[19] + drop_mils[19] / 10);
            drop_mils[21] = Mathf.Round(drop_mils[20] + drop_mils[20] / 10);

            // Slots 0 to 16 come from the loop below, and slots 17 to 21 come from 10% growth.
            // Each computed entry is the coarse drop, negated and lowered by the scope height,
            // plus the sight-line rise to that distance, then rounded.
            float[] drop_adjust_moa = new float[22];
            // Runs 17 times (x = 0, 100, ..., 1600) and fills drop_adjust_moa[0..16]. x / 100 is
            // integer division.
            for (int x = 0; x < 1700; x = x + 100)
            {
                // Picks the coarse entry at the zero range, measured in hundreds. For example, 200
                // gives index 2. zeroRange must stay below 2200 to stay inside drop_mils.
                int zeroRow = Mathf.FloorToInt(zeroRange / 100f);

                // FloorToInt truncates, so a zeroRange of 250 reads the entry at 200 while the
                // slope below divides by 2.5. zeroRange must also be at least 0, because a
                // negative value floors to a negative row.
                float zeroDrop = drop_mils[zeroRow];

                // This is the sight-line slope in MOA per hundred, with 1.047 inches per MOA at
                // 100 yards. For example, with drop 4 at 200 and scope height 1.09, the slope is
                // 5.09 / 2 / 1.047 ≈ 2.431. At x = 200 that gives −4 − 1.09 + 2 × 2.431 × 1.047 ≈
                // 0, so the path crosses the sight line at the zero range. A zeroRange of 0 makes
                // the slope infinite.
                float slope = (zeroDrop + scopeHeight) / (zeroRange / 100f) / 1.047f;
                // x / 100 is an int multiplied by the float slope. With the defaults at x = 0,
                // drop_mils[0] is 0, so the result is −1.09 rounded to −1. drop_mils is read only
                // at indices 0 to 16.
                float Truing_method = Mathf.Round(-drop_mils[x / 100] - scopeHeight + x / 100 * slope * 1.047f);
                drop_adjust_moa[x / 100] = Truing_method;
            }
            // The growth keeps the sign of each entry, so negative path entries grow more
            // negative.
            drop_adjust_moa[17] = Mathf.Round(drop_adjust_moa[16] + drop_adjust_moa[16] / 10);
            drop_adjust_moa[18] = Mathf.Round(drop_adjust_moa[17] + drop_adjust_moa[17] / 10);
            drop_adjust_moa[19] = Mathf.Round(drop_adjust_moa[18] + drop_adjust_moa[18] / 10);
            drop_adjust_moa[20] = Mathf.Round(drop_adjust_moa[19] + drop_adjust_moa[19] / 10);
            drop_adjust_moa[21] = Mathf.Round(drop_adjust_moa[20] + drop_adjust_moa[20] / 10);
            
            // Expands each coarse entry i into fine indices i·10 to i·10+10. Each block starts at
            // entry i and steps by a tenth of (entry i − entry i−1). Neighbouring blocks overlap
            // on the multiple of ten, and the later block wins.
            for (int i = 1; i <= 19; i++)
            {
                float current = drop_adjust_moa[i];
                float previous = drop_adjust_moa[i - 1];
                // For example, previous 2 and current 6 give a step of 0.4. Indices 10i to 10i+10
                // then become 6, 6, 7, 7, 8, 8, 8, 9, 9, 10, 10, and the next block overwrites
                // that last index with its own entry. Only entries 0 to 19 are read.
                float fineStep = (current - previous) / 10;
                for (int j = 0; j <= 10; j++)
                {
                    // i from 1 to 19 and j from 0 to 10 give indices 10 to 200. Index 10·i always
                    // holds entry i exactly, and the BulletPathArray and Drop slots from 201
                    // upward are never written.
                    int index = i * 10 + j;
                    float value = Mathf.Round(drop_adjust_moa[i] + fineStep * j);
                    // The sign is flipped only when zeroRange is above 100. At or below 100, the
                    // path keeps the sign computed above.
                    if (zeroRange <= 100)
                        BulletPathArray[index] = value;
                    else
                        BulletPathArray[index] = -value;
                }
            }

            // Holds 30 coarse velocities. The leading slots come from G1a, and the rest are filled
            // by 10% decay once G1a runs out of values of 10 or more.
            float[] velocity_data = new float[30];

            // Offset from G1a slot 5 to the first velocity used. It keeps growing through both
            // loops below.
            int vel_index = 0;

            // Skips remaining-velocity entries at or above the muzzle velocity so that the table
            // starts below it. The scan runs on G1a from slot 5, with no upper bound.
            while (G1a[vel_index + 5] >= velocity)
            {
                // With the defaults, G1a[5] rounds back to 2900, which equals the muzzle velocity,
                // so it is skipped and velocity_data[0] starts from distance 100. For a positive
                // velocity the scan stops by slot 22 at the latest, because G1a slots 22 to 32
                // hold 0.
                vel_index++;
            }

            // With the defaults, and provided G1a slots 6 to 21 all stay at 10 or above, those
            // slots give 16 entries. At w = 16 the loop reads slot 22, which holds 0, and every
            // entry from there on decays.
            for (int w = 0; w < 30; w++)
            {
                // G1a slots past 21 were never written with velocities. Entries below 10 switch to
                // a 10% decay from the previous entry. For example, 1000 becomes 900, then 810.
                // This branch must not be reached at w = 0, because there is no previous entry
                // there.
                if (G1a[vel_index + 5] >= 10)
                {
                    // Copies a solved remaining velocity as it is, already rounded by the velocity
                    // solve.
                    velocity_data[w] = G1a[vel_index + 5];
                }
                else
                {
                    velocity_data[w] = Mathf.Round(velocity_data[w - 1] - velocity_data[w - 1] / 10);
                }
                // This runs on both branches, so once the decay starts, later reads land on G1a's
                // zero slots and then on its negative coefficient slots. Those values are all
                // below 10 and keep the decay going.
                vel_index++;
            }

            // Fine index 10·i holds drop_mils[i] exactly, and each block extends past it by the
            // previous coarse difference, as in the path expansion above.
            for (int i = 1; i <= 19; i++)
            {
                float current = drop_mils[i];
                float previous = drop_mils[i - 1];
                float fineStep = (current - previous) / 10;
                for (int j = 0; j <= 10; j++)
                {
                    int index = i * 10 + j;
                    float value = Mathf.Round(drop_mils[i] + fineStep * j);
                    // These are the absolute drops, so with the defaults Drop[10] is 2 and Drop[0]
                    // to Drop[9] stay 0.
                    Drop[index] = value;
                }
            }
            // With a zero range of 0 the slope computed above is infinite. In that case the path
            // table is replaced by the Drop array itself, which is a shared reference, not a copy.
            // As a result, the metre conversion below also changes the path table.
            if (zeroRange == 0)
                BulletPathArray = Drop;

            // Same expansion for wind. Wind[10·i] equals windage_adjust_moa[i], and the entries
            // from i = 17 onward come from the 10% growth and not from computed distances.
            for (int i = 1; i <= 19; i++)
            {
                float current = windage_adjust_moa[i];
                float previous = windage_adjust_moa[i - 1];
                float fineStep = (current - previous) / 10;
                for (int j = 0; j <= 10; j++)
                {
                    int index = i * 10 + j;
                    float value = Mathf.Round(windage_adjust_moa[i] + fineStep * j);
                    Wind[index] = value;
                }
            }

            
            // Interpolates 30 coarse velocities into fine indices 10 to 300, with the same overlap
            // rule as the other tables.
            for (int i = 1; i <= 29; i++)
            {
                // Indices 10 to 300 fit inside the 330 slots. Index 10·i holds velocity_data[i]
                // once the next block has overwritten its overlap.
                float current = velocity_data[i];
                float previous = velocity_data[i - 1];
                float fineStep = (current - previous) / 10;
                for (int j = 0; j <= 10; j++)
                {
                    int index = i * 10 + j;
                    float value = Mathf.Round(velocity_data[i] + fineStep * j);
                    Velocity[index] = value;
                    // Only the i = 1 block also back-fills indices 0 to 10 from velocity_data[0].
                    // This is why Velocity, unlike the other tables, has values below index 10.
                    if (i == 1)
                    {
                        // This uses velocity_data[0] plus the block's own step, so indices 0 to 10
                        // run linearly from entry 0 to entry 1. For example, 2598 and 2314 give a
                        // step of −28.4, so indices 0 to 2 hold 2598, 2570 and 2541, and index 10
                        // holds 2314.
                        value = Mathf.Round(velocity_data[0] + fineStep * j);
                        Velocity[j] = value;
                    }
                }
            }
            if (DistanceUnitMeter)
            {
                // Converts indices 0 to 200, which are all the indices interpolation can write,
                // from yards to metres at 0.9144 per yard, and rounds each result.
                for (int i = 0; i <= 200; i++)
                {
                    // The scaled value is rounded again, so nearby yard values can merge. For
                    // example, 5 becomes 4.572, rounded to 5, and 6 becomes 5.4864, also rounded
                    // to 5.
                    Drop[i] = Mathf.Round(Drop[i] * 0.9144f);
                }
            }

        }
    }
}
