// Stand-in for the engine's box collider: a centre and size in local space, scaled, turned and placed by the transform.
using System;

namespace UnityEngine {
	public class BoxCollider : Collider {
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override PhysicsShape GetShape() {
			Vector3 s = transform.lossyScale;
			PhysicsShape shape = new PhysicsShape();
			shape.isBox = true;
			shape.center = WorldCenter(m_Center);
			shape.rotation = transform.rotation;
			shape.extents = new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)) * 0.5f;
			shape.radius = shape.extents.magnitude;
			return shape;
		}
	}
}
