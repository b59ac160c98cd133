using UnityEngine;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// One tree of a patch: its data, as the data file keeps it, and its render state, which the
    /// quads and the manager set while it is drawn.
    /// </summary>
    public class AltTreesTrees
    {
        public int idTree;
        public int altTreesId;
        public int idPrototype;
        public int idPrototypeIndex = -1;
        public AltTreesPatch altTreesPatch;
        public bool noNull = true;
        public Vector3 pos;
        public Vector2 pos2D;
        public float rotation;
        public float heightScale = 1f;
        public float widthScale = 1f;
        public Color color;
        public Color colorBark;
        public Color colorDebug;
        /// <summary>
        /// A fixed value from 0 to 1 taken from the position; DrawMeshes keeps the tree while it is
        /// below the density threshold.
        /// </summary>
        public float densityObjects;

        // Render state: currentLOD is -1 (not drawn on its own), a mesh LOD, or the LOD count
        // (billboard).
        public int currentLOD = -1;
        public int currentCrossFadeLOD = -1;
        public int currentCrossFadeId = -1;
        public float crossFadeTime;
        public MeshRenderer crossFadeTreeMeshRenderer;
        public GameObject goMesh;
        public GameObject collider;
        public bool isBillboardCollider;
        public int treesToRenderId = -1;
        public bool isMesh;
        public bool isBillboard;
        public bool isCrossFadeMesh;
        public bool isCrossFadeBillboard;
        public MaterialPropertyBlock propBlockMesh;
        public MaterialPropertyBlock propBlockBillboards;
        public float alphaPropBlockMesh = 1f;
        public float alphaPropBlockBillboard = 1f;
        public float indPropBlockMesh;
        public float smoothPropBlock;
        public float widthPropBlock;
        public float heightPropBlock;
        public Vector4 huePropBlock;
        public Matrix4x4 matrixMesh;
        public Matrix4x4 matrixBillboard;
        public Vector3 posWorldMesh;
        public Vector3 posWorldBillboard;
        public Bounds bound;

        public AltTreesTrees(AltTreesPatch patch, int _idTree, int _idPrototype, Vector3 _pos, float _rotation, float _heightScale, float _widthScale, Color _color, Color _colorBark)
        {
            altTreesPatch = patch;
            altTreesId = patch == null ? -1 : patch.altTreesId;
            idTree = _idTree;
            idPrototype = _idPrototype;
            pos = _pos;
            pos2D = new Vector2(_pos.x, _pos.z);
            rotation = _rotation;
            heightScale = _heightScale;
            widthScale = _widthScale;
            color = _color;
            colorBark = _colorBark;
            float h = Mathf.Sin(_pos.x * 12.9898f + _pos.z * 78.233f) * 43758.547f;
            densityObjects = h - Mathf.Floor(h);
        }

        /// <summary>
        /// The tree's base in the world: its patch's step less the manager's jump, in patches, plus
        /// jumpPos and the position inside the patch.
        /// </summary>
        public Vector3 getPosWorld()
        {
            AltTreesManager m = altTreesPatch.altTrees.altTreesManager;
            return (altTreesPatch.step - m.jump) * m.altTreesMain.altTreesManagerData.sizePatch + m.jumpPos + pos;
        }

        /// <summary>
        /// The tree's base as a group billboard mesh holds it: group meshes are drawn at their
        /// patch's corner, so this is the position inside the patch.
        /// </summary>
        public Vector3 getPosWorldBillboard()
        {
            return pos;
        }
    }
}
