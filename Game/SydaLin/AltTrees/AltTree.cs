using UnityEngine;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// Wind modes of a prototype.
    /// </summary>
    public static class WindMode
    {
        public const int NoWind = 0;
        public const int Tree_Creator = 1;
        public const int GlobalWind = 2;
    }

    /// <summary>
    /// A tree prototype, on its prefab: its LOD objects and the squared distances between them, its
    /// colliders, its billboard resources and its wind settings.
    /// </summary>
    public class AltTree : MonoBehaviour
    {
        public int id;
        public float size = 10f;
        public float up = 0f;
        public GameObject[] lods = new GameObject[0];
        public float[] distancesSquares = new float[0];
        public GameObject colliders;
        public GameObject billboardColliders;
        public bool isColliders;
        public bool isBillboardColliders;
        public bool isCollidersEqual;
        public bool isObject;
        public bool gpuInstancing = true;
        public float densityObjects;
        public Material[] leavesMaterials;
        public Material[] barkMaterials;
        public Material materialBillboard;
        public Material materialBillboardGroup;
        public Texture2D textureBillboard;

        public int windMode = WindMode.NoWind;
        public bool windStar;
        public float windIntensity_TC = 1f;
        public float windBendCoefficient_TC = 1f;
        public float windTurbulenceCoefficient_TC = 1f;
        public float windIntensity_ST = 1f;
        public bool loadedConfig;
        /// <summary>
        /// The Tree_Creator wind settings loaded with the prototype, one per _ST_ vector in the order
        /// calcWindParams_ST fills them; loadedConfig says they are there.
        /// </summary>
        public Vector4[] windConfig_ST = new Vector4[16];

        public Vector4 _ST_WindVector, _ST_WindGlobal, _ST_WindBranch, _ST_WindBranchTwitch, _ST_WindBranchWhip,
            _ST_WindBranchAnchor, _ST_WindBranchAdherences, _ST_WindTurbulences, _ST_WindLeaf1Ripple, _ST_WindLeaf1Tumble,
            _ST_WindLeaf1Twitch, _ST_WindLeaf2Ripple, _ST_WindLeaf2Tumble, _ST_WindLeaf2Twitch, _ST_WindFrondRipple, _ST_WindAnimation;

        /// <summary>
        /// Makes the billboard texture and the billboard and group billboard materials when they are
        /// missing or when forced. There is no renderer here, so the texture is a blank placeholder.
        /// </summary>
        public Texture2D getTextureBillboard(bool isForce, string path)
        {
            if (isForce || textureBillboard == null)
            {
                textureBillboard = new Texture2D(256, 256);
                textureBillboard.name = name + "_billboard" + path;
            }
            if (isForce || materialBillboard == null)
            {
                materialBillboard = new Material(Shader.Find("AltTrees/Billboard"));
                materialBillboard.SetTexture("_MainTex", textureBillboard);
            }
            if (isForce || materialBillboardGroup == null)
            {
                materialBillboardGroup = new Material(Shader.Find("AltTrees/BillboardGroup"));
                materialBillboardGroup.SetTexture("_MainTex", textureBillboard);
            }
            return textureBillboard;
        }

        /// <summary>
        /// Fills the _ST_ wind vectors: the direction with the wind's strength, then each loaded
        /// setting scaled by speed times windIntensity_ST; the animation vector carries the time.
        /// </summary>
        public void calcWindParams_ST(ref float speed, ref Vector3 direction)
        {
            float strength = speed * windIntensity_ST;
            Vector4[] c = windConfig_ST;
            _ST_WindVector = new Vector4(direction.x, direction.y, direction.z, strength);
            _ST_WindGlobal = Scaled(c[1], strength);
            _ST_WindBranch = Scaled(c[2], strength);
            _ST_WindBranchTwitch = Scaled(c[3], strength);
            _ST_WindBranchWhip = Scaled(c[4], strength);
            _ST_WindBranchAnchor = new Vector4(direction.x, direction.y, direction.z, c[5].w * strength);
            _ST_WindBranchAdherences = Scaled(c[6], strength);
            _ST_WindTurbulences = Scaled(c[7], strength);
            _ST_WindLeaf1Ripple = Scaled(c[8], strength);
            _ST_WindLeaf1Tumble = Scaled(c[9], strength);
            _ST_WindLeaf1Twitch = Scaled(c[10], strength);
            _ST_WindLeaf2Ripple = Scaled(c[11], strength);
            _ST_WindLeaf2Tumble = Scaled(c[12], strength);
            _ST_WindLeaf2Twitch = Scaled(c[13], strength);
            _ST_WindFrondRipple = Scaled(c[14], strength);
            _ST_WindAnimation = new Vector4(Time.time * c[15].x, Time.time * c[15].y, c[15].z, c[15].w);
        }

        static Vector4 Scaled(Vector4 v, float s)
        {
            return new Vector4(v.x * s, v.y * s, v.z * s, v.w * s);
        }
    }
}
