// Stand-in for the Doozy namespaces src imports but calls nothing from. One marker type per namespace, so each using compiles.
namespace Doozy.Runtime.Common.Extensions { static class ExtensionsNamespace { } }
namespace Doozy.Runtime.Reactor { static class ReactorNamespace { } }
namespace Doozy.Runtime.UIManager.Animation { static class AnimationNamespace { } }
namespace Doozy.Runtime.UIManager.ContextMenu { static class ContextMenuNamespace { } }
namespace Doozy.Runtime.UIManager.Input { static class InputNamespace { } }
namespace Doozy.Runtime.UIManager.Models { static class ModelsNamespace { } }
namespace Doozy.Runtime.UIManager.Modules { static class ModulesNamespace { } }
namespace Doozy.Runtime.UIManager.Visuals { static class VisualsNamespace { } }
namespace Doozy.Samples { static class SamplesNamespace { } }
