// Stand-in for UnityEngine.GameObject (Unity engine), headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _active = true;
		internal bool live;     // false for templates (prefab assets) and for copies still being built
		internal Transform _transform;
		/// <summary>
		/// tag and layer are plain fields here, so any string or number is accepted. Unity throws
		/// when a tag is not defined in the project, and it refuses layers outside 0 to 31.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		// Made while Engine.BuildingTemplates is set, the object is a template: never awake, never updated, never found.
		public GameObject(string name, params Type[] components) : this(name, new Transform())
		{
			if (!Engine.BuildingTemplates) Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			transform._go = this;
			_transform = transform;
			components.Add(transform);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (_transform._parent is null || _transform._parent._go.activeInHierarchy);

		// Activation runs Awake (first time) and OnEnable below; deactivation runs OnDisable and stops coroutines.
		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			Engine.HierarchyChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
		// Depth first, this object first; inactive objects are skipped unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			void Walk(GameObject go)
			{
				if (!includeInactive && !go.activeInHierarchy) return;
				list.AddRange(go.GetComponents<T>());
				foreach (Transform c in go.transform._children.ToArray()) Walk(c.gameObject);
			}
			Walk(this);
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t._parent)
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Adding a RectTransform replaces the object's Transform (same place in the hierarchy, same children).
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return transform as RectTransform ?? ReplaceTransform();
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			components.Add(c);
			if (live && c is MonoBehaviour b)
			{
				Engine.behaviours.Add(b);
				if (activeInHierarchy) Engine.Wake(b);
			}
			return c;
		}

		RectTransform ReplaceTransform()
		{
			Transform old = transform;
			var rt = new RectTransform { _go = this, _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale };
			rt._parent = old._parent;
			if (old._parent is not null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
			foreach (Transform c in old._children) { c._parent = rt; rt._children.Add(c); }
			old._children.Clear();
			components[0] = _transform = rt;
			old.destroyed = true;
			return rt;
		}
	}
}
