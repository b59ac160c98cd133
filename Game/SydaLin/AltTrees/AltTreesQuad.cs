using System.Collections.Generic;
using UnityEngine;
using SydaLin.AltTrees.Helpers;

namespace SydaLin.AltTrees
{
    /// <summary>
    /// The ground square of a quad, in world x and z.
    /// </summary>
    public class AltTreesBound
    {
        public float left, right, down, up;

        public AltTreesBound(float x, float z, float size)
        {
            left = x - size / 2f;
            right = x + size / 2f;
            down = z - size / 2f;
            up = z + size / 2f;
        }

        public bool inBounds(float x, float z, float margin)
        {
            return x >= left - margin && x < right + margin && z >= down - margin && z < up + margin;
        }

        /// <summary>
        /// Squared ground distance from p to the square, 0 inside it.
        /// </summary>
        public float distanceSqr(Vector3 p)
        {
            float dx = Mathf.Max(0f, Mathf.Max(left - p.x, p.x - right));
            float dz = Mathf.Max(0f, Mathf.Max(down - p.z, p.z - up));
            return dx * dx + dz * dz;
        }
    }

    /// <summary>
    /// The quad tree of a patch. Each quad holds every tree that stands in it; the leaves decide
    /// each tree's form by its distance to the nearest camera (a mesh LOD by distancesSquares, then
    /// the last LOD up to twice the last distance, then a billboard), and quads at or below
    /// startBillboardsLOD that are wholly beyond the billboard distance of their prototypes draw
    /// all their trees as one group billboard mesh.
    /// </summary>
    public class AltTreesQuad
    {
        /// <summary>
        /// Quads waiting for the manager to build (or clear) their group billboard meshes, a few a
        /// frame.
        /// </summary>
        public static List<AltTreesQuad> objsToInit = new List<AltTreesQuad>();

        public Vector2 pos;
        public float size;
        public int LOD;
        public int maxLOD;
        public int startBillboardsLOD;
        public int patchID;
        public int childIndex;
        public AltTreesBound bound;
        public AltTreesQuad[] quads;
        public List<AltTreesTrees> trees = new List<AltTreesTrees>();
        public int treesCount;
        public List<AltTreesTrees> treesNoGroup = new List<AltTreesTrees>();
        public Dictionary<int, int> treePrefabsCount = new Dictionary<int, int>();
        public List<MeshToRender> meshes = new List<MeshToRender>();
        public bool isInit;
        public bool isRender;
        public bool isGenerateAllBillboardsOnStart;
        public bool isLocked;
        public bool isChanged;
        public GameObject rendersDebug;
        AltTreesManager manager;

        public AltTreesQuad(float x, float z, float _size, int _patchID, int _LOD, int _maxLOD, int _startBillboardsLOD, AltTreesManager _manager, int _childIndex)
        {
            pos = new Vector2(x, z);
            size = _size;
            patchID = _patchID;
            LOD = _LOD;
            maxLOD = _maxLOD;
            startBillboardsLOD = _startBillboardsLOD;
            manager = _manager;
            childIndex = _childIndex;
            bound = new AltTreesBound(x, z, size);
            objsToInit.Add(this);
            if (LOD < maxLOD)
            {
                quads = new AltTreesQuad[4];
                float h = size / 4f;
                for (int i = 0; i < 4; i++)
                    quads[i] = new AltTreesQuad(x + (i % 2 == 0 ? -h : h), z + (i < 2 ? -h : h), size / 2f, patchID, LOD + 1, maxLOD, startBillboardsLOD, manager, i);
            }
        }

        AltTreesQuad childAt(float x, float z)
        {
            return quads[(x >= pos.x ? 1 : 0) + (z >= pos.y ? 2 : 0)];
        }

        AltTreesPool poolOf(AltTreesTrees att)
        {
            for (int i = 0; i < manager.treesPoolArray.Length; i++)
                if (manager.treesPoolArray[i].tree.id == att.idPrototype)
                    return manager.treesPoolArray[i];
            return null;
        }

