using System.Collections.Generic;
using UnityEngine;
using SydaLin.AltTrees.FloatingOrigin;
using SydaLin.AltTrees.Physic;

namespace SydaLin.AltTrees {
	public partial class AltTreesManager : MonoBehaviour {

		public void UpdateFunk(){
			if(isDestroyed){
				if(this.gameObject!=null){
					DestroyImmediate(this.gameObject);
				}
				return;
			}

			if(cameras.Length==0){
				if(Application.isPlaying){
					if(altTreesMain.cameraMode==0 || altTreesMain.activeCamera==null){
						if(Camera.main!=null && Camera.main.gameObject.activeInHierarchy && Camera.main.enabled){
							cameras=new Transform[1];
							cameras[0]=Camera.main.transform;
							cameraTemp=Camera.main;
							treesCameras=new AtiTemp[cameras.Length];
						}else{
							Camera[] allCameras=Camera.allCameras;
							if(allCameras!=null && allCameras.Length>0){
								for(int i=0; i<allCameras.Length; i++){
									if(allCameras[i]!=null && allCameras[i].gameObject.activeInHierarchy && allCameras[i].enabled){
										cameras=new Transform[1];
										cameras[0]=allCameras[i].transform;
										treesCameras=new AtiTemp[cameras.Length];
										cameraTemp=allCameras[i];
										i=allCameras.Length;
									}
								}
							}
						}
					}else{
						cameras=new Transform[1];
						cameras[0]=altTreesMain.activeCamera.transform;
						treesCameras=new AtiTemp[cameras.Length];
						cameraTemp=altTreesMain.activeCamera;
					}
				}else{
					if(camEditor!=null){
						cameras=new Transform[1];
						cameras[0]=camEditor.transform;
						cameraTemp=camEditor;
						treesCameras=new AtiTemp[cameras.Length];

					}
				}

				if(cameras.Length==0){
					return;
				}
			}else{
				for(int i=0; i<cameras.Length; i++){
					if(cameras[i]==null){
						Debug.LogError("cameras[c] == null");
						return;
					}
				}
			}
			if(isSelectionTree){
				for(int i=0; i<cameras.Length; i++){
					altTreeInstanceTemp=cameras[i].GetComponent<AltTreeInstance>();
					if(altTreeInstanceTemp!=null){
						cameras[i].localRotation=Quaternion.Euler(0,cameras[i].localRotation.eulerAngles.y,0);
						if(!cameras[i].localScale.Equals(altTreeInstanceTemp.scaleTempStar)){
							altTreeInstanceTemp.scaleTempStar.y=cameras[i].localScale.y;
							if(cameras[i].localScale.x!=altTreeInstanceTemp.scaleTempStar.x){
								altTreeInstanceTemp.scaleTempStar.x=cameras[i].localScale.x;
								altTreeInstanceTemp.scaleTempStar.z=cameras[i].localScale.x;
							}else{
								altTreeInstanceTemp.scaleTempStar.x=cameras[i].localScale.z;
								altTreeInstanceTemp.scaleTempStar.z=cameras[i].localScale.z;
							}
							cameras[i].localScale=altTreeInstanceTemp.scaleTempStar;
						}
						if(!altTreeInstanceTemp.hueLeave.Equals(altTreeInstanceTemp.hueLeaveStar) || !altTreeInstanceTemp.hueBark.Equals(altTreeInstanceTemp.hueBarkStar)){
							propBlock.Clear();
							propBlock.SetColor(HueVariationLeave_PropertyID, altTreeInstanceTemp.hueLeave);
							propBlock.SetColor(HueVariationBark_PropertyID, altTreeInstanceTemp.hueBark);
							patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].alphaPropBlockMesh=Mathf.Clamp(tempFloatNext/altTreesMain.altTreesManagerData.crossFadeTimeBillboard,0,1);
							patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].indPropBlockMesh=0;
							patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].smoothPropBlock=0;
							propBlock.SetFloat(Alpha_PropertyID,patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].alphaPropBlockMesh);
							propBlock.SetFloat(Ind_PropertyID,0);
							propBlock.SetFloat(smoothValue_PropertyID,0);
							cameras[i].GetComponent<MeshRenderer>().SetPropertyBlock(propBlock);
							altTreeInstanceTemp.hueLeaveStar=altTreeInstanceTemp.hueLeave;
							altTreeInstanceTemp.hueBarkStar=altTreeInstanceTemp.hueBark;
						}
					}
				}
				altTreeInstanceTemp=null;
			}

			_speedWind=AltWind.getSpeed();

			_directionWind=AltWind.getDirection();

			if(_speedWind>=0.01f){
				if(!starStatWind){
					for(int tpi=0; tpi<treePrototypeIds.Length; tpi++){
						if(treesPoolArray[tpi].tree.windMode!=WindMode.NoWind){
							if((treesPoolArray[tpi].tree.windMode==WindMode.GlobalWind && treesPoolArray[tpi].tree.windIntensity_TC!=0) || (treesPoolArray[tpi].tree.windMode==WindMode.Tree_Creator && treesPoolArray[tpi].tree.loadedConfig && treesPoolArray[tpi].tree.windIntensity_ST!=0)){
								for(int i=0; i<treesPoolArray[tpi].objsArray.Length; i++){
									for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMesh.Length; j++){
										treesPoolArray[tpi].objsArray[i].materialsMesh[j].EnableKeyword("ENABLE_ALTWIND");
									}
									for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade.Length; j++){
										treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].EnableKeyword("ENABLE_ALTWIND");
									}
								}
							}
						}
					}
					starStatWind=true;
				}

				for(int tpi=0; tpi<treePrototypeIds.Length; tpi++){
					if(!treesPoolArray[tpi].tree.windStar && treesPoolArray[tpi].tree.windMode!=WindMode.NoWind){
						if((treesPoolArray[tpi].tree.windMode==WindMode.GlobalWind && treesPoolArray[tpi].tree.windIntensity_TC!=0) || (treesPoolArray[tpi].tree.windMode==WindMode.Tree_Creator && treesPoolArray[tpi].tree.loadedConfig && treesPoolArray[tpi].tree.windIntensity_ST!=0)){
							for(int i=0; i<treesPoolArray[tpi].objsArray.Length; i++){
								for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMesh.Length; j++){
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].EnableKeyword("ENABLE_ALTWIND");
								}
								for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade.Length; j++){
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].EnableKeyword("ENABLE_ALTWIND");
								}
							}
							treesPoolArray[tpi].tree.windStar=true;
						}
					}
					if(treesPoolArray[tpi].tree.windMode==WindMode.Tree_Creator && treesPoolArray[tpi].tree.loadedConfig){
						if(treesPoolArray[tpi].tree.windIntensity_ST!=0){
							treesPoolArray[tpi].tree.calcWindParams_ST(ref _speedWind, ref _directionWind);
							for(int i=0; i<treesPoolArray[tpi].objsArray.Length; i++){
								for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMesh.Length; j++){
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindVector",treesPoolArray[tpi].tree._ST_WindVector);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindGlobal",treesPoolArray[tpi].tree._ST_WindGlobal);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindBranch",treesPoolArray[tpi].tree._ST_WindBranch);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindBranchTwitch",treesPoolArray[tpi].tree._ST_WindBranchTwitch);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindBranchWhip",treesPoolArray[tpi].tree._ST_WindBranchWhip);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindBranchAnchor",treesPoolArray[tpi].tree._ST_WindBranchAnchor);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindBranchAdherences",treesPoolArray[tpi].tree._ST_WindBranchAdherences);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindTurbulences",treesPoolArray[tpi].tree._ST_WindTurbulences);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf1Ripple",treesPoolArray[tpi].tree._ST_WindLeaf1Ripple);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf1Tumble",treesPoolArray[tpi].tree._ST_WindLeaf1Tumble);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf1Twitch",treesPoolArray[tpi].tree._ST_WindLeaf1Twitch);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf2Ripple",treesPoolArray[tpi].tree._ST_WindLeaf2Ripple);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf2Tumble",treesPoolArray[tpi].tree._ST_WindLeaf2Tumble);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindLeaf2Twitch",treesPoolArray[tpi].tree._ST_WindLeaf2Twitch);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindFrondRipple",treesPoolArray[tpi].tree._ST_WindFrondRipple);
									treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_ST_WindAnimation",treesPoolArray[tpi].tree._ST_WindAnimation);
								}
								for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade.Length; j++){
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindVector",treesPoolArray[tpi].tree._ST_WindVector);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindGlobal",treesPoolArray[tpi].tree._ST_WindGlobal);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindBranch",treesPoolArray[tpi].tree._ST_WindBranch);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindBranchTwitch",treesPoolArray[tpi].tree._ST_WindBranchTwitch);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindBranchWhip",treesPoolArray[tpi].tree._ST_WindBranchWhip);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindBranchAnchor",treesPoolArray[tpi].tree._ST_WindBranchAnchor);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindBranchAdherences",treesPoolArray[tpi].tree._ST_WindBranchAdherences);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindTurbulences",treesPoolArray[tpi].tree._ST_WindTurbulences);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf1Ripple",treesPoolArray[tpi].tree._ST_WindLeaf1Ripple);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf1Tumble",treesPoolArray[tpi].tree._ST_WindLeaf1Tumble);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf1Twitch",treesPoolArray[tpi].tree._ST_WindLeaf1Twitch);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf2Ripple",treesPoolArray[tpi].tree._ST_WindLeaf2Ripple);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf2Tumble",treesPoolArray[tpi].tree._ST_WindLeaf2Tumble);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindLeaf2Twitch",treesPoolArray[tpi].tree._ST_WindLeaf2Twitch);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindFrondRipple",treesPoolArray[tpi].tree._ST_WindFrondRipple);
									treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_ST_WindAnimation",treesPoolArray[tpi].tree._ST_WindAnimation);
								}
							}
						}
					}else if(treesPoolArray[tpi].tree.windMode==WindMode.GlobalWind){
						_directionWind2=_directionWind*_speedWind*treesPoolArray[tpi].tree.windBendCoefficient_TC*treesPoolArray[tpi].tree.windIntensity_TC;
						for(int i=0; i<treesPoolArray[tpi].objsArray.Length; i++){
							for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMesh.Length; j++){
								treesPoolArray[tpi].objsArray[i].materialsMesh[j].SetVector("_WindAltTree",new Vector4(_directionWind2.x,_directionWind2.y,_directionWind2.z,_speedWind*treesPoolArray[tpi].tree.windIntensity_TC*treesPoolArray[tpi].tree.windTurbulenceCoefficient_TC));
							}
							for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade.Length; j++){
								treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].SetVector("_WindAltTree",new Vector4(_directionWind2.x,_directionWind2.y,_directionWind2.z,_speedWind*treesPoolArray[tpi].tree.windIntensity_TC*treesPoolArray[tpi].tree.windTurbulenceCoefficient_TC));
							}
						}
					}
				}



			}else if(starStatWind){
				for(int tpi=0; tpi<treePrototypeIds.Length; tpi++){
					for(int i=0; i<treesPoolArray[tpi].objsArray.Length; i++){
						for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMesh.Length; j++){
							treesPoolArray[tpi].objsArray[i].materialsMesh[j].DisableKeyword("ENABLE_ALTWIND");
						}
						for(int j=0; j<treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade.Length; j++){
							treesPoolArray[tpi].objsArray[i].materialsMeshCrossFade[j].DisableKeyword("ENABLE_ALTWIND");
						}
					}

					treesPoolArray[tpi].tree.windStar=false;
				}
				starStatWind=false;
			}

			checkCrossFade();

			if(idCheck>=quads.Length){
				idCheck=0;
			}
			if(quads.Length>0 && quads[idCheck]!=null ){
				quads[idCheck].check(cameras,true,true);
				quads[idCheck].checkObjs(null,patches[idCheck],cameras);
			}
			idCheck++;

			if(altTreesMain.altTreesManagerData.drawDebugPatches!=altTreesMain.altTreesManagerData.drawDebugPatchesStar){
				for(int i=0; i<patches.Length; i++){
					if(patches[i]!=null && quads[i]!=null){
						quads[i].checkDebugPatches(altTreesMain.altTreesManagerData.drawDebugPatches);
					}
				}
				altTreesMain.altTreesManagerData.drawDebugPatchesStar=altTreesMain.altTreesManagerData.drawDebugPatches;
			}
			if(AltTreesQuad.objsToInit.Count>0){
				genPerFrameTemp=0;
				while(AltTreesQuad.objsToInit.Count>0 && genPerFrame>genPerFrameTemp){
					genPerFrameTemp++;
					if(patches!=null && patches.Length>AltTreesQuad.objsToInit[0].patchID && patches[AltTreesQuad.objsToInit[0].patchID]!=null && patches[AltTreesQuad.objsToInit[0].patchID].draw){
#if UNITY_EDITOR
						if(Application.isEditor && AltTreesQuad.objsToInit[0].rendersDebug==null){
							GameObject goCubeTemp=Instantiate(goCubeDebug);
							goCubeTemp.transform.position=new Vector3(AltTreesQuad.objsToInit[0].pos.x,1,AltTreesQuad.objsToInit[0].pos.y);
							goCubeTemp.transform.localScale=new Vector3(AltTreesQuad.objsToInit[0].size, 4, AltTreesQuad.objsToInit[0].size);
							propBlock.Clear();
							colorTemp.r=UnityEngine.Random.value;
							colorTemp.g=UnityEngine.Random.value;
							colorTemp.b=UnityEngine.Random.value;
							colorTemp.a=0.3f;
							propBlock.SetColor(Color_PropertyID, colorTemp);
							goCubeTemp.transform.parent=this.transform;
							goCubeTemp.name="debug_"+AltTreesQuad.objsToInit[0].LOD;
							goCubeTemp.hideFlags=HideFlags.DontSave;
							goCubeTemp.GetComponent<MeshRenderer>().SetPropertyBlock(propBlock);
							goCubeTemp.SetActive(false);
							AltTreesQuad.objsToInit[0].rendersDebug=goCubeTemp;
							if(patches[AltTreesQuad.objsToInit[0].patchID].rendersDebug==null){
								patches[AltTreesQuad.objsToInit[0].patchID].rendersDebug=new List<GameObject>();
							}
							patches[AltTreesQuad.objsToInit[0].patchID].rendersDebug.Add(goCubeTemp);
						}
#endif


						if(AltTreesQuad.objsToInit[0].treesCount!=0){
							if(AltTreesQuad.objsToInit[0].LOD<=AltTreesQuad.objsToInit[0].startBillboardsLOD || AltTreesQuad.objsToInit[0].isGenerateAllBillboardsOnStart){
								createMeshBillboards();
							}else{
								if(AltTreesQuad.objsToInit[0].meshes.Count>0){
									for(int i=0; i<AltTreesQuad.objsToInit[0].meshes.Count; i++){
										if(Application.isPlaying){
											Destroy(AltTreesQuad.objsToInit[0].meshes[i].mesh);
										}else{
											DestroyImmediate(AltTreesQuad.objsToInit[0].meshes[i].mesh);
										}
									}
									AltTreesQuad.objsToInit[0].meshes.Clear();
								}
								quadsToRender.Remove(AltTreesQuad.objsToInit[0]);
								AltTreesQuad.objsToInit[0].isInit=true;
							}
						}else{
							if(AltTreesQuad.objsToInit[0].meshes.Count>0){
								for(int i=0; i<AltTreesQuad.objsToInit[0].meshes.Count; i++){
									if(Application.isPlaying){
										Destroy(AltTreesQuad.objsToInit[0].meshes[i].mesh);
									}else{
										DestroyImmediate(AltTreesQuad.objsToInit[0].meshes[i].mesh);
									}
								}
								AltTreesQuad.objsToInit[0].meshes.Clear();
							}
							quadsToRender.Remove(AltTreesQuad.objsToInit[0]);
							AltTreesQuad.objsToInit[0].isInit=true;

							if(GCCollect){
								GCCollect=false;
							}
						}
					}
					AltTreesQuad.objsToInit.RemoveAt(0);
				}
			}else{
				if(GCCollect){
					GCCollect=false;
				}
			}
		}

        public void setFloatingOriginJump(Vector3 vector)
        {
            int step;
            step = (int)(vector.x / altTreesMain.altTreesManagerData.sizePatch);
            jump.x += step;
            vector.x -= altTreesMain.altTreesManagerData.sizePatch * step;

            step = (int)(vector.y / altTreesMain.altTreesManagerData.sizePatch);
            jump.y += step;
            vector.y -= altTreesMain.altTreesManagerData.sizePatch * step;

            step = (int)(vector.z / altTreesMain.altTreesManagerData.sizePatch);
            jump.z += step;
            vector.z -= altTreesMain.altTreesManagerData.sizePatch * step;

            jumpPos -= vector;

            for (int i = 0; i < quads.Length; i++)
            {
                if (quads[i] != null)
                {
                    quads[i].setFloatingOriginJump((patches[i].stepX - jump.x) * altTreesMain.altTreesManagerData.sizePatch + jumpPos.x + altTreesMain.altTreesManagerData.sizePatch / 2f, (patches[i].stepY - jump.z) * altTreesMain.altTreesManagerData.sizePatch + jumpPos.z + altTreesMain.altTreesManagerData.sizePatch / 2f);
                }
            }

            for (int k = 0; k < treesPoolArray.Length; k++)
            {
                for (int i = 0; i < treesPoolArray[k].treesToRenderCount; i++)
                {
                    if (treesPoolArray[k].treesToRender[i].noNull)
                    {
                        treesPoolArray[k].treesToRender[i].att.posWorldMesh=treesPoolArray[k].treesToRender[i].att.getPosWorld();
                        treesPoolArray[k].treesToRender[i].att.posWorldBillboard=treesPoolArray[k].treesToRender[i].att.posWorldMesh+new Vector3(0,treesPoolArray[treesPoolArray[k].treesToRender[i].att.idPrototypeIndex].tree.size*treesPoolArray[k].treesToRender[i].att.heightScale/2f+treesPoolArray[treesPoolArray[k].treesToRender[i].att.idPrototypeIndex].tree.up*treesPoolArray[k].treesToRender[i].att.heightScale,0);
                        treesPoolArray[k].treesToRender[i].att.bound.center=treesPoolArray[k].treesToRender[i].att.posWorldBillboard;
                        if(treesPoolArray[k].treesToRender[i].att.isBillboard){
                            treesPoolArray[k].treesToRender[i].att.matrixBillboard=Matrix4x4.TRS(treesPoolArray[k].treesToRender[i].att.posWorldBillboard,Quaternion.identity, Vector3.one);
                        }
                        if(treesPoolArray[k].treesToRender[i].att.isMesh){
                            scaleTemp.x=treesPoolArray[k].treesToRender[i].att.widthScale;
                            scaleTemp.y=treesPoolArray[k].treesToRender[i].att.heightScale;
                            scaleTemp.z=treesPoolArray[k].treesToRender[i].att.widthScale;
                            treesPoolArray[k].treesToRender[i].att.matrixMesh=Matrix4x4.TRS(treesPoolArray[k].treesToRender[i].att.posWorldMesh,Quaternion.AngleAxis(treesPoolArray[k].treesToRender[i].att.rotation, Vector3.up), scaleTemp);
                        }
                    }
                }
            }
            for (int k = 0; k < collidersUsedList.Count; k++)
            {
                collidersUsedList[k].collider.transform.position = collidersUsedList[k].getPosWorld();
            }
        }

	}
}
