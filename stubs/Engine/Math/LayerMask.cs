// Stand-in for the engine's layer mask: an int of layer bits, and the project's few layer names.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LayerMask {
		[SerializeField] private int m_Mask;

		static readonly string[] Names = { "Default", null, null, null, null, "UI", null, null, "AR", "BG" };

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// -1 for a name the project does not define.
		public static int NameToLayer(string layerName) {
			if (layerName == null) return -1;
			return Array.IndexOf(Names, layerName);
		}

		// "" for an unnamed layer.
		public static string LayerToName(int layer) {
			if (layer < 0 || layer >= Names.Length) return "";
			return Names[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) {
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}
