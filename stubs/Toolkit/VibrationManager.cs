// Stand-in for the toolkit's vibration switch: a flag only (the host has no vibrator).
using UnityEngine;

namespace OHM.UnityToolkit.Vibration {
	public static class VibrationManager {
		static VibrationManager() { Host.Unloading += () => Enabled = true; }

		public static bool Enabled { get; set; } = true;
	}
}
