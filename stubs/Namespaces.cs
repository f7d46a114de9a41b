// Stand-ins for libraries that the game only names in `using` lines (no member of them is used):
// Spine runtime, Facebook SDK, PoolManager, Advanced FPS Counter, Unity IAP, Unity's social API,
// and two asset-store packages (GameLibs, PackOne_part_1).
// A namespace only exists in a compiled assembly when it holds a type, hence the empty markers.
namespace Spine.Unity { internal static class NamespaceMarker { } }
namespace Facebook.Unity { internal static class NamespaceMarker { } }
namespace PathologicalGames { internal static class NamespaceMarker { } }
namespace CodeStage.AdvancedFPSCounter { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace GameLibs { internal static class NamespaceMarker { } }
namespace PackOne_part_1 { internal static class NamespaceMarker { } }
