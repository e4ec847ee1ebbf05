// Stand-in for the engine's physics scene: gravity, OverlapSphere, and the plain fixed step (motion, contacts, messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Physics {
		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity = DefaultGravity;

		// Collider pairs that overlapped at the end of the last step.
		static HashSet<Pair> overlapping = new HashSet<Pair>();

		static Physics() {
			Host.Unloading += () => {
				gravity = DefaultGravity;
				overlapping = new HashSet<Pair>();
			};
		}

		// Enabled colliders (triggers included) on active objects that touch the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return OverlapSphere(position, radius, ~0);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			PhysicsShape probe = new PhysicsShape();
			probe.center = position;
			probe.radius = radius;
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (Touch(c.GetShape(), probe)) hits.Add(c);
			}
			return hits.ToArray();
		}

		// One fixed step, called by Host.Frame after the FixedUpdate messages.
		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if (body && body.gameObject.activeInHierarchy) body.Step(dt, gravity);
			}

			// Gather the live colliders with their shapes and bodies.
			List<Entry> entries = new List<Entry>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				Entry e = new Entry();
				e.collider = c;
				e.body = c.attachedRigidbody;
				e.shape = c.GetShape();
				entries.Add(e);
			}

			HashSet<Pair> now = new HashSet<Pair>();
			List<Entry[]> started = new List<Entry[]>();
			for (int i = 0; i < entries.Count; i++) {
				Entry a = entries[i];
				for (int j = i + 1; j < entries.Count; j++) {
					Entry b = entries[j];
					// Parts of one body, and two static colliders, never meet.
					if (a.body == null && b.body == null) continue;
					if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
					if (!Touch(a.shape, b.shape)) continue;
					Pair p = new Pair(a.collider, b.collider);
					now.Add(p);
					if (!overlapping.Contains(p)) started.Add(new[] { a, b });
				}
			}
			overlapping = now;

			foreach (Entry[] pair in started) {
				Entry a = pair[0], b = pair[1];
				if (!a.collider || !b.collider) continue;
				if (a.collider.isTrigger || b.collider.isTrigger) {
					Send(a, "OnTriggerEnter", b.collider);
					Send(b, "OnTriggerEnter", a.collider);
					continue;
				}
				// A contact needs one body that forces can move.
				bool aFree = a.body != null && a.body.Movable;
				bool bFree = b.body != null && b.body.Movable;
				if (!aFree && !bFree) continue;
				Vector3 va = a.body != null ? a.body.ContactVelocity : Vector3.zero;
				Vector3 vb = b.body != null ? b.body.ContactVelocity : Vector3.zero;
				Bounce(a, b, aFree, bFree, va, vb);
				// relativeVelocity: the other's velocity minus one's own, taken before the push.
				Send(a, "OnCollisionEnter", new Collision(Other(b), vb - va));
				Send(b, "OnCollisionEnter", new Collision(Other(a), va - vb));
			}
		}

		// Elastic exchange of momentum along the line between the centres; a kinematic or static side
		// does not move and sends the other's approach speed back. Bodies that are pushed wake up.
		static void Bounce(Entry a, Entry b, bool aFree, bool bFree, Vector3 va, Vector3 vb) {
			Vector3 n = (b.shape.center - a.shape.center).normalized;
			if (n.sqrMagnitude == 0f) n = Vector3.up;
			float approach = Vector3.Dot(va - vb, n);
			if (approach <= 0f) return;
			float invA = aFree ? 1f / a.body.mass : 0f;
			float invB = bFree ? 1f / b.body.mass : 0f;
			float j = 2f * approach / (invA + invB);
			if (aFree) {
				a.body.SetVelocityDirect(va - n * (j * invA));
				a.body.WakeUp();
			}
			if (bFree) {
				b.body.SetVelocityDirect(vb + n * (j * invB));
				b.body.WakeUp();
			}
		}

		// The object a Collision names: the body's object when there is a body, else the collider's.
		static GameObject Other(Entry e) {
			return e.body != null ? e.body.gameObject : e.collider.gameObject;
		}

		// To the collider's object and, when it is another one, to its body's object.
		static void Send(Entry e, string message, object value) {
			GameObject own = e.collider ? e.collider.gameObject : null;
			SendTo(own, message, value);
			if (e.body && !ReferenceEquals(e.body.gameObject, own)) SendTo(e.body.gameObject, message, value);
		}

		static void SendTo(GameObject go, string message, object value) {
			if (!go) return;
			try {
				go.SendMessage(message, value);
			} catch (Exception ex) {
				Debug.LogException(ex);
			}
		}

		static bool Touch(PhysicsShape a, PhysicsShape b) {
			// Bounding spheres first.
			float r = a.radius + b.radius;
			if ((a.center - b.center).sqrMagnitude > r * r) return false;
			if (!a.isBox && !b.isBox) return true;
			if (a.isBox && b.isBox) return BoxBox(a, b);
			return a.isBox ? BoxSphere(a, b) : BoxSphere(b, a);
		}

		static bool BoxSphere(PhysicsShape box, PhysicsShape sphere) {
			Vector3 local = Quaternion.Inverse(box.rotation) * (sphere.center - box.center);
			Vector3 e = box.extents;
			Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
			return (local - nearest).sqrMagnitude <= sphere.radius * sphere.radius;
		}

		// Separating axis test of two oriented boxes.
		static bool BoxBox(PhysicsShape a, PhysicsShape b) {
			Vector3[] ua = { a.rotation * Vector3.right, a.rotation * Vector3.up, a.rotation * Vector3.forward };
			Vector3[] ub = { b.rotation * Vector3.right, b.rotation * Vector3.up, b.rotation * Vector3.forward };
			float[] ea = { a.extents.x, a.extents.y, a.extents.z };
			float[] eb = { b.extents.x, b.extents.y, b.extents.z };
			Vector3 d = b.center - a.center;
			List<Vector3> axes = new List<Vector3>(15);
			axes.AddRange(ua);
			axes.AddRange(ub);
			for (int i = 0; i < 3; i++)
				for (int k = 0; k < 3; k++) {
					Vector3 c = Vector3.Cross(ua[i], ub[k]);
					if (c.sqrMagnitude > 1e-8f) axes.Add(c);
				}
			foreach (Vector3 axis in axes) {
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) {
					ra += ea[i] * Math.Abs(Vector3.Dot(ua[i], axis));
					rb += eb[i] * Math.Abs(Vector3.Dot(ub[i], axis));
				}
				if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
			}
			return true;
		}

		struct Entry {
			public Collider collider;
			public Rigidbody body;
			public PhysicsShape shape;
		}

		// Two colliders by identity, in either order.
		struct Pair : IEquatable<Pair> {
			readonly Collider a, b;

			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }

			public bool Equals(Pair other) {
				return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
			}
			public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