        /// <summary>
        /// Squared distance beyond which a prototype is a billboard: twice its last LOD distance,
        /// or ten times its size when it has a single LOD.
        /// </summary>
        public static float billboardDistanceSqr(AltTree tree)
        {
            if (tree.distancesSquares.Length > 0)
                return 4f * tree.distancesSquares[tree.distancesSquares.Length - 1];
            return 100f * tree.size * tree.size;
        }

        public void checkTreesAdd(float x, float z, AltTreesTrees att, int _patchID, bool isGroup)
        {
            att.altTreesId = _patchID;
            if (isGroup)
            {
                trees.Add(att);
                treesCount = trees.Count;
                int count;
                treePrefabsCount.TryGetValue(att.idPrototype, out count);
                treePrefabsCount[att.idPrototype] = count + 1;
                isChanged = true;
            }
            else
            {
                treesNoGroup.Add(att);
            }
            if (quads != null)
                childAt(x, z).checkTreesAdd(x, z, att, _patchID, isGroup);
        }

        bool forget(AltTreesTrees att)
        {
            bool found = false;
            if (trees.Remove(att))
            {
                treesCount = trees.Count;
                treePrefabsCount[att.idPrototype]--;
                isChanged = true;
                found = true;
            }
            found |= treesNoGroup.Remove(att);
            if (found && quads != null)
                foreach (AltTreesQuad q in quads)
                    q.forget(att);
            return found;
        }

        /// <summary>
        /// Queues every quad whose trees changed for a new group billboard mesh.
        /// </summary>
        public void goUpdateTrees()
        {
            if (isChanged)
            {
                isChanged = false;
                if (isInit)
                {
                    isInit = false;
                    if (!objsToInit.Contains(this))
                        objsToInit.Add(this);
                }
            }
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.goUpdateTrees();
        }

        /// <summary>
        /// Decides which quads draw as group billboards: those at or below startBillboardsLOD,
        /// not locked, with their meshes built, whose nearest point is beyond the billboard
        /// distance of every prototype in them.
        /// </summary>
        public void check(Transform[] cameras, bool isCheckChildren, bool isAllowGroup)
        {
            bool far = isAllowGroup && !isLocked && LOD <= startBillboardsLOD && treesCount > 0;
            if (far)
            {
                float nearest = float.MaxValue;
                foreach (Transform cam in cameras)
                    nearest = Mathf.Min(nearest, bound.distanceSqr(cam.position));
                foreach (int id in treePrefabsCount.Keys)
                    for (int i = 0; i < manager.treesPoolArray.Length; i++)
                        if (treePrefabsCount[id] > 0 && manager.treesPoolArray[i].tree.id == id && nearest <= billboardDistanceSqr(manager.treesPoolArray[i].tree))
                            far = false;
            }
            if (far && !isInit && !objsToInit.Contains(this))
                objsToInit.Add(this);
            bool group = far && isInit;
            if (group && !manager.quadsToRender.Contains(this))
                manager.quadsToRender.Add(this);
            else if (!group)
                manager.quadsToRender.Remove(this);
            isRender = group;
            if (isCheckChildren && quads != null)
                foreach (AltTreesQuad q in quads)
                    q.check(cameras, true, isAllowGroup && !group);
        }

        /// <summary>
        /// Gives each tree of the leaves the form it needs: trees under a group billboard quad are
        /// not drawn on their own; the others get their mesh LOD or billboard, through a cross-fade
        /// when the fade times are above 0, and their collider.
        /// </summary>
        public void checkObjs(AltTreesQuad groupQuad, AltTreesPatch patch, Transform[] cameras)
        {
            AltTreesQuad cover = groupQuad != null ? groupQuad : (isRender ? this : null);
            if (quads != null)
            {
                foreach (AltTreesQuad q in quads)
                    q.checkObjs(cover, patch, cameras);
                return;
            }
            // A locked leaf keeps its trees as they are while one of them is edited.
            if (isLocked)
                return;
            foreach (AltTreesTrees att in trees)
                updateTree(att, cover != null, cameras);
            foreach (AltTreesTrees att in treesNoGroup)
                updateTree(att, false, cameras);
        }

