// Stand-in for the toolkit's UI helpers: pointer-over-UI test and placing a UI rect over a world object.
using UnityEngine;

namespace OHM.UnityToolkit {
	public static class UIUtils {
		// Whether the pointer is over UI. The host's taps land on the stage and this stand-in has no
		// event system, so it always reports false (menus are driven by clicks on named buttons).
		public static bool IsInputBlocked(Vector3 screenPos) { return false; }

		// Puts rect's position at the world object's screen position (an overlay canvas is in pixels).
		public static void AlignToWorldObject(Transform worldObject, RectTransform rect) {
			var cam = Camera.main;
			if (cam == null || worldObject == null || rect == null) return;
			Vector3 p = cam.WorldToScreenPoint(worldObject.position);
			rect.position = new Vector3(p.x, p.y, rect.position.z);
		}
	}
}
