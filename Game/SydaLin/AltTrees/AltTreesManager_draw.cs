/*
 * Issues the per-frame draw calls for the tree system from state built elsewhere in the manager.
 * It first fills the frustum planes from the working camera, then draws the group billboard meshes
 * listed in quadsToRender, then walks every pool in treesPoolArray and draws its queued trees as
 * billboards and as LOD meshes. The choice of path depends on gpuInstancingSupport. The instanced
 * path packs per-tree matrices and shader values into shared scratch arrays and one reused
 * MaterialPropertyBlock, and submits DrawMeshInstanced in batches of up to gpuInstancingCount. The
 * plain path issues one DrawMesh per tree and submesh, using that tree's own property block.
 * Scratch values such as ttrTemp, floatTemp, curLOD and boolTemp are class fields reused across
 * all the loops rather than locals.
 */
namespace SydaLin.AltTrees
{
    using UnityEngine;
    using UnityEngine.Rendering;

    public partial class AltTreesManager : MonoBehaviour
    {
        /// <summary>
        /// Graphics.DrawMesh and DrawMeshInstanced queue draws only for the frame in which they are
        /// called, so the trees stay visible only while this runs every frame. It reads
        /// quadsToRender, patches, treesPoolArray and each pool's treesToRender as they already
        /// stand and does not change which trees are listed.
        /// </summary>
        public void DrawMeshes()
        {
            // Projection times world-to-camera, in that order, maps world points first into camera
            // space and then into clip space. Every TestPlanesAABB call below culls against
            // this.planes, so this step has to come before any of them.
            this.ExtractPlanes(this.planes, this.cameraTemp.projectionMatrix * this.cameraTemp.worldToCameraMatrix);

            // The statistics counters describe this call only and are not running totals, so all
            // of them go back to zero before anything is drawn.
            drawGroupBillboardsCount = 0;

            drawBillboardsCount = 0;

            drawMeshesCount = 0;

            drawBillboardsCrossFadeCount = 0;
            drawMeshesCrossFadeCount = 0;

            // Quads are not tested against this.planes here, so every mesh listed in quadsToRender
            // is submitted.
            if (altTreesMain.altTreesManagerData.hideGroupBillboards == false) //billboards
            {
                for (int i = 0; i < quadsToRender.Count; i++)
                {
                    for (int j = 0; j < quadsToRender[i].meshes.Count; j++)
                    {
                        // Position is the patch's step minus jump, scaled by sizePatch, plus
                        // jumpPos. For example, step (3,0,2), jump (1,0,1), sizePatch 100 and
                        // jumpPos (50,0,50) give (2,0,1)*100 + (50,0,50) = (250,0,150). The
                        // material comes from the pool entry named by materialId, and
                        // shadowsGroupBillboards goes straight to DrawMesh's castShadows flag.
                        Graphics.DrawMesh(quadsToRender[i].meshes[j].mesh, (patches[quadsToRender[i].patchID].step - jump) * altTreesMain.altTreesManagerData.sizePatch + jumpPos, Quaternion.identity, treesPoolArray[quadsToRender[i].meshes[j].materialId].materialBillboardGroup, 0, null, 0, null, altTreesMain.altTreesManagerData.shadowsGroupBillboards);

                        drawGroupBillboardsCount++;

                    }
                }
            }

            // Instanced path. Billboards are always batched here, while meshes are batched only
            // for trees whose own gpuInstancing flag is set.
            if (gpuInstancingSupport) //gpuInstancing
            {
                for (int i = 0; i < treesPoolArray.Length; i++)
                {
                    // The billboard batches hold only this pool's trees because they are drawn
                    // with this pool's mesh and materials. They start empty for each pool, and the
                    // flush after the tree loop empties them again, so no batch mixes pools.
                    attDrawBillboardsCount = 0;
                    attDrawBillboardsCrossFadeCount = 0;

                    // The per-tree flag is read once per pool. It decides only whether meshes are
                    // queued or drawn one by one; billboards do not check it.
                    boolTemp = treesPoolArray[i].tree.gpuInstancing;

                    // For object pools with a nonzero tree density, the cap scales the manager
                    // setting by (3 - 2 * tree density). For example, a manager value of 0.5 with
                    // a tree value of 0.75 gives 0.5 * (3 - 1.5) = 0.75, and a tree value of 1
                    // gives 0.5.
                    if (treesPoolArray[i].tree.densityObjects != 0 && treesPoolArray[i].tree.isObject)
                    {
                        floatTemp = altTreesMain.altTreesManagerData.densityObjects * (3.0f - treesPoolArray[i].tree.densityObjects * 2.0f);
                    }
                    else
                    {
                        // Any entry whose densityObjects is below 100 passes this cap.
                        floatTemp = 100;
                    }

                    for (int l = 0; l < treesPoolArray[i].treesToRenderCount; l++)
                    {
                        ttrTemp = treesPoolArray[i].treesToRender[l];
                        // Entries without noNull are skipped. The density test is strict, so an
                        // entry equal to the cap is not drawn.
                        if (ttrTemp.noNull && ttrTemp.att.densityObjects < floatTemp)
                        {
                            // The billboard has to be enabled globally, flagged on the tree and
                            // inside the frustum by its bounds.
                            if (altTreesMain.altTreesManagerData.hideBillboards == false && ttrTemp.att.isBillboard == true && GeometryUtility.TestPlanesAABB(this.planes, ttrTemp.att.bound))
                            {
                                // Cross-fading billboards go in their own batch because they are
                                // drawn with materialBillboardCrossFade instead of
                                // materialBillboard.
                                if (ttrTemp.att.isCrossFadeBillboard)
                                {
                                    attDrawBillboardsCrossFade[attDrawBillboardsCrossFadeCount] = ttrTemp.att;
                                    attDrawBillboardsCrossFadeCount++;

                                    // A full batch is submitted at once. For example, with
                                    // gpuInstancingCount 4 and ten visible cross-fading
                                    // billboards, batches go out at the 4th and 8th tree, and the
                                    // remaining 2 are drawn by the flush after the tree loop.
                                    if (attDrawBillboardsCrossFadeCount == gpuInstancingCount)
                                    {
                                        // Per-instance values are copied into scratch arrays that
                                        // the mesh batches also use. Each flush fills them right
                                        // before its own draw call, and the count passed to
                                        // DrawMeshInstanced limits which slots the drawn instances
                                        // read.
                                        for (int k = 0; k < attDrawBillboardsCrossFadeCount; k++)
                                        {
                                            matrixDrawBillboards[k] = attDrawBillboardsCrossFade[k].matrixBillboard;
                                            alphaDrawBillboards[k] = attDrawBillboardsCrossFade[k].alphaPropBlockBillboard;

                                            widthDrawBillboards[k] = attDrawBillboardsCrossFade[k].widthPropBlock;
                                            heightDrawBillboards[k] = attDrawBillboardsCrossFade[k].heightPropBlock;
                                            rotationDrawBillboards[k] = attDrawBillboardsCrossFade[k].rotation;

                                            hueDrawBillboards[k] = attDrawBillboardsCrossFade[k].huePropBlock;
                                        }

                                        // Clearing drops properties a mesh batch may have set on
                                        // the same block, such as Ind, smoothValue and the leaf
                                        // and bark hues, before the billboard arrays are set.
                                        mpbTemp.Clear();
                                        mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);

                                        mpbTemp.SetFloatArray(Width_PropertyID, widthDrawBillboards);
                                        mpbTemp.SetFloatArray(Height_PropertyID, heightDrawBillboards);
                                        mpbTemp.SetFloatArray(Rotation_PropertyID, rotationDrawBillboards);
                                        mpbTemp.SetVectorArray(HueVariation_PropertyID, hueDrawBillboards);

                                        // The bool setting maps to ShadowCastingMode, false to Off
                                        // and true to On.
                                        Graphics.DrawMeshInstanced(treesPoolArray[i].mesh, 0, treesPoolArray[i].materialBillboardCrossFade, matrixDrawBillboards, attDrawBillboardsCrossFadeCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsBillboards == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                        // Resetting the count lets the next trees overwrite the
                                        // batch slots from index 0.
                                        attDrawBillboardsCrossFadeCount = 0;
                                    }

                                    // This counts a cross-fading billboard when it is queued, even
                                    // if its batch has not been submitted yet.
                                    drawBillboardsCrossFadeCount++;
                                }
                                else
                                {
                                    // Plain billboards are batched the same way as the
                                    // cross-fading ones, but in attDrawBillboards and with
                                    // materialBillboard.
                                    attDrawBillboards[attDrawBillboardsCount] = ttrTemp.att;
                                    attDrawBillboardsCount++;

                                    if (attDrawBillboardsCount == gpuInstancingCount)
                                    {
                                        for (int k = 0; k < attDrawBillboardsCount; k++)
                                        {
                                            matrixDrawBillboards[k] = attDrawBillboards[k].matrixBillboard;
                                            alphaDrawBillboards[k] = attDrawBillboards[k].alphaPropBlockBillboard;

                                            widthDrawBillboards[k] = attDrawBillboards[k].widthPropBlock;
                                            heightDrawBillboards[k] = attDrawBillboards[k].heightPropBlock;
                                            rotationDrawBillboards[k] = attDrawBillboards[k].rotation;

                                            hueDrawBillboards[k] = attDrawBillboards[k].huePropBlock;
                                        }

                                        mpbTemp.Clear();
                                        mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);

                                        mpbTemp.SetFloatArray(Width_PropertyID, widthDrawBillboards);
                                        mpbTemp.SetFloatArray(Height_PropertyID, heightDrawBillboards);
                                        mpbTemp.SetFloatArray(Rotation_PropertyID, rotationDrawBillboards);
                                        mpbTemp.SetVectorArray(HueVariation_PropertyID, hueDrawBillboards);

                                        Graphics.DrawMeshInstanced(treesPoolArray[i].mesh, 0, treesPoolArray[i].materialBillboard, matrixDrawBillboards, attDrawBillboardsCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsBillboards == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                        attDrawBillboardsCount = 0;
                                    }
                                }

                                // Counts every billboard that passed the tests, both cross-fading
                                // and plain.
                                drawBillboardsCount++;
                            }

                            // This test is independent of the billboard one, so an entry with both
                            // isBillboard and isMesh set is submitted both ways in the same call.
                            if (altTreesMain.altTreesManagerData.hideMeshes == false && ttrTemp.att.isMesh == true && GeometryUtility.TestPlanesAABB(this.planes, ttrTemp.att.bound))
                            {
                                // Cross-fade ids 2, 3 and 5 select currentCrossFadeLOD, and every
                                // other id, including 1, 4, 6, -1 and any unlisted value, selects
                                // currentLOD. For example, id 3 with currentLOD 1 and
                                // currentCrossFadeLOD 2 gives curLOD 2, and id 4 with the same
                                // values gives 1.
                                if (ttrTemp.att.currentCrossFadeId == 1)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 2)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 3)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 4)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 5)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 6)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == -1)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }

