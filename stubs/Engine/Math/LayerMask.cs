// Stand-in for the engine's layer mask: the project's few layer names.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LayerMask {
		static readonly string[] Names = { "Default", null, null, null, null, "UI", null, null, "AR", "BG" };

		// -1 for a name the project does not define.
		public static int NameToLayer(string layerName) {
			if (layerName == null) return -1;
			return Array.IndexOf(Names, layerName);
		}
	}
}
