// Stand-in for Unity's 2D physics: rigidbodies moved by velocity, forces and gravity, and
// colliders whose overlaps send the trigger and collision messages each physics step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		internal Vector2 force;

		public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }

		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Vector3 Centre { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, offset); } }

		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D r = t.GetComponent<Rigidbody2D>();
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		// The box turned with its object, enclosed in an axis-aligned box.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 half = new Vector3(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2, 0);
				Quaternion r = transform.rotation;
				Vector3 a = r * half, b = r * new Vector3(half.x, -half.y, 0);
				Vector3 ext = new Vector3(Mathf.Max(Mathf.Abs(a.x), Mathf.Abs(b.x)), Mathf.Max(Mathf.Abs(a.y), Mathf.Abs(b.y)), 0);
				return new Bounds(Centre, ext * 2);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

		public override Bounds bounds { get { float d = WorldRadius * 2; return new Bounds(Centre, new Vector3(d, d, 0)); } }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		// Overlapping pairs of the last step; the flag says whether the pair is a trigger contact.
		internal static readonly Dictionary<KeyValuePair<Collider2D, Collider2D>, bool> contacts = new Dictionary<KeyValuePair<Collider2D, Collider2D>, bool>();

		internal static void Step(float dt)
		{
			List<GameObject> live = Host.Active(g => true).ToList();
			foreach (GameObject g in live)
			{
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				if (body == null) continue;
				body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
				body.force = Vector2.zero;
				g.transform.position += (Vector3)(body.velocity * dt);
			}

			List<Collider2D> colliders = live.SelectMany(Colliders).ToList();

			Dictionary<KeyValuePair<Collider2D, Collider2D>, bool> now = new Dictionary<KeyValuePair<Collider2D, Collider2D>, bool>();
			List<Rigidbody2D> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
			// Every overlapping pair counts here, even when neither collider has a Rigidbody2D,
			// unlike Unity, which sends no trigger or collision messages between two colliders
			// without one.
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject) continue;
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					if (Overlap(a, b)) now[new KeyValuePair<Collider2D, Collider2D>(a, b)] = a.isTrigger || b.isTrigger;
				}
			}

			// A solid overlap only sends OnCollisionEnter2D, once, and the bodies keep moving
			// through each other, unlike Unity, which pushes them apart and also sends
			// OnCollisionStay2D and OnCollisionExit2D.
			foreach (KeyValuePair<KeyValuePair<Collider2D, Collider2D>, bool> pair in now)
			{
				bool was = contacts.ContainsKey(pair.Key);
				if (pair.Value) SendBoth(pair.Key, was ? "OnTriggerStay2D" : "OnTriggerEnter2D");
				else if (!was) SendCollision(pair.Key);
			}
			foreach (KeyValuePair<KeyValuePair<Collider2D, Collider2D>, bool> pair in contacts.ToList())
			{
				if (!now.ContainsKey(pair.Key) && pair.Value && !pair.Key.Key.gameObject.destroyed && !pair.Key.Value.gameObject.destroyed)
				{
					SendBoth(pair.Key, "OnTriggerExit2D");
				}
			}
			contacts.Clear();
			foreach (KeyValuePair<KeyValuePair<Collider2D, Collider2D>, bool> pair in now) contacts[pair.Key] = pair.Value;
		}

		/// <summary>An object's enabled colliders: the ones that touch, and that OnMouseOver tests.</summary>
		internal static IEnumerable<Collider2D> Colliders(GameObject g)
		{
			return g.components.OfType<Collider2D>().Where(c => c.enabled && !c.destroyed);
		}

		static void SendBoth(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			Host.Send(pair.Key.gameObject, message, pair.Value, true);
			Host.Send(pair.Value.gameObject, message, pair.Key, true);
		}

		static void SendCollision(KeyValuePair<Collider2D, Collider2D> pair)
		{
			Host.Send(pair.Key.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Value }, true);
			Host.Send(pair.Value.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Key }, true);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null) return Vector2.Distance(ca.Centre, cb.Centre) <= ca.WorldRadius + cb.WorldRadius;
			if (ca != null || cb != null)
			{
				CircleCollider2D circle = ca ?? cb;
				Bounds box = (ca != null ? b : a).bounds;
				Vector3 c = circle.Centre;
				float x = Mathf.Clamp(c.x, box.min.x, box.max.x), y = Mathf.Clamp(c.y, box.min.y, box.max.y);
				return Vector2.Distance(c, new Vector2(x, y)) <= circle.WorldRadius;
			}
			return a.bounds.Intersects(b.bounds);
		}
	}
}
