/*
 * Sets up tree rendering for a single tracked camera. Init runs once: it sizes the GPU instancing
 * batch buffers, binds a frame-plane extraction delegate through reflection, caches shader
 * property IDs and chooses the camera. Update forwards to UpdateFunk in play mode. LateUpdate
 * calls DrawMeshes only in play mode and only after Init has set isInit. In the editor, Init also
 * builds a hidden transparent debug cube. Most private fields are scratch values kept between
 * frames so per-frame code can reuse them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaLin.AltTrees {
	[ExecuteInEditMode()]
	public partial class AltTreesManager : MonoBehaviour {
		public AltTrees altTreesMain;
		/// <summary>
		/// Makes repeated Init calls return at once, and keeps LateUpdate from drawing before Init
		/// has run.
		/// </summary>
		private bool isInit = false;
		private Camera cameraTemp;
		public static Camera camEditor;

		/// <summary>
		/// Init replaces cameras with a one-element array and treesCameras with a one-slot array
		/// only when it finds a camera. If it finds none, both stay the empty arrays assigned here.
		/// </summary>
		public Transform[] cameras = new Transform[0];
		public AtiTemp[] treesCameras = new AtiTemp[0];
		public AtiTemp[] treesCamerasTemp = new AtiTemp[0];
		private Transform[] camerasTemp = new Transform[0];
		private AltTreesQuad[] quads = new AltTreesQuad[0];

		public Vector3 jump = new Vector3(0, 0, 0);
		public Vector3 jumpPos = new Vector3(0, 0, 0);

		[NonSerialized()]
		public AltTreesPool[] treesPoolArray = new AltTreesPool[0];
		public int[] treePrototypeIds = new int[0];
		public Dictionary<GameObject, AltTreesTrees> treesList = new Dictionary<GameObject, AltTreesTrees>();
		[NonSerialized()]
		private List<AltTreesTrees> collidersUsedList = new List<AltTreesTrees>();

		public List<AltTreesTrees> treesCrossFade = new List<AltTreesTrees>();

		public AltTreesPatch[] patches = new AltTreesPatch[0];

		private int genPerFrame;
		private GameObject goCubeDebug;

		Plane[] planes = new Plane[6];
		public List<AltTreesQuad> quadsToRender = new List<AltTreesQuad>();
		Quaternion quaternionIdentity = Quaternion.identity;
		private MaterialPropertyBlock propBlock;
		private bool GCCollect = false;
		private GameObject goTemp;

		Vector3 vectTemp;
		Vector3 _directionWind = new Vector3();
		Vector3 _directionWind2 = new Vector3();

		private Vector3 scaleTemp = new Vector3();

		Bounds boundsTemp;
		private bool isDestroyed = false;
		private Color colorTemp = new Color();
		private int genPerFrameTemp = 0;
		Action<Plane[], Matrix4x4> ExtractPlanes;
		public int drawGroupBillboardsCount;
		public int drawBillboardsCount;
		public int drawMeshesCount;
		public int drawBillboardsCrossFadeCount;
		public int drawMeshesCrossFadeCount;
		public int drawCollidersCount;
		public int drawColliderBillboardsCount;

		Vector2 uvs_0 = new Vector2(0.0f, 0.0f);
		Vector2 uvs_1 = new Vector2(1.0f / 3.0f, 0f);
		Vector2 uvs_2 = new Vector2(1.0f / 3.0f, 1.0f / 3.0f);
		Vector2 uvs_3 = new Vector2(0f, 1.0f / 3.0f);

		Vector2 uvs2_0 = new Vector2(-1f, -1f);
		Vector2 uvs2_1 = new Vector2(1f, -1f);
		Vector2 uvs2_2 = new Vector2(1f, 1f);
		Vector2 uvs2_3 = new Vector2(-1f, 1f);

		//vector for uv3
		Vector2 uvs3Vect = new Vector2(0.0f, 0.0f);

		//hash
		public static int HueVariationLeave_PropertyID;
		public static int HueVariationBark_PropertyID;
		public static int Alpha_PropertyID;
		public static int Ind_PropertyID;
		public static int smoothValue_PropertyID;
		public static int Color_PropertyID;
		public static int Width_PropertyID;
		public static int Height_PropertyID;
		public static int Rotation_PropertyID;
		public static int HueVariation_PropertyID;

		//instancing
		bool gpuInstancingSupport = false;
		private int gpuInstancingCount;

		/// <summary>
		/// Linear search that returns the index of the first matching id, or -1 if there is none.
		/// For ids {4, 7}, a call with 7 returns 1 and a call with 9 returns -1.
		/// </summary>
		int getPrototypeIndex(int idPrototype) {
			for (int i = 0; i < treePrototypeIds.Length; i++) {
				if (treePrototypeIds[i] == idPrototype) {
					return i;
				}
			}
			return -1;
		}

		public bool isSelectionTree = false;

		public void Init(AltTrees _altTreesMain) {
			if (isInit == true) {
				return;
			}
			// The batch arrays below are allocated only when instancing is supported. Otherwise
			// they stay null.
			gpuInstancingSupport = SystemInfo.supportsInstancing;
			if (gpuInstancingSupport == true) {
				gpuInstancingCount = 500;
				if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3 || SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLCore || SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Metal) {
					// On OpenGL ES 3, OpenGL Core and Metal the per-draw instance count is cut to
					// a quarter, so 500 becomes 125.
					gpuInstancingCount = gpuInstancingCount / 4;
				}
				// Every batch array has gpuInstancingCount entries and is indexed in parallel, so
				// slot i in each array describes the same billboard in one batch.
				attDrawBillboards = new AltTreesTrees[gpuInstancingCount];
				attDrawBillboardsCrossFade = new AltTreesTrees[gpuInstancingCount];
				matrixDrawBillboards = new Matrix4x4[gpuInstancingCount];
				alphaDrawBillboards = new float[gpuInstancingCount];
				widthDrawBillboards = new float[gpuInstancingCount];
				heightDrawBillboards = new float[gpuInstancingCount];
				rotationDrawBillboards = new float[gpuInstancingCount];
				hueDrawBillboards = new Vector4[gpuInstancingCount];
				hueLeaveDraw = new Vector4[gpuInstancingCount];
				hueBarkDraw = new Vector4[gpuInstancingCount];
				indDraw = new float[gpuInstancingCount];
				smoothDraw = new float[gpuInstancingCount];
			}
			// Binds GeometryUtility's non-public static Internal_ExtractPlanes(Plane[], Matrix4x4)
			// so frustum planes can be written into an existing array such as planes. If no such
			// method is found, mi is null, CreateDelegate throws, and isInit stays false.
			System.Reflection.MethodInfo mi = typeof(GeometryUtility).GetMethod("Internal_ExtractPlanes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new System.Type[] { typeof(Plane[]), typeof(Matrix4x4) }, null);
			ExtractPlanes = (Action<Plane[], Matrix4x4>)Delegate.CreateDelegate(typeof(Action<Plane[], Matrix4x4>), mi);
			//propBlock
			propBlock = new MaterialPropertyBlock();
			mpbTemp = new MaterialPropertyBlock();
			//hash
			HueVariationLeave_PropertyID = Shader.PropertyToID("_HueVariationLeave");
			HueVariationBark_PropertyID = Shader.PropertyToID("_HueVariationBark");
			Alpha_PropertyID = Shader.PropertyToID("_Alpha");
			Ind_PropertyID = Shader.PropertyToID("_Ind");
			smoothValue_PropertyID = Shader.PropertyToID("_smoothValue");
			Color_PropertyID = Shader.PropertyToID("_Color");
			Width_PropertyID = Shader.PropertyToID("_Width");
			Height_PropertyID = Shader.PropertyToID("_Height");
			Rotation_PropertyID = Shader.PropertyToID("_Rotation");
			HueVariation_PropertyID = Shader.PropertyToID("_HueVariation");
			// Play mode uses a value of 1 and edit mode uses 10.
			genPerFrame = 1;
			if (!Application.isPlaying) {
				genPerFrame = 10;
			}
			altTreesMain = _altTreesMain;
			// Far-off point, one million units on each axis, where the debug cube is parked.
			vectTemp = new Vector3(1000000f, 1000000f, 1000000f);
			if (Application.isPlaying == true) {
				// With cameraMode 0 or no activeCamera, Init takes Camera.main if it is active and
				// enabled. Otherwise it takes the first active, enabled camera in
				// Camera.allCameras. Any other case uses activeCamera directly.
				if (altTreesMain.cameraMode == 0 || altTreesMain.activeCamera == null) {
					if (Camera.main != null && Camera.main.gameObject.activeInHierarchy == true && Camera.main.enabled == true) {
						cameras = new Transform[1];
						cameras[0] = Camera.main.transform;
						treesCameras = new AtiTemp[1];
						cameraTemp = Camera.main;
					} else {
						Camera[] theCameras = Camera.allCameras;
						if (theCameras != null && theCameras.Length > 0) {
							for (int c = 0; c < theCameras.Length; c++) {
								if (theCameras[c] != null) {
									if (theCameras[c].gameObject.activeInHierarchy == true && theCameras[c].enabled == true) {
										cameras = new Transform[1];
										cameras[0] = theCameras[c].transform;
										treesCameras = new AtiTemp[1];
										cameraTemp = theCameras[c];
										// Pushes c to the end so the loop stops at the first
										// usable camera.
										c = theCameras.Length;
									}
								}
							}
						}
					}
				} else {
					cameras = new Transform[1];
					cameras[0] = altTreesMain.activeCamera.transform;
					treesCameras = new AtiTemp[1];
					cameraTemp = altTreesMain.activeCamera;
				}
			} else {
				// Outside play mode only the static camEditor is used. If it is null, the camera
				// arrays keep their earlier contents.
				if (camEditor != null) {
					cameras = new Transform[1];
					cameras[0] = camEditor.transform;
					cameraTemp = camEditor;
					treesCameras = new AtiTemp[1];
				}
			}

			if (Application.isEditor) {
				//cube debug
				goCubeDebug = GameObject.CreatePrimitive(PrimitiveType.Cube);
				// DestroyImmediate is used because Destroy is not allowed outside play mode. With
				// the collider gone, the cube takes no part in physics.
				DestroyImmediate(goCubeDebug.GetComponent<BoxCollider>());
				// Keeps the cube out of the hierarchy and out of saved scenes.
				goCubeDebug.hideFlags = HideFlags.HideAndDontSave;
				goCubeDebug.transform.position = vectTemp;
				// Works on a copy so the edits below do not change the primitive's shared default
				// material.
				matTemp = new Material(goCubeDebug.GetComponent<MeshRenderer>().sharedMaterial);
				matTemp.shaderKeywords = goCubeDebug.GetComponent<MeshRenderer>().sharedMaterial.shaderKeywords;
				matTemp.hideFlags = HideFlags.DontSave;
				Shader findShader = Shader.Find("Hidden/AltTrees/DebugCube");
				if (findShader == null) {
					// Fallback when the debug shader is missing: these are Standard-shader fade
					// settings, with source alpha and one-minus-source-alpha blending and no depth
					// writes.
					matTemp.SetFloat("_Mode", 2);
					matTemp.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
					matTemp.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
					matTemp.SetInt("_ZWrite", 0);
					matTemp.DisableKeyword("_ALPHATEST_ON");
					matTemp.EnableKeyword("_ALPHABLEND_ON");
					matTemp.DisableKeyword("_ALPHAPREMULTIPLY_ON");
				}
				else {
					matTemp.shader = findShader;
				}
				goCubeDebug.GetComponent<MeshRenderer>().sharedMaterial = matTemp;
				// The renderer keeps its own reference. Clearing matTemp lets the field serve as
				// scratch elsewhere without pointing at the debug material.
				matTemp = null;
			}
			isInit = true;
		}

		private AltTreesTrees[] attDrawBillboards;
		private AltTreesTrees[] attDrawBillboardsCrossFade;
		/// <summary>
		/// Number of slots currently filled in the matching batch arrays. The limit is
		/// gpuInstancingCount.
		/// </summary>
		private int attDrawBillboardsCount = 0;
		private int attDrawBillboardsCrossFadeCount = 0;

		MaterialPropertyBlock mpbTemp;
		private Matrix4x4[] matrixDrawBillboards;
		private float[] alphaDrawBillboards;
		private float[] widthDrawBillboards;
		private float[] heightDrawBillboards;
		private float[] rotationDrawBillboards;
		private Vector4[] hueDrawBillboards;

		private Vector4[] hueLeaveDraw;
		private Vector4[] hueBarkDraw;
		private float[] indDraw;
		private float[] smoothDraw;
		private int idCheck;
		private float floatTemp;
		private TreesToRender ttrTemp;
		private bool boolTemp;

		private void LateUpdate() {
			// LateUpdate runs after every Update in the frame, so drawing sees this frame's state.
			// Outside play mode nothing is drawn here.
			if (Application.isPlaying == true && isInit == true) {
				DrawMeshes();
			}
		}

		private int curLOD;
		float _speedWind;
		bool starStatWind = false;
		float tempFloatNext;

		private AltTreeInstance altTreeInstanceTemp;
		private Renderer rendererTemp;
		private Material matTemp;

		void Update() {
			// In edit mode UpdateFunk is not driven from Update.
			if (Application.isPlaying == true) {
				UpdateFunk();
			}
		}
		private int intTemp;

		AltTreesTrees att;
		AltTree at;
	}
}
