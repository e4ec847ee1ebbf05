// Stand-in for the toolkit's version helpers: the app version and a build number.
using UnityEngine;

namespace OHM.UnityToolkit {
	public class VersionData {
		public string version;
		public int buildNumber;

		public string GetVersionLongName() { return "v" + version + " (" + buildNumber + ")"; }
		public string GetFullDebugVersion() { return GetVersionLongName() + " " + Application.platform; }
	}

	public static class VersionUtils {
		public const int BuildNumber = 1;

		public static VersionData GetVersionData() { return new VersionData { version = Application.version, buildNumber = BuildNumber }; }
	}
}
