// Stand-in for the engine's Camera: plain settings, Camera.main, and screen/world mapping by pose and perspective.
using System;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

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
		public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
		public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// A plain value: the perspective from fieldOfView and the screen aspect until set.
		public Matrix4x4 projectionMatrix {
			get { return m_CustomProjection ? m_Projection : Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClip, m_FarClip); }
			set { m_Projection = value; m_CustomProjection = true; }
		}
		public void ResetProjectionMatrix() { m_CustomProjection = false; }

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

		// The point at distance z in front of the camera under the pixel.
		public Vector3 ScreenToWorldPoint(Vector3 pos) {
			float th = TanHalfFov;
			float x = (2f * pos.x / Screen.width - 1f) * th * aspect * pos.z, y = (2f * pos.y / Screen.height - 1f) * th * pos.z;
			var t = go.tr;
			return t.position + t.rotation * new Vector3(x, y, pos.z);
		}
	}

	public class Light : Behaviour {
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_Intensity = 1f;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
	}

	public static class RenderSettings {
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
		internal static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null; }
		static RenderSettings() { Reset(); }
	}
}

namespace UnityEngine.Rendering {
	public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