        void updateTree(AltTreesTrees att, bool isCovered, Transform[] cameras)
        {
            AltTreesPool pool = poolOf(att);
            AltTree tree = pool.tree;
            Vector3 p = att.getPosWorld();
            float d = float.MaxValue;
            foreach (Transform cam in cameras)
                d = Mathf.Min(d, AltUtilities.fastDistanceSqrt(cam.position, p));
            int want = d < billboardDistanceSqr(tree) ? tree.lods.Length - 1 : tree.lods.Length;
            for (int i = tree.distancesSquares.Length - 1; i >= 0; i--)
                if (i < tree.lods.Length - 1 && d < tree.distancesSquares[i])
                    want = i;
            if (isCovered)
                want = -1;
            if (att.currentCrossFadeId == -1 && want != att.currentLOD)
                transition(att, att.currentLOD, want, pool);
            updateCollider(att, tree, d);
        }

        void transition(AltTreesTrees att, int cur, int want, AltTreesPool pool)
        {
            int n = pool.tree.lods.Length;
            bool curMesh = cur >= 0 && cur < n, wantMesh = want >= 0 && want < n;
            bool fadeB = manager.altTreesMain.altTreesManagerData.crossFadeTimeBillboard > 0f;
            bool fadeM = manager.altTreesMain.altTreesManagerData.crossFadeTimeMesh > 0f;
            att.currentLOD = want;
            if (curMesh && wantMesh)
            {
                att.currentCrossFadeLOD = cur;
                int id = want > cur ? 3 : 4;
                if (!Application.isPlaying && (!fadeM || id == 4))
                    showMesh(att, want);
                if (fadeM)
                    startFade(att, id, pool);
            }
            else if (wantMesh)
            {
                showMesh(att, want);
                if (fadeB)
                    startFade(att, cur == n ? 1 : 6, pool);
                else if (cur == n)
                    manager.delObjBillboard(att);
            }
            else if (want == n)
            {
                manager.getObjBillboard(att);
                att.currentCrossFadeLOD = cur;
                if (fadeB)
                    startFade(att, curMesh ? 2 : 8, pool);
                else if (curMesh)
                    hideMesh(att);
            }
            else
            {
                att.currentCrossFadeLOD = cur;
                if (fadeB)
                    startFade(att, curMesh ? 5 : 7, pool);
                else if (curMesh)
                    hideMesh(att);
                else if (cur == n)
                    manager.delObjBillboard(att);
            }
        }

        void showMesh(AltTreesTrees att, int lod)
        {
            if (Application.isPlaying)
            {
                manager.getObjMesh(att);
                return;
            }
            if (att.goMesh != null)
                manager.delObjMeshEditor(att.goMesh);
            att.goMesh = manager.getObjMeshEditor(att, lod);
        }

        void hideMesh(AltTreesTrees att)
        {
            if (Application.isPlaying)
                manager.delObjMesh(att);
            else if (att.goMesh != null)
                manager.delObjMeshEditor(att.goMesh);
        }

        /// <summary>
        /// Starts cross-fade id; crossFadeTime is the moment it ends. Ids 3 and 4 (mesh to mesh)
        /// last crossFadeTimeMesh, the others crossFadeTimeBillboard.
        /// </summary>
        void startFade(AltTreesTrees att, int id, AltTreesPool pool)
        {
            AltTreesManagerData data = manager.altTreesMain.altTreesManagerData;
            att.currentCrossFadeId = id;
            att.crossFadeTime = Time.time + (id == 3 || id == 4 ? data.crossFadeTimeMesh : data.crossFadeTimeBillboard);
            att.isCrossFadeMesh = id <= 6;
            att.isCrossFadeBillboard = id == 1 || id == 2 || id == 7 || id == 8;
            att.alphaPropBlockMesh = id == 1 || id == 6 ? 0f : 1f;
            att.smoothPropBlock = id == 4 ? 1f : 0f;
            if (att.isBillboard)
            {
                att.alphaPropBlockBillboard = id == 2 || id == 8 ? 0f : 1f;
                att.propBlockBillboards.SetFloat(AltTreesManager.Alpha_PropertyID, att.alphaPropBlockBillboard);
            }
            if (Application.isPlaying && att.propBlockMesh != null)
            {
                att.propBlockMesh.SetFloat(AltTreesManager.Alpha_PropertyID, att.alphaPropBlockMesh);
                att.propBlockMesh.SetFloat(AltTreesManager.smoothValue_PropertyID, att.smoothPropBlock);
            }
            if (!Application.isPlaying && att.isCrossFadeMesh && att.goMesh != null)
            {
                // The editor object takes the cross-fade materials until the fade ends.
                att.crossFadeTreeMeshRenderer = att.goMesh.GetComponent<MeshRenderer>();
                int lod = id == 3 || id == 2 || id == 5 ? att.currentCrossFadeLOD : att.currentLOD;
                att.crossFadeTreeMeshRenderer.sharedMaterials = pool.objsArray[lod].materialsMeshCrossFade;
                att.goMesh.GetComponent<AltTreeInstance>().isCrossFade = true;
            }
            if (!manager.treesCrossFade.Contains(att))
                manager.treesCrossFade.Add(att);
        }