                                // Only trees with instancing enabled are queued into batches; the
                                // others are drawn one call per submesh below.
                                if (boolTemp)
                                {
                                    if (ttrTemp.att.isCrossFadeMesh)
                                    {
                                        // Mesh batches are kept per LOD in objsArray, because each
                                        // LOD has its own mesh and materials. So each LOD fills
                                        // and flushes independently, and its counts persist across
                                        // trees until a flush resets them.
                                        treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount] = ttrTemp.att;
                                        treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount++;

                                        // This counts a cross-fading mesh when it is queued; the
                                        // batch itself may be drawn later.
                                        drawMeshesCrossFadeCount++;

                                        // The same full-batch rule as for billboards applies, with
                                        // gpuInstancingCount as the limit for each LOD's batch.
                                        if (treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount == gpuInstancingCount)
                                        {
                                            for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount; k++)
                                            {
                                                // matrixDrawBillboards and alphaDrawBillboards are
                                                // shared scratch buffers and here carry mesh
                                                // matrices and mesh alpha, not billboard data.
                                                matrixDrawBillboards[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].matrixMesh;

                                                alphaDrawBillboards[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].alphaPropBlockMesh;
                                                indDraw[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].indPropBlockMesh;
                                                smoothDraw[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].smoothPropBlock;

                                                hueLeaveDraw[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].color;
                                                hueBarkDraw[k] = treesPoolArray[i].objsArray[curLOD].attDrawCrossFade[k].colorBark;
                                            }

                                            mpbTemp.Clear();
                                            mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);
                                            mpbTemp.SetFloatArray(Ind_PropertyID, indDraw);
                                            mpbTemp.SetFloatArray(smoothValue_PropertyID, smoothDraw);
                                            mpbTemp.SetVectorArray(HueVariationLeave_PropertyID, hueLeaveDraw);
                                            mpbTemp.SetVectorArray(HueVariationBark_PropertyID, hueBarkDraw);

