/*
 * Builds the meshes that draw trees as billboards, and keeps the manager's lists of tracked
 * transforms and selected trees. getPlaneBillboard makes a single template quad.
 * createMeshBillboards takes the quad at the head of AltTreesQuad.objsToInit and packs one
 * billboard per tree into meshes for each prototype, splitting at 16249 billboards so a mesh's
 * 64996 vertices stay within the range of Unity's default 16-bit index buffer. addCamera and
 * removeCamera keep cameras and treesCameras as parallel arrays, so index k of one always pairs
 * with index k of the other. setSelectionTrees registers selected tree objects through addCamera
 * and locks their quads, and offSelectionTrees reverses the flag and the locks.
 */
using UnityEngine;
using System.Collections.Generic;
using SydaLin.AltTrees.Helpers;




namespace SydaLin.AltTrees
{
    public partial class AltTreesManager : MonoBehaviour
    {
		/// <summary>
		/// Builds one template billboard whose four vertices all sit at the origin; each corner is
		/// given only by uv2 as unit offsets (-1,-1), (1,-1), (1,1), (-1,1), and uv3 stays zero.
		/// The values are written through the shared uvs2_0..uvs2_3 fields, so those fields hold
		/// these unit values after the call. HideAndDontSave keeps the mesh out of the hierarchy
		/// and out of saved scenes.
		/// </summary>
		private Mesh getPlaneBillboard()
		{
			Mesh m=new Mesh();
			Vector3[] v=new Vector3[4];
			Vector2[] uv=new Vector2[4]{uvs_0,uvs_1,uvs_2,uvs_3};
			Vector2[] uv2=new Vector2[4];
			Vector2[] uv3=new Vector2[4];
			// Two triangles, 3-2-0 and 2-1-0, share the 0-2 diagonal; createMeshBillboards repeats
			// this winding for every billboard.
			int[] indices=new int[6]{3,2,0,2,1,0};
			
			
			v[0]=Vector3.zero;
			v[1]=Vector3.zero;
			v[2]=Vector3.zero;
			v[3]=Vector3.zero;
			
			uvs2_0.x=-1;
			uvs2_0.y=-1;
			
			uv2[0]=uvs2_0;
			
			uvs2_1.x=1;
			uvs2_1.y=-1;
			
			uv2[1]=uvs2_1;
			
			uvs2_2.x=1;
			uvs2_2.y=1;
			
			uv2[2]=uvs2_2;
			
			uvs2_3.x=-1;
			uvs2_3.y=1;
			
			uv2[3]=uvs2_3;
			
			
			m.vertices=v;
			m.uv=uv;
			m.uv2=uv2;
			m.uv3=uv3;
			
			
			
			m.SetIndices(indices, MeshTopology.Triangles, 0);
			
			m.hideFlags=HideFlags.HideAndDontSave;
			
			return m;
			
		}
		
		
		/// <summary>
		/// For each prototype of the quad's patch with a nonzero count in quad.treePrefabsCount,
		/// walks all of the quad's trees, writes four vertices for each tree of that prototype, and
		/// flushes a mesh whenever the buffers are full; the finished list then replaces
		/// quad.meshes.
		/// </summary>
		void createMeshBillboards()
		{
			List<MeshToRender> ls=new List<MeshToRender>();
			
			AltTreesQuad quad=AltTreesQuad.objsToInit[0];
			
			// A rendering quad at or below startBillboardsLOD is switched off, but the meshes
			// below are rebuilt in either case.
			if(quad.isRender)
			{
				if(quad.LOD<=quad.startBillboardsLOD)
				{
					quad.isRender=false;
				}
			}
			
				for(int i = 0; i < patches[quad.patchID].prototypes.Length; i++)
				{
					
					
					if(quad.treePrefabsCount.ContainsKey(patches[quad.patchID].prototypes[i].tree.id))
					{
						
						
						
						// _index comes from getPrototypeIndex and is stored in each MeshToRender,
						// while i only indexes this patch's prototypes array and appears in mesh
						// names.
						int _index=getPrototypeIndex(patches[quad.patchID].prototypes[i].tree.id);
						
						int _prefsCount=quad.treePrefabsCount[patches[quad.patchID].prototypes[i].tree.id];
						
						
						if(_prefsCount!=0)
						{
							
							Mesh me=new Mesh();
							
							
							int meshVertices;
							
							
							// Example: 20000 trees of a prototype give a first mesh of 16249
							// billboards, 64996 vertices and 97494 indices; 300 trees give arrays
							// for exactly 300 billboards.
							meshVertices=Mathf.Clamp(_prefsCount, 0, 16249);
							
							
							Vector3[] vertices=new Vector3[meshVertices*4];
							Vector2[] uv=new Vector2[meshVertices*4];
							Vector2[] uv2=new Vector2[meshVertices*4];
							Vector2[] uv3=new Vector2[meshVertices*4];
							Color[] colors=new Color[meshVertices*4];
							int[] tri=new int[meshVertices*6];
							
							
							int nMesh=0;
							int n=0;
							
							// In debug mode every mesh gets its own random opaque color, so the
							// split between meshes shows on screen.
							if(altTreesMain.altTreesManagerData.drawDebugBillboards)
							{
								
								
								colorTemp.r=UnityEngine.Random.value;
                                colorTemp.g=UnityEngine.Random.value;
                                colorTemp.b=UnityEngine.Random.value;
								colorTemp.a=1;
							}
							
							
							
							// att and at are manager fields, so the values they hold when this
							// loop stops are the ones the bounds padding uses.
							for(int j=0; j<quad.treesCount; j++)
							{
								att=patches[quad.patchID].trees[quad.trees[j].idTree];
								at=patches[quad.patchID].prototypes[i].tree;
								
								if(att!=null)
								{
									if(att.idPrototype==patches[quad.patchID].prototypes[i].tree.id)
									{
										if(n*4>=vertices.Length)
										{
											Debug.Log(n+", "+vertices.Length+", "+_prefsCount);
										}
										
										// All four vertices share one point, lifted from the
										// tree's billboard position by half the scaled size plus
										// the scaled up offset; for example size 10, heightScale
										// 1.2 and up 0.5 lift it by 6+0.6=6.6. The corners come
										// from the signed half-width and half-height in uv2, not
										// from the positions.
										vertices[n*4]=att.getPosWorldBillboard();
										vertices[n*4].y+=((at.size*att.heightScale/2f)+(at.up*att.heightScale));
										vertices[n*4+1]=vertices[n*4];
										vertices[n*4+2]=vertices[n*4];
										vertices[n*4+3]=vertices[n*4];
										
										uv[n*4]=uvs_0;
										uv[n*4+1]=uvs_1;
										uv[n*4+2]=uvs_2;
										uv[n*4+3]=uvs_3;
										
										
										if(!altTreesMain.altTreesManagerData.drawDebugBillboards)
										{
											colors[n*4]=att.color;
											colors[n*4+1]=att.color;
											colors[n*4+2]=att.color;
											colors[n*4+3]=att.color;
										}
										else
										{
											colors[n*4]=colorTemp;
											colors[n*4+1]=colorTemp;
											colors[n*4+2]=colorTemp;
											colors[n*4+3]=colorTemp;
										}
										
										
										uvs2_0.x=(-at.size*att.widthScale)/2;
										uvs2_0.y=(-at.size*att.heightScale)/2;
										uv2[n*4]=uvs2_0;
										
										uvs2_1.x=(at.size*att.widthScale)/2;
										uvs2_1.y=(-at.size*att.heightScale)/2;
										uv2[n*4+1]=uvs2_1;
										
										uvs2_2.x=(at.size*att.widthScale)/2;
										uvs2_2.y=(at.size*att.heightScale)/2;
										uv2[n*4+2]=uvs2_2;
										
										uvs2_3.x=(-at.size*att.widthScale)/2;
										uvs2_3.y=(at.size*att.heightScale)/2;
										uv2[n*4+3]=uvs2_3;
										
										
										// uv3.x carries the tree's rotation to every corner; uv3.y
										// stays zero.
										uvs3Vect.x=att.rotation;
										uv3[n*4]=uvs3Vect;
										uv3[n*4+1]=uvs3Vect;
										uv3[n*4+2]=uvs3Vect;
										uv3[n*4+3]=uvs3Vect;
										
										
										// Same index pattern as getPlaneBillboard, offset by 4 per
										// billboard; unfilled slots keep zero indices, so their
										// triangles collapse onto vertex 0 and cover no area.
										tri[n*6]=n*4+3;
										tri[n*6+1]=n*4+2;
										tri[n*6+2]=n*4;
										
										tri[n*6+3]=n*4+2;
										tri[n*6+4]=n*4+1;
										tri[n*6+5]=n*4;
										
										n++;
									}
								}
								else
								{
									Debug.LogError("att==null");
								}
								
								
								
								
								// Checked after every tree, but n only grows on a matching
								// prototype; when the buffers are full the mesh is finished,
								// stored and replaced by a fresh one.
								if(n>=meshVertices)
								{
									
									
									me.name="-mesh_"+i+"_"+quad.LOD;
									
									me.vertices=vertices;
									me.uv=uv;
									me.uv2=uv2;
									me.uv3=uv3;
									me.colors=colors;
									
									me.SetIndices(tri, MeshTopology.Triangles, 0);
									
									// Every vertex lies on a tree centre, so the computed bounds
									// would miss the expanded quads; they are padded by half the
									// width on x and z and by half the height plus the up offset
									// on y, using at and att as they stand at this point.
									Bounds b=me.bounds;
									
									b.max+=new Vector3(((at.size*att.widthScale)/2f), (((at.size*att.heightScale)/2f)+(at.up*att.heightScale)), ((at.size*att.widthScale)/2f));
									
									b.min-=new Vector3(((at.size*att.widthScale)/2f), (((at.size*att.heightScale)/2f)+(at.up*att.heightScale)), ((at.size*att.widthScale)/2f));
									
									me.bounds=b;
									
									me.hideFlags=HideFlags.HideAndDontSave;
									
									
									ls.Add(new MeshToRender(me, _index));
									
									
									
									me=new Mesh();
									
									
									
									
 									// The next buffers are sized from _prefsCount, nMesh and
 									// meshVertices and clamped to 16250 billboards; n restarts at
 									// zero so the new mesh fills from its first slot.
 									int meshVerticesNext=Mathf.Clamp(_prefsCount-nMesh*meshVertices+meshVertices, 0, 16250);
									
									vertices=new Vector3[meshVerticesNext*4];
									uv=new Vector2[meshVerticesNext*4];
									uv2=new Vector2[meshVerticesNext*4];
									uv3=new Vector2[meshVerticesNext*4];
									colors=new Color[meshVerticesNext*4];
									tri=new int[meshVerticesNext*6];
									
									n=0;
									
									if(altTreesMain.altTreesManagerData.drawDebugBillboards)
									{
										
										
										colorTemp.r=UnityEngine.Random.value;
										colorTemp.g=UnityEngine.Random.value;
										colorTemp.b=UnityEngine.Random.value;
										colorTemp.a=1;
									}
									
									
									nMesh++;
								}
								
							}
							
							// The last mesh is always added, named with '+' instead of '-', even
							// when it holds no billboards, as when the final tree exactly filled
							// the previous buffers.
							me.name="+mesh_"+i+"_"+quad.LOD;
							
							me.vertices=vertices;
							me.uv=uv;
							me.uv2=uv2;
							me.uv3=uv3;
							me.colors=colors;
							
							me.SetIndices(tri, MeshTopology.Triangles, 0);
							
							Bounds bb=me.bounds;
							
							bb.max+=new Vector3(((at.size*att.widthScale)/2f), (((at.size*att.heightScale)/2f)+(at.up*att.heightScale)), ((at.size*att.widthScale)/2f));
							
							bb.min-=new Vector3(((at.size*att.widthScale)/2f), (((at.size*att.heightScale)/2f)+(at.up*att.heightScale)), ((at.size*att.widthScale)/2f));
							
							me.bounds=bb;
							
							me.hideFlags=HideFlags.HideAndDontSave;
							
							
							ls.Add(new MeshToRender(me, _index));
							
						}
					}
				}
				// The quad's list is replaced only after all prototypes are built, and the quad is
				// not taken out of objsToInit here.
				quad.meshes.Clear();
				
				
				for(int i=0; i<ls.Count; i++)
				{
					quad.meshes.Add(ls[i]);
				}
				
				
				ls.Clear();
				
				GCCollect=true;
				
				quad.isInit=true;
				quad.isGenerateAllBillboardsOnStart=false;
		}
		
