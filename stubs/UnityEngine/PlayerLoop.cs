// Stand-in for the Unity engine: the player loop, Time and Debug. The host program calls
// PlayerLoop.RunFrame once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerLoop {
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name) {
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, name)] = m;
			}
			return m;
		}

		static void Call(MonoBehaviour mb, string name) {
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return;
			try {
				// The return value is dropped, so a Start declared as IEnumerator never runs its
				// body here, while Unity runs such a Start as a coroutine.
				m.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				// An exception from a message leaves RunFrame and ends the frame at that point,
				// while Unity logs the exception and goes on calling the other behaviours.
				throw e.InnerException;
			}
		}

		internal static void Register(MonoBehaviour mb, bool awaken = true) {
			behaviours.Add(mb);
			if (awaken && mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
		}
		internal static void Unregister(MonoBehaviour mb) {
			if (!behaviours.Remove(mb) || !mb.awoken) return;
			if (mb.enabled) Call(mb, "OnDisable");
			Call(mb, "OnDestroy");
		}

		// Awake for behaviours whose object has just become active.
		internal static void Awaken(GameObject go) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
		}

		// One frame: Start for new behaviours, Update, due coroutines, LateUpdate, then the
		// destruction of what Destroy was asked for.
		public static void RunFrame(float deltaTime = 1f / 60f) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Graphics.draws.Clear();
			foreach (MonoBehaviour mb in Live())
				if (!mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update");
			foreach (MonoBehaviour mb in Live())
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (!c.done && Time.time >= c.resumeAt && mb.coroutines.Contains(c)) Advance(c);
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "LateUpdate");
			foreach (MonoBehaviour mb in behaviours) mb.coroutines.RemoveAll(c => c.done);
			foreach (Object o in pendingDestroy.ToArray()) DestroyNowIfAlive(o);
			pendingDestroy.Clear();
		}

		static void DestroyNowIfAlive(Object o) { if (o) o.DestroyNow(); }

		static List<MonoBehaviour> Live() {
			return behaviours.FindAll(mb => mb && mb.enabled && mb.gameObject.activeInHierarchy);
		}

		// Runs a coroutine to its next yield; WaitForSeconds sets when it resumes.
		internal static void Advance(Coroutine c) {
			while (c.stack.Count > 0) {
				IEnumerator e = c.stack.Peek();
				if (!e.MoveNext()) { c.stack.Pop(); continue; }
				if (e.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.resumeAt = e.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
				return;
			}
			c.done = true;
		}
	}
}
