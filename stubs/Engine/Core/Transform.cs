// Stand-in for the engine's Transform and RectTransform: local pose, parent and ordered children, world pose through parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal void CopyPoseFrom(Transform o) { m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale; }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position {
			get { return (object)parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return (object)parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		/// <summary>
		/// Scales are multiplied component by component and rotation is ignored, while Unity
		/// derives lossyScale from the full world matrix. The two results differ when a rotated
		/// parent has a non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return (object)parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) {
			for (var t = this; (object)t != null; t = t.parentT) p = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if ((object)parentT != null) p = parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		static Vector3 Div(Vector3 a, Vector3 s) {
			return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z);
		}

		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) {
			for (var t = this; (object)t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true;
			return false;
		}
		// A direct child by name, or a path "a/b".
		public Transform Find(string n) {
			var t = this;
			foreach (var part in n.Split('/')) {
				Transform hit = null;
				foreach (var c in t.children) if (c.go.objName == part) { hit = c; break; }
				if ((object)hit == null) return null;
				t = hit;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentT)) return;
			if ((object)p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its own children."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays) {
				rotation = wr;
				position = wp;
				m_LocalScale = (object)p == null ? ws : Div(ws, p.lossyScale);
			}
			EngineCore.RefreshActive(go);
		}

		// Direct children in order; a snapshot, so moving or destroying children meanwhile is safe.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform {
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}
}