        /// <summary>
        /// While colliders are enabled, a tree drawn as a mesh holds a collider from its pool, and
        /// a billboard nearer than twice the billboard distance a billboard collider; any other
        /// tree gives its collider back.
        /// </summary>
        void updateCollider(AltTreesTrees att, AltTree tree, float distanceSqr)
        {
            int n = tree.lods.Length;
            bool on = Application.isPlaying && manager.altTreesMain.altTreesManagerData.enableColliders;
            bool wantMesh = on && att.currentLOD >= 0 && att.currentLOD < n && tree.isColliders;
            bool wantBillboard = on && att.currentLOD == n && tree.isBillboardColliders && distanceSqr < 4f * billboardDistanceSqr(tree);
            if (att.collider != null && (!(wantMesh || wantBillboard) || att.isBillboardCollider != wantBillboard))
                releaseCollider(att);
            if ((wantMesh || wantBillboard) && att.collider == null)
            {
                att.collider = manager.getColliderPool(att.idPrototype, wantBillboard, att);
                att.isBillboardCollider = wantBillboard;
                att.collider.transform.position = att.getPosWorld();
                att.collider.transform.rotation = Quaternion.AngleAxis(att.rotation, Vector3.up);
                att.collider.transform.localScale = new Vector3(att.widthScale, att.heightScale, att.widthScale);
            }
        }

        void releaseCollider(AltTreesTrees att)
        {
            if (att.collider != null)
                manager.delColliderPool(att.idPrototype, att.collider, att.isBillboardCollider, att);
            att.collider = null;
        }

        /// <summary>
        /// Ends every form of the tree at once: fade, collider, mesh (or its editor object) and
        /// billboard.
        /// </summary>
        void release(AltTreesTrees att, bool isDestroyObject)
        {
            manager.treesCrossFade.Remove(att);
            att.currentCrossFadeId = -1;
            releaseCollider(att);
            if (att.isMesh)
                manager.delObjMesh(att);
            if (isDestroyObject && att.goMesh != null)
                manager.delObjMeshEditor(att.goMesh);
            if (att.isBillboard)
                manager.delObjBillboard(att);
            att.currentLOD = -1;
        }

        /// <summary>
        /// Takes the tree out of the quads and ends its forms. Its editor object stays: the caller
        /// still reads it. isObject names the tree's list; both lists are searched.
        /// </summary>
        public void removeTree(AltTreesTrees att, bool isObject)
        {
            if (forget(att))
                release(att, false);
        }

        /// <summary>
        /// A tree moved inside its patch: it moves to the quads of its new place, and its billboard
        /// is placed there.
        /// </summary>
        public void reInitBillboards(AltTreesTrees att, Vector3 newPos, bool isGroup)
        {
            forget(att);
            checkTreesAdd(newPos.x, newPos.z, att, patchID, isGroup);
            if (att.isBillboard)
            {
                AltTree tree = poolOf(att).tree;
                att.posWorldBillboard = newPos + new Vector3(0, tree.size * att.heightScale / 2f + tree.up * att.heightScale, 0);
                att.bound.center = att.posWorldBillboard;
                att.matrixBillboard = Matrix4x4.TRS(att.posWorldBillboard, Quaternion.identity, Vector3.one);
            }
        }

