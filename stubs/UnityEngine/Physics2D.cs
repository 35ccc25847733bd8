// Stand-in for UnityEngine.Physics2D, Rigidbody2D, Collider2D (Box, Circle, Polygon) and Collision2D (Unity engine), headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only velocity moves this stub's body, with no mass, drag or gravity. Unity's dynamic body
	/// falls under gravity by default.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		// The body it belongs to: its own object's, else its nearest parent's.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// The outline in the object's local space (convex).
		internal abstract Vector2[] LocalShape();

		internal static Vector2[] Box(Vector2 s)
		{
			float x = s.x / 2f, y = s.y / 2f;
			return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2[] LocalShape() { return Box(size); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2[] LocalShape()
		{
			// The circle here is a 16-sided polygon, unlike Unity's true circle, so contacts near
			// the rim can differ.
			Vector2[] p = new Vector2[16];
			for (int i = 0; i < 16; i++)
				p[i] = new Vector2(radius * (float)Math.Cos(i * Math.PI / 8), radius * (float)Math.Sin(i * Math.PI / 8));
			return p;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points;
		internal override Vector2[] LocalShape()
		{
			return points == null || points.Length < 3 ? Box(new Vector2(1f, 1f)) : (Vector2[])points.Clone();
		}
	}

	public class Collision2D
	{
		// The other side: its collider, and its body's object (else the collider's).
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { Rigidbody2D rb = collider.attachedRigidbody; return rb != null ? rb.gameObject : collider.gameObject; } }
	}

	public static partial class Physics2D
	{
		static bool[,] ignored = new bool[32, 32];
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}

		// Engine.Reset: no ignored layers, no contacts.
		internal static void Reset()
		{
			ignored = new bool[32, 32];
			touching.Clear();
		}

		// One physics step: bodies move by their velocity, then new contacts send their enter messages.
		internal static void Simulate()
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
				if (rb.gameObject.activeInHierarchy && (rb.velocity.x != 0f || rb.velocity.y != 0f))
					rb.transform.position += new Vector3(rb.velocity.x, rb.velocity.y, 0f) * Time.deltaTime;

			List<Collider2D> cols = new List<Collider2D>();
			List<Vector2[]> shapes = new List<Vector2[]>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				Vector2[] s = c.LocalShape();
				for (int i = 0; i < s.Length; i++)
				{
					Vector3 w = c.transform.TransformPoint(new Vector3(s[i].x, s[i].y, 0f));
					s[i] = new Vector2(w.x, w.y);
				}
				cols.Add(c); shapes.Add(s); bodies.Add(c.attachedRigidbody);
			}

			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D, bool)> enters = new List<(Collider2D, Collider2D, bool)>();
			// Overlapping colliders only get enter messages here, with no stay or exit messages
			// and no push apart. Unity sends both messages and separates non-trigger bodies.
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
					if (ignored[a.gameObject.layer, b.gameObject.layer] || !Overlap(shapes[i], shapes[j])) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) enters.Add((a, b, a.isTrigger || b.isTrigger));
				}
			touching = now;

			foreach ((Collider2D a, Collider2D b, bool trigger) in enters)
			{
				Send(a, b, trigger);
				Send(b, a, trigger);
			}
		}

		// The enter message to the collider's object and to its body's object, telling of the other side (disabled scripts too, as in Unity).
		static void Send(Collider2D self, Collider2D other, bool trigger)
		{
			object arg = trigger ? other : new Collision2D { collider = other };
			string name = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
			Rigidbody2D rb = self.attachedRigidbody;
			Object.SendMessageToBehaviours(self.gameObject, name, arg);
			if (rb != null && rb.gameObject != self.gameObject) Object.SendMessageToBehaviours(rb.gameObject, name, arg);
		}

		// Separating axis test of two convex outlines.
		static bool Overlap(Vector2[] a, Vector2[] b)
		{
			return !Separated(a, b) && !Separated(b, a);
		}

		static bool Separated(Vector2[] a, Vector2[] b)
		{
			for (int i = 0; i < a.Length; i++)
			{
				Vector2 p = a[i], q = a[(i + 1) % a.Length];
				float nx = p.y - q.y, ny = q.x - p.x;
				float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
				foreach (Vector2 v in a) { float d = v.x * nx + v.y * ny; minA = Math.Min(minA, d); maxA = Math.Max(maxA, d); }
				foreach (Vector2 v in b) { float d = v.x * nx + v.y * ny; minB = Math.Min(minB, d); maxB = Math.Max(maxB, d); }
				if (maxA < minB || maxB < minA) return true;
			}
			return false;
		}
	}
}
