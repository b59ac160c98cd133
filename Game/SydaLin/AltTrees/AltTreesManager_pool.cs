/*
 * Registers each tree prototype once and manages its per-prototype pool, and hands out and takes
 * back everything a tree instance needs at runtime. addInitObjPool builds the pool: a growable
 * array of render slots, cloned LOD and billboard materials with wind, crossfade and debug
 * keywords, and pre-created inactive colliders. getObjMesh and getObjBillboard compute placement,
 * bounds and property blocks, and claim a treesToRender slot. A tree shown as mesh and billboard
 * at once shares one slot, and delObjMesh and delObjBillboard free it only when the other form is
 * gone. Every other method finds the pool through getPrototypeIndex without checking for -1, so
 * addInitObjPool must already have run for that prototype.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Linq;
namespace SydaLin.AltTrees
{
	public partial class AltTreesManager : MonoBehaviour
	{
        /// <summary>
        /// Creates the pool for a prototype the first time its id is seen. A second call with the
        /// same id finds an index and does nothing, so registration is idempotent. The new pool's
        /// index always equals the id's position in treePrototypeIds, because both arrays grow by
        /// one together.
        /// </summary>
        public void addInitObjPool(AltTree go){

            // -1 means no pool exists yet. Any other value means the prototype is already
            // registered and the whole body is skipped.
            int pi= getPrototypeIndex(go.id);
            
            if (pi == -1)
            {
                // Grows the id array by exactly one and copies it across. The new id lands in the
                // last cell, so for two registered ids it becomes index 2.
                int[] indexT = this.treePrototypeIds;
                this.treePrototypeIds = new int[indexT.Length + 1];
                
                    for (int j = 0; j < indexT.Length; j++)
                    {
                        this.treePrototypeIds[j] = indexT[j];
                    }
                    this.treePrototypeIds[this.treePrototypeIds.Length-1] = go.id;

                    pi = this.treePrototypeIds.Length - 1;

                    // treesPoolArray is grown the same way, so pool pi lines up with
                    // treePrototypeIds[pi] for the lookup that the other methods do.
                    AltTreesPool[] treesPoolArrayTemp = this.treesPoolArray;
                    this.treesPoolArray = new AltTreesPool[this.treesPoolArray.Length + 1];
                    for (int j = 0; j < treesPoolArrayTemp.Length; j++)
                    {
                        this.treesPoolArray[j] = treesPoolArrayTemp[j];
                    }
                    this.treesPoolArray[pi] = new AltTreesPool();


                    this.treesPoolArray[pi].tree = go;

                        // Starts with room for 500 render slots, and fills every one with an
                        // object right away. getObjMesh and getObjBillboard can then write .att
                        // and .noNull into any index below treesToRenderLength without a null
                        // check.
                        this.treesPoolArray[pi].treesToRenderLength = 500;
                        this.treesPoolArray[pi].treesToRender = new TreesToRender[this.treesPoolArray[pi].treesToRenderLength];
                        this.treesPoolArray[pi].treesToRenderCount = 0;
                        this.treesPoolArray[pi].treesToRenderDeletedCount = 0;
                        for (int i = 0; i < this.treesPoolArray[pi].treesToRenderLength; i++)
                        {
                            this.treesPoolArray[pi].treesToRender[i] = new TreesToRender();
                        }
                    // The pool's billboard mesh comes from getPlaneBillboard, and its bounds are
                    // then widened by this prototype's size and vertical offset.
                    this.treesPoolArray[pi].mesh = getPlaneBillboard();
                    
                    boundsTemp=this.treesPoolArray[pi].mesh.bounds;

                    // Example with size 10 and up 2: max grows by 5+2=7 on each axis and min moves
                    // out by 5-2=3. The next two lines add another 10 to both, so max grows by 17
                    // and min by 13 in total.
                    boundsTemp.max += new Vector3(this.treesPoolArray[pi].tree.size/2+ this.treesPoolArray[pi].tree.up, this.treesPoolArray[pi].tree.size / 2 + this.treesPoolArray[pi].tree.up, this.treesPoolArray[pi].tree.size / 2 + this.treesPoolArray[pi].tree.up);  
                    boundsTemp.min -= new Vector3(this.treesPoolArray[pi].tree.size / 2- this.treesPoolArray[pi].tree.up, this.treesPoolArray[pi].tree.size / 2 - this.treesPoolArray[pi].tree.up, this.treesPoolArray[pi].tree.size / 2 - this.treesPoolArray[pi].tree.up);

                    // size*2/2 is the same as size. This step widens the box by one full tree size
                    // on every side.
                    boundsTemp.max += new Vector3(this.treesPoolArray[pi].tree.size*2 / 2, this.treesPoolArray[pi].tree.size * 2 / 2, this.treesPoolArray[pi].tree.size * 2 / 2);
                    boundsTemp.min -= new Vector3(this.treesPoolArray[pi].tree.size *2/ 2, this.treesPoolArray[pi].tree.size * 2 / 2, this.treesPoolArray[pi].tree.size * 2 / 2);
                    this.treesPoolArray[pi].mesh.bounds =boundsTemp;

                    // Colliders
                    if (Application.isPlaying)
                    {


                        // Colliders are pooled only in play mode and only when enabled in the
                        // manager data. Otherwise both collider lists stay as the pool created
                        // them.
                        if (this.altTreesMain.altTreesManagerData.enableColliders)
                        {
                            if (go.colliders!= null)
                            {
                                go.isColliders = true;
                                // When the mesh and billboard collider prefabs are equal,
                                // isCollidersEqual makes the pool keep one shared list.
                                // getColliderPool and delColliderPool then route billboard
                                // requests to collidersArray.
                                if (go.colliders.Equals(go.billboardColliders))
                                {
                                    go.isCollidersEqual = true;
                                }
                            }

                            if (go.billboardColliders != null)
                            {
                                go.isBillboardColliders = true;
                            }
                            if (go.isColliders)
                            {
                                // The shared list is sized for both uses. For example, with
                                // initCollidersCountPool 10 and initColliderBillboardsCountPool 5,
                                // it starts with 15 colliders when the prefabs are equal and 10
                                // otherwise.
                                for (int j = 0; j < (!go.isCollidersEqual ? altTreesMain.altTreesManagerData.initCollidersCountPool : altTreesMain.altTreesManagerData.initCollidersCountPool + altTreesMain.altTreesManagerData.initColliderBillboardsCountPool); j++)
                                {
                                    // Each pre-created collider is placed at vectTemp,
                                    // deactivated, parented to the manager and marked DontSave, so
                                    // the pool's objects are not written into the scene.
                                    this.treesPoolArray[pi].collidersArray.Add(Instantiate(go.colliders, vectTemp, Quaternion.identity));
                                    this.treesPoolArray[pi].collidersArray[this.treesPoolArray[pi].collidersArray.Count - 1].SetActive(false);
                                    this.treesPoolArray[pi].collidersArray[this.treesPoolArray[pi].collidersArray.Count - 1].transform.parent = this.transform;
                                    this.treesPoolArray[pi].collidersArray[this.treesPoolArray[pi].collidersArray.Count - 1].hideFlags = HideFlags.DontSave;
                                }
                            }


                            // A separate billboard collider list is filled only when the two
                            // prefabs differ. In the shared case, the extra count was already
                            // added above.
                            if (go.isBillboardColliders && !go.isCollidersEqual)
                            {
                                for (int j = 0; j < altTreesMain.altTreesManagerData.initColliderBillboardsCountPool; j++)
                                {
                                    this.treesPoolArray[pi].colliderBillboardsArray.Add(Instantiate(go.billboardColliders, vectTemp, Quaternion.identity));
                                    this.treesPoolArray[pi].colliderBillboardsArray[this.treesPoolArray[pi].colliderBillboardsArray.Count - 1].SetActive(false);
                                    this.treesPoolArray[pi].colliderBillboardsArray[this.treesPoolArray[pi].colliderBillboardsArray.Count - 1].transform.parent = this.transform;
                                    this.treesPoolArray[pi].colliderBillboardsArray[this.treesPoolArray[pi].colliderBillboardsArray.Count - 1].hideFlags = HideFlags.DontSave;
                                }
                            }
                        }

                    }

                    // Builds one objsArr per LOD, in the same order as go.lods, so a LOD index
                    // used later in getObjMeshEditor picks the matching mesh and materials.
                    this.treesPoolArray[pi].objsArray=new objsArr[go.lods.Length];
                    for (int i=0;i < go.lods.Length; i++){
                        this.treesPoolArray[pi].objsArray[i]=new objsArr();
                        // The draw buffers for normal and crossfade rendering are sized to
                        // gpuInstancingCount, which is the batch size for instanced drawing.
                        this.treesPoolArray [pi].objsArray [i].attDraw = new AltTreesTrees[gpuInstancingCount];
                        this.treesPoolArray [pi].objsArray [i].attDrawCrossFade =new AltTreesTrees[gpuInstancingCount];
                        rendererTemp = go.lods[i].GetComponent<MeshRenderer>();
                        this.treesPoolArray [pi].objsArray [i].mesh = go.lods [i].GetComponent<MeshFilter> ().sharedMesh;

                        // treeSize comes from the last LOD only, as the largest of its mesh
                        // bounds' x, y and z. A 4×12×5 mesh gives 12, which later sets each
                        // instance's bound size.
                        if (i == go.lods.Length - 1) {
                            this.treesPoolArray [pi].treeSize = Mathf.Max (this.treesPoolArray [pi].objsArray [i].mesh.bounds.size.x, Mathf.Max (this.treesPoolArray [pi].objsArray [i].mesh.bounds.size.y, this.treesPoolArray [pi].objsArray [i].mesh.bounds.size.z));
                        }
                        this.treesPoolArray[pi].objsArray[i].materialsMesh = new Material[rendererTemp.sharedMaterials.Length];
                        for (int j = 0; j < rendererTemp.sharedMaterials.Length; j++) {
                            // The renderer's shared materials are copied, so keyword and property
                            // changes below affect only this pool and never the prefab's own
                            // materials. shaderKeywords is copied explicitly onto each clone.
                            this.treesPoolArray [pi].objsArray [i].materialsMesh [j] = new Material(rendererTemp.sharedMaterials [j]);
                            this.treesPoolArray [pi].objsArray [i].materialsMesh [j].shaderKeywords = rendererTemp.sharedMaterials [j].shaderKeywords;
                            // HideAndDontSave keeps these runtime clones out of the hierarchy and
                            // out of saved assets.
                            this.treesPoolArray [pi].objsArray [i].materialsMesh [j].hideFlags=HideFlags.HideAndDontSave;

                            if (this.treesPoolArray[pi].objsArray[i].materialsMesh[j].HasProperty("_Cutoff"))
                            {
                                this.treesPoolArray[pi].objsArray[i].materialsMesh[j].SetFloat("_Cutoff", this.treesPoolArray[pi].objsArray[i].materialsMesh[j].GetFloat("_Cutoff"));
                            }

                            // The wind keyword is on only when wind is started and the wind mode
                            // is usable. GlobalWind needs a nonzero TC intensity. Tree_Creator needs
                            // a loaded config and a nonzero ST intensity. In every other case the
                            // keyword is turned off. windStar is set on the tree whenever any
                            // material gets the keyword.
                            if (starStatWind && this.treesPoolArray[pi].tree.windMode != WindMode.NoWind)
                            {
                                if (this.treesPoolArray[pi].tree.windMode == WindMode.GlobalWind && this.treesPoolArray[pi].tree.windIntensity_TC != 0)
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMesh[j].EnableKeyword("ENABLE_ALTWIND");
                                    this.treesPoolArray[pi].tree.windStar = true;
                                }
                                else if (this.treesPoolArray[pi].tree.windMode == WindMode.Tree_Creator && this.treesPoolArray[pi].tree.loadedConfig && this.treesPoolArray[pi].tree.windIntensity_ST != 0)
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMesh[j].EnableKeyword("ENABLE_ALTWIND");
                                    this.treesPoolArray[pi].tree.windStar = true;
                                }
                                else
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMesh[j].DisableKeyword("ENABLE_ALTWIND");
                                }
                            }
                            else
                            {
                                this.treesPoolArray[pi].objsArray[i].materialsMesh[j].DisableKeyword("ENABLE_ALTWIND");
                            }


                            // Tags each cloned material by matching its source against the tree's
                            // leaves and bark lists: _Type 0 for leaves, 1 for bark. Setting j2 to
                            // the list length ends the inner loop after the first match. A
                            // material found in both lists ends up 1, because the bark pass runs
                            // second.
                            if (this.treesPoolArray[pi].tree.leavesMaterials != null)
                            {
                                for (int j2 = 0; j2 < this.treesPoolArray[pi].tree.leavesMaterials.Length; j2++)
                                {
                                    if (this.treesPoolArray[pi].tree.leavesMaterials[j2].Equals(rendererTemp.sharedMaterials[j]))
                                    {
                                        this.treesPoolArray[pi].objsArray[i].materialsMesh[j].SetInt("_Type", 0);
                                        j2 = this.treesPoolArray[pi].tree.leavesMaterials.Length;
                                    }
                                }
                            }
                            if (this.treesPoolArray[pi].tree.barkMaterials != null)
                            {
                                for (int j2 = 0; j2 < this.treesPoolArray[pi].tree.barkMaterials.Length; j2++)
                                {
                                    if (this.treesPoolArray[pi].tree.barkMaterials[j2].Equals(rendererTemp.sharedMaterials[j]))
                                    {
                                        this.treesPoolArray[pi].objsArray[i].materialsMesh[j].SetInt("_Type", 1);
                                        j2 = this.treesPoolArray[pi].tree.barkMaterials.Length;
                                    }
                                }
                            }
                        }
                    

                        // The crossfade materials are cloned from the already-prepared
                        // materialsMesh entries, so they inherit _Type and the cutoff value. They
                        // then get CROSSFADE, and the same wind keyword rule is applied to them.
                        this.treesPoolArray [pi].objsArray[i].materialsMeshCrossFade = new Material [rendererTemp.sharedMaterials.Length];
                        for (int j = 0; j < rendererTemp.sharedMaterials.Length; j++) {
                            this.treesPoolArray [pi].objsArray [i].materialsMeshCrossFade[j] = new Material(this.treesPoolArray [pi].objsArray[i].materialsMesh[j]);
                            this.treesPoolArray [pi].objsArray [i].materialsMeshCrossFade [j].shaderKeywords = this.treesPoolArray [pi].objsArray [i].materialsMesh [j].shaderKeywords;
                            this.treesPoolArray [pi].objsArray [i].materialsMeshCrossFade [j].hideFlags=HideFlags.HideAndDontSave;
                            this.treesPoolArray [pi].objsArray [i].materialsMeshCrossFade [j].EnableKeyword("CROSSFADE");
                            if (starStatWind && this.treesPoolArray[pi].tree.windMode != WindMode.NoWind)
                            {
                                if (this.treesPoolArray[pi].tree.windMode == WindMode.GlobalWind && this.treesPoolArray[pi].tree.windIntensity_TC != 0)
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMeshCrossFade[j].EnableKeyword("ENABLE_ALTWIND");
                                    this.treesPoolArray[pi].tree.windStar = true;
                                }
                                else if (this.treesPoolArray[pi].tree.windMode == WindMode.Tree_Creator && this.treesPoolArray[pi].tree.loadedConfig && this.treesPoolArray[pi].tree.windIntensity_ST != 0)
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMeshCrossFade[j].EnableKeyword("ENABLE_ALTWIND");
                                    this.treesPoolArray[pi].tree.windStar = true;
                                }
                                else
                                {
                                    this.treesPoolArray[pi].objsArray[i].materialsMeshCrossFade[j].DisableKeyword("ENABLE_ALTWIND");
                                }
                            }
                            else
                            {
                                this.treesPoolArray[pi].objsArray[i].materialsMeshCrossFade[j].DisableKeyword("ENABLE_ALTWIND");
                            }
                        }
                        // rendererTemp is a shared scratch field and is cleared after each LOD so
                        // it holds no reference between calls.
                        rendererTemp = null;
                    }
            

                    // The billboard material is cloned only if the prototype has one. Unlike the
                    // mesh materials, it is flagged DontSave and not hidden.
                    if (this.treesPoolArray[pi].tree.materialBillboard != null)
                    {
                        this.treesPoolArray[pi].materialBillboard = new Material(this.treesPoolArray[pi].tree.materialBillboard);
                        this.treesPoolArray[pi].materialBillboard.shaderKeywords = this.treesPoolArray[pi].tree.materialBillboard.shaderKeywords;
                        this.treesPoolArray[pi].materialBillboard.hideFlags=HideFlags.DontSave;
                    }
                    // With debug billboards on, DEBUG_ON goes onto the pool's billboard material
                    // before the crossfade copy is made, so the copy inherits it.
                    if (this.altTreesMain.altTreesManagerData.drawDebugBillboards)
                    {
                        this.treesPoolArray[pi].materialBillboard.EnableKeyword("DEBUG_ON");
                    }
                    // The crossfade billboard material is built from the pool's own billboard
                    // material, not from the prototype's, so it carries every keyword set above
                    // plus CROSSFADE.
                    this.treesPoolArray[pi].materialBillboardCrossFade = new Material(this.treesPoolArray[pi].materialBillboard);
                    this.treesPoolArray[pi].materialBillboardCrossFade.shaderKeywords = this.treesPoolArray[pi].materialBillboard.shaderKeywords;
                    this.treesPoolArray[pi].materialBillboardCrossFade.EnableKeyword("CROSSFADE");
                    this.treesPoolArray[pi].materialBillboardCrossFade.hideFlags=HideFlags.DontSave;


                    // The group billboard material follows the same clone and debug-keyword
                    // pattern as the single billboard material.
                    if (this.treesPoolArray[pi].tree.materialBillboardGroup != null)
                    {
                        this.treesPoolArray[pi].materialBillboardGroup = new Material(this.treesPoolArray[pi].tree.materialBillboardGroup);
                        this.treesPoolArray[pi].materialBillboardGroup.shaderKeywords = this.treesPoolArray[pi].tree.materialBillboardGroup.shaderKeywords;
                        this.treesPoolArray[pi].materialBillboardGroup.hideFlags=HideFlags.DontSave;
                    }
                    if (this.altTreesMain.altTreesManagerData.drawDebugBillboards)
                    {
                        this.treesPoolArray[pi].materialBillboardGroup.EnableKeyword("DEBUG_ON");
                    }

               
                matTemp = null;
                
                // Forces a full garbage collection. It sits inside the registration branch, so a
                // repeated call for a known prototype does not pay for it.
                System.GC.Collect();
            }
        }

		/// <summary>
		/// Editor path for showing a tree as a mesh: it instantiates the real LOD prefab as a
		/// GameObject instead of drawing it from the render slots. The AltTreeInstance component
		/// gets the tree id, patch id and both hue colours, with the star copies equal to the
		/// current ones.
		/// </summary>
		public GameObject getObjMeshEditor(AltTreesTrees att,int lod){
            int pi = getPrototypeIndex (att.idPrototype);
            goTemp = Instantiate(treesPoolArray[pi].tree.lods[lod], vectTemp, Quaternion.identity);

            altTreeInstanceTemp= goTemp.AddComponent<AltTreeInstance>();
            altTreeInstanceTemp.isObject = treesPoolArray[pi].tree.isObject;
            altTreeInstanceTemp.manager = this;
            altTreeInstanceTemp.idTree = att.idTree;
            altTreeInstanceTemp.patchID = att.altTreesId;
            altTreeInstanceTemp.hueLeave = att.color;
            altTreeInstanceTemp.hueLeaveStar = att.color;
            altTreeInstanceTemp.hueBark = att.colorBark;
            altTreeInstanceTemp.hueBarkStar = att.colorBark;

            rendererTemp = goTemp.GetComponent<MeshRenderer>();
            // Assigning sharedMaterials points the instance at the pool's cloned materials, so
            // every editor instance of this prototype and LOD shares them. Per-tree values go
            // through the property block below.
            rendererTemp.sharedMaterials=treesPoolArray[pi].objsArray[lod].materialsMesh;

            // propBlock is a scratch block shared by the manager. Clearing it first keeps values
            // from the previous tree out of this one. The att fields are set to the same alpha 1,
            // index 0 and smooth 0 that are written into the block.
            propBlock.Clear();
            att.alphaPropBlockMesh = 1;
            att.indPropBlockMesh = 0;
            att.smoothPropBlock = 0;

            propBlock.SetFloat(Alpha_PropertyID, 1);
            propBlock.SetFloat(Ind_PropertyID, 0);
            propBlock.SetFloat(smoothValue_PropertyID, 0);

            propBlock.SetColor(HueVariationLeave_PropertyID, att.color);
            propBlock.SetColor(HueVariationBark_PropertyID, att.colorBark);
            rendererTemp.SetPropertyBlock(propBlock);

            // Parented to the manager and flagged DontSave, so the spawned object is not saved
            // with the scene.
            goTemp.transform.parent = this.transform;
            goTemp.hideFlags = HideFlags.DontSave;

            altTreeInstanceTemp = null;
            rendererTemp = null;


            // x and z both use widthScale, so the tree scales evenly around its vertical axis.
            scaleTemp.x = att.widthScale;
            scaleTemp.y = att.heightScale;
            scaleTemp.z = att.widthScale;

            goTemp.transform.localScale = scaleTemp;
            goTemp.transform.position = att.getPosWorld();
            // att.rotation is taken as degrees around world up.
            goTemp.transform.rotation = Quaternion.AngleAxis(att.rotation, Vector3.up);
            goTemp.SetActive(true);

            // Recorded in treesList so delObjMeshEditor can drop the entry when the object is
            // destroyed.
            treesList.Add(goTemp, att);

            return goTemp;
		}

		/// <summary>
		/// Prepares a tree for mesh drawing and gives it a render slot. It computes the world
		/// matrix, the culling bound and a per-tree property block, then sets isMesh. The pool is
		/// found through getPrototypeIndex, while the billboard offset reads
		/// treesPoolArray[_tree.idPrototypeIndex], so both must refer to the same pool.
		/// </summary>
		public void getObjMesh(AltTreesTrees _tree)
        {
            int pi = getPrototypeIndex(_tree.idPrototype);
            scaleTemp.x = _tree.widthScale;
            scaleTemp.y = _tree.heightScale;
            scaleTemp.z = _tree.widthScale;

            _tree.posWorldMesh = _tree.getPosWorld();
            // The billboard centre sits above the base by half the scaled size plus the scaled up
            // offset. For size 10, heightScale 1.5 and up 2, that is 7.5 + 3 = 10.5 units.
            _tree.posWorldBillboard = _tree.posWorldMesh+new Vector3(0, treesPoolArray[_tree.idPrototypeIndex].tree.size * _tree.heightScale / 2 + treesPoolArray[_tree.idPrototypeIndex].tree.up * _tree.heightScale, 0);
            _tree.matrixMesh = Matrix4x4.TRS(_tree.posWorldMesh, Quaternion.AngleAxis(_tree.rotation, Vector3.up), scaleTemp);
            _tree.bound.center = _tree.posWorldBillboard;
            // The bound is a cube five times treeSize, centred on the billboard point. A treeSize
            // of 12 gives a 60-unit cube.
            _tree.bound.size =  Vector3.one * 5 * treesPoolArray[pi].treeSize;
            // Each tree gets its own property block holding its leaf and bark hue. delObjMesh
            // clears it and sets it to null.
            _tree.propBlockMesh = new MaterialPropertyBlock();

            _tree.propBlockMesh.SetColor(HueVariationLeave_PropertyID, _tree.color);
            _tree.propBlockMesh.SetColor(HueVariationBark_PropertyID, _tree.colorBark);

            _tree.isMesh = true;

            // -1 means the tree holds no slot yet. An existing id means the tree already has one,
            // for example while shown as a billboard, and the same slot is rewritten.
            if (_tree.treesToRenderId == -1)
            {
                // Slots freed by delObjMesh or delObjBillboard are reused before the array grows.
                if (treesPoolArray[pi].treesToRenderDeletedCount == 0)
                {
                    // When every slot up to the length is used, the array doubles. From 500, it
                    // becomes 1000 with entries 500 to 999 freshly created, and this tree takes
                    // index 500.
                    if (treesPoolArray[pi].treesToRenderCount == treesPoolArray[pi].treesToRenderLength)
                    {
                        int treesToRenderLengthTemp = treesPoolArray[pi].treesToRenderLength * 2;
                        TreesToRender[] treesToRenderTemp = treesPoolArray[pi].treesToRender;
                        treesPoolArray[pi].treesToRender = new TreesToRender[treesToRenderLengthTemp];
                        for (int i = 0; i < treesPoolArray[pi].treesToRenderLength; i++)
                        {
                            treesPoolArray[pi].treesToRender[i] = treesToRenderTemp[i];
                        }
                        for (int i = treesPoolArray[pi].treesToRenderLength; i < treesToRenderLengthTemp; i++)
                        {
                            treesPoolArray[pi].treesToRender[i] = new TreesToRender();
                        }
                        treesPoolArray[pi].treesToRenderLength = treesToRenderLengthTemp;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].att = _tree;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].noNull = true;


                        _tree.treesToRenderId = treesPoolArray[pi].treesToRenderCount;
                        treesPoolArray[pi].treesToRenderCount++;
                    }
                    else
                    {
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].att = _tree;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].noNull = true;

                        _tree.treesToRenderId = treesPoolArray[pi].treesToRenderCount;
                        treesPoolArray[pi].treesToRenderCount++;
                    }
                }
                else
                {
                    // Reuses the oldest freed slot, first in the deleted list, and keeps
                    // treesToRenderDeletedCount equal to that list's size.
                    intTemp = treesPoolArray[pi].treesToRenderDeleted[0];
                     treesPoolArray[pi].treesToRenderDeleted.RemoveAt(0);
                     treesPoolArray[pi].treesToRenderDeletedCount--;

                    treesPoolArray[pi].treesToRender[intTemp].att = _tree;
                    treesPoolArray[pi].treesToRender[intTemp].noNull = true;

                    _tree.treesToRenderId = intTemp;
                }

            }
            else
            {
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].att = _tree;
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].noNull = true;
            }
            
        }

		/// <summary>
		/// Hands out a collider object for the tree, taking from the front of the matching pool
		/// when it can and instantiating a new one otherwise. The caller positions the object. The
		/// tree is added to collidersUsedList, and the mesh or billboard collider counter grows by
		/// one.
		/// </summary>
		public GameObject getColliderPool(int idPrefab,bool isBillboardCollider,AltTreesTrees att){
          
            int pi = getPrototypeIndex(idPrefab);
            // Mesh colliders always use collidersArray. Billboard requests use it too when the
            // prototype shares one prefab for both.
            if (!isBillboardCollider || treesPoolArray[pi].tree.isCollidersEqual)
            {
                if (treesPoolArray[pi].collidersArray.Count > 0)
                {
                    goTemp = treesPoolArray[pi].collidersArray[0];
                    treesPoolArray[pi].collidersArray.RemoveAt(0);
                    // A pooled entry can be null if its object was destroyed elsewhere. In that
                    // case a fresh collider is instantiated from the mesh collider prefab and a
                    // warning is logged.
                    if (goTemp != null)
                    {
                        goTemp.SetActive(true);
                        collidersUsedList.Add(att);

                        if (!isBillboardCollider)
                        {
                            drawCollidersCount++;
                        }
                        else
                        {
                            drawColliderBillboardsCount++;
                        }

                        // drawCollidersCount and drawColliderBillboardsCount are manager-wide
                        // counters, so each prototype's max fields record the highest manager-wide
                        // count seen while this prototype handed out a collider.
                        treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                        treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);
                        return goTemp;
                    }

                    altTreesMain.LogWarning("goTemp==null. Instantiate Collider pool. [" + treesPoolArray[pi].tree.name + "]");
                    goTemp = Instantiate(treesPoolArray[pi].tree.colliders, vectTemp, Quaternion.identity);
                    goTemp.transform.parent = transform;
                    goTemp.hideFlags = HideFlags.DontSave;
                    collidersUsedList.Add(att);

                    if (!isBillboardCollider)
                    {
                        drawCollidersCount++;
                    }
                    else
                    {
                        drawColliderBillboardsCount++;
                    }

                    treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                    treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);
                    return goTemp;
                }
                // Empty pool: a new collider is instantiated from the prefab, parented and flagged
                // like the pre-created ones.
                goTemp = Instantiate(treesPoolArray[pi].tree.colliders, vectTemp, Quaternion.identity);
                goTemp.transform.parent = this.transform;
                goTemp.hideFlags = HideFlags.DontSave;
                collidersUsedList.Add(att);

                if (!isBillboardCollider)
                {
                    drawCollidersCount++;
                }
                else
                {
                    drawColliderBillboardsCount++;
                }

                treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);
                return goTemp;
            }
            else
            {
                // Separate billboard collider prefab: the billboard list and billboard prefab are
                // used, and only the billboard counter changes.
                if (treesPoolArray[pi].colliderBillboardsArray.Count > 0)
                {
                    goTemp = treesPoolArray[pi].colliderBillboardsArray[0];
                    treesPoolArray[pi].colliderBillboardsArray.RemoveAt(0);
                    if (goTemp != null)
                    {
                        goTemp.SetActive(true);
                        collidersUsedList.Add(att);
                        drawColliderBillboardsCount++;

                        treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                        treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);

                        return goTemp;
                    }

                    altTreesMain.LogWarning("goTemp==null. Instantiate BillboardCollider pool. [" + treesPoolArray[pi].tree.name + "]");
                    goTemp = Instantiate(treesPoolArray[pi].tree.billboardColliders, vectTemp, Quaternion.identity);
                    goTemp.transform.parent = transform;
                    goTemp.hideFlags = HideFlags.DontSave;
                    collidersUsedList.Add(att);
                    drawColliderBillboardsCount++;

                    treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                    treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);

                    return goTemp;
                }
                goTemp = Instantiate(treesPoolArray[pi].tree.billboardColliders, vectTemp, Quaternion.identity);
                goTemp.transform.parent = this.transform;
                goTemp.hideFlags = HideFlags.DontSave;
                collidersUsedList.Add(att);
                drawColliderBillboardsCount++;

                treesPoolArray[pi].collidersMaxCount = Mathf.Max(treesPoolArray[pi].collidersMaxCount, drawCollidersCount);
                treesPoolArray[pi].colliderBillboardsMaxCount = Mathf.Max(treesPoolArray[pi].colliderBillboardsMaxCount, drawColliderBillboardsCount);

                return goTemp;
            }
               
		}

        /// <summary>
        /// Takes back a collider from getColliderPool. It parks the object at vectTemp, removes the
        /// tree from collidersUsedList and lowers the matching counter. The object is then either
        /// deactivated and returned to the end of its pool, or destroyed when the pool is already
        /// over its cap. isBillboardCollider must match the value used when the collider was taken,
        /// or the wrong counter drops.
        /// </summary>
        public void delColliderPool(int idPrefab, GameObject go, bool isBillboardCollider, AltTreesTrees att)
        {
            
            int pi = getPrototypeIndex(idPrefab);

            if (!isBillboardCollider || treesPoolArray[pi].tree.isCollidersEqual)
            {
                // The cap for the shared list is the sum of both per-prototype maxima. Because the
                // test is strictly greater, with a cap of 20 a pool of 20 still takes the object
                // back and reaches 21. Only at 21 or more is the returned object destroyed.
                if (treesPoolArray[pi].collidersArray.Count > (!treesPoolArray[pi].tree.isCollidersEqual ? altTreesMain.altTreesManagerData.collidersPerOneMaxPool : altTreesMain.altTreesManagerData.collidersPerOneMaxPool + altTreesMain.altTreesManagerData.colliderBillboardsPerOneMaxPool))
                {
                    go.transform.position = vectTemp;
                    collidersUsedList.Remove(att);
                    if (!isBillboardCollider)
                    {
                        drawCollidersCount--;
                    }
                    else
                    {
                        drawColliderBillboardsCount--;
                    }

                    Destroy(go);
                }
                else
                {
                    go.transform.position = vectTemp;
                    // A returned collider is deactivated before it joins the pool, so pooled
                    // colliders stay inactive until getColliderPool turns them on.
                    go.SetActive(false);
                    collidersUsedList.Remove(att);
                    if (!isBillboardCollider)
                    {
                        drawCollidersCount--;
                    }
                    else
                    {
                        drawColliderBillboardsCount--;
                    }

                    treesPoolArray[pi].collidersArray.Add(go);
                }
            }
            else
            {
                // Billboard colliders from a separate prefab are capped by
                // colliderBillboardsPerOneMaxPool alone, with the same strictly-greater test.
                if (treesPoolArray[pi].colliderBillboardsArray.Count > altTreesMain.altTreesManagerData.colliderBillboardsPerOneMaxPool)
                {
                    go.transform.position = vectTemp;
                    collidersUsedList.Remove(att);
                    drawColliderBillboardsCount--;

                    Destroy(go);
                }
                else
                {
                    go.transform.position = vectTemp;
                    go.SetActive(false);
                    collidersUsedList.Remove(att);
                    drawColliderBillboardsCount--;

                    treesPoolArray[pi].colliderBillboardsArray.Add(go);
                }
            }
        }


		/// <summary>
		/// Prepares a tree for billboard drawing and gives it a render slot, sharing the slot logic
		/// of getObjMesh. The billboard matrix carries position only. Width, height, rotation and
		/// hue go through a new per-tree property block, and isBillboard is set.
		/// </summary>
		public void getObjBillboard(AltTreesTrees _tree){

            int pi = getPrototypeIndex(_tree.idPrototype);

            // A random opaque debug colour is chosen on every call, so the colour changes each
            // time the tree becomes a billboard.
            _tree.colorDebug.r = Random.value;
            _tree.colorDebug.g = Random.value;
            _tree.colorDebug.b = Random.value;
            _tree.colorDebug.a = 1;


            _tree.posWorldBillboard = _tree.getPosWorld() + new Vector3(0, treesPoolArray[_tree.idPrototypeIndex].tree.size * _tree.heightScale / 2 + treesPoolArray[_tree.idPrototypeIndex].tree.up * _tree.heightScale, 0);
            _tree.bound.center = _tree.posWorldBillboard;
            _tree.bound.size = Vector3.one * 5 * treesPoolArray[pi].treeSize;

            // Identity rotation and unit scale: the shader gets size and rotation from the
            // property block, not from the matrix.
            _tree.matrixBillboard = Matrix4x4.TRS(_tree.posWorldBillboard, Quaternion.identity, Vector3.one);
            _tree.propBlockBillboards = new MaterialPropertyBlock();

            _tree.alphaPropBlockBillboard = 1;

            // The half-width and half-height come from the prototype size. Size 10 with widthScale
            // 1.2 gives 6, and with heightScale 1.5 gives 7.5.
            _tree.widthPropBlock = treesPoolArray[pi].tree.size * _tree.widthScale / 2;
            _tree.heightPropBlock = treesPoolArray[pi].tree.size * _tree.heightScale / 2;

            // With debug billboards on, the hue slot carries the random debug colour instead of
            // the tree's colour.
            _tree.huePropBlock = this.altTreesMain.altTreesManagerData.drawDebugBillboards? _tree.colorDebug : _tree.color;

            _tree.propBlockBillboards.SetFloat(AltTreesManager.Alpha_PropertyID, 1);
            _tree.propBlockBillboards.SetFloat(AltTreesManager.Width_PropertyID, _tree.widthPropBlock);
            _tree.propBlockBillboards.SetFloat(AltTreesManager.Height_PropertyID, _tree.heightPropBlock);
            _tree.propBlockBillboards.SetFloat(AltTreesManager.Rotation_PropertyID, _tree.rotation);
            _tree.propBlockBillboards.SetColor(AltTreesManager.HueVariation_PropertyID, _tree.huePropBlock);

            _tree.isBillboard = true;

            // Same slot claim as in getObjMesh. A tree already drawn as a mesh keeps its slot, and
            // only the entry's reference is rewritten.
            if (_tree.treesToRenderId == -1)
            {
                if (treesPoolArray[pi].treesToRenderDeletedCount == 0)
                {
                    if (treesPoolArray[pi].treesToRenderCount == treesPoolArray[pi].treesToRenderLength)
                    {
                        int treesToRenderLengthTemp = treesPoolArray[pi].treesToRenderLength * 2;
                        TreesToRender[] treesToRenderTemp = treesPoolArray[pi].treesToRender;
                        treesPoolArray[pi].treesToRender = new TreesToRender[treesToRenderLengthTemp];
                        for (int i = 0; i < treesPoolArray[pi].treesToRenderLength; i++)
                        {
                            treesPoolArray[pi].treesToRender[i] = treesToRenderTemp[i];
                        }
                        for (int i = treesPoolArray[pi].treesToRenderLength; i < treesToRenderLengthTemp; i++)
                        {
                            treesPoolArray[pi].treesToRender[i] = new TreesToRender();
                        }
                        treesPoolArray[pi].treesToRenderLength = treesToRenderLengthTemp;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].att = _tree;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].noNull = true;


                        _tree.treesToRenderId = treesPoolArray[pi].treesToRenderCount;
                        treesPoolArray[pi].treesToRenderCount++;
                    }
                    else
                    {
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].att = _tree;
                        treesPoolArray[pi].treesToRender[treesPoolArray[pi].treesToRenderCount].noNull = true;

                        _tree.treesToRenderId = treesPoolArray[pi].treesToRenderCount;
                        treesPoolArray[pi].treesToRenderCount++;
                    }
                }
                else
                {
                    intTemp = treesPoolArray[pi].treesToRenderDeleted[0];
                    treesPoolArray[pi].treesToRenderDeleted.RemoveAt(0);
                    treesPoolArray[pi].treesToRenderDeletedCount--;

                    treesPoolArray[pi].treesToRender[intTemp].att = _tree;
                    treesPoolArray[pi].treesToRender[intTemp].noNull = true;

                    _tree.treesToRenderId = intTemp;
                }

            }
            else
            {
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].att = _tree;
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].noNull = true;
            }
        }

		/// <summary>
		/// Counterpart of getObjMeshEditor. It removes the object from treesList and parks it at
		/// vectTemp before destroying it.
		/// </summary>
		public void delObjMeshEditor(GameObject go){

            treesList.Remove(go);
            go.transform.position = vectTemp;
            // Destroy is used in play mode and DestroyImmediate outside it, since Unity does not
            // allow deferred Destroy in edit mode.
            if (Application.isPlaying)
            {
                Destroy(go);
            }
            else
            {
                DestroyImmediate(go);
            }
		}

		/// <summary>
		/// Ends the mesh form of a tree. The render slot is freed only when the tree is not also a
		/// billboard, so a tree moving from mesh to billboard keeps its slot. The mesh property
		/// block must exist, that is, getObjMesh ran first.
		/// </summary>
		public void delObjMesh(AltTreesTrees _tree)
        {
            int pi = getPrototypeIndex(_tree.idPrototype);
            if (!_tree.isBillboard)
			{
                // The freed index goes to the end of the deleted list, and getObjMesh and
                // getObjBillboard take from the front, so freed slots are reused in the order they
                // were freed.
                treesPoolArray[pi].treesToRenderDeletedCount++;
                treesPoolArray[pi].treesToRenderDeleted.Add(_tree.treesToRenderId);


                // Clearing att and noNull marks the slot empty. This must happen before
                // treesToRenderId is reset to -1, because the id is the index being cleared.
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].att = null;
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].noNull = false;


                _tree.treesToRenderId = -1;
			}

            _tree.propBlockMesh.Clear();
            _tree.propBlockMesh = null;

            // The crossfade flag is reset together with isMesh, so a later getObjMesh does not
            // start in a crossfade state.
            _tree.isCrossFadeMesh = false;

            _tree.isMesh = false;
		}

        /// <summary>
        /// Mirror of delObjMesh for the billboard form. The slot is released only if the tree is
        /// not still a mesh, and the billboard property block must have been created by
        /// getObjBillboard.
        /// </summary>
        public void delObjBillboard(AltTreesTrees _tree)
        {
            int pi = getPrototypeIndex(_tree.idPrototype);
            if (!_tree.isMesh)
            {
                treesPoolArray[pi].treesToRenderDeletedCount++;
                treesPoolArray[pi].treesToRenderDeleted.Add(_tree.treesToRenderId);

                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].att = null;
                treesPoolArray[pi].treesToRender[_tree.treesToRenderId].noNull = false;


                _tree.treesToRenderId = -1;
            }

            _tree.propBlockBillboards.Clear();
            _tree.propBlockBillboards = null;


            // Both billboard flags are cleared, so after delObjMesh and delObjBillboard the tree
            // holds no slot and no property blocks.
            _tree.isCrossFadeBillboard = false;
            _tree.isBillboard = false;
        }
	}
}
