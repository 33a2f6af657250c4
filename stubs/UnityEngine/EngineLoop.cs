// Stand-in for the engine's player loop (the engine is not here). The one non-engine entry point, for the host:
// RunFrame runs one frame of a fixed 1/60 s step (with the physics step's trigger overlaps); CreatePrefab makes
// objects outside the scene; Reset wipes all.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Invocation
		{
			internal readonly MonoBehaviour owner;
			internal readonly string method;
			internal readonly double due;
			internal Invocation(MonoBehaviour owner, string method, double due) { this.owner = owner; this.method = method; this.due = due; }
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> enabledNotified = new HashSet<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int? pendingScene;
		static bool loading;
		static double fixedAccumulator;

		/// <summary>Raised by Reset, so that library stand-ins can drop their static state.</summary>
		public static event Action Resetting;

		/// <summary>A new object outside the scene: it and what is parented under it get no messages and are
		/// never found by Find*; Instantiate of it gives an active scene copy.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name) { isPrefabRoot = true };
			HierarchyChanged();
			return go;
		}

		/// <summary>Host call: an object of the scene by name or path (A/B), active or not.</summary>
		public static GameObject FindInScene(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var go in SceneObjects())
			{
				var t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}


		/// <summary>Loads a registered scene at once (the game's own SceneManager.LoadScene waits for the next frame).</summary>
		public static void LoadScene(int buildIndex)
		{
			pendingScene = null;
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
			var entry = SceneManager.builders[buildIndex];
			SceneManager.active = new Scene { name = entry.Key, buildIndex = buildIndex };
			loading = true;
			try { entry.Value(); }
			finally { loading = false; }
			// Every Awake of the loaded scene runs before its first OnEnable, as with a script execution order.
			var loaded = objects.Where(go => go.InScene && go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (var mb in loaded)
				if (!mb.awoken && mb && mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
			foreach (var mb in loaded) Awaken(mb);
		}

		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); HierarchyChanged(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); startQueue.Clear(); enabledNotified.Clear(); touching.Clear();
			pendingScene = null;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
		}

		public static void RunFrame()
		{
			if (pendingScene.HasValue) LoadScene(pendingScene.Value);
			Time.frameCount++;
			// Every frame here lasts exactly Time.FrameStep of unscaled time, whereas the engine
			// measures how long each frame really took.
			Time.unscaledDeltaTime = Time.FrameStep;
			Time.deltaTime = Time.FrameStep * Time.timeScale;
			Time.unscaledTimeD += Time.FrameStep;
			Time.timeD += Time.deltaTime;
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTimeD += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				ReportTriggers();
				Resume(c => c.wait == Coroutine.Wait.FixedUpdate);
			}
			Broadcast("Update");
			Resume(Ready);
			foreach (var i in invokes.Where(i => Time.timeD >= i.due - 1e-5).OrderBy(i => i.due).ToList())
			{
				invokes.Remove(i);
				if (i.owner) Call(i.owner, i.method);
			}
			Animator.UpdateAll(Time.deltaTime);
			Broadcast("LateUpdate");
			Resume(c => c.wait == Coroutine.Wait.EndOfFrame);
			foreach (var d in destroys.Where(d => Time.timeD >= d.Value - 1e-5).ToList())
			{
				destroys.Remove(d);
				if (d.Key) DestroyNow(d.Key);
			}
		}

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The physics step's triggers: when a trigger collider's bounds begin to overlap another collider, one of
		/// the two on a Rigidbody (colliders of one body never meet), both objects' behaviours get OnTriggerEnter once.</summary>
		static void ReportTriggers()
		{
			var colliders = FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
			var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			var bounds = new Dictionary<Collider, Bounds>();
			Bounds Of(Collider c) { if (!bounds.TryGetValue(c, out var b)) bounds[c] = b = c.bounds; return b; }
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				var a = colliders[i];
				if (bodies[a] == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					var b = colliders[j];
					if (b == a || bodies[b] == bodies[a] || (bodies[b] != null && j < i) || !(a.isTrigger || b.isTrigger)) continue;
					if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !Of(a).Intersects(Of(b))) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					// Unlike Unity, only the start of an overlap is reported: OnTriggerStay and
					// OnTriggerExit are never sent, and overlap is tested on the colliders'
					// axis-aligned bounds rather than their actual shapes.
					foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnTriggerEnter", b);
					foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnTriggerEnter", a);
				}
			}
			touching = now;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case Coroutine.Wait.Frame: return c.waitFrame < Time.frameCount;
				case Coroutine.Wait.Seconds: return c.waitFrame < Time.frameCount && Time.timeD >= c.waitUntil - 1e-5;
				case Coroutine.Wait.Custom: return c.waitFrame < Time.frameCount && !c.custom.keepWaiting;
				case Coroutine.Wait.Routine: return c.awaited.done;
				default: return false;
			}
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (ready(c)) c.Step();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!", owner);
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				var batch = startQueue.ToList();
				startQueue.Clear();
				foreach (var mb in batch)
				{
					mb.startQueued = false;
					if (mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					var result = Call(mb, "Start");
					if (result is IEnumerator routine && mb.isActiveAndEnabled) StartCoroutine(mb, routine, null);
				}
			}
		}

		static void Broadcast(string message)
		{
			var targets = new List<MonoBehaviour>();
			foreach (var go in ActiveSceneObjects())
				foreach (var c in go.components)
					if (c is MonoBehaviour mb && mb.started && mb.enabledField && FindMethod(mb.GetType(), message) != null) targets.Add(mb);
			foreach (var mb in targets)
				if (mb && mb.isActiveAndEnabled) Call(mb, message);
		}

		static List<GameObject> activeCache;

		/// <summary>Called on every change of the hierarchy or of an object's activity.</summary>
		internal static void HierarchyChanged() { activeCache = null; found.Clear(); }

		/// <summary>The active scene objects, parents before their children (kept until the hierarchy changes).</summary>
		internal static List<GameObject> ActiveSceneObjects()
		{
			if (activeCache != null) return activeCache;
			var result = new List<GameObject>();
			foreach (var go in objects)
				if (go.transform.parent == null && !go.isPrefabRoot && go.activeSelf) AddActive(go, result);
			return activeCache = result;
		}

		static void AddActive(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			foreach (var child in go.transform.children)
				if (child.gameObject.activeSelf) AddActive(child.gameObject, result);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[key] = m;
		}

		internal static object Call(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m;
			if (args.Length == 0) m = FindMethod(mb.GetType(), message);
			else
			{
				m = null;
				for (var t = mb.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
			}
			if (m == null) return null;
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => go.InScene).ToList(); }

		static readonly Dictionary<Type, Object[]> found = new Dictionary<Type, Object[]>();

		/// <summary>The active scene objects or components of a type (kept until the scene changes).</summary>
		internal static Object[] FindAll(Type type)
		{
			if (found.TryGetValue(type, out var result)) return result;
			var list = new List<Object>();
			foreach (var go in ActiveSceneObjects())
			{
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return found[type] = list.ToArray();
		}

		// ---- activation -------------------------------------------------------------------------------------

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform)
				foreach (var g in Subtree(child.gameObject)) yield return g;
		}

		static void ActivateOwn(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			NotifyEnabled(mb);
		}

		static void NotifyEnabled(MonoBehaviour mb)
		{
			if (!mb || !mb.isActiveAndEnabled || enabledNotified.Contains(mb)) return;
			enabledNotified.Add(mb);
			Call(mb, "OnEnable");
			if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
		}

		static void NotifyDisabled(MonoBehaviour mb, bool stopCoroutines)
		{
			if (stopCoroutines) foreach (var c in coroutines.Where(c => c.owner == mb).ToList()) c.Stop();
			if (!enabledNotified.Remove(mb)) return;
			Call(mb, "OnDisable");
		}

		internal static void Activate(GameObject root)
		{
			if (loading || !root.InScene || !root.activeInHierarchy) return;
			foreach (var go in Subtree(root).ToList()) if (go.activeInHierarchy) ActivateOwn(go);
		}

		static void Deactivate(GameObject root)
		{
			foreach (var go in Subtree(root).ToList())
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) NotifyDisabled(mb, true);
		}

		internal static void OnAdded(MonoBehaviour mb)
		{
			if (!loading && mb.gameObject.InScene) Awaken(mb);
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool active)
		{
			if (loading || !go.InScene) return;
			if (active) Activate(go); else Deactivate(go);
		}

		internal static void OnReparented(GameObject go, bool wasActive, bool wasInScene)
		{
			if (loading) return;
			bool active = go.InScene && go.activeInHierarchy;
			bool was = wasInScene && wasActive;
			if (active && !was) Activate(go);
			else if (was && !active) Deactivate(go);
		}

		internal static void OnEnabledChanged(MonoBehaviour mb)
		{
			if (loading || !mb.gameObject || !mb.gameObject.InScene) return;
			if (mb.enabledField) { if (mb.gameObject.activeInHierarchy) Awaken(mb); }
			else NotifyDisabled(mb, false);
		}

		// ---- destruction ------------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var all = Subtree(go).ToList();
				if (go.InScene) Deactivate(go);
				foreach (var g in all)
				{
					foreach (var c in g.components)
					{
						if (c is MonoBehaviour mb) Forget(mb, g.InScene);
						c.destroyed = true;
					}
				}
				foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
				go.transform.Detach();
				HierarchyChanged();
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				if (comp is MonoBehaviour mb)
				{
					NotifyDisabled(mb, true);
					Forget(mb, comp.gameObject.InScene);
				}
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
				HierarchyChanged();
			}
			else obj.destroyed = true;
		}

		static void Forget(MonoBehaviour mb, bool inScene)
		{
			if (mb.destroyed) return;
			if (mb.awoken && inScene) Call(mb, "OnDestroy");
			foreach (var c in coroutines.Where(c => c.owner == mb).ToList()) c.Stop();
			invokes.RemoveAll(i => i.owner == mb);
			startQueue.Remove(mb);
			enabledNotified.Remove(mb);
		}
	}
}
