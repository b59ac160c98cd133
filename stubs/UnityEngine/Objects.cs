// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	[Flags]
	public enum HideFlags { DontSave = 52, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public class Object {
		string objName = "";
		internal bool destroyed;
		public HideFlags hideFlags;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return !IsAlive(a) && !IsAlive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Only the short type name is used here, where Unity's text gives the type with its
		/// namespace, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroy takes effect at the end of the frame, as in Unity; DestroyImmediate at once.
		public static void Destroy(Object obj) { if (IsAlive(obj)) PlayerLoop.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }

		/// <summary>
		/// This works only when the original is a GameObject: for a component the cast gives null
		/// and the call throws NullReferenceException, where Unity copies the component's whole
		/// object and returns the copied component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)(original as GameObject).Clone(); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = (copy as GameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

	}

	public class GameObject : Object {

		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool activeSelfValue = true;
		public Transform transform { get; private set; }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			this.components.Add(transform);
			all.Add(this);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Turning an object off does nothing more in this stub, unlike Unity, which sends
		/// OnDisable to its enabled behaviours.
		/// </summary>
		public void SetActive(bool value) {
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			if (value) PlayerLoop.Awaken(this);
		}

		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			// Every primitive type gets a cube mesh in this stub, while Unity gives each type its
			// own mesh.
			go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			// A box collider is added for every type here, while Unity gives a sphere collider,
			// capsule collider or mesh collider to a sphere, capsule, plane or quad.
			go.AddComponent<BoxCollider>();
			return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			components.Add(c);
			if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.FindAllInChildren<T>(includeInactive); }

		internal override void DestroyNow() {
			base.DestroyNow();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.DestroyNow();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			all.Remove(this);
		}

		// Copies the hierarchy with its components; references inside it point at the copies.
		internal GameObject Clone() {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(map, null);
			copy.name = name + "(Clone)";
			foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Remap(c, map);
			PlayerLoop.Awaken(copy);
			return copy;
		}

		GameObject CloneTree(Dictionary<Object, Object> map, Transform parent) {
			GameObject copy = new GameObject(name);
			copy.activeSelfValue = activeSelfValue;
			copy.tag = tag;
			copy.hideFlags = hideFlags;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.CopyLocal(transform, parent);
			foreach (Component c in components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
				map[c] = cc;
				if (cc is MonoBehaviour mb) PlayerLoop.Register(mb, false);
			}
			foreach (Transform child in transform.children) child.gameObject.CloneTree(map, copy.transform);
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
						f.SetValue(c, copy);
					}
				}
			}
		}
	}

	public class Component : Object {
		GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }
		internal void Attach(GameObject go) { owner = go; }
		internal virtual Component CloneFor(GameObject go) {
			// MemberwiseClone copies every field, private and non-serialized ones included, and
			// Remap then rewrites them, whereas Unity's copy carries only serialized fields, so
			// other fields start from their initializers.
			Component c = (Component)MemberwiseClone();
			c.owner = go;
			return c;
		}
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(); }
		internal override void DestroyNow() {
			if (destroyed) return;
			base.DestroyNow();
			if (owner != null && !(this is Transform)) {
				owner.components.Remove(this);
				if (this is MonoBehaviour mb) PlayerLoop.Unregister(mb);
			}
		}
	}

	public class Transform : Component {
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyLocal(Transform source, Transform parent) {
			localPosition = source.localPosition;
			localRotation = source.localRotation;
			localScale = source.localScale;
			if (parent != null) { parentValue = parent; parent.children.Add(this); }
		}

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = p; rotation = r;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Vector3 position {
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}
		internal Vector3 InverseTransformVector(Vector3 d) {
			Vector3 v = Quaternion.Inverse(rotation) * d, s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		internal T FindInChildren<T>() {
			T self = gameObject.GetComponent<T>();
			if (self != null) return self;
			foreach (Transform child in children) {
				if (!child.gameObject.activeInHierarchy) continue;
				T c = child.FindInChildren<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		internal T[] FindAllInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !gameObject.activeInHierarchy) return;
			list.AddRange(gameObject.GetComponents<T>());
			foreach (Transform child in children) child.Collect(list, includeInactive);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class Coroutine {
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal bool done;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal override Component CloneFor(GameObject go) {
			MonoBehaviour m = (MonoBehaviour)base.CloneFor(go);
			m.awoken = m.started = false;
			m.coroutines = new List<Coroutine>();
			return m;
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine();
			c.stack.Push(routine);
			coroutines.Add(c);
			PlayerLoop.Advance(c);
			return c;
		}
		public void StopAllCoroutines() { coroutines.Clear(); }
	}
}
