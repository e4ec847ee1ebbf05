// Stand-in for engine namespaces the scripts import without using their types.
namespace UnityEngine.SceneManagement {
	internal static class SceneManagementNamespace { }
}

namespace UnityEngine.Video {
	internal static class VideoNamespace { }
}
