// Stand-in for the engine's rigid body: velocity, mass, forces, sleeping and kinematic moves, stepped by Physics.Simulate.
using System;

namespace UnityEngine {
	public class Rigidbody : Component {
		[SerializeField] private Vector3 m_Velocity;
		[SerializeField] private Vector3 m_AngularVelocity;
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private float m_AngularDrag = 0.05f;
		[SerializeField] private float m_MaxAngularVelocity = 7f;
		[SerializeField] private bool m_IsKinematic;

		private bool sleeping;
		private bool hasMovePosition;
		private Vector3 movePosition;
		private bool hasMoveRotation;
		private Quaternion moveRotation;
		// Speed of the last kinematic move, used when something hits the body.
		internal Vector3 kinematicVelocity;

		public Vector3 velocity {
			get { return m_Velocity; }
			set {
				m_Velocity = value;
				if (value.sqrMagnitude > 0f) WakeUp();
			}
		}

		// Radians a second about world axes, limited to maxAngularVelocity.
		public Vector3 angularVelocity {
			get { return m_AngularVelocity; }
			set {
				m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity);
				if (value.sqrMagnitude > 0f) WakeUp();
			}
		}

		public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }

		public void Sleep() {
			sleeping = true;
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
		}

		public void WakeUp() { sleeping = false; }

		// Taken at the next physics step.
		public void MovePosition(Vector3 position) {
			hasMovePosition = true;
			movePosition = position;
		}

		public void MoveRotation(Quaternion rot) {
			hasMoveRotation = true;
			moveRotation = rot;
		}

		// Kinematic bodies ignore forces; others wake up. Force and Impulse divide by the mass,
		// Force and Acceleration act for one fixed step.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (m_IsKinematic) return;
			m_Velocity += VelocityChange(force, mode);
			WakeUp();
		}

		// World axes. The body is taken as having an inertia equal to its mass about every axis.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			if (m_IsKinematic) return;
			m_AngularVelocity = Vector3.ClampMagnitude(m_AngularVelocity + VelocityChange(torque, mode), m_MaxAngularVelocity);
			WakeUp();
		}

		// The body's own axes.
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			AddTorque(transform.rotation * torque, mode);
		}

		// Pushes away from explosionPosition moved down by upwardsModifier. Within explosionRadius the force
		// falls off linearly with distance and nothing happens beyond it; a radius of 0 gives the full force
		// at any distance.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			Vector3 bodyPos = transform.position;
			float scale = 1f;
			if (explosionRadius > 0f) {
				float dist = Vector3.Distance(bodyPos, explosionPosition);
				if (dist > explosionRadius) return;
				scale = 1f - dist / explosionRadius;
			}
			Vector3 dir = (bodyPos - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(dir * (explosionForce * scale), mode);
		}

		Vector3 VelocityChange(Vector3 v, ForceMode mode) {
			switch (mode) {
				case ForceMode.Force: return v * (Host.FixedStep / m_Mass);
				case ForceMode.Acceleration: return v * Host.FixedStep;
				case ForceMode.Impulse: return v / m_Mass;
				default: return v;
			}
		}

		// The body's share of a physics step: kinematic moves, then gravity, drag and the motion itself.
		internal void Step(float dt, Vector3 gravity) {
			Transform t = transform;
			Vector3 before = t.position;
			bool moved = hasMovePosition;
			if (hasMovePosition) {
				t.position = movePosition;
				hasMovePosition = false;
			}
			if (hasMoveRotation) {
				t.rotation = moveRotation;
				hasMoveRotation = false;
			}
			if (m_IsKinematic) {
				kinematicVelocity = dt > 0f ? (t.position - before) / dt : Vector3.zero;
				return;
			}
			kinematicVelocity = Vector3.zero;
			if (sleeping) return;

			m_Velocity += gravity * dt;
			if (m_AngularDrag > 0f) m_AngularVelocity *= Math.Max(0f, 1f - m_AngularDrag * dt);
			if (!moved) t.position = t.position + m_Velocity * dt;
			float w = m_AngularVelocity.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * t.rotation;
		}

		// The velocity that other bodies see at a contact.
		internal Vector3 ContactVelocity { get { return m_IsKinematic ? kinematicVelocity : m_Velocity; } }
		internal bool Movable { get { return !m_IsKinematic; } }
		internal void SetVelocityDirect(Vector3 v) { m_Velocity = v; }
	}
}
