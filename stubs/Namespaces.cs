// These namespaces (of Prime31, HoloFantasy, SpriteFamily, UnityHOTweenHelper and HOTween's easing
// equations) are only named by `using` lines in src/; nothing in them is used. Each holds one
// empty marker class so the using directives resolve.
namespace Prime31 { internal static class NamespaceMarker { } }
namespace HoloFantasy { internal static class NamespaceMarker { } }
namespace SpriteFamily { internal static class NamespaceMarker { } }
namespace UnityHOTweenHelper { internal static class NamespaceMarker { } }
namespace Holoville.HOTween.Core.Easing { internal static class NamespaceMarker { } }
