// Stand-in namespace markers for libraries the game imports with `using` but never uses (Spine,
// ootii Messages, Anti-Cheat Toolkit, NHN GPM UI, NTile, Nps, DataInfo, FlatBuffers and three parts
// of the studio's ApiProtocol client): a namespace exists only with a type in it, so each gets one
// empty internal class. None of these libraries' types is written.
namespace Spine { internal static class NamespaceMarker { } }
namespace com.ootii.Messages { internal static class NamespaceMarker { } }
namespace CodeStage.AntiCheat.ObscuredTypes { internal static class NamespaceMarker { } }
namespace Gpm.Ui { internal static class NamespaceMarker { } }
namespace Larvalabs.NTile { internal static class NamespaceMarker { } }
namespace Nps { internal static class NamespaceMarker { } }
namespace DataInfo { internal static class NamespaceMarker { } }
namespace FlatBuffers { internal static class NamespaceMarker { } }
namespace ApiProtocol.Client.Unity { internal static class NamespaceMarker { } }
namespace ApiProtocol.DataInfo { internal static class NamespaceMarker { } }
namespace ApiProtocol.Enums.Game { internal static class NamespaceMarker { } }
