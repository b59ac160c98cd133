using System.Collections.Generic;
using UnityEngine;
using SydaLin.AltTrees.Helpers;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// Per prototype: its render slots, its billboard mesh and materials, its LOD entries and its
    /// collider pools.
    /// </summary>
    public class AltTreesPool
    {
        public AltTree tree;
        public TreesToRender[] treesToRender;
        public int treesToRenderLength;
        public int treesToRenderCount;
        public int treesToRenderDeletedCount;
        public List<int> treesToRenderDeleted = new List<int>();
        public Mesh mesh;
        public Material materialBillboard;
        public Material materialBillboardCrossFade;
        public Material materialBillboardGroup;
        public objsArr[] objsArray = new objsArr[0];
        public float treeSize;
        public List<GameObject> collidersArray = new List<GameObject>();
        public List<GameObject> colliderBillboardsArray = new List<GameObject>();
        public int collidersMaxCount;
        public int colliderBillboardsMaxCount;
    }

    /// <summary>
    /// One LOD of a pool: its mesh and materials, and the instancing batches of this frame.
    /// </summary>
    public class objsArr
    {
        public Mesh mesh;
        public Material[] materialsMesh = new Material[0];
        public Material[] materialsMeshCrossFade = new Material[0];
        public AltTreesTrees[] attDraw;
        public AltTreesTrees[] attDrawCrossFade;
        public int attDrawCount;
        public int attDrawCrossFadeCount;
    }

    /// <summary>
    /// A render slot; noNull marks it filled.
    /// </summary>
    public class TreesToRender
    {
        public AltTreesTrees att;
        public bool noNull;
    }

    /// <summary>
    /// The tree behind a viewpoint in cameras: its patch, the patch's slot, its id and its list.
    /// </summary>
    public class AtiTemp
    {
        public AltTreesPatch altTrees;
        public int altTreesId;
        public int idTree;
        public bool isObject;

        public AtiTemp(AltTreesPatch _altTrees, int _altTreesId, int _idTree, bool _isObject)
        {
            altTrees = _altTrees;
            altTreesId = _altTreesId;
            idTree = _idTree;
            isObject = _isObject;
        }
    }

    /// <summary>
    /// Where to add a tree, and of which prototype.
    /// </summary>
    public struct AddTreesPositionsStruct
    {
        public Vector3 pos;
        public AltTree altTree;

        public AddTreesPositionsStruct(Vector3 _pos, AltTree _altTree)
        {
            pos = _pos;
            altTree = _altTree;
        }
    }

    /// <summary>
    /// The component on a tree object in edit mode: which tree it stands for, and its hues and
    /// scale as they were, to see what the user changed.
    /// </summary>
    public class AltTreeInstance : MonoBehaviour
    {
        public AltTreesManager manager;
        public int patchID;
        public int idTree;
        public bool isObject;
        public bool isCrossFade;
        public Color hueLeave;
        public Color hueLeaveStar;
        public Color hueBark;
        public Color hueBarkStar;
        public Vector3 scaleTempStar = Vector3.one;
    }
}

namespace SydaLin.AltTrees.Helpers
{
    /// <summary>
    /// A group billboard mesh of a quad and the pool whose material draws it.
    /// </summary>
    public class MeshToRender
    {
        public Mesh mesh;
        public int materialId;

        public MeshToRender(Mesh _mesh, int _materialId)
        {
            mesh = _mesh;
            materialId = _materialId;
        }
    }
}

namespace SydaLin.AltTrees
{
    /// <summary>
    /// Distance tests on squared distances, so no square root is taken.
    /// </summary>
    public static class AltUtilities
    {
        public static float fastDistanceSqrt(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude;
        }
    }
}
