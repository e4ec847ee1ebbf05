// Stand-in for namespaces the game imports without using a type: one internal marker each, as an empty namespace leaves no trace in the assembly.
namespace Vexe.DevTools { internal static class ImportedNamespace { } }
namespace TMPro { internal static class ImportedNamespace { } }
namespace Spine.Unity { internal static class ImportedNamespace { } }
namespace PresageLib { internal static class ImportedNamespace { } }
namespace OHM.Core { internal static class ImportedNamespace { } }
namespace TORVEVIK.Network { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.Save { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.FSM { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.Bezier { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.Social { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.Transitions { internal static class ImportedNamespace { } }
namespace OHM.UnityToolkit.Sequencing { internal static class ImportedNamespace { } }
