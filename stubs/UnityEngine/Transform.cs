// Stand-in for UnityEngine.Transform and RectTransform (Unity engine), headless.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// World = parent's world applied to the local values: scale, then rotate, then translate.
	public class Transform : Component, IEnumerable
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value.Normalized(); } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent is null ? value.Normalized() : (Quaternion.Inverse(_parent.rotation) * value.Normalized()).Normalized(); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent is null ? q : _parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent is not null) p = _parent.InverseTransformPoint(p);
			Vector3 q = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(q.x, _localScale.x), Div(q.y, _localScale.y), Div(q.z, _localScale.z));
		}
		internal static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(float x, float y, float z) { localRotation = _localRotation * Quaternion.Euler(x, y, z); }

		#region Hierarchy
		public Transform parent => _parent;
		public int childCount => _children.Count;
		public Transform GetChild(int index) { return _children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		// Keeps the world position, rotation and scale unless worldPositionStays is false (then the local values stay).
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays)
			{
				position = p; rotation = r;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			Engine.HierarchyChanged(gameObject, was);
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent is null) return; // root order is creation order here
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}

		// A direct child by name (inactive ones too), or a path of names separated by '/'.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t._children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
		#endregion
	}

	// A RectTransform is the object's Transform (gameObject.AddComponent<RectTransform>() turns it into one).
	// Its anchors sit at the parent's pivot, so its anchored position is the local position.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// anchoredPosition is private in this stub but public in Unity, so outside code moves the
		/// rect through offsetMin, offsetMax or localPosition.
		/// </summary>
		Vector2 anchoredPosition
		{
			get { return new Vector2(_localPosition.x, _localPosition.y); }
			set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - sizeDelta * pivot; }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * (Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + sizeDelta * (Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += d * pivot; }
		}
	}
}