        public bool removeTrees(Vector2 center, float radius, AltTreesPatch at, List<int> removedTrees, List<int> removedTreesNoGroup, AltTree _tree = null)
        {
            return removeWhere(att => (_tree == null || att.idPrototype == _tree.id)
                && (new Vector2(att.getPosWorld().x, att.getPosWorld().z) - center).magnitude <= radius, removedTrees, removedTreesNoGroup);
        }

        /// <summary>
        /// Removes the trees standing in the rectangle from pos to pos + (sizeX, sizeZ); when att is
        /// given, only those of them.
        /// </summary>
        public bool removeTrees(AltTreesTrees[] att, Vector2 pos, float sizeX, float sizeZ, AltTreesPatch at, List<int> removedTrees, List<int> removedTreesNoGroup)
        {
            return removeWhere(t => (att == null || System.Array.IndexOf(att, t) >= 0) && inRect(t, pos, sizeX, sizeZ), removedTrees, removedTreesNoGroup);
        }

        bool removeWhere(System.Predicate<AltTreesTrees> match, List<int> removedTrees, List<int> removedTreesNoGroup)
        {
            List<AltTreesTrees> group = trees.FindAll(match), noGroup = treesNoGroup.FindAll(match);
            foreach (AltTreesTrees t in group)
            {
                removedTrees.Add(t.idTree);
                forget(t);
                release(t, true);
            }
            foreach (AltTreesTrees t in noGroup)
            {
                removedTreesNoGroup.Add(t.idTree);
                forget(t);
                release(t, true);
            }
            return group.Count + noGroup.Count > 0;
        }

        static bool inRect(AltTreesTrees t, Vector2 pos, float sizeX, float sizeZ)
        {
            Vector3 p = t.getPosWorld();
            return p.x >= pos.x && p.x <= pos.x + sizeX && p.z >= pos.y && p.z <= pos.y + sizeZ;
        }

        public void getTreesForExport(Vector2 pos, float sizeX, float sizeZ, AltTreesPatch at, List<AltTreesTrees> result)
        {
            result.AddRange(trees.FindAll(t => inRect(t, pos, sizeX, sizeZ)));
            result.AddRange(treesNoGroup.FindAll(t => inRect(t, pos, sizeX, sizeZ)));
        }

        /// <summary>
        /// Keeps the quads around pos as they are while a tree there is edited: no group billboard,
        /// and no tree of the leaf changes its form.
        /// </summary>
        public void lockQuads(Vector3 p)
        {
            if (!bound.inBounds(p.x, p.z, 0))
                return;
            isLocked = true;
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.lockQuads(p);
        }

        public void unlockQuads()
        {
            isLocked = false;
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.unlockQuads();
        }

        public void checkDebugPatches(bool isOn)
        {
            if (rendersDebug != null)
                rendersDebug.SetActive(isOn);
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.checkDebugPatches(isOn);
        }

        /// <summary>
        /// Frees the group billboard meshes and every tree's forms, as the patch leaves the
        /// manager.
        /// </summary>
        public void removeMeshes()
        {
            foreach (MeshToRender m in meshes)
                Object.DestroyImmediate(m.mesh);
            meshes.Clear();
            manager.quadsToRender.Remove(this);
            objsToInit.Remove(this);
            isRender = false;
            if (LOD == 0)
            {
                foreach (AltTreesTrees t in trees)
                    release(t, false);
                foreach (AltTreesTrees t in treesNoGroup)
                    release(t, false);
            }
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.removeMeshes();
        }

        /// <summary>
        /// The floating origin moved the patch: this quad's centre is now (x, z).
        /// </summary>
        public void setFloatingOriginJump(float x, float z)
        {
            float dx = x - pos.x, dz = z - pos.y;
            pos = new Vector2(x, z);
            bound = new AltTreesBound(x, z, size);
            if (quads != null)
                foreach (AltTreesQuad q in quads)
                    q.setFloatingOriginJump(q.pos.x + dx, q.pos.y + dz);
        }
    }
}
