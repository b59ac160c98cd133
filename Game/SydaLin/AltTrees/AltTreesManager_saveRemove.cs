/*
 * Writes edits made to tree proxy objects back into the tree patches, removes single trees or
 * whole patches, chooses which camera the manager samples, and tears down the manager's meshes,
 * materials and pooled colliders. saveTrees walks the cameras array, whose entries can carry an
 * AltTreeInstance, and compares each one with its stored tree. It then updates that tree in place
 * or moves it to another patch, applies removals queued in treesCameras, and returns every patch
 * it touched. At its end it calls clearCameras, which normally resets cameras and treesCameras to
 * a single slot. The manager's patches and quads arrays are parallel: the removal and export
 * methods find a patch by index in patches and then act through the quad at that index. destroy
 * runs at most once, guarded by isDestroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SydaLin.AltTrees
{
	public partial class AltTreesManager : MonoBehaviour {

		/// <summary>
		/// Returns each patch whose data changed, with no duplicates; an empty array means no entry
		/// differed from its stored tree and nothing was queued for removal.
		/// </summary>
		public AltTreesPatch[] saveTrees(){
			// Reused for every entry; it is reassigned before each use.
			AltTreeInstance ai=null;
			bool isAddNewPatch=false;
			List<AltTreesPatch> patchesToDel=new List<AltTreesPatch>();
			// Filled through Contains checks, so a patch edited by several entries is listed once.
			List<AltTreesPatch> patchesToChange=new List<AltTreesPatch>();
			for(int a=0;a<cameras.Length;a++){
				// Reset for each entry because it decides, further down, whether that entry's
				// proxy object is destroyed.
				isAddNewPatch=false;
				if(cameras[a]!=null){
					// Entries without an AltTreeInstance, such as the real camera, are skipped.
					ai=cameras[a].GetComponent<AltTreeInstance>();
					if(ai!=null){
						// isObject selects the array the tree lives in: trees when false,
						// treesNoGroup when true; the two branches below differ only in that array
						// and in the flags passed to removeTree, reInitBillboards and
						// EditDataFile.
						if(ai.isObject==false){
							// att is a class field, not a local, so this overwrites shared state
							// that the quad calls below receive.
							att=ai.manager.patches[ai.patchID].trees[ai.idTree];

							// The tree counts as edited if any of these differ: the distance value
							// is above 0.0001, the Y rotation or the X/Y scale differs, or either
							// hue differs. An untouched proxy writes nothing.
							if(AltUtilities.fastDistanceSqrt(cameras[a].position,att.getPosWorld())>0.0001f || att.rotation.Equals(cameras[a].localRotation.eulerAngles.y)==false || att.widthScale!=cameras[a].localScale.x || att.heightScale!=cameras[a].localScale.y || att.color!=ai.hueLeave || att.colorBark!=ai.hueBark){
							
								// Only X and Z are tested against the quad's bound. A position
								// outside it means the tree must leave its current patch.
								if(quads[ai.patchID].bound.inBounds(cameras[a].position.x,
									cameras[a].position.z,
									0)==false) {

									isAddNewPatch=true;
									// The tree is taken out of its current quad before it is
									// re-homed, so it is not drawn twice.
									quads[ai.patchID].removeTree(att,false);

									// The world position is shifted by jump*sizePatch + jumpPos
									// before the lookup, so the patch is found in the same shifted
									// space that addPatch uses below.
									AltTreesPatch altNew =getPatch(cameras[a].position+jump*altTreesMain.altTreesManagerData.sizePatch
										+ jumpPos);
									AltTreesPatch altLast;
									// Two cases. When no usable patch exists (null, or altTreesId
									// of -1), the same tree record is rewritten and queued in the
									// patch's tempTrees. Otherwise the patch already exists, and
									// the tree is added to it as a new tree through addTrees.
									if(altNew==null || altNew.altTreesId==-1){
										// Patch steps are floor(shifted coordinate / sizePatch).
										// With sizePatch 1000 and no shift, x=2500 gives step 2
										// and x=-10 gives floor(-0.01) = -1.
										if(altNew==null) altNew=addPatch(Mathf.FloorToInt((cameras[a].position.x+jump.x*altTreesMain.altTreesManagerData.sizePatch + jumpPos.x)/altTreesMain.altTreesManagerData.sizePatch),
											Mathf.FloorToInt((cameras[a].position.z+jump.z*altTreesMain.altTreesManagerData.sizePatch + jumpPos.z)/altTreesMain.altTreesManagerData.sizePatch));

										// The stored position is local to the new patch, not to
										// the patch the tree came from.
										ai.manager.patches[ai.patchID].trees[ai.idTree].pos=altNew.getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);	
										ai.manager.patches[ai.patchID].trees[ai.idTree].pos2D=new Vector2(ai.manager.patches[ai.patchID].trees[ai.idTree].pos.x,ai.manager.patches[ai.patchID].trees[ai.idTree].pos.z);
										ai.manager.patches[ai.patchID].trees[ai.idTree].rotation=cameras[a].localRotation.eulerAngles.y;
										ai.manager.patches[ai.patchID].trees[ai.idTree].widthScale=cameras[a].localScale.x;
										ai.manager.patches[ai.patchID].trees[ai.idTree].heightScale=cameras[a].localScale.y;
										ai.manager.patches[ai.patchID].trees[ai.idTree].color=ai.hueLeave;
										ai.manager.patches[ai.patchID].trees[ai.idTree].colorBark=ai.hueBark;

										// The old owner is kept before altTreesPatch is
										// reassigned, because the removal block below must edit
										// the old patch's data file.
										altLast=ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch;
										ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch=altNew;
										// The record object goes on to live in tempTrees; the slot
										// that points to it is nulled further down.
										altNew.tempTrees.Add(ai.manager.patches[ai.patchID].trees[ai.idTree]);

									}
									else{
										// The record is still updated here, although addTrees
										// creates a separate tree in altNew from the same values.
										ai.manager.patches[ai.patchID].trees[ai.idTree].pos=altNew.getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);
										ai.manager.patches[ai.patchID].trees[ai.idTree].pos2D=new Vector2(ai.manager.patches[ai.patchID].trees[ai.idTree].pos.x,ai.manager.patches[ai.patchID].trees[ai.idTree].pos.z);
										ai.manager.patches[ai.patchID].trees[ai.idTree].rotation=cameras[a].localRotation.eulerAngles.y;
										ai.manager.patches[ai.patchID].trees[ai.idTree].widthScale=cameras[a].localScale.x;
										ai.manager.patches[ai.patchID].trees[ai.idTree].heightScale=cameras[a].localScale.y;
										ai.manager.patches[ai.patchID].trees[ai.idTree].color=ai.hueLeave;
										ai.manager.patches[ai.patchID].trees[ai.idTree].colorBark=ai.hueBark;

										altLast=ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch;
										ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch=altNew;
										// The prototype is looked up through the source patch by
										// the tree's idPrototype and handed to the target patch
										// before any tree of it is added there.
										altNew.checkTreePrototype(
											ai.manager.patches[ai.patchID].trees[ai.idTree].idPrototype,
											ai.manager.patches[ai.patchID].getAltTreePrototype(
												ai.manager.patches[ai.patchID].trees[ai.idTree].idPrototype));
										// The new tree is placed at the proxy's world position in
										// the patch altNew.altTreesId, with the rotation, height
										// and width just stored on the record.
										addTrees(new AddTreesPositionsStruct[]{
											new AddTreesPositionsStruct(cameras[a].position,ai.manager.patches[ai.patchID].getAltTreePrototype(ai.manager.patches[ai.patchID].trees[ai.idTree].idPrototype))},
											altNew.altTreesId,
											ai.manager.patches[ai.patchID].trees[ai.idTree].rotation,
											ai.manager.patches[ai.patchID].trees[ai.idTree].heightScale,
											ai.manager.patches[ai.patchID].trees[ai.idTree].widthScale,
											ai.hueLeave,
											ai.hueBark
											);
										if(patchesToChange.Contains(altNew)==false){
											patchesToChange.Add(altNew);
										}
									}
									{
										// Runs in both cases. The tree's id is dropped from the
										// old patch's data file and its slot in the source patch
										// is emptied. The false flag matches the trees array.
										List<int> removedIDs=new List<int>();
										removedIDs.Add(ai.idTree);
										altLast.EditDataFile(false,null,0,removedIDs,-1);
										ai.manager.patches[ai.patchID].trees[ai.idTree]=null;
									}

								}
								else{
									// Inside the bound the tree stays in its patch.
									// reInitBillboards is called before att.pos is overwritten, so
									// it still sees the old stored position next to the new world
									// position.
									quads[ai.patchID].reInitBillboards(att,cameras[a].position,true);
									att.pos=ai.manager.patches[ai.patchID].getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);
									att.pos2D=new Vector2(att.pos.x,att.pos.z);
									att.rotation=cameras[a].localRotation.eulerAngles.y;

									// The owner is set back to the current patch, so the
									// EditDataFile call below goes to this patch.
									ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch=ai.manager.patches[ai.patchID];
									ai.manager.patches[ai.patchID].trees[ai.idTree].widthScale=cameras[a].localScale.x;
									ai.manager.patches[ai.patchID].trees[ai.idTree].heightScale=cameras[a].localScale.y;
									ai.manager.patches[ai.patchID].trees[ai.idTree].color=ai.hueLeave;
									ai.manager.patches[ai.patchID].trees[ai.idTree].colorBark=ai.hueBark;

									// Passing null removals and the tree's id as the last argument
									// records a change to that one tree rather than a removal.
									ai.manager.patches[ai.patchID].trees[ai.idTree].altTreesPatch.EditDataFile(false,null,0,null,ai.idTree);
								}
								// The source patch's bound is rebuilt whether the tree left it or
								// was moved inside it, and that patch is always reported as
								// changed.
								ai.manager.patches[ai.patchID].recalculateBound();
								if(patchesToChange.Contains(ai.manager.patches[ai.patchID])==false){
									patchesToChange.Add(ai.manager.patches[ai.patchID]);
								}
								// The proxy is destroyed only when its tree moved to another
								// patch; an in-place edit keeps it.
								if(isAddNewPatch==true){
									DestroyImmediate(ai.gameObject);
								}
							}

						}
						else{
							// Same flow for a tree stored in treesNoGroup: removeTree receives
							// ai.isObject, which is true here, reInitBillboards receives false,
							// and EditDataFile receives true.
							att=ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree];
							if(AltUtilities.fastDistanceSqrt(cameras[a].position,att.getPosWorld())>0.0001f || att.rotation.Equals(cameras[a].localRotation.eulerAngles.y)==false || att.widthScale!=cameras[a].localScale.x || att.heightScale!=cameras[a].localScale.y || att.color!=ai.hueLeave || att.colorBark!=ai.hueBark){

								if(quads[ai.patchID].bound.inBounds(cameras[a].position.x,
									cameras[a].position.z,
									0)==false) {
									isAddNewPatch=true;
									quads[ai.patchID].removeTree(att,ai.isObject);

									AltTreesPatch altNew =getPatch(cameras[a].position+jump*altTreesMain.altTreesManagerData.sizePatch
										+ jumpPos);
									AltTreesPatch altLast;
									if(altNew==null || altNew.altTreesId==-1){
										if(altNew==null) altNew=addPatch(Mathf.FloorToInt((cameras[a].position.x+jump.x*altTreesMain.altTreesManagerData.sizePatch + jumpPos.x)/altTreesMain.altTreesManagerData.sizePatch),
											Mathf.FloorToInt((cameras[a].position.z+jump.z*altTreesMain.altTreesManagerData.sizePatch + jumpPos.z)/altTreesMain.altTreesManagerData.sizePatch));

										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos=altNew.getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);	
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos2D=new Vector2(ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos.x,ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos.z);
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].rotation=cameras[a].localRotation.eulerAngles.y;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].widthScale=cameras[a].localScale.x;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].heightScale=cameras[a].localScale.y;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].color=ai.hueLeave;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].colorBark=ai.hueBark;

										altLast=ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch=altNew;
										altNew.tempTrees.Add(ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree]);
									}
									else{
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos=altNew.getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos2D=new Vector2(ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos.x,ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].pos.z);
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].rotation=cameras[a].localRotation.eulerAngles.y;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].widthScale=cameras[a].localScale.x;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].heightScale=cameras[a].localScale.y;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].color=ai.hueLeave;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].colorBark=ai.hueBark;

										altLast=ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch;
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch=altNew;
										altNew.checkTreePrototype(
											ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].idPrototype,
											ai.manager.patches[ai.patchID].getAltTreePrototype(
												ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].idPrototype));
										addTrees(new AddTreesPositionsStruct[]{
											new AddTreesPositionsStruct(cameras[a].position,ai.manager.patches[ai.patchID].getAltTreePrototype(ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].idPrototype))},
											altNew.altTreesId,
											ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].rotation,
											ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].heightScale,
											ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].widthScale,
											ai.hueLeave,
											ai.hueBark);
										if(patchesToChange.Contains(altNew)==false){
											patchesToChange.Add(altNew);
										}
									}
									{
										List<int> removedIDs=new List<int>();
										removedIDs.Add(ai.idTree);
										// The true flag marks the id as belonging to treesNoGroup
										// in the data file.
										altLast.EditDataFile(true,null,0,removedIDs,-1);
										ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree]=null;
									}

								}
								else{
									quads[ai.patchID].reInitBillboards(att,cameras[a].position,false);
									att.pos=ai.manager.patches[ai.patchID].getTreePosLocal(cameras[a].position,jump,altTreesMain.altTreesManagerData.sizePatch);
									att.pos2D=new Vector2(att.pos.x,att.pos.z);
									att.rotation=cameras[a].localRotation.eulerAngles.y;

									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch=ai.manager.patches[ai.patchID];
									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].widthScale=cameras[a].localScale.x;
									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].heightScale=cameras[a].localScale.y;
									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].color=ai.hueLeave;
									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].colorBark=ai.hueBark;

									ai.manager.patches[ai.patchID].treesNoGroup[ai.idTree].altTreesPatch.EditDataFile(
										true,null,0,null,ai.idTree);
								}
								ai.manager.patches[ai.patchID].recalculateBound();
								if(patchesToChange.Contains(ai.manager.patches[ai.patchID])==false){
									patchesToChange.Add(ai.manager.patches[ai.patchID]);
								}
								if(isAddNewPatch==true){
									DestroyImmediate(ai.gameObject);
								}
							}
						}
					}
				}
				else if(treesCameras[a]!=null){
					if(treesCameras[a].isObject==false){

						// A treesCameras entry is a queued deletion. The tree at idTree is removed
						// from the quad and from the data file, its slot is nulled, and the
						// patch's bound is rebuilt.
						att=treesCameras[a].altTrees.trees[treesCameras[a].idTree];
						// Here the quad is indexed by altTreesId, not by patchID as in the
						// instance branches.
						quads[treesCameras[a].altTreesId].removeTree(att,false);

						List<int> removedIDs=new List<int>();
						removedIDs.Add(treesCameras[a].idTree);
						treesCameras[a].altTrees.EditDataFile(false,null,0,removedIDs,-1);
						treesCameras[a].altTrees.trees[treesCameras[a].idTree] = null;
						treesCameras[a].altTrees.recalculateBound();
						if(patchesToChange.Contains(treesCameras[a].altTrees)==false){
							patchesToChange.Add(treesCameras[a].altTrees);
						}
					}
					else{
						att=treesCameras[a].altTrees.treesNoGroup[treesCameras[a].idTree];
						quads[treesCameras[a].altTreesId].removeTree(att,true);
						
						List<int> removedIDs=new List<int>();
						removedIDs.Add(treesCameras[a].idTree);
						treesCameras[a].altTrees.EditDataFile(true,null,0,removedIDs,-1);
						treesCameras[a].altTrees.treesNoGroup[treesCameras[a].idTree] = null;
						treesCameras[a].altTrees.recalculateBound();
						if(patchesToChange.Contains(treesCameras[a].altTrees)==false){
							patchesToChange.Add(treesCameras[a].altTrees);
						}
					}
				}
			}
			isAddNewPatch=false;
			if(isAddNewPatch==false){
				// Quads refresh their trees once, after all edits, rather than once per edited
				// tree.
				for(int a=0;a<quads.Length;a++){
					if(quads[a]!=null){
						quads[a].goUpdateTrees();
					}
				}
			}
			else{
				for(int a=0;a<patchesToDel.Count;a++){

					removeAltTrees(patchesToDel[a],false);
					addPatch(patchesToDel[a],false);
				}
			}
			// clearCameras normally replaces treesCameras with a new one-slot array, so the
			// deletions applied above are not applied again on the next call.
			clearCameras();
			return patchesToChange.ToArray();

		}

		/// <summary>
		/// Removes trees inside a circle of radius around pos from the quad whose patch equals at.
		/// Returns true if any quad reported a removal, and only such quads are refreshed. Removed
		/// ids are collected into the two lists supplied by the caller.
		/// </summary>
		public bool removeTrees(Vector2 pos,float radius,AltTreesPatch at, List<int> removedTrees, List<int> removedTreesNoGroup, AltTree _tree=null){
			bool isRemoved=false;
			for(int a=0;a<quads.Length;a++){
				// The loop runs to quads.Length but indexes patches, so patches must be at least
				// as long as quads.
				if(patches[a]!=null && patches[a].Equals(at)){
					if(quads[a].removeTrees(pos,radius,at,removedTrees,removedTreesNoGroup,_tree)==true){
						quads[a].goUpdateTrees();
						isRemoved=true;
					}
				}
			}
			return isRemoved;
		}
		/// <summary>
		/// Rectangle variant: the area is pos with extents sizeX and sizeZ, limited to the
		/// candidates in att.
		/// </summary>
		public bool removeTrees(AltTreesTrees[] att, Vector2 pos, float sizeX, float sizeZ, AltTreesPatch at, List<int> removedTrees, List<int> removedTreesNoGroup){
			bool isRemoved=false;
			for(int a=0;a<quads.Length;a++){
				if(patches[a]!=null && patches[a].Equals(at)){
					if(quads[a].removeTrees(att, pos,sizeX,sizeZ,at,removedTrees,removedTreesNoGroup)==true){
						quads[a].goUpdateTrees();
						isRemoved=true;
					}
				}
			}
			return isRemoved;
		}

		/// <summary>
		/// Collects the trees in the given rectangle from each quad whose patch equals at. Returns
		/// an empty array when no patch matches.
		/// </summary>
		public AltTreesTrees[] getTreesForExport(Vector2 pos, float sizeX, float sizeZ, AltTreesPatch at){
			List<AltTreesTrees> trees=new List<AltTreesTrees>();
			for(int a=0;a<quads.Length;a++){
				if(patches[a]!=null && patches[a].Equals(at)){
				
					// A new list for each matching quad, so each quad fills only its own results
					// before they are appended.
					List<AltTreesTrees> treesTemp=new List<AltTreesTrees>();

					quads[a].getTreesForExport(pos, sizeX, sizeZ, at, treesTemp);

					trees.AddRange(treesTemp);

				}
			}
			return trees.ToArray();
		}

		/// <summary>
		/// Resets cameras and treesCameras to one slot, holding the camera to sample. If no
		/// suitable camera is found, both arrays are left as they were.
		/// </summary>
		public void clearCameras(){
			if(Application.isPlaying){
				if(altTreesMain.cameraMode==AltTrees.cameraModeEnum.mainCamera || altTreesMain.activeCamera==null){
					// Camera.main is used only if it exists, its object is active in the hierarchy
					// and the component is enabled.
					if(Camera.main!=null && Camera.main.gameObject.activeInHierarchy==true && Camera.main.enabled==true){
						cameras=new Transform[1];
						cameras[0]=Camera.main.transform;
						cameraTemp=Camera.main;
						treesCameras=new AtiTemp[1];

					}
					else{
						// Fallback: the first camera in Camera.allCameras that is active and
						// enabled.
						Camera[] camsTemp=Camera.allCameras;
						if(camsTemp!=null && camsTemp.Length>0){
							for(int a=0;a<camsTemp.Length;a++){
								if(camsTemp[a]!=null && camsTemp[a].gameObject.activeInHierarchy==true && camsTemp[a].enabled==true){
									cameras=new Transform[1];
									cameras[0]=camsTemp[a].transform;
									cameraTemp=camsTemp[a];
									treesCameras=new AtiTemp[1];
									// Setting a to the length ends the loop after the first match.
									a=camsTemp.Length;
								}
							}
						}
					}
				}
				else{
					
					// Any other camera mode with an assigned activeCamera uses that camera
					// directly.
					cameras=new Transform[1];
					cameras[0]=altTreesMain.activeCamera.transform;
					treesCameras=new AtiTemp[1];
					cameraTemp=altTreesMain.activeCamera;
				}
			}
			else if(camEditor!=null){
				// Outside play mode the editor camera is used, if one is set.
				cameras=new Transform[1];
				cameras[0]=camEditor.transform;
				cameraTemp=camEditor;
				treesCameras=new AtiTemp[1];
			}
		}

		/// <summary>
		/// Looks up a patch with the configured patch size; a null result means there is no patch
		/// at that position.
		/// </summary>
		AltTreesPatch getPatch(Vector3 pos){
			return altTreesMain.getPatch(pos,altTreesMain.altTreesManagerData.sizePatch);
		}
		/// <summary>
		/// Creates a patch at the given step coordinates and appends it to
		/// altTreesManagerData.patches; the manager's own patches and quads arrays are not touched
		/// here.
		/// </summary>
		AltTreesPatch addPatch(int _stepX,int _stepY){
			AltTreesPatch alt=new AltTreesPatch(_stepX,_stepY);
			alt.altTrees=altTreesMain;

			AltTreesPatch[] patchTemps=altTreesMain.altTreesManagerData.patches;
			// The array grows by one on each call, with every existing entry copied: a length of 3
			// becomes 4 and the new patch sits at index 3.
			altTreesMain.altTreesManagerData.patches=new AltTreesPatch[patchTemps.Length+1];
			for(int a=0;a<patchTemps.Length;a++){
				altTreesMain.altTreesManagerData.patches[a]=patchTemps[a];
			}
			altTreesMain.altTreesManagerData.patches[patchTemps.Length]=alt;
			return alt;
		}
		/// <summary>
		/// Passes false so destroy does not call DestroyImmediate on the game object while Unity is
		/// already destroying it.
		/// </summary>
		void OnDestroy(){
			destroy(false);
		}
		/// <summary>
		/// Disable and quit also destroy the manager's own game object once cleanup is done.
		/// </summary>
		void OnDisable(){
			destroy(true);
		}
		void OnApplicationQuit() {
			destroy(true);
		}
		/// <summary>
		/// Frees patch meshes, debug renderers, quads, pool materials and colliders, then sets
		/// isDestroyed.
		/// </summary>
		public void destroy(bool destroyThis){
			// The guard makes repeated calls, for example OnDisable followed by OnDestroy, do
			// nothing.
			if(isDestroyed==false){
				int a;
				int b;
				int c;
				int d;
				for(a=0;a<patches.Length;a++){
					if(patches[a]!=null){
						// Tree mesh objects are destroyed only outside play mode, and trees whose
						// currentLOD is -2 are skipped.
						if(Application.isPlaying==false && patches[a].trees!=null ){					
							for(b=0;b<patches[a].trees.Length;b++){
								if(patches[a].trees[b] !=null && patches[a].trees[b].goMesh!=null && patches[a].trees[b].currentLOD!=-2){
									if(Application.isPlaying==true){
										Destroy(patches[a].trees[b].goMesh);
									}
									else{
										DestroyImmediate(patches[a].trees[b].goMesh);
									}
								}
							}
						}
						// The tree arrays are dropped in both modes, whether or not their meshes
						// were destroyed.
						patches[a].trees=null;

						if(Application.isPlaying==false && patches[a].treesNoGroup!=null ){					
							for(c=0;c<patches[a].treesNoGroup.Length;c++){
								if(patches[a].treesNoGroup[c] !=null && patches[a].treesNoGroup[c].goMesh!=null && patches[a].treesNoGroup[c].currentLOD!=-2){
									if(Application.isPlaying==true){
										Destroy(patches[a].treesNoGroup[c].goMesh);
									}
									else{
										DestroyImmediate(patches[a].treesNoGroup[c].goMesh);
									}
								}
							}
						}
						patches[a].treesNoGroup=null;
						
						if(patches[a].rendersDebug!=null){
							for(d=0;d<patches[a].rendersDebug.Count;d++){
								DestroyImmediate(patches[a].rendersDebug[d]);
							}
							patches[a].rendersDebug.Clear();
						}
						// Patch and quad slots are nulled only when a quad exists at the same
						// index; without one the patch entry stays.
						if(quads!=null && quads.Length>a && quads[a]!=null){
							quads[a].removeMeshes();
							patches[a]=null;
							quads[a]=null;
						}
					}
				
				}
				quadsToRender.Clear();

				int initCol=0;
				int initBillboard=0;
				// In play mode this pass also records the highest collider and billboard collider
				// peaks seen across the pools, for the recommendations below.
				for(a=0;a<treesPoolArray.Length;a++){
					if(Application.isPlaying==true){
						if(treesPoolArray[a].collidersMaxCount>initCol){
							initCol=treesPoolArray[a].collidersMaxCount;
						}
						if(treesPoolArray[a].colliderBillboardsMaxCount>initBillboard){
							initBillboard=treesPoolArray[a].colliderBillboardsMaxCount;
						}
						Destroy(treesPoolArray[a].materialBillboard);
						Destroy(treesPoolArray[a].materialBillboardGroup);
						Destroy(treesPoolArray[a].materialBillboardCrossFade);
					}
					else{
						DestroyImmediate(treesPoolArray[a].materialBillboard);
						DestroyImmediate(treesPoolArray[a].materialBillboardGroup);
						DestroyImmediate(treesPoolArray[a].materialBillboardCrossFade);
					}
					treesPoolArray[a].treesToRender=null;
					for(b=0;b<treesPoolArray[a].objsArray.Length;b++){
						// materialsMeshCrossFade is read with the index bound by
						// materialsMesh.Length, so both arrays must be the same length.
						for(c=0;c<treesPoolArray[a].objsArray[b].materialsMesh.Length;c++){
							if(Application.isPlaying==true){
								Destroy(treesPoolArray[a].objsArray[b].materialsMesh[c]);
								Destroy(treesPoolArray[a].objsArray[b].materialsMeshCrossFade[c]);
							}
							else{
								DestroyImmediate(treesPoolArray[a].objsArray[b].materialsMesh[c]);
								DestroyImmediate(treesPoolArray[a].objsArray[b].materialsMeshCrossFade[c]);
							}
						}
					}
				}
				if(Application.isPlaying==true){
					collidersUsedList.Clear();
					// The list is set to null, not just emptied, so later code in play mode must
					// not use it without recreating it.
					collidersUsedList=null;

					for(a=0;a<treesPoolArray.Length;a++){

						for(b=0;b<treesPoolArray[a].colliderBillboardsArray.Count;b++){
							if(treesPoolArray[a].colliderBillboardsArray[b]!=null){
								DestroyImmediate(treesPoolArray[a].colliderBillboardsArray[b]);
							}
						}
						for(b=0;b<treesPoolArray[a].collidersArray.Count;b++){
							if(treesPoolArray[a].collidersArray[b]!= null){
								DestroyImmediate(treesPoolArray[a].collidersArray[b]);
							}
						}
					}
					Destroy(goCubeDebug.GetComponent<MeshRenderer>().sharedMaterial);
					Destroy(goCubeDebug);

					// Peaks are clamped to 40..3000; a peak of 10 is reported as 40 and a peak of
					// 5000 as 3000.
					initCol=Mathf.Clamp(initCol,40,3000);
					initBillboard=Mathf.Clamp(initBillboard,40,3000);
					
					// Example: a peak of 500 with an initial count of 300 gives 500 + floor(50) =
					// 550 as the suggested initial count and 550 + floor(275) = 825 as the
					// suggested max.
					if(initCol>altTreesMain.altTreesManagerData.initCollidersCountPool){
						initCol=Mathf.Clamp(initCol+Mathf.FloorToInt(initCol/10f),40,3000);
						altTreesMain.LogWarning("Recommended change \"Initial Collider Count\" from "
							+altTreesMain.altTreesManagerData.initCollidersCountPool
							+" to "+initCol
							+", and \"Max Colliders Count\" from "
							+altTreesMain.altTreesManagerData.collidersPerOneMaxPool
							+" to "+(initCol+Mathf.FloorToInt(initCol/2f))
							+".");
					}
					else if(initCol>altTreesMain.altTreesManagerData.collidersPerOneMaxPool){
						// Reached only when the peak fits the initial pool but exceeds the max, so
						// only the max is suggested, using the same +10% then +50% arithmetic.
						initCol=Mathf.Clamp(initCol+Mathf.FloorToInt(initCol/10f),40,3000);
						altTreesMain.LogWarning("Recommended change \"Max Colliders Count\" from "
							+altTreesMain.altTreesManagerData.collidersPerOneMaxPool
							+" to "+(initCol+Mathf.FloorToInt(initCol/2f))
							+".");
					}
					// Billboard colliders use the same checks and arithmetic as the colliders
					// above, against their own two settings.
					if(initBillboard>altTreesMain.altTreesManagerData.initColliderBillboardsCountPool){
						initBillboard=Mathf.Clamp(initBillboard+Mathf.FloorToInt(initBillboard/10f),40,3000);
						altTreesMain.LogWarning("Recommended change \"Initial Billboard Collider Count\" from "
							+altTreesMain.altTreesManagerData.initColliderBillboardsCountPool
							+" to "+initBillboard
							+", and \"Max Billboard Colliders Count\" from "
							+altTreesMain.altTreesManagerData.colliderBillboardsPerOneMaxPool
							+" to "+(initBillboard+Mathf.FloorToInt(initBillboard/2f))
							+".");
					}
					else if(initBillboard>altTreesMain.altTreesManagerData.colliderBillboardsPerOneMaxPool){
						initBillboard=Mathf.Clamp(
							initBillboard+Mathf.FloorToInt(initBillboard/10f),40,3000);
						altTreesMain.LogWarning("Recommended change \"Max Billboard Colliders Count\" from "
							+altTreesMain.altTreesManagerData.colliderBillboardsPerOneMaxPool
							+" to "+(initBillboard+Mathf.FloorToInt(initBillboard/2f))
							+".");
					}
				}
				else{
					DestroyImmediate (goCubeDebug.GetComponent<MeshRenderer> ().sharedMaterial);
					DestroyImmediate(goCubeDebug);
				}
				// objsToInit is a static list on AltTreesQuad, so clearing it affects every quad
				// that shares it.
				AltTreesQuad.objsToInit.Clear();
				isDestroyed=true;
				// Only OnDisable and OnApplicationQuit pass true and so remove the manager's own
				// game object.
				if(destroyThis==true){
					DestroyImmediate(gameObject);
				}
			}
		}
		/// <summary>
		/// Finds the first slot whose patch equals altT and frees its debug renderers and quad
		/// meshes. Nothing happens if no slot matches.
		/// </summary>
		public void removeAltTrees(AltTreesPatch altT, bool delPrototypes=true){
			int patchID=-1;
			for(int a=0;a<patches.Length;a++){
				if(patches[a]!=null && patches[a].Equals(altT)){
					patchID=a;
					break;
				}
			}

			if(patchID!=-1){
				// Only meshes in trees are destroyed here, and only outside play mode;
				// treesNoGroup is left alone.
				if(Application.isPlaying==false && patches[patchID].trees!=null ){					
					for(int c=0;c<patches[patchID].trees.Length;c++){
						if(patches[patchID].trees[c] !=null && patches[patchID].trees[c].goMesh!=null){
							DestroyImmediate(patches[patchID].trees[c].goMesh);
						}
					}
				}
				if(patches[patchID].rendersDebug!=null){
					for(int a=0;a<patches[patchID].rendersDebug.Count;a++){
						DestroyImmediate(patches[patchID].rendersDebug[a]);
					}
					patches[patchID].rendersDebug.Clear();
				}
				// The patch slot is nulled only together with an existing quad at the same index.
				if(quads[patchID]!=null){
					quads[patchID].removeMeshes();
					patches[patchID]=null;
					quads[patchID]=null;
				}
			}
		}

		/// <summary>
		/// Short form used by saveTrees: it forwards to the full addTrees overload with the listed
		/// rotation, scales and hues, and with the other flags fixed to false, 0f and a final true.
		/// </summary>
		public void addTrees(AddTreesPositionsStruct[] positions, int idAltTree, float rotation, float height,float width, Color hueLeaves ,Color hueBark){
			addTrees(positions, idAltTree, false, false, height, rotation, false, false, width, 0f , hueLeaves, hueBark , false, false, true);
		}
	}
}