		/// <summary>
		/// Registers a transform with no AtiTemp entry.
		/// </summary>
		public void addCamera(Transform cam)
		{
			addCamera(cam, null);
		}
		
		
		/// <summary>
		/// Appends cam and att to the parallel arrays, growing each by one. A null cam is ignored,
		/// and a cam already in the list is left unchanged, including its old att. The lookup uses
		/// Equals and scans every entry.
		/// </summary>
		public void addCamera(Transform cam, AtiTemp att)
		{
			if(cam!=null)
			{
				
				bool isCamInList=false;
				
				for(int i=0; i<cameras.Length; i++)
				{
					
					if(cameras[i].Equals(cam))
					{
						isCamInList=true;
						break;
					}
				}
				
				
				
				if(!isCamInList)
				{
					
					// camerasTemp holds the old array only while it is copied.
					camerasTemp=cameras;
					cameras=new Transform[cameras.Length+1];
					
					
					for(int i=0; i<camerasTemp.Length; i++)
					{
						cameras[i]=camerasTemp[i];
					}
					
					cameras[camerasTemp.Length]=cam;
					
					
					treesCamerasTemp=treesCameras;
					treesCameras=new AtiTemp[treesCameras.Length+1];
					
					
					for(int i=0; i<treesCamerasTemp.Length; i++)
					{
						treesCameras[i]=treesCamerasTemp[i];
					}
					
					
					treesCameras[treesCamerasTemp.Length]=att;
					
				}
				
			}
		}
		
