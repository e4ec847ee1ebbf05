// Stand-in for the engine's collision report: the other object, its collider and body, and the relative velocity.
namespace UnityEngine {
	public class Collision {
		private readonly GameObject m_GameObject;

		// Test-facing: the physics step builds these too.
		public Collision(GameObject gameObject, Vector3 relativeVelocity, Collider collider = null, Rigidbody rigidbody = null) {
			m_GameObject = gameObject;
			this.relativeVelocity = relativeVelocity;
			this.collider = collider;
			this.rigidbody = rigidbody;
		}

		// The other object: its Rigidbody's object when it has one, else its collider's.
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
	}
}
