// Stand-in for Unity's 2D physics, plain: a body moves by its velocity, forces add to velocity,
// colliders are boxes around their objects and send enter events once per touching pair. A body falls
// by gravity x gravityScale; a body whose solid collider runs into another solid one stops and rests
// on it, nothing bounces; joints only hold their values. Written for this project; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Bodies and contacts change only when Physics2DWorld.step runs: it moves each dynamic body,
	/// finds overlapping collider pairs from axis-aligned boxes and sends enter messages for pairs
	/// that are new since the step before, while reset forgets those pairs.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool fixedAngle { get; set; }
		public float gravityScale { get; set; } = 1;

		public void AddForce(Vector2 force)
		{
			// Velocity gains force times the step with no mass term, as if every body weighed 1;
			// Unity divides the force by the body's mass.
			velocity = velocity + force * Time.fixedDeltaTime;
		}

		public void AddTorque(float torque)
		{
			angularVelocity += torque * Time.fixedDeltaTime;
		}

		public void WakeUp()
		{
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public float bounciness { get; set; }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		internal abstract Bounds box();
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; }

		internal override Bounds box()
		{
			return new Bounds(transform.position, size);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Bounds box()
		{
			// A circle counts as the square around it, so objects near its corners touch here
			// where Unity's circle would not.
			return new Bounds(transform.position, new Vector3(radius * 2, radius * 2, 0));
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] edge = new Vector2[0];

		public Vector2[] points {
			get { return (Vector2[])edge.Clone(); }
			set { edge = (Vector2[])value.Clone(); }
		}

		public int pointCount { get { return edge.Length; } }

		internal override Bounds box()
		{
			if (edge.Length == 0) {
				return new Bounds(transform.position, Vector3.zero);
			}
			float minX = edge.Min(p => p.x), maxX = edge.Max(p => p.x);
			float minY = edge.Min(p => p.y), maxY = edge.Max(p => p.y);
			Vector3 center = transform.position + new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0);
			return new Bounds(center, new Vector3(maxX - minX, maxY - minY, 0));
		}
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Joint2D : Behaviour
	{
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
	}

	public class SliderJoint2D : AnchoredJoint2D
	{
	}

	static class Physics2DWorld
	{
		static readonly Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		internal static void reset()
		{
			touching.Clear();
		}

		static Rigidbody2D body(Transform t)
		{
			for (; t != null; t = t.parentT) {
				Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
				if (rb != null) {
					return rb;
				}
			}
			return null;
		}

		// a body stops when its own solid collider runs into another one (there is no bounce)
		static void stop(Collider2D c)
		{
			Rigidbody2D rb = c.go.GetComponent<Rigidbody2D>();
			if (rb != null && !rb.isKinematic) {
				rb.velocity = Vector2.zero;
			}
		}

		static bool live(Collider2D c)
		{
			return !c.destroyed && c.enabled && c.go.activeInHierarchy;
		}

		static bool falls(Rigidbody2D rb)
		{
			return rb != null && !rb.isKinematic && rb.gravityScale != 0;
		}

		// a body whose own solid collider touches a solid collider that does not fall rests on it
		static bool resting(GameObject go)
		{
			return touching.Any(p => !p.Key.isTrigger && !p.Value.isTrigger
				&& (p.Key.go == go && !falls(body(p.Value.transform)) || p.Value.go == go && !falls(body(p.Key.transform))));
		}

		internal static void step()
		{
			GameObject[] scene = EngineLoop.sceneObjects();
			foreach (GameObject go in scene) {
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if (rb != null && !rb.isKinematic && go.activeInHierarchy) {
					if (falls(rb) && !resting(go)) {
						rb.velocity = rb.velocity + gravity * rb.gravityScale * Time.fixedDeltaTime;
					}
					go.transform.position = go.transform.position + (Vector3)(rb.velocity * Time.fixedDeltaTime);
				}
			}
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject go in scene) {
				foreach (Component c in go.components) {
					if (c is Collider2D && live((Collider2D)c)) {
						colliders.Add((Collider2D)c);
					}
				}
			}
			Rigidbody2D[] bodies = colliders.Select(c => body(c.transform)).ToArray();
			Bounds[] boxes = colliders.Select(c => c.box()).ToArray();
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			List<KeyValuePair<Collider2D, Collider2D>> entered = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (bodies[i] == bodies[j] || !boxes[i].overlaps(boxes[j])) {
						continue;
					}
					KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(colliders[i], colliders[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) {
						entered.Add(pair);
					}
				}
			}
			touching = now;
			foreach (KeyValuePair<Collider2D, Collider2D> pair in entered) {
				Collider2D a = pair.Key, b = pair.Value;
				if (!live(a) || !live(b)) {
					continue;
				}
				if (a.isTrigger || b.isTrigger) {
					a.go.SendMessage("OnTriggerEnter2D", b);
					b.go.SendMessage("OnTriggerEnter2D", a);
				} else {
					stop(a);
					stop(b);
					a.go.SendMessage("OnCollisionEnter2D", new Collision2D(b));
					b.go.SendMessage("OnCollisionEnter2D", new Collision2D(a));
				}
			}
		}
	}
}