		/// <summary>
		/// Removes cam and its paired treesCameras entry, shrinking both arrays by one and keeping
		/// the others in order; null or unknown transforms change nothing. Example: removing B from
		/// [A,B,C] gives [A,C], and treesCameras keeps the entries of A and C.
		/// </summary>
		public void removeCamera(Transform cam)
		{
			if(cam!=null)
			{
				
				if(cameras.Length>0)
				{
					bool isCamInList=false;
					
					for(int i=0; i<cameras.Length; i++)
					{
						
						if(cameras[i].Equals(cam))
						{
							isCamInList=true;
							break;
						}
					}
					
					
					if(isCamInList)
					{
						
						int j=0;
						
						
						camerasTemp=cameras;
						cameras=new Transform[cameras.Length-1];
						
						
						treesCamerasTemp=treesCameras;
						treesCameras=new AtiTemp[treesCameras.Length-1];
						for(int i=0; i<camerasTemp.Length; i++)
						{
							if(!camerasTemp[i].Equals(cam))
							{
								cameras[j]=camerasTemp[i];
								
								treesCameras[j]=treesCamerasTemp[i];
								
								j++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Enters selection mode and, for each transform carrying an AltTreeInstance, ties it to
		/// its stored tree in trees when isObject is false or in treesNoGroup when it is true.
		/// Transforms without the component are skipped.
		/// </summary>
		public void setSelectionTrees(Transform[] trs)
		{
			isSelectionTree=true;
			
			for(int i=0; i<trs.Length; i++)
			{
				altTreeInstanceTemp=trs[i].GetComponent<AltTreeInstance>();
				
				if(altTreeInstanceTemp!=null)
				{
					if(!altTreeInstanceTemp.isObject)
					{
						if(patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree]!=null)
						{
							// When the stored tree's goMesh is another GameObject, this object
							// becomes a new tree: copyTree creates it, the instance is repointed
							// to its idTree, and the quad is told about it at its world x and z.
							if(!patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].goMesh.Equals(trs[i].gameObject))
							{
								altTreeInstanceTemp.idTree=copyTree(altTreeInstanceTemp.patchID, altTreeInstanceTemp.idTree, trs[i].gameObject, true).idTree;
								
								quads[altTreeInstanceTemp.patchID].checkTreesAdd(patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].getPosWorld().x, patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].getPosWorld().z, patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree], altTreeInstanceTemp.patchID, true);
							}
							
							
							// The selected transform is tracked like a camera, with an AtiTemp
							// describing its tree, and the quads around its position are locked.
							addCamera(trs[i], new AtiTemp(patches[altTreeInstanceTemp.patchID], altTreeInstanceTemp.patchID, altTreeInstanceTemp.idTree, altTreeInstanceTemp.isObject));
							
							quads[altTreeInstanceTemp.patchID].lockQuads(patches[altTreeInstanceTemp.patchID].trees[altTreeInstanceTemp.idTree].getPosWorld());
						}
						else
						{
							// A transform whose tree slot is empty is destroyed; Destroy is used
							// in play mode and DestroyImmediate in the editor, where Destroy is
							// not allowed.
							if(Application.isPlaying)
							{
								UnityEngine.Object.Destroy(trs[i].gameObject);
							}
							else
							{
								UnityEngine.Object.DestroyImmediate(trs[i].gameObject);
							}
						}
					}
					else
					{
						if(patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree]!=null)
						{
							if(!patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree].goMesh.Equals(trs[i].gameObject))
							{
								altTreeInstanceTemp.idTree=copyTree(altTreeInstanceTemp.patchID, altTreeInstanceTemp.idTree, trs[i].gameObject, false).idTree;
								
								quads[altTreeInstanceTemp.patchID].checkTreesAdd(patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree].getPosWorld().x, patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree].getPosWorld().z, patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree], altTreeInstanceTemp.patchID, false);
							}
							
							
							
							addCamera(trs[i], new AtiTemp(patches[altTreeInstanceTemp.patchID], altTreeInstanceTemp.patchID, altTreeInstanceTemp.idTree, altTreeInstanceTemp.isObject));
							
							
							quads[altTreeInstanceTemp.patchID].lockQuads(patches[altTreeInstanceTemp.patchID].treesNoGroup[altTreeInstanceTemp.idTree].getPosWorld());
						}
						else
						{
							if(Application.isPlaying)
							{
								UnityEngine.Object.Destroy(trs[i].gameObject);
							}
							else
							{
								UnityEngine.Object.DestroyImmediate(trs[i].gameObject);
							}
						}
					}
					
				}
			}
			
			// Clears the shared scratch reference so no component stays referenced after the call.
			altTreeInstanceTemp=null;
			
		}
		
		/// <summary>
		/// Leaves selection mode and unlocks every non-null quad; transforms registered by
		/// setSelectionTrees stay in cameras until removeCamera is called for them.
		/// </summary>
		public void offSelectionTrees()
		{
			isSelectionTree=false;
			
			for(int i=0; i<quads.Length; i++)
			{
				if(quads[i]!=null)
				{
					quads[i].unlockQuads();
				}
			}
		}

    }
}
