// Stand-in for the Unity player loop (Unity engine), headless: the driver the host and tests use, and UnityEngine.Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameSeconds = 1f / 60f;
		public static bool BuildingTemplates;
		public static Vector3 mousePosition;

		internal static readonly List<GameObject> objects = new List<GameObject>();          // live, in creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // live, in creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static int frame;

		public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && o.transform._parent is null).ToList();

		// One frame: Start (pending), Update, coroutines, physics, end of frame (deferred Destroy, WaitForEndOfFrame).
		public static void Step()
		{
			frame++;
			Time.Advance();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					MonoBehaviour.Call(b, "Start");
				}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.started && b.HasUpdate && b.enabled && b.gameObject.activeInHierarchy) MonoBehaviour.Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray()) if (c.Ready()) c.Resume();
			// Here physics runs once per Step, after Update and the coroutines. Unity steps
			// physics before Update, zero or more times per frame by its fixed timestep. Step
			// itself calls no LateUpdate.
			try { Physics2D.Simulate(); }
			catch (Exception e) { Debug.LogException(e); }
			// As in Unity, deferred Destroys are done before the frame is drawn, WaitForEndOfFrame resumes after.
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.atEndOfFrame) c.Resume();
			coroutines.RemoveAll(c => c.done);
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
		}

		// Steps until that much unscaled simulated time has passed.
		public static void Run(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6; t += FrameSeconds) Step();
		}

		// Everything gone: a fresh start in the same process.
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear();
			frame = 0;
			Time.Reset();
			Resources.Reset();
			Physics2D.Reset();
			Random.Reset();
			BuildingTemplates = false;
			mousePosition = Vector3.zero;
		}

		internal static void Register(GameObject go)
		{
			go.live = true;
			objects.Add(go);
			foreach (Component c in go.components) if (c is MonoBehaviour b) behaviours.Add(b);
		}

		// Called after an object's own or its parent's active state changed.
		internal static void HierarchyChanged(GameObject go, bool was)
		{
			if (!go.live || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now && !was) Activate(go);
			else if (!now && was) Deactivate(go);
		}

		// Awake (first time) and OnEnable for the behaviours of an object just active, then its active children, in order.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
			foreach (Transform t in go.transform._children.ToArray())
				if (t.gameObject._active && go.activeInHierarchy) Activate(t.gameObject);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken) { b.awoken = true; MonoBehaviour.Call(b, "Awake"); }
			if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy) { b.onEnabled = true; MonoBehaviour.Call(b, "OnEnable"); }
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					b.StopAllCoroutines();
					if (b.onEnabled) { b.onEnabled = false; MonoBehaviour.Call(b, "OnDisable"); }
				}
			foreach (Transform t in go.transform._children.ToArray())
				if (t.gameObject._active) Deactivate(t.gameObject);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				DestroyTree(go);
				go.transform._parent?._children.Remove(go.transform);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the Transform is not allowed: destroy the GameObject instead.");
			else if (o is Component c)
			{
				DestroyComponent(c);
				c._go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform t in go.transform._children.ToArray()) DestroyTree(t.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				b.StopAllCoroutines();
				if (b.onEnabled) { b.onEnabled = false; MonoBehaviour.Call(b, "OnDisable"); }
				if (b.awoken) MonoBehaviour.Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}
	}

	public static class Time
	{
		static float _timeScale = 1f;
		internal static double timeD, unscaledD;

		public static float deltaTime { get; private set; } = Engine.FrameSeconds;
		public static float time => (float)timeD;
		/// <summary>
		/// realtimeSinceStartup is simulated unscaled time that only Step advances, unlike Unity,
		/// where it follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledD;
		public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(0f, value); } }

		internal static void Advance()
		{
			// deltaTime is always FrameSeconds times timeScale here, while Unity's measures the
			// real duration of the last frame.
			deltaTime = Engine.FrameSeconds * _timeScale;
			timeD += deltaTime;
			unscaledD += Engine.FrameSeconds;
		}

		internal static void Reset()
		{
			_timeScale = 1f; timeD = unscaledD = 0;
			deltaTime = Engine.FrameSeconds;
		}
	}
}
