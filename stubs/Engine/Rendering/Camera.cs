// Stand-in for the engine's Camera: plain settings, Camera.main, and screen/world mapping by pose and perspective.
using System;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, Nothing = 4 }

	public sealed class Camera : Behaviour {
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClip = 0.3f;
		[SerializeField] float m_FarClip = 1000f;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] bool m_CustomProjection;
		[SerializeField] Matrix4x4 m_Projection;

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in EngineCore.FindAll(typeof(Camera), false))
					if (c.enabledF && c.go.tag == "MainCamera") return c;
				return null;
			}
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		// A plain value: the perspective from fieldOfView and the screen aspect until set.
		public Matrix4x4 projectionMatrix {
			get { return m_CustomProjection ? m_Projection : Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClip, m_FarClip); }
			set { m_Projection = value; m_CustomProjection = true; }
		}

		float TanHalfFov { get { return (float)Math.Tan(m_FieldOfView * Math.PI / 360.0); } }

		// From the near plane through the pixel (origin bottom left).
		public Ray ScreenPointToRay(Vector3 pos) {
			float th = TanHalfFov;
			float x = (2f * pos.x / Screen.width - 1f) * th * aspect, y = (2f * pos.y / Screen.height - 1f) * th;
			var t = go.tr;
			var rot = t.rotation;
			var dir = rot * new Vector3(x, y, 1f);
			return new Ray(t.position + dir * m_NearClip, dir);
		}

		// Pixel x, y (origin bottom left) and z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var t = go.tr;
			var l = Quaternion.Inverse(t.rotation) * (p - t.position);
			float th = TanHalfFov;
			if (l.z == 0f) return new Vector3(float.NaN, float.NaN, 0f);
			float x = l.x / (l.z * th * aspect), y = l.y / (l.z * th);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, l.z);
		}
	}

	public class Light : Behaviour {
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public static class RenderSettings {
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
		internal static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null; }
		static RenderSettings() { Reset(); }
	}
}

namespace UnityEngine.Rendering {
	public enum CompareFunction { NotEqual = 6 }
}