                                            // Each submesh is drawn as its own instanced call with
                                            // the same property block. The loop bound comes from
                                            // materialsMesh, so materialsMeshCrossFade needs at
                                            // least that many entries.
                                            for (int m = 0; m < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; m++)
                                            {
                                                Graphics.DrawMeshInstanced(treesPoolArray[i].objsArray[curLOD].mesh, m, treesPoolArray[i].objsArray[curLOD].materialsMeshCrossFade[m], matrixDrawBillboards, treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsMeshes == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                            }

                                            // Resets only this LOD's cross-fade batch; other LODs
                                            // keep their queued trees.
                                            treesPoolArray[i].objsArray[curLOD].attDrawCrossFadeCount = 0;
                                        }
                                    }
                                    else
                                    {
                                        // Plain meshes are queued in the LOD's attDraw batch.
                                        // Unlike the cross-fade branch, this does not raise
                                        // drawMeshesCrossFadeCount.
                                        treesPoolArray[i].objsArray[curLOD].attDraw[treesPoolArray[i].objsArray[curLOD].attDrawCount] = ttrTemp.att;
                                        treesPoolArray[i].objsArray[curLOD].attDrawCount++;

                                        // A full plain batch is drawn with materialsMesh instead
                                        // of the cross-fade materials; otherwise it matches the
                                        // cross-fade flush above.
                                        if (treesPoolArray[i].objsArray[curLOD].attDrawCount == gpuInstancingCount)
                                        {
                                            for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].attDrawCount; k++)
                                            {
                                                matrixDrawBillboards[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].matrixMesh;

                                                alphaDrawBillboards[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].alphaPropBlockMesh;
                                                indDraw[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].indPropBlockMesh;
                                                smoothDraw[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].smoothPropBlock;

                                                hueLeaveDraw[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].color;
                                                hueBarkDraw[k] = treesPoolArray[i].objsArray[curLOD].attDraw[k].colorBark;
                                            }

                                            mpbTemp.Clear();
                                            mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);
                                            mpbTemp.SetFloatArray(Ind_PropertyID, indDraw);
                                            mpbTemp.SetFloatArray(smoothValue_PropertyID, smoothDraw);
                                            mpbTemp.SetVectorArray(HueVariationLeave_PropertyID, hueLeaveDraw);
                                            mpbTemp.SetVectorArray(HueVariationBark_PropertyID, hueBarkDraw);

                                            for (int m = 0; m < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; m++)
                                            {
                                                Graphics.DrawMeshInstanced(treesPoolArray[i].objsArray[curLOD].mesh, m, treesPoolArray[i].objsArray[curLOD].materialsMesh[m], matrixDrawBillboards, treesPoolArray[i].objsArray[curLOD].attDrawCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsMeshes == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                            }

                                            treesPoolArray[i].objsArray[curLOD].attDrawCount = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // Trees with instancing turned off are drawn directly even
                                    // when the platform supports instancing. Each submesh gets one
                                    // DrawMesh with the tree's own matrix and propBlockMesh, and
                                    // shadowsMeshes is passed as the castShadows flag.
                                    if (ttrTemp.att.isCrossFadeMesh)
                                    {
                                        for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; k++)
                                        {
                                            Graphics.DrawMesh(treesPoolArray[i].objsArray[curLOD].mesh, ttrTemp.att.matrixMesh, treesPoolArray[i].objsArray[curLOD].materialsMeshCrossFade[k], 0, null, k, ttrTemp.att.propBlockMesh, altTreesMain.altTreesManagerData.shadowsMeshes);
                                        }

                                        // In this direct branch only cross-fading meshes raise the
                                        // cross-fade counter.
                                        drawMeshesCrossFadeCount++;
                                    }
                                    else
                                    {

                                        for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; k++)
                                        {
                                            Graphics.DrawMesh(treesPoolArray[i].objsArray[curLOD].mesh, ttrTemp.att.matrixMesh, treesPoolArray[i].objsArray[curLOD].materialsMesh[k], 0, null, k, ttrTemp.att.propBlockMesh, altTreesMain.altTreesManagerData.shadowsMeshes);
                                        }
                                    }
                                }

                                // Counts every mesh that passed the tests, whether it was queued
                                // or drawn directly.
                                drawMeshesCount++;
                            }
                        }
                    }

                    // Leftover partial batches of this pool are drawn here, before the next pool
                    // starts. Without this, the resets at the start of the next pool would drop
                    // them. When billboards are hidden, nothing was queued, so there is nothing to
                    // flush.
                    if (altTreesMain.altTreesManagerData.hideBillboards == false)
                    {
                        // The cross-fade leftover goes out first, then the plain one, each reusing
                        // the same scratch arrays and block in turn.
                        if (attDrawBillboardsCrossFadeCount != 0)
                        {
                            for (int k = 0; k < attDrawBillboardsCrossFadeCount; k++)
                            {
                                matrixDrawBillboards[k] = attDrawBillboardsCrossFade[k].matrixBillboard;
                                alphaDrawBillboards[k] = attDrawBillboardsCrossFade[k].alphaPropBlockBillboard;

                                widthDrawBillboards[k] = attDrawBillboardsCrossFade[k].widthPropBlock;
                                heightDrawBillboards[k] = attDrawBillboardsCrossFade[k].heightPropBlock;
                                rotationDrawBillboards[k] = attDrawBillboardsCrossFade[k].rotation;

                                hueDrawBillboards[k] = attDrawBillboardsCrossFade[k].huePropBlock;
                            }

                            mpbTemp.Clear();
                            mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);

                            mpbTemp.SetFloatArray(Width_PropertyID, widthDrawBillboards);
                            mpbTemp.SetFloatArray(Height_PropertyID, heightDrawBillboards);
                            mpbTemp.SetFloatArray(Rotation_PropertyID, rotationDrawBillboards);
                            mpbTemp.SetVectorArray(HueVariation_PropertyID, hueDrawBillboards);

                            // Same draw as the full-batch case, but with the partial count, so
                            // only the queued instances are drawn.
                            Graphics.DrawMeshInstanced(treesPoolArray[i].mesh, 0, treesPoolArray[i].materialBillboardCrossFade, matrixDrawBillboards, attDrawBillboardsCrossFadeCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsBillboards == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                            attDrawBillboardsCrossFadeCount = 0;
                        }


                        // Plain leftover billboards are drawn with materialBillboard and then
                        // reset, which leaves both billboard counts at zero when the pool
                        // iteration ends.
                        if (attDrawBillboardsCount != 0)
                        {
                            for (int k = 0; k < attDrawBillboardsCount; k++)
                            {
                                matrixDrawBillboards[k] = attDrawBillboards[k].matrixBillboard;
                                alphaDrawBillboards[k] = attDrawBillboards[k].alphaPropBlockBillboard;

                                widthDrawBillboards[k] = attDrawBillboards[k].widthPropBlock;
                                heightDrawBillboards[k] = attDrawBillboards[k].heightPropBlock;
                                rotationDrawBillboards[k] = attDrawBillboards[k].rotation;

                                hueDrawBillboards[k] = attDrawBillboards[k].huePropBlock;
                            }

                            mpbTemp.Clear();
                            mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);

                            mpbTemp.SetFloatArray(Width_PropertyID, widthDrawBillboards);
                            mpbTemp.SetFloatArray(Height_PropertyID, heightDrawBillboards);
                            mpbTemp.SetFloatArray(Rotation_PropertyID, rotationDrawBillboards);
                            mpbTemp.SetVectorArray(HueVariation_PropertyID, hueDrawBillboards);

                            Graphics.DrawMeshInstanced(treesPoolArray[i].mesh, 0, treesPoolArray[i].materialBillboard, matrixDrawBillboards, attDrawBillboardsCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsBillboards == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                            attDrawBillboardsCount = 0;
                        }
                    }

                    // Every LOD of this pool is checked, because queued meshes may sit in any of
                    // them. After this block all of this pool's mesh batch counts are zero again.
                    if (altTreesMain.altTreesManagerData.hideMeshes == false)
                    {
                        for (int k = 0; k < treesPoolArray[i].objsArray.Length; k++)
                        {
                            // Cross-fading leftovers of LOD k are drawn with
                            // materialsMeshCrossFade, one instanced call per submesh.
                            if (treesPoolArray[i].objsArray[k].attDrawCrossFadeCount != 0)
                            {
                                for (int j = 0; j < treesPoolArray[i].objsArray[k].attDrawCrossFadeCount; j++)
                                {
                                    matrixDrawBillboards[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].matrixMesh;

                                    alphaDrawBillboards[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].alphaPropBlockMesh;
                                    indDraw[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].indPropBlockMesh;
                                    smoothDraw[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].smoothPropBlock;

                                    hueLeaveDraw[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].color;
                                    hueBarkDraw[j] = treesPoolArray[i].objsArray[k].attDrawCrossFade[j].colorBark;
                                }

                                mpbTemp.Clear();
                                mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);
                                mpbTemp.SetFloatArray(Ind_PropertyID, indDraw);
                                mpbTemp.SetFloatArray(smoothValue_PropertyID, smoothDraw);
                                mpbTemp.SetVectorArray(HueVariationLeave_PropertyID, hueLeaveDraw);
                                mpbTemp.SetVectorArray(HueVariationBark_PropertyID, hueBarkDraw);

                                for (int m = 0; m < treesPoolArray[i].objsArray[k].materialsMesh.Length; m++)
                                {
                                    Graphics.DrawMeshInstanced(treesPoolArray[i].objsArray[k].mesh, m, treesPoolArray[i].objsArray[k].materialsMeshCrossFade[m], matrixDrawBillboards, treesPoolArray[i].objsArray[k].attDrawCrossFadeCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsMeshes == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                }

                                // The count is reset here because mesh batch counts are not
                                // cleared when a pool starts; this flush is what empties them.
                                treesPoolArray[i].objsArray[k].attDrawCrossFadeCount = 0;
                            }



                            // Plain leftovers of LOD k are drawn with materialsMesh and then reset
                            // in the same way.
                            if (treesPoolArray[i].objsArray[k].attDrawCount != 0)
                            {
                                for (int j = 0; j < treesPoolArray[i].objsArray[k].attDrawCount; j++)
                                {
                                    matrixDrawBillboards[j] = treesPoolArray[i].objsArray[k].attDraw[j].matrixMesh;

                                    alphaDrawBillboards[j] = treesPoolArray[i].objsArray[k].attDraw[j].alphaPropBlockMesh;
                                    indDraw[j] = treesPoolArray[i].objsArray[k].attDraw[j].indPropBlockMesh;
                                    smoothDraw[j] = treesPoolArray[i].objsArray[k].attDraw[j].smoothPropBlock;

                                    hueLeaveDraw[j] = treesPoolArray[i].objsArray[k].attDraw[j].color;
                                    hueBarkDraw[j] = treesPoolArray[i].objsArray[k].attDraw[j].colorBark;
                                }

                                mpbTemp.Clear();
                                mpbTemp.SetFloatArray(Alpha_PropertyID, alphaDrawBillboards);
                                mpbTemp.SetFloatArray(Ind_PropertyID, indDraw);
                                mpbTemp.SetFloatArray(smoothValue_PropertyID, smoothDraw);
                                mpbTemp.SetVectorArray(HueVariationLeave_PropertyID, hueLeaveDraw);
                                mpbTemp.SetVectorArray(HueVariationBark_PropertyID, hueBarkDraw);

                                for (int m = 0; m < treesPoolArray[i].objsArray[k].materialsMesh.Length; m++)
                                {
                                    Graphics.DrawMeshInstanced(treesPoolArray[i].objsArray[k].mesh, m, treesPoolArray[i].objsArray[k].materialsMesh[m], matrixDrawBillboards, treesPoolArray[i].objsArray[k].attDrawCount, mpbTemp, altTreesMain.altTreesManagerData.shadowsMeshes == false ? ShadowCastingMode.Off : ShadowCastingMode.On);
                                }

                                treesPoolArray[i].objsArray[k].attDrawCount = 0;
                            }
                        }
                    }
                }
            }
            else //not gpuInstancing
            {
                // Non-instanced path: no batching and no per-tree instancing flag. Each tree is
                // submitted at once with its own property block, so the scratch arrays and mpbTemp
                // are not used.
                for (int i = 0; i < treesPoolArray.Length; i++)
                {
                    // Same density cap as in the instanced path. For example, a manager value 0.5
                    // and tree value 0.75 give 0.75, and non-object pools get 100.
                    if (treesPoolArray[i].tree.densityObjects != 0 && treesPoolArray[i].tree.isObject)
                    {
                        floatTemp = altTreesMain.altTreesManagerData.densityObjects * (3.0f - treesPoolArray[i].tree.densityObjects * 2.0f);
                    }
                    else
                    {
                        floatTemp = 100;
                    }

                    for (int l = 0; l < treesPoolArray[i].treesToRenderCount; l++)
                    {
                        ttrTemp = treesPoolArray[i].treesToRender[l];
                        // Skips entries without noNull and those at or above the cap, as in the
                        // instanced path.
                        if (ttrTemp.noNull && ttrTemp.att.densityObjects < floatTemp)
                        {
                            if (altTreesMain.altTreesManagerData.hideBillboards == false && ttrTemp.att.isBillboard == true && GeometryUtility.TestPlanesAABB(this.planes, ttrTemp.att.bound))
                            {
                                if (ttrTemp.att.isCrossFadeBillboard)
                                {
                                    // posWorldBillboard is used as a position with identity
                                    // rotation. Per-tree values come from propBlockBillboards, and
                                    // shadowsBillboards is the castShadows flag.
                                    Graphics.DrawMesh(treesPoolArray[i].mesh, ttrTemp.att.posWorldBillboard, quaternionIdentity, treesPoolArray[i].materialBillboardCrossFade, 0, null, 0, ttrTemp.att.propBlockBillboards, altTreesMain.altTreesManagerData.shadowsBillboards);

                                    drawBillboardsCrossFadeCount++;
                                }
                                else
                                {
                                    Graphics.DrawMesh(treesPoolArray[i].mesh, ttrTemp.att.posWorldBillboard, quaternionIdentity, treesPoolArray[i].materialBillboard, 0, null, 0, ttrTemp.att.propBlockBillboards, altTreesMain.altTreesManagerData.shadowsBillboards);
                                }

                                // Counts both cross-fading and plain billboards, as in the
                                // instanced path.
                                drawBillboardsCount++;
                            }

                            // Checked separately from the billboard test, so an entry can be drawn
                            // as both a billboard and a mesh in one call.
                            if (altTreesMain.altTreesManagerData.hideMeshes == false && ttrTemp.att.isMesh == true && GeometryUtility.TestPlanesAABB(this.planes, ttrTemp.att.bound))
                            {
                                // Same LOD choice as the instanced path: ids 2, 3 and 5 use
                                // currentCrossFadeLOD, and all other ids use currentLOD.
                                if (ttrTemp.att.currentCrossFadeId == 1)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 2)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 3)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 4)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 5)
                                {
                                    curLOD = ttrTemp.att.currentCrossFadeLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == 6)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else if (ttrTemp.att.currentCrossFadeId == -1)
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }
                                else
                                {
                                    curLOD = ttrTemp.att.currentLOD;
                                }

                                // Each submesh of the chosen LOD is drawn with the matching
                                // cross-fade or plain material. The loop bound is
                                // materialsMesh.Length in both cases.
                                if (ttrTemp.att.isCrossFadeMesh)
                                {
                                    for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; k++)
                                    {
                                        Graphics.DrawMesh(treesPoolArray[i].objsArray[curLOD].mesh, ttrTemp.att.matrixMesh, treesPoolArray[i].objsArray[curLOD].materialsMeshCrossFade[k], 0, null, k, ttrTemp.att.propBlockMesh, altTreesMain.altTreesManagerData.shadowsMeshes);
                                    }

                                    drawMeshesCrossFadeCount++;
                                }
                                else
                                {
                                    for (int k = 0; k < treesPoolArray[i].objsArray[curLOD].materialsMesh.Length; k++)
                                    {
                                        Graphics.DrawMesh(treesPoolArray[i].objsArray[curLOD].mesh, ttrTemp.att.matrixMesh, treesPoolArray[i].objsArray[curLOD].materialsMesh[k], 0, null, k, ttrTemp.att.propBlockMesh, altTreesMain.altTreesManagerData.shadowsMeshes);
                                    }
                                }

                                // Counts every submitted mesh; only the cross-fade branch above
                                // also raises drawMeshesCrossFadeCount.
                                drawMeshesCount++;
                            }
                        }
                    }
                }
            }

            // ttrTemp is a class field, so clearing it stops the last entry from staying
            // referenced after the call returns.
            ttrTemp = null;
        }
    }
}
