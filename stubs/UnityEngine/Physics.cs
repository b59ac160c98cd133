// Stand-in for the Unity engine: colliders, ray casts and one-shot audio.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		// The ray in local space; returns the ray parameter of the first crossing, or -1.
		internal abstract float Intersect(Vector3 origin, Vector3 dir);
	}

	public class CapsuleCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override float Intersect(Vector3 o, Vector3 d) {
			Vector3 axis = Vector3.zero;
			axis[direction] = 1f;
			float half = Mathf.Max(0f, height / 2f - radius);
			Vector3 a = center - axis * half, b = center + axis * half;
			float best = -1f;
			// The side of the cylinder between the two caps.
			Vector3 od = o - a, dp = d - axis * Vector3.Dot(d, axis), op = od - axis * Vector3.Dot(od, axis);
			float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(dp, op), qc = Vector3.Dot(op, op) - radius * radius;
			float disc = qb * qb - 4f * qa * qc;
			if (qa > 1e-9f && disc >= 0f) {
				float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
				float along = Vector3.Dot(o + d * t - a, axis);
				if (t >= 0f && along >= 0f && along <= 2f * half) best = t;
			}
			foreach (Vector3 c in new[] { a, b }) {
				Vector3 oc = o - c;
				float sa = Vector3.Dot(d, d), sb = 2f * Vector3.Dot(oc, d), sc = Vector3.Dot(oc, oc) - radius * radius;
				float sd = sb * sb - 4f * sa * sc;
				if (sd < 0f) continue;
				float t = (-sb - Mathf.Sqrt(sd)) / (2f * sa);
				if (t >= 0f && (best < 0f || t < best)) best = t;
			}
			return best;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override float Intersect(Vector3 o, Vector3 d) {
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float lo = center[i] - size[i] / 2f, hi = center[i] + size[i] / 2f;
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return -1f; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return -1f;
			}
			// A ray that starts inside the box gives 0 here, so Physics.Raycast reports the box as
			// hit at the ray's origin, while Unity's Raycast does not detect a collider that the
			// ray starts inside.
			return tMin;
		}
	}

	public static class Physics {
		// The nearest enabled collider of an active object that the ray crosses within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) {
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float best = maxDistance;
			foreach (GameObject go in GameObject.all.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>()) {
					if (!c.enabled) continue;
					Transform t = c.transform;
					float hit = c.Intersect(t.InverseTransformPoint(origin), t.InverseTransformVector(direction));
					if (hit < 0f || hit > best) continue;
					best = hit;
					// The hit carries only the point and the collider, while Unity's RaycastHit
					// also gives the distance, the normal and more.
					hitInfo = new RaycastHit { point = origin + direction * hit, collider = c };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		// Nothing is heard here: each clip played is recorded with where it was played.
		public static readonly List<KeyValuePair<AudioClip, Vector3>> played = new List<KeyValuePair<AudioClip, Vector3>>();
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			played.Add(new KeyValuePair<AudioClip, Vector3>(clip, position));
		}
	}
}
