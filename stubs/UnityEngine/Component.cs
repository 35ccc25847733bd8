// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine), headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		public override string name { get { return _go.name; } set { _go.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		// Disabling stops Update and calls OnDisable; running coroutines go on (as in Unity).
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour b && b.awoken && !b.destroyed && _go.activeInHierarchy && b.onEnabled != value)
				{
					b.onEnabled = value;
					MonoBehaviour.Call(b, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;

		public static void print(object message) { Debug.Log(message); }

		static readonly Dictionary<Type, bool> updates = new Dictionary<Type, bool>();
		internal bool HasUpdate
		{
			get
			{
				if (!updates.TryGetValue(GetType(), out bool has)) updates[GetType()] = has = FindMethod(GetType(), "Update", 0) != null;
				return has;
			}
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		// Finds the method (private too) taking no argument or one, and runs it as a coroutine named methodName.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			if (!CanRun()) return null;
			var routine = (IEnumerator)Invoke(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return routine == null ? null : Coroutine.Start(this, methodName, routine);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || !CanRun()) return null;
			return Coroutine.Start(this, null, routine);
		}

		bool CanRun()
		{
			if (!destroyed && _go.live && _go.activeInHierarchy) return true;
			Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			return false;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == this && c.name == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == this) c.Stop();
		}

		#region Messages
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The script's own method (private too, base scripts included), preferring `args` parameters, else the other count (0 or 1).
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			MethodInfo best = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					if (best == null || m.GetParameters().Length == args) best = m;
				}
			return methods[(type, name, args)] = best;
		}

		// Unity logs an exception thrown by a script and goes on with the frame.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		// Calls a message if the script has it; an IEnumerator result (Start, collision messages) runs as a coroutine.
		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null ? 1 : 0);
			if (m == null) return;
			object r = Invoke(m, b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			if (r is IEnumerator e && b._go.activeInHierarchy) b.StartCoroutine(e);
		}
		#endregion
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction { public abstract bool keepWaiting { get; } }
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	// A running coroutine. Waits are checked once a frame after Update (the frame it yielded excluded);
	// WaitForEndOfFrame resumes at the end of the frame it was yielded in.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal bool done, atEndOfFrame;
		object wait;
		int yieldFrame;
		double resumeAt;

		internal static Coroutine Start(MonoBehaviour owner, string name, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, name = name, routine = routine };
			Engine.coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal void Stop() { done = true; }

		// A coroutine waiting on this one goes on at once, as in Unity (unless it yielded in this same frame).
		void Finish()
		{
			done = true;
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.wait == this && !c.done && Engine.frame > c.yieldFrame) c.Resume();
		}

		internal bool Ready()
		{
			if (done || atEndOfFrame || Engine.frame <= yieldFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.timeD >= resumeAt - 1e-6;
				case CustomYieldInstruction y:
					try { return !y.keepWaiting; }
					catch (Exception e) { Debug.LogException(e); Stop(); return false; }
				case Coroutine co: return co.done;
				default: return true;
			}
		}

		internal void Resume()
		{
			atEndOfFrame = false;
			object cur;
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
				cur = routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(); return; }
			if (done) return;
			yieldFrame = Engine.frame;
			wait = cur;
			switch (cur)
			{
				case WaitForSeconds w: resumeAt = Time.timeD + w.seconds; break;
				case WaitForEndOfFrame _: atEndOfFrame = true; break;
				case IEnumerator nested: wait = owner.StartCoroutine(nested); break;
			}
		}
	}
}
