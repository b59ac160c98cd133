// Stand-in for the Unity engine: meshes, materials, cameras and frustum maths. Nothing is
// rendered: Graphics records each draw call of the current frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On }
	public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
	public enum GraphicsDeviceType { Direct3D11 = 2, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17 }
}

namespace UnityEngine {
	using UnityEngine.Rendering;

	public enum PrimitiveType { Cube }
	public enum MeshTopology { Triangles = 0 }

	public static class Application {
		public static bool isPlaying = true;
		// The example plays the editor's part, so this runs as in the editor.
		public static bool isEditor = true;
	}

	public static class SystemInfo {
		/// <summary>
		/// These are plain fields that code can assign, while in Unity these members are read-only
		/// and report the running device.
		/// </summary>
		public static bool supportsInstancing = true;
		public static GraphicsDeviceType graphicsDeviceType = GraphicsDeviceType.Direct3D11;
	}

	public struct Matrix4x4 {
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
		public float this[int row, int col] {
			get {
				switch (row * 4 + col) {
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
				}
			}
			set {
				switch (row * 4 + col) {
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
				}
			}
		}
		public Vector3 GetPosition() { return new Vector3(m03, m13, m23); }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			Vector3 x = q * new Vector3(s.x, 0, 0), y = q * new Vector3(0, s.y, 0), z = q * new Vector3(0, 0, s.z);
			return new Matrix4x4 {
				m00 = x.x, m01 = y.x, m02 = z.x, m03 = pos.x,
				m10 = x.y, m11 = y.y, m12 = z.y, m13 = pos.y,
				m20 = x.z, m21 = y.z, m22 = z.z, m23 = pos.z,
				m33 = 1
			};
		}

