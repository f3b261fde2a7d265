// Stand-in for two namespaces that src imports but uses nothing from: SubjectNerd.Utilities (a
// plug-in; AvatarSelectorBox.cs) and Ubiquity.Enums (PlayerMovement.cs). A `using` compiles only if
// its namespace holds a type, so each holds one internal placeholder class.
namespace SubjectNerd.Utilities {
	internal class NamespacePlaceholder { }
}

namespace Ubiquity.Enums {
	internal class NamespacePlaceholder { }
}
