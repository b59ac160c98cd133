/*
 * Starts the forest of a scene, with its settings held in AltTreesManagerData. Start makes a
 * manager on a child object that is not saved, then adds a patch for each patch_X_Y.txt file in
 * dataFolder whose grid square has no patch yet. Update, which also runs in edit mode, hands each
 * patch whose altTreesId is still -1 to registerPatch. registerPatch loads the patch's trees,
 * writes in the trees moved there earlier, then gives the patch to the manager.
 */
using System.IO;
using UnityEngine;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// The forest's settings, as a scene holds them.
    /// </summary>
    public class AltTreesManagerData
    {
        /// <summary>
        /// World width of one square patch; getPatch and the file scan turn positions into grid
        /// steps by dividing by it.
        /// </summary>
        public int sizePatch = 1000;
        public int maxLOD = 3;
        public AltTreesPatch[] patches = new AltTreesPatch[0];
        public bool enableColliders = true;
        public int initCollidersCountPool = 40;
        public int collidersPerOneMaxPool = 80;
        public int initColliderBillboardsCountPool = 40;
        public int colliderBillboardsPerOneMaxPool = 80;
        public float crossFadeTimeBillboard = 0.5f;
        public float crossFadeTimeMesh = 0.3f;
        public float densityObjects = 1f;
        public bool hideGroupBillboards;
        public bool hideBillboards;
        public bool hideMeshes;
        public bool shadowsGroupBillboards = true;
        public bool shadowsBillboards = true;
        public bool shadowsMeshes = true;
        public bool drawDebugBillboards;
        public bool drawDebugPatches;
        public bool drawDebugPatchesStar;
    }

    /// <summary>
    /// The forest in a scene and the start of this part: it creates the manager, hands it each
    /// patch with the trees of its data file, and later each patch that editing creates.
    /// </summary>
    [ExecuteInEditMode]
    public class AltTrees : MonoBehaviour
    {
        public enum cameraModeEnum { mainCamera, activeCamera }

        public cameraModeEnum cameraMode = cameraModeEnum.mainCamera;
        public Camera activeCamera;
        public AltTreesManagerData altTreesManagerData = new AltTreesManagerData();
        public string dataFolder = "AltTreesData";
        public AltTree[] treePrototypes = new AltTree[0];
        public AltTreesManager altTreesManager;

        void Start()
        {
            GameObject go = new GameObject("altTreesManager");
            go.transform.parent = transform;
            go.hideFlags = HideFlags.DontSave;
            altTreesManager = go.AddComponent<AltTreesManager>();
            altTreesManager.Init(this);
            if (Directory.Exists(dataFolder))
            {
                string[] files = Directory.GetFiles(dataFolder, "patch_*.txt");
                // An ordinal sort adds the patches in the same order whatever order GetFiles
                // returns.
                System.Array.Sort(files, System.StringComparer.Ordinal);
                foreach (string file in files)
                {
                    // A file named patch_3_-2 gives x = 3 and y = -2; a name not in this form
                    // makes the parse throw.
                    string[] steps = Path.GetFileNameWithoutExtension(file).Split('_');
                    int x = int.Parse(steps[1]), y = int.Parse(steps[2]);
                    // Tests the square's centre, so the floor in getPatch gives back x and y: x =
                    // 3 with sizePatch 1000 tests 3500, which gives 3.
                    if (getPatch(new Vector3(x + 0.5f, 0, y + 0.5f) * altTreesManagerData.sizePatch, altTreesManagerData.sizePatch) == null)
                    {
                        System.Array.Resize(ref altTreesManagerData.patches, altTreesManagerData.patches.Length + 1);
                        altTreesManagerData.patches[altTreesManagerData.patches.Length - 1] = new AltTreesPatch(x, y);
                    }
                }
            }
            // New patches are registered at once instead of on the first frame.
            Update();
        }

        void Update()
        {
            // Update can run before Start has made the manager, and then it does nothing.
            if (altTreesManager == null)
                return;
            foreach (AltTreesPatch patch in altTreesManagerData.patches)
                if (patch != null && patch.altTreesId == -1)
                    registerPatch(patch);
        }

        void registerPatch(AltTreesPatch patch)
        {
            patch.altTrees = this;
            // The file is loaded first, so the moved trees come after the file's trees and get the
            // next ids.
            patch.loadDataFile(treePrototypes);
            if (patch.tempTrees.Count > 0)
            {
                // Trees moved here before the patch existed are written into its file.
                foreach (bool isObject in new[] { false, true })
                {
                    // Splits the moved trees into tree and object lists by their prototype's
                    // isObject; each moved tree's prototype id must be in treePrototypes.
                    AltTreesTrees[] moved = patch.tempTrees.FindAll(t => System.Array.Find(treePrototypes, p => p.id == t.idPrototype).isObject == isObject).ToArray();
                    foreach (AltTreesTrees t in moved)
                        patch.checkTreePrototype(t.idPrototype, System.Array.Find(treePrototypes, p => p.id == t.idPrototype));
                    patch.EditDataFile(isObject, moved, moved.Length, null, -1);
                }
                // Clearing keeps the same trees from being written in again.
                patch.tempTrees.Clear();
            }
            altTreesManager.addPatch(patch);
        }

        public void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// The patch whose square holds pos, or null.
        /// </summary>
        public AltTreesPatch getPatch(Vector3 pos, float sizePatch)
        {
            // The floor sends negative positions to negative steps: x = -500 with size 1000 is
            // step -1.
            int x = Mathf.FloorToInt(pos.x / sizePatch), y = Mathf.FloorToInt(pos.z / sizePatch);
            foreach (AltTreesPatch patch in altTreesManagerData.patches)
                if (patch != null && patch.stepX == x && patch.stepY == y)
                    return patch;
            return null;
        }
    }
}