		// OpenGL-style projection, as Unity's Camera.projectionMatrix.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar) {
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad / 2f);
			return new Matrix4x4 {
				m00 = f / aspect, m11 = f,
				m22 = (zFar + zNear) / (zNear - zFar), m23 = 2f * zFar * zNear / (zNear - zFar),
				m32 = -1f
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++) {
					float sum = 0;
					for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
					r[i, j] = sum;
				}
			return r;
		}
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value / 2f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) / 2f; center = min + extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
	}

	public struct Plane {
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 normal, float distance) { this.normal = normal; this.distance = distance; }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(normal, p) + distance; }
	}

	public static class GeometryUtility {
		// Planes of the frustum of a view-projection matrix, normals pointing inwards.
		static void Internal_ExtractPlanes(Plane[] planes, Matrix4x4 m) {
			for (int i = 0; i < 6; i++) {
				int row = i / 2;
				float sign = i % 2 == 0 ? 1f : -1f;
				Vector3 n = new Vector3(m[3, 0] + sign * m[row, 0], m[3, 1] + sign * m[row, 1], m[3, 2] + sign * m[row, 2]);
				float d = m[3, 3] + sign * m[row, 3], len = n.magnitude;
				planes[i] = new Plane(n / len, d / len);
			}
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			foreach (Plane p in planes) {
				Vector3 c = bounds.center, e = bounds.extents;
				float r = e.x * Math.Abs(p.normal.x) + e.y * Math.Abs(p.normal.y) + e.z * Math.Abs(p.normal.z);
				if (p.GetDistanceToPoint(c) + r < 0) return false;
			}
			return true;
		}
	}

	public class Shader : Object {
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		/// <summary>
		/// Any name gives a new Shader here, so the result is never null, while Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) {
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Texture2D : Object {
		// A blank placeholder: nothing reads its pixels or size.
		public Texture2D(int width, int height) { }
	}

	public class Material : Object {
		public Shader shader;
		readonly HashSet<string> keywords = new HashSet<string>();
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			keywords = new HashSet<string>(source.keywords);
			values = new Dictionary<string, object>(source.values);
		}
		public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords.Clear(); keywords.UnionWith(value); } }
		public void EnableKeyword(string k) { keywords.Add(k); }
		public void DisableKeyword(string k) { keywords.Remove(k); }
		public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
		/// <summary>
		/// This is true only for a name set through one of the Set methods, while Unity's
		/// HasProperty answers from the shader's declared properties whether or not a value was
		/// set.
		/// </summary>
		public bool HasProperty(string n) { return values.ContainsKey(n); }
		public void SetFloat(string n, float v) { values[n] = v; }
		public void SetInt(string n, int v) { values[n] = (float)v; }
		public void SetVector(string n, Vector4 v) { values[n] = v; }
		public void SetTexture(string n, Texture2D t) { values[n] = t; }
		public float GetFloat(string n) { return values.TryGetValue(n, out object v) && v is float f ? f : 0f; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public Vector4 GetVector(string n) { return values.TryGetValue(n, out object v) && v is Vector4 f ? f : Vector4.zero; }
	}

	public class MaterialPropertyBlock {
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		public void Clear() { values.Clear(); }
		public void SetFloat(int id, float v) { values[id] = v; }
		public void SetColor(int id, Color c) { values[id] = c; }
		public void SetFloatArray(int id, float[] v) { values[id] = (float[])v.Clone(); }
		public void SetVectorArray(int id, Vector4[] v) { values[id] = (Vector4[])v.Clone(); }
		public float GetFloat(int id) { return values.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		internal MaterialPropertyBlock Copy() {
			MaterialPropertyBlock b = new MaterialPropertyBlock();
			foreach (var pair in values) b.values[pair.Key] = pair.Value;
			return b;
		}
	}

	public class Mesh : Object {
		public Vector2[] uv, uv2, uv3;
		public Color[] colors;
		public Bounds bounds;
		public Vector3[] vertices {
			set {
				// Assigning vertices recalculates the bounds, as in Unity.
				bounds = value.Length == 0 ? new Bounds() : new Bounds(value[0], Vector3.zero);
				foreach (Vector3 v in value) bounds.Encapsulate(v);
			}
		}
		// Nothing is drawn here, so the indices are not kept.
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { }

		internal static Mesh Cube() {
			Mesh m = new Mesh { name = "Cube" };
			List<Vector3> v = new List<Vector3>();
			// Only the eight corners are set, with no triangles, which gives the same unit bounds
			// about the origin, while Unity's cube mesh has 24 vertices, four per face.
			for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
			m.vertices = v.ToArray();
			return m;
		}
	}

	public class Renderer : Component {
		public Material[] sharedMaterials = new Material[0];
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties.Copy(); }
		public float GetBlockFloat(int id) { return block.GetFloat(id); }
		internal override Component CloneFor(GameObject go) {
			Renderer r = (Renderer)base.CloneFor(go);
			r.sharedMaterials = (Material[])sharedMaterials.Clone();
			r.block = block.Copy();
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		/// <summary>
		/// This stays at 16:9 until assigned, while Unity derives the aspect from the width and
		/// height of the screen or target until it is set.
		/// </summary>
		public float aspect = 16f / 9f;

		public static Camera main {
			get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}
		public static Camera[] allCameras {
			get {
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in GameObject.all)
					if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) list.Add(c);
				return list.ToArray();
			}
		}
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }
		// World to view space, where the camera looks down -z as in OpenGL.
		public Matrix4x4 worldToCameraMatrix {
			get {
				Quaternion inv = Quaternion.Inverse(transform.rotation);
				Matrix4x4 m = Matrix4x4.TRS(-(inv * transform.position), inv, Vector3.one);
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
	}

	public class DrawCall {
		public Mesh mesh;
		public Material material;
		public int submesh;
		public Matrix4x4[] matrices;
	}

	public static class Graphics {
		// The draws of the frame under way; PlayerLoop.RunFrame starts each frame with none.
		public static readonly List<DrawCall> draws = new List<DrawCall>();
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) {
			DrawMesh(mesh, Matrix4x4.TRS(position, rotation, Vector3.one), material, layer, camera, submeshIndex, properties, castShadows);
		}
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) {
			// The layer, camera, property block and shadow flag are not recorded, so a DrawCall
			// cannot show them, while Unity applies the block and uses the camera and layer to
			// decide where the mesh is drawn.
			draws.Add(new DrawCall { mesh = mesh, material = material, submesh = submeshIndex, matrices = new[] { matrix } });
		}
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties, ShadowCastingMode castShadows) {
			// No check is made on count or on instancing support, while Unity allows at most 1023
			// instances in one call.
			draws.Add(new DrawCall { mesh = mesh, material = material, submesh = submeshIndex, matrices = matrices.Take(count).ToArray() });
		}
	}
}
