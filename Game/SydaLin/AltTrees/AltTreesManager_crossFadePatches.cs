/*
 * Runs the timed fades between a tree's mesh and billboard forms, and registers tree patches with
 * the manager's quad trees. checkCrossFade walks the shared treesCrossFade list. For each entry it
 * either writes alpha or smooth values from the time left, or, once time is up, settles the final
 * state and removes the entry. Outside play mode it drives the renderer through the shared
 * propBlock; in play mode it writes only to each entry's own propBlockMesh and
 * propBlockBillboards. addPatch places a patch in the patches array, keeping quads the same
 * length. It then builds that slot's quad tree with createQuadTree, drops prototypes without a
 * tree, and inserts every tree whose prototype resolves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SydaLin.AltTrees {

    public partial class AltTreesManager : MonoBehaviour {

        /// <summary>
        /// Each entry's currentCrossFadeId picks the kind of fade: 1 billboard out and mesh in, 2
        /// billboard in and mesh out, 5 mesh out only, 6 mesh in only, 7 billboard out only, 8
        /// billboard in only, 3 smooth value rising and 4 smooth value falling on the mesh. An
        /// entry whose id is none of these stays in the list untouched until its time runs out.
        /// </summary>
        private void checkCrossFade() {
            // Walks from the end because a finished entry is removed with RemoveAt(a) in the same
            // pass; counting down keeps the indices of entries not yet visited valid.
            for (int a = treesCrossFade.Count - 1; a >= 0 ; a--) {
                // Remaining time of this entry, in play mode and in the editor alike: the fade was
                // started with its end on the same clock.
                tempFloatNext = treesCrossFade[a].crossFadeTime - Time.time;
                // Time is up: settle the entry in its end state for its fade kind, reset shared
                // fields, then drop it from the list.
                if (tempFloatNext <= 0f) {
                    // Billboard-out, mesh-in finished: the mesh ends fully opaque with no
                    // smoothing, and the billboard object is released.
                    if (treesCrossFade[a].currentCrossFadeId==1 ) {
                        treesCrossFade[a].isCrossFadeBillboard = false;

                        // Outside play mode the fade is applied directly to
                        // crossFadeTreeMeshRenderer, so its materials and property block must be
                        // put back by hand.
                        if (!Application.isPlaying) {
                            // Puts back the pool's mesh materials for the tree's prototype
                            // (idPrototypeIndex) and current LOD, replacing whatever the renderer
                            // used during the fade.
                            treesCrossFade[a].crossFadeTreeMeshRenderer.sharedMaterials = treesPoolArray[treesCrossFade[a].idPrototypeIndex].objsArray[treesCrossFade[a].currentLOD].materialsMesh;
                            // propBlock is one block shared by all entries, so it is cleared
                            // before being filled for this renderer; otherwise values left by an
                            // earlier entry could carry over.
                            propBlock.Clear();
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            propBlock.SetFloat(Alpha_PropertyID, 1f);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            // Marks the tree's AltTreeInstance as no longer fading.
                            treesCrossFade[a].goMesh.GetComponent<AltTreeInstance>().isCrossFade = false;
                        } else {
                            // In play mode only the entry's own property block and cached values
                            // are reset.
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                        }
                        // Runs for both the editor and play branches, after the mesh has been made
                        // fully visible.
                        delObjBillboard(treesCrossFade[a]);
                    } else if (treesCrossFade[a].currentCrossFadeId == 6) {
                        // Mesh-in-only finished: same mesh settling as id 1, but there is no
                        // billboard to release.
                        if (!Application.isPlaying) {
                            treesCrossFade[a].crossFadeTreeMeshRenderer.sharedMaterials = treesPoolArray[treesCrossFade[a].idPrototypeIndex].objsArray[treesCrossFade[a].currentLOD].materialsMesh;
                            propBlock.Clear();
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            propBlock.SetFloat(Alpha_PropertyID, 1f);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            treesCrossFade[a].goMesh.GetComponent<AltTreeInstance>().isCrossFade = false;
                        } else {
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 7) {
                        // Billboard-out-only finished: clear the flag and release the billboard
                        // object.
                        treesCrossFade[a].isCrossFadeBillboard = false;
                        delObjBillboard(treesCrossFade[a]);
                    } else if (treesCrossFade[a].currentCrossFadeId == 2) {
                        // Mesh-out, billboard-in finished: the mesh is no longer needed, so it is
                        // deleted. The editor uses delObjMeshEditor on the GameObject; play mode
                        // resets the block first and then hands the entry to delObjMesh.
                        if (!Application.isPlaying) {
                            delObjMeshEditor(treesCrossFade[a].goMesh);
                        } else {
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            delObjMesh(treesCrossFade[a]);
                        }
                        // Clears the billboard fade flag in both modes; the billboard stays, and
                        // its alpha is set to 1 further down if isBillboard is set.
                        treesCrossFade[a].isCrossFadeBillboard = false;
                    } else if (treesCrossFade[a].currentCrossFadeId == 5) {
                        // Mesh-out-only finished: deletes the mesh like id 2 but leaves
                        // isCrossFadeBillboard as it is.
                        if (!Application.isPlaying) {
                            delObjMeshEditor(treesCrossFade[a].goMesh);
                        } else {
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            delObjMesh(treesCrossFade[a]);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 8) {
                        // Billboard-in-only finished: only the flag is cleared; the alpha reset
                        // below makes it fully opaque.
                        treesCrossFade[a].isCrossFadeBillboard = false;
                    } else if (treesCrossFade[a].currentCrossFadeId == 3) {
                        // Smooth-rising fade finished. In the editor the old mesh object is
                        // deleted and goMesh is replaced by a fresh one built for currentLOD. In
                        // play mode the block is reset to alpha 1 and smooth 0.
                        if (!Application.isPlaying) {
                            delObjMeshEditor(treesCrossFade[a].goMesh);
                            treesCrossFade[a].goMesh = getObjMeshEditor(treesCrossFade[a], treesCrossFade[a].currentLOD);
                        } else {
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 4) {
                        // Smooth-falling fade finished: in the editor only the instance flag is
                        // cleared; in play mode only the smooth value is reset, and alpha is not
                        // touched.
                        if (!Application.isPlaying) {
                            treesCrossFade[a].goMesh.GetComponent<AltTreeInstance>().isCrossFade = false;
                        } else {
                            treesCrossFade[a].isCrossFadeMesh = false;
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].smoothPropBlock = 0f;
                        }
                    }

                    // The renderer reference is only used by the editor path, so it is released
                    // once the fade ends.
                    if (!Application.isPlaying) {
                        treesCrossFade[a].crossFadeTreeMeshRenderer = null;
                    }
                    // -1 means "no fade in progress"; addPatch gives new trees the same value.
                    treesCrossFade[a].currentCrossFadeId = -1;

                    // Whatever the fade kind, a tree still shown as a billboard ends fully opaque.
                    if (treesCrossFade[a].isBillboard) {
                        treesCrossFade[a].propBlockBillboards.SetFloat(Alpha_PropertyID, 1f);
                        treesCrossFade[a].alphaPropBlockBillboard = 1f;
                    }

                    // Likewise a tree still shown as a mesh ends fully opaque with smoothing off,
                    // overriding any partial value left from the fade.
                    if (treesCrossFade[a].isMesh) {
                        treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                        treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                        treesCrossFade[a].alphaPropBlockMesh = 1f;
                        treesCrossFade[a].smoothPropBlock = 0f;
                    }
                    // Safe inside the loop because iteration runs downward.
                    treesCrossFade.RemoveAt(a);
                } else if (treesCrossFade[a].currentCrossFadeId == 2 || treesCrossFade[a].currentCrossFadeId == 1 || treesCrossFade[a].currentCrossFadeId == 3 || treesCrossFade[a].currentCrossFadeId == 4 || treesCrossFade[a].currentCrossFadeId == 5 || treesCrossFade[a].currentCrossFadeId == 7 || treesCrossFade[a].currentCrossFadeId == 6 || treesCrossFade[a].currentCrossFadeId == 8) {
                    // Cleared for every running kind, including 7 and 8, which never use it.
                    propBlock.Clear();
                    if (treesCrossFade[a].currentCrossFadeId == 2) {
                        // Billboard alpha grows as time runs out. With crossFadeTimeBillboard 2
                        // and 0.5 left, the ratio is 0.25 and alpha is 0.75. If more time is left
                        // than the duration, for example 3 against 2, the clamp holds alpha at 0.
                        treesCrossFade[a].alphaPropBlockBillboard = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                        treesCrossFade[a].propBlockBillboards.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockBillboard);
                        // Editor: the mesh alpha is the reverse of the billboard's (0.25 in the
                        // example), so one fades in as the other fades out. It is pushed to the
                        // renderer with the tree's leaf and bark hue colors.
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            propBlock.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            // Applies every value set above to the renderer in one call; a later
                            // SetPropertyBlock from another entry does not affect this renderer.
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            // Play mode: only the entry's propBlockMesh and cached values are
                            // updated; this method does not apply them to a renderer here.
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].smoothPropBlock = 0f;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 5) {
                        // Mesh-out-only uses the same mesh math as id 2, still timed by
                        // crossFadeTimeBillboard, but leaves billboard alpha alone.
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            propBlock.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].smoothPropBlock = 0f;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 8) {
                        // Billboard-in-only: the same rising alpha as id 2, with no mesh work.
                        treesCrossFade[a].alphaPropBlockBillboard = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                        treesCrossFade[a].propBlockBillboards.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockBillboard);
                    } else if (treesCrossFade[a].currentCrossFadeId == 1) {
                        // Billboard alpha falls with time left. With duration 2 and 0.5 left it is
                        // 0.25, while the mesh alpha set below is 0.75.
                        treesCrossFade[a].alphaPropBlockBillboard = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                        treesCrossFade[a].propBlockBillboards.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockBillboard);
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            // The mesh fades in as the billboard fades out, so the two alphas
                            // always add up to 1 while the ratio is within range.
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            propBlock.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].smoothPropBlock = 0f;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 6) {
                        // Mesh-in-only: the same rising mesh alpha as id 1, without touching the
                        // billboard.
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            treesCrossFade[a].smoothPropBlock = 0f;
                            propBlock.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, 0f);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            treesCrossFade[a].alphaPropBlockMesh = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                            treesCrossFade[a].smoothPropBlock = 0f;
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockMesh);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, 0f);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 7) {
                        // Billboard-out-only: the same falling alpha as id 1, with no mesh work.
                        treesCrossFade[a].alphaPropBlockBillboard = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeBillboard, 0f, 1f);
                        treesCrossFade[a].propBlockBillboards.SetFloat(Alpha_PropertyID, treesCrossFade[a].alphaPropBlockBillboard);
                    } else if (treesCrossFade[a].currentCrossFadeId == 3) {
                        // Mesh-smooth kinds keep alpha at 1 and vary only the smooth value. They
                        // are timed by crossFadeTimeMesh rather than the billboard duration.
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            // Smooth rises from 0 toward 1. With crossFadeTimeMesh 1 and 0.25 left
                            // it is 0.75.
                            treesCrossFade[a].smoothPropBlock = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeMesh, 0f, 1f);
                            propBlock.SetFloat(Alpha_PropertyID, 1f);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, treesCrossFade[a].smoothPropBlock);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = Mathf.Clamp(1f - tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeMesh, 0f, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, treesCrossFade[a].smoothPropBlock);
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                        }
                    } else if (treesCrossFade[a].currentCrossFadeId == 4) {
                        // Reverse of id 3: smooth falls toward 0 as the time left runs down.
                        if (!Application.isPlaying) {
                            propBlock.SetColor(HueVariationLeave_PropertyID, treesCrossFade[a].color);
                            propBlock.SetColor(HueVariationBark_PropertyID, treesCrossFade[a].colorBark);
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].indPropBlockMesh = 0f;
                            // With crossFadeTimeMesh 1 and 0.25 left this gives 0.25, falling to 0
                            // as the fade ends.
                            treesCrossFade[a].smoothPropBlock = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeMesh, 0f, 1f);
                            propBlock.SetFloat(Alpha_PropertyID, 1f);
                            propBlock.SetFloat(Ind_PropertyID, 0f);
                            propBlock.SetFloat(smoothValue_PropertyID, treesCrossFade[a].smoothPropBlock);
                            treesCrossFade[a].crossFadeTreeMeshRenderer.SetPropertyBlock(propBlock);
                        } else {
                            treesCrossFade[a].alphaPropBlockMesh = 1f;
                            treesCrossFade[a].smoothPropBlock = Mathf.Clamp(tempFloatNext / altTreesMain.altTreesManagerData.crossFadeTimeMesh, 0f, 1f);
                            treesCrossFade[a].propBlockMesh.SetFloat(smoothValue_PropertyID, treesCrossFade[a].smoothPropBlock);
                            treesCrossFade[a].propBlockMesh.SetFloat(Alpha_PropertyID, 1f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two modes. With isNew the patch must not already be registered: it is placed in the
        /// first empty slot or appended, and its prototypes are checked. With isNew false it must
        /// already be registered, and only its quad tree and trees are rebuilt. A null patch is
        /// ignored.
        /// </summary>
        public void addPatch(AltTreesPatch _patch, bool isNew = true) {
            if (_patch == null) {
                return;
            }
          
            // isContained notes a duplicate; patchID notes the first empty slot, with -1 meaning
            // none was found.
            bool isContained = false;
            int patchID = -1;
            int a;
            if (isNew) {
                // One scan both looks for an equal patch and notes the first null slot, so it can
                // stop early on a duplicate.
                for (a = 0; a < patches.Length; a++) {
                    if (patches[a] != null && patches[a].Equals(_patch)) {
                        isContained = true;
                        break;
                    }
                    // Only the first null slot is kept, so holes fill from the lowest index.
                    if (patches[a] == null && patchID == -1) {
                        patchID = a;
                    }
                }
                // A duplicate is refused with an error log, and nothing is changed.
                if (isContained) {
                    Debug.LogError("Already contains AltTrees.");
                    return;
                }
                // With no free slot, both arrays grow by one. quads is grown together with patches
                // so that quads[i] always belongs to patches[i].
                if (patchID == -1) {
                    // The old entries are copied into a new array one longer; the new last slot
                    // receives the patch.
                    AltTreesPatch[] tempPatch = patches;
                    patches = new AltTreesPatch[patches.Length + 1];
                    for (int d = 0; d < tempPatch.Length; d++) {
                        patches[d] = tempPatch[d];
                    }
                    patches[patches.Length - 1] = _patch;

                    //quads
                    AltTreesQuad[] tempAltTreesQuad = quads;
                    // The new last quad slot is left null here; createQuadTree fills it below.
                    quads = new AltTreesQuad[quads.Length + 1];
                    for (int b = 0; b < tempAltTreesQuad.Length; b++) {
                        quads[b] = tempAltTreesQuad[b];
                    }
                    // The appended patch's index is the new last position; with 3 patches before,
                    // it becomes 3.
                    patchID = patches.Length - 1;
                } else {
                    // Reusing a hole: quads already has a slot at this index, so it does not grow.
                    patches[patchID] = _patch;
                }
            } else {
                // Re-adding: the patch must already be present; its existing index is reused.
                for (a = 0; a < patches.Length; a++) {
                    if (patches[a] != null && patches[a].Equals(_patch)) {
                        patchID = a;
                        break;
                    }
                }

                // An unregistered patch is refused with an error log.
                if (patchID == -1) {
                    Debug.LogError("No contains AltTrees.");
                    return;
                }
            }
            // The patch records its own slot index.
            _patch.altTreesId = patchID;
            // Replaces any quad tree in this slot, so trees from an earlier call are not carried
            // over before the trees are inserted below.
            createQuadTree(patchID);

            int prototypeLength;
            if (isNew) {
                // Prototype checks run only for new patches; re-adding keeps the prototype array
                // as it is.
                if (_patch.prototypes != null) {
                    // prototypeLength first counts prototypes with no tree; after that it is
                    // reused as the write index during compaction.
                    prototypeLength = 0;
                    for (int d = 0; d < _patch.prototypes.Length; d++) {
                        if (_patch.prototypes[d].tree != null) {
                            _patch.prototypes[d].isEnabled = true;
                            // The billboard texture is rebuilt if any one of the texture,
                            // billboard material or group material is missing.
                            if (_patch.prototypes[d].tree.textureBillboard == null || _patch.prototypes[d].tree.materialBillboard == null || _patch.prototypes[d].tree.materialBillboardGroup == null) {
                                _patch.prototypes[d].tree.getTextureBillboard(true, string.Empty);
                            }
                            // Each LOD after the first needs one distance. 3 LODs need 2
                            // distances; a mismatch is logged but the prototype is still used.
                            if (_patch.prototypes[d].tree.lods.Length != _patch.prototypes[d].tree.distancesSquares.Length + 1) {
                                Debug.LogError("distances.Length+1 != lods.Length. id" + _patch.prototypes[d].tree.id);
                            }

                            // Prepares pooled objects for this tree before any of its instances
                            // are inserted.
                            addInitObjPool(_patch.prototypes[d].tree);
                        } else {
                            // A prototype without a tree is marked disabled so the compaction
                            // below skips it.
                            _patch.prototypes[d].isEnabled = false;
                            prototypeLength++;
                        }
                    }
                    // Rebuilds the array without the disabled entries, keeping order. With 5
                    // prototypes of which 2 have no tree, the new array has length 3.
                    if (prototypeLength > 0) {
                        //remove nulls
                        AltTreePrototypes[] tempPrototypes;
                        tempPrototypes = _patch.prototypes;
                        _patch.prototypes = new AltTreePrototypes[tempPrototypes.Length - prototypeLength];
                        prototypeLength = 0;
                        for (int t = 0; t < tempPrototypes.Length; t++) {
                            if (tempPrototypes[t].isEnabled) {
                                _patch.prototypes[prototypeLength] = tempPrototypes[t];
                                // Sets isEnabled on the element in the new array.
                                _patch.prototypes[prototypeLength].isEnabled = true;
                                prototypeLength++;

                            }
                        }
                    }
                }
            }
            // Indices of trees whose prototype could not be resolved, kept separately for the
            // grouped and ungrouped arrays.
            List<int> treesNullFix = new List<int>();
            List<int> treesNoGroupNullFix = new List<int>();

            if (_patch.trees != null) {
                for (int s = 0; s < _patch.trees.Length; s++) {
                    // Only entries that exist and have noNull set are processed; others are
                    // skipped silently.
                    if (_patch.trees[s] != null && _patch.trees[s].noNull) {
                        // getPrototypeIndex returning -1 is treated as "no matching prototype".
                        _patch.trees[s].idPrototypeIndex = getPrototypeIndex(_patch.trees[s].idPrototype);
                        if (_patch.trees[s].idPrototypeIndex != -1) {
                            // -1 for LOD and fade id means the tree starts with no level shown and
                            // no fade in progress.
                            _patch.trees[s].currentLOD = -1;
                            _patch.trees[s].currentCrossFadeId = -1;
                            // Inserted by its world x and z into this patch's quad tree; true
                            // marks it as coming from trees rather than treesNoGroup.
                            quads[patchID].checkTreesAdd(_patch.trees[s].getPosWorld().x, _patch.trees[s].getPosWorld().z, _patch.trees[s], patchID, true);
                        } else {
                            // The tree is marked with noNull false, so later passes skip it, and
                            // its index is kept for EditDataFile.
                            _patch.trees[s].noNull = false;
                            treesNullFix.Add(s);
                        }
                    }
                }

                // EditDataFile is only called if at least one tree failed; false selects the trees
                // array, true in the matching call below selects treesNoGroup.
                if (treesNullFix.Count > 0) {
                    _patch.EditDataFile(false, null, 0, treesNullFix, -1);
                }
            }
            // Same pass over ungrouped trees, inserted with false as the last argument.
            if (_patch.treesNoGroup != null) {
                for (int s = 0; s < _patch.treesNoGroup.Length; s++) {
                    if (_patch.treesNoGroup[s] != null && _patch.treesNoGroup[s].noNull) {
                        _patch.treesNoGroup[s].idPrototypeIndex = getPrototypeIndex(_patch.treesNoGroup[s].idPrototype);
                        if (_patch.treesNoGroup[s].idPrototypeIndex != -1) {
                            _patch.treesNoGroup[s].currentLOD = -1;
                            _patch.treesNoGroup[s].currentCrossFadeId = -1;
                            // Same insertion as for grouped trees, but with false to mark the
                            // ungrouped array.
                            quads[patchID].checkTreesAdd(_patch.treesNoGroup[s].getPosWorld().x, _patch.treesNoGroup[s].getPosWorld().z, _patch.treesNoGroup[s], patchID, false);
                        } else {
                            _patch.treesNoGroup[s].noNull = false;
                            treesNoGroupNullFix.Add(s);
                        }
                    }
                }

                // Passes the failed ungrouped indices on, with true as the first argument.
                if (treesNoGroupNullFix.Count > 0) {
                    _patch.EditDataFile(true, null, 0, treesNoGroupNullFix, -1);
                }
            }

        }

        /// <summary>
        /// Builds the quad tree for patch slot id, centered on that patch. It is called after
        /// patches[id] is set, and it overwrites quads[id].
        /// </summary>
        private void createQuadTree(int id) {
            // Center X is (stepX - jump.x) * sizePatch + jumpPos.x + sizePatch / 2, and Z uses
            // stepY, jump.z and jumpPos.z the same way. With stepX 3, jump.x 1, sizePatch 1000 and
            // jumpPos.x 0, the center X is 2 * 1000 + 500 = 2500.
            quads[id] = new AltTreesQuad((patches[id].stepX - jump.x) * altTreesMain.altTreesManagerData.sizePatch + jumpPos.x + altTreesMain.altTreesManagerData.sizePatch / 2f,
                (patches[id].stepY - jump.z) * altTreesMain.altTreesManagerData.sizePatch + jumpPos.z + altTreesMain.altTreesManagerData.sizePatch / 2f,
                altTreesMain.altTreesManagerData.sizePatch, id, 0, altTreesMain.altTreesManagerData.maxLOD, altTreesMain.altTreesManagerData.maxLOD - 1, this, 0);
        }
    }
}
