// Stand-in for the engine's collision report: the other object and the relative velocity.
namespace UnityEngine {
	public class Collision {
		private readonly GameObject m_GameObject;

		// Test-facing: the physics step builds these too.
		public Collision(GameObject gameObject, Vector3 relativeVelocity) {
			m_GameObject = gameObject;
			this.relativeVelocity = relativeVelocity;
		}

		// The other object: its Rigidbody's object when it has one, else its collider's.
		public GameObject gameObject { get { return m_GameObject; } }
		public Vector3 relativeVelocity { get; private set; }
	}
}
