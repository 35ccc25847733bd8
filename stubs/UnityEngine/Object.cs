// Stand-in for UnityEngine.Object (Unity engine), headless: identity, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string _name = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		/// <summary>
		/// Equals compares references only, so a destroyed object's Equals(null) is false here.
		/// Unity's Equals applies the same destroyed-equals-null rule as ==.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destroy takes effect at the end of the frame (Engine.Step).
		public static void Destroy(Object obj) { if (Alive(obj) && !Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj); }
		public static void DontDestroyOnLoad(Object target) { } // there is one scene and it is never unloaded

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy) { T c = go.GetComponent<T>(); if (c != null) return c; }
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		// Sends a message (by reflection, private methods too) to every MonoBehaviour of the object, disabled ones included.
		internal static void SendMessageToBehaviours(GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) MonoBehaviour.Call(b, method, arg);
		}

		// True from Destroy (of the component, its object or an ancestor) until the end of the frame removes it.
		internal static bool DestroyPending(Component c)
		{
			if (Engine.toDestroy.Count == 0) return false;
			if (Engine.toDestroy.Contains(c)) return true;
			for (Transform t = c.transform; t is not null; t = t._parent) if (Engine.toDestroy.Contains(t._go)) return true;
			return false;
		}

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object
		{
			return Clone(original, null, o => { o.position = Pose(original).position; o.rotation = Pose(original).rotation; });
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			// Not staying: the copy keeps the original's local values, now relative to the new parent.
			return Clone(original, parent, !worldPositionStays ? null : (Action<Transform>)(o =>
			{
				Transform src = Pose(original);
				Vector3 s = src.lossyScale, p = parent != null ? parent.lossyScale : Vector3.one;
				o.position = src.position; o.rotation = src.rotation;
				o.localScale = new Vector3(Transform.Div(s.x, p.x), Transform.Div(s.y, p.y), Transform.Div(s.z, p.z));
			}));
		}

		static Transform Pose(Object o) { return o is GameObject g ? g.transform : ((Component)o).transform; }

		static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
		{
			if (!(original is GameObject) && !(original is Component))
			{
				// An object that is neither a GameObject nor a Component is copied shallowly and
				// keeps its name. Unity's Instantiate gives the copy its own serialized lists and
				// arrays and adds (Clone) to the name.
				var copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				return (T)copy;
			}
			GameObject src = original is GameObject g ? g : ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(src, map, pairs, made);
			root.name = src.name + "(Clone)";
			foreach ((Component from, Component to) in pairs) CopyFields(from, to, typeof(Component), map);
			if (parent != null) { root.transform._parent = parent; parent._children.Add(root.transform); }
			place?.Invoke(root.transform);
			if (!Engine.BuildingTemplates)
			{
				foreach (GameObject go in made) Engine.Register(go);
				if (root.activeInHierarchy) Engine.Activate(root);
			}
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs, List<GameObject> made)
		{
			var go = new GameObject(src.name, (Transform)Activator.CreateInstance(src.transform.GetType(), true));
			go._active = src._active; go.layer = src.layer; go.tag = src.tag;
			map[src] = go; made.Add(go);
			map[src.transform] = go.transform; pairs.Add((src.transform, go.transform));
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._go = go; go.components.Add(n);
				map[c] = n; pairs.Add((c, n));
			}
			foreach (Transform child in src.transform._children)
			{
				if (child.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map, pairs, made);
				cc.transform._parent = go.transform; go.transform._children.Add(cc.transform);
			}
			return go;
		}

		// Copies the instance fields declared below `stop`, re-pointing references into the copied hierarchy.
		// Fields of types Unity would not serialize (delegates, dictionaries, enumerators...) keep the new instance's value.
		static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType(), stop)) f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		static readonly Dictionary<(Type, Type), List<FieldInfo>> copied = new Dictionary<(Type, Type), List<FieldInfo>>();
		static List<FieldInfo> CopiedFields(Type type, Type stop)
		{
			if (copied.TryGetValue((type, stop), out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			// Private fields are copied unless marked NonSerialized, while Unity copies only
			// public fields and those marked SerializeField.
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType)) list.Add(f);
			return copied[(type, stop)] = list;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}
		static bool Copyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t) || IsSerializableClass(t);
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Object) return v; // outside the copied hierarchy: the same object
			Type t = v.GetType();
			if (v is Array a && a.Rank == 1)
			{
				if (t.GetElementType().IsValueType) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (IsList(t))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
				return nl;
			}
			// Through the map, an object shared between fields stays shared in the copy. Unity
			// copies plain serializable classes by value, giving each field its own instance
			// unless SerializeReference is used.
			if (IsSerializableClass(t))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, typeof(object), map);
				return n;
			}
			return v;
		}
		#endregion
	}
}
