// Stand-in for the engine's collider base: enabled, isTrigger, the owning body, and a world shape for the physics step.
namespace UnityEngine {
	public class Collider : Component {
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World centre of the shape.
		internal Vector3 WorldCenter(Vector3 localCenter) {
			Transform t = transform;
			return t.position + t.rotation * Vector3.Scale(localCenter, t.lossyScale);
		}

		// The base type has no shape of its own: a point at the transform.
		internal virtual PhysicsShape GetShape() {
			PhysicsShape shape = new PhysicsShape();
			shape.center = transform.position;
			return shape;
		}
	}

	// A collider's shape in world space: a sphere, or an oriented box (axes unit, half sizes in extents).
	internal struct PhysicsShape {
		public bool isBox;
		public Vector3 center;
		public float radius;        // the sphere's radius, or the box's bounding radius
		public Quaternion rotation; // box only
		public Vector3 extents;     // box only
	}
}
