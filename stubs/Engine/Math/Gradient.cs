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
			GradientColorKey[] ck = m_ColorKeys;
			GradientAlphaKey[] ak = m_AlphaKeys;
			int lo, hi;
			float t;
			Color c = Color.white;
			if (ck != null && Segment(ck.Length, i => ck[i].time, time, out lo, out hi, out t))
				c = Color.LerpUnclamped(ck[lo].color, ck[hi].color, t);
			c.a = ak != null && Segment(ak.Length, i => ak[i].time, time, out lo, out hi, out t) ? Mathf.LerpUnclamped(ak[lo].alpha, ak[hi].alpha, t) : 1f;
			return c;
		}

		// The keys (sorted by time) around time and how far it is from lo to hi; false when there are none.
		static bool Segment(int count, Func<int, float> keyTime, float time, out int lo, out int hi, out float t) {
			lo = hi = 0;
			t = 0f;
			if (count == 0) return false;
			if (time <= keyTime(0)) return true;
			for (hi = 1; hi < count; hi++) {
				if (time <= keyTime(hi)) {
					lo = hi - 1;
					float span = keyTime(hi) - keyTime(lo);
					t = span > 0f ? (time - keyTime(lo)) / span : 1f;
					return true;
				}
			}
			lo = hi = count - 1;
			return true;
		}
	}
}
