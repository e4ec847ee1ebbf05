// Stand-in for the engine's 4x4 matrix: fields mRC (row, column) and projection.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4> {
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// Read-only here; the engine's indexer can also set elements.
		/// </summary>
		public float this[int row, int column] {
			get {
				switch (row * 4 + column) {
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		// OpenGL-style perspective projection; fov is the vertical field of view in degrees.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar) {
			float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = cot / aspect;
			m.m11 = cot;
			m.m22 = (zFar + zNear) / (zNear - zFar);
			m.m23 = 2f * zFar * zNear / (zNear - zFar);
			m.m32 = -1f;
			return m;
		}

		public bool Equals(Matrix4x4 other) {
			for (int i = 0; i < 16; i++)
				if (!this[i / 4, i % 4].Equals(other[i / 4, i % 4])) return false;
			return true;
		}

		public override bool Equals(object other) { return other is Matrix4x4 && Equals((Matrix4x4)other); }

		public override int GetHashCode() {
			int h = 17;
			for (int i = 0; i < 16; i++) h = h * 31 + this[i / 4, i % 4].GetHashCode();
			return h;
		}
	}
}
