// Stand-in for the engine's colour gradient: colour and alpha keys over 0..1, Evaluate blends between keys.
using System;

namespace UnityEngine {
	[Serializable]
	public struct GradientColorKey {
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { this.color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey {
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient {
		[SerializeField] private GradientColorKey[] m_ColorKeys;
		[SerializeField] private GradientAlphaKey[] m_AlphaKeys;

		// A new gradient is opaque white, as the engine's.
		public Gradient() {
			m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
			m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		}

		public GradientColorKey[] colorKeys {
			get { return m_ColorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])m_ColorKeys.Clone(); }
			set {
				m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
				Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public GradientAlphaKey[] alphaKeys {
			get { return m_AlphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set {
				m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
				Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		// Linear blend between the keys around time (clamped to 0..1); no keys give white / opaque.
		public Color Evaluate(float time) {
			time = Mathf.Clamp01(time);
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck != null && ck.Length > 0) {
				if (time <= ck[0].time) c = ck[0].color;
				else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
				else {
					for (int i = 1; i < ck.Length; i++) {
						if (time <= ck[i].time) {
							float span = ck[i].time - ck[i - 1].time;
							float t = span > 0f ? (time - ck[i - 1].time) / span : 1f;
							c = Color.LerpUnclamped(ck[i - 1].color, ck[i].color, t);
							break;
						}
					}
				}
			}
			float a = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak != null && ak.Length > 0) {
				if (time <= ak[0].time) a = ak[0].alpha;
				else if (time >= ak[ak.Length - 1].time) a = ak[ak.Length - 1].alpha;
				else {
					for (int i = 1; i < ak.Length; i++) {
						if (time <= ak[i].time) {
							float span = ak[i].time - ak[i - 1].time;
							float t = span > 0f ? (time - ak[i - 1].time) / span : 1f;
							a = Mathf.LerpUnclamped(ak[i - 1].alpha, ak[i].alpha, t);
							break;
						}
					}
				}
			}
			c.a = a;
			return c;
		}
	}
}
