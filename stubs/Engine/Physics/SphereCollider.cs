// Stand-in for the engine's sphere collider: a centre and radius in local space, scaled by the transform.
using System;

namespace UnityEngine {
	public class SphereCollider : Collider {
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		// The radius grows with the largest axis of the scale.
		internal override PhysicsShape GetShape() {
			Vector3 s = transform.lossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			PhysicsShape shape = new PhysicsShape();
			shape.center = WorldCenter(m_Center);
			shape.radius = Math.Abs(m_Radius) * scale;
			return shape;
		}
	}
}
