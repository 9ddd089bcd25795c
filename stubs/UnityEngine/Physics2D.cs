// Stand-in for the game engine's API: 2D bodies, colliders, queries and overlap messages (no contact response).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<int> _ignored = new HashSet<int>();
		internal static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
			if (ignore)
			{
				_ignored.Add(key);
			}
			else
			{
				_ignored.Remove(key);
			}
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return OverlapCircle(point, 0, layerMask);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -5)
		{
			return Colliders(layerMask).Where(c => c.Hits(point, radius)).ToArray();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask = -5)
		{
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				Vector2 near = origin + d * Mathf.Clamp(Vector2.Dot(c.Center - origin, d), 0, distance);
				if ((near - c.Center).magnitude > c.Bound + 0.01f)
				{
					continue;
				}
				// The ray is walked in 0.01 steps, so a hit distance is rounded up to the next
				// step and a collider thinner than one step can be missed, unlike Unity's exact
				// cast.
				for (float s = 0; s <= distance; s += 0.01f)
				{
					if (c.Hits(origin + d * s, 0))
					{
						hits.Add(new RaycastHit2D { collider = c, distance = s });
						break;
					}
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		internal static List<Collider2D> Colliders(int mask)
		{
			return Host.Components<Collider2D>().Where(c => c.enabled && (mask >> c.gameObject.layer & 1) != 0).ToList();
		}

		/// <summary>
		/// Only OnTriggerEnter2D and OnCollisionEnter2D are sent, for new pairs only; unlike Unity,
		/// colliders are never pushed apart and no Stay or Exit messages are sent.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody2D b in Host.Components<Rigidbody2D>())
			{
				if (!b.isKinematic)
				{
					b.velocity += gravity * dt;
					b.transform.position += (Vector3)(b.velocity * dt);
					if (b.angularVelocity != 0)
					{
						b.transform.eulerAngles += new Vector3(0, 0, b.angularVelocity * dt);
					}
				}
			}
			List<Collider2D> cs = Colliders(-1);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Count; i++)
			{
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider2D a = cs[i], b = cs[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					bool touch = a.isTrigger || b.isTrigger ? ra != null || rb != null : ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
					int la = a.gameObject.layer, lb = b.gameObject.layer;
					if (touch && !(ra != null && ra == rb) && !_ignored.Contains(System.Math.Min(la, lb) * 32 + System.Math.Max(la, lb)) && Touching(a, b))
					{
						now.Add((a, b));
					}
				}
			}
			(Collider2D, Collider2D)[] began = now.Where(p => !_contacts.Contains(p)).ToArray();
			_contacts = now;
			foreach ((Collider2D a, Collider2D b) in began)
			{
				Enter(a, b);
				Enter(b, a);
			}
		}

		private static bool Touching(Collider2D a, Collider2D b)
		{
			if (b is CircleCollider2D)
			{
				(a, b) = (b, a);
			}
			if (a is CircleCollider2D c)
			{
				return b.Hits(c.Center, c.Bound);
			}
			BoxCollider2D x = (BoxCollider2D)a, y = (BoxCollider2D)b;
			Vector2 d = y.Center - x.Center;
			foreach (Vector2 n in new Vector2[] { x.transform.right, x.transform.up, y.transform.right, y.transform.up })
			{
				if (Mathf.Abs(Vector2.Dot(d, n)) > x.Extent(n) + y.Extent(n))
				{
					return false;
				}
			}
			return true;
		}

		private static void Enter(Collider2D self, Collider2D other)
		{
			if (self.isTrigger || other.isTrigger)
			{
				self.gameObject.SendMessage("OnTriggerEnter2D", other);
				return;
			}
			Rigidbody2D body = other.attachedRigidbody;
			self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D
			{
				gameObject = other.gameObject,
				relativeVelocity = (body != null ? body.velocity : Vector2.zero) - (self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector2.zero)
			});
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Host._layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1, angularVelocity;
		public Vector2 velocity;
		public bool isKinematic;

		public void AddForce(Vector2 force)
		{
			if (!isKinematic)
			{
				velocity += force / mass * Time.fixedDeltaTime;
			}
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position)
		{
			// The position is ignored, so no spin is added, unlike Unity, which also applies
			// torque from the offset.
			AddForce(force);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 center;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal Vector2 Center { get { return transform.TransformPoint(center); } }
		/// <summary>
		/// Only the x scale counts, while Unity sizes a box by each axis and a circle by the larger
		/// axis.
		/// </summary>
		internal float Scale { get { return Mathf.Abs(transform.lossyScale.x); } }
		internal abstract float Bound { get; }
		internal abstract Vector2 Closest(Vector2 point);

		internal bool Hits(Vector2 point, float radius)
		{
			return (point - Closest(point)).magnitude <= radius + 1e-5f;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float Bound { get { return radius * Scale; } }

		internal override Vector2 Closest(Vector2 point)
		{
			return Center + Vector2.ClampMagnitude(point - Center, Bound);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override float Bound { get { return (size * Scale / 2).magnitude; } }

		internal override Vector2 Closest(Vector2 point)
		{
			Vector2 h = size * Scale / 2;
			Quaternion q = transform.rotation;
			Vector3 l = Quaternion.Inverse(q) * (Vector3)(point - Center);
			return Center + (Vector2)(q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), 0));
		}

		internal float Extent(Vector2 n)
		{
			Vector2 h = size * Scale / 2;
			return h.x * Mathf.Abs(Vector2.Dot(transform.right, n)) + h.y * Mathf.Abs(Vector2.Dot(transform.up, n));
		}
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
	}
}
