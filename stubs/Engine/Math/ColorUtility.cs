// Stand-in for the engine's colour/HTML string conversions: "#RGB[A]", "#RRGGBB[AA]", basic colour names.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public static class ColorUtility {
		static readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "red", "FF0000" }, { "cyan", "00FFFF" }, { "blue", "0000FF" }, { "darkblue", "0000A0" },
			{ "lightblue", "ADD8E6" }, { "purple", "800080" }, { "yellow", "FFFF00" }, { "lime", "00FF00" },
			{ "fuchsia", "FF00FF" }, { "white", "FFFFFF" }, { "silver", "C0C0C0" }, { "grey", "808080" },
			{ "gray", "808080" }, { "black", "000000" }, { "orange", "FFA500" }, { "brown", "A52A2A" },
			{ "maroon", "800000" }, { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" },
			{ "teal", "008080" }, { "aqua", "00FFFF" }, { "magenta", "FF00FF" },
		};

		// False (and a clear colour) when the text is not a colour.
		public static bool TryParseHtmlString(string htmlString, out Color color) {
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string hex;
			if (htmlString[0] == '#') {
				hex = htmlString.Substring(1);
				if (hex.Length == 3 || hex.Length == 4) {
					string wide = "";
					foreach (char ch in hex) wide += new string(ch, 2);
					hex = wide;
				}
				if (hex.Length != 6 && hex.Length != 8) return false;
			} else if (!Names.TryGetValue(htmlString, out hex)) {
				return false;
			}
			float[] ch4 = { 1f, 1f, 1f, 1f };
			for (int i = 0; i < hex.Length / 2; i++) {
				int v;
				if (!int.TryParse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
				ch4[i] = v / 255f;
			}
			color = new Color(ch4[0], ch4[1], ch4[2], ch4[3]);
			return true;
		}

		// Upper-case "RRGGBB".
		public static string ToHtmlStringRGB(Color color) {
			return Byte(color.r) + Byte(color.g) + Byte(color.b);
		}

		static string Byte(float f) {
			return ((int)Math.Round(Mathf.Clamp01(f) * 255f)).ToString("X2", CultureInfo.InvariantCulture);
		}
	}
}
