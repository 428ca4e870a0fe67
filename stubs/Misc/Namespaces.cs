// Stand-in for the libraries src imports but calls nothing from: Opsive.UltimateInventorySystem.Equipping, MoreMountains.Feedbacks,
// ThinkingData.Analytics, Cysharp.Threading.Tasks (UniTask, and .Linq), DigitalRubyShared (Fingers), QuantumTek.QuantumUI,
// Unity.VisualScripting, Unity.Collections, UnityEngine.U2D and UnityEngine.Rendering. One marker type per namespace, so each using compiles.
namespace Opsive.UltimateInventorySystem.Equipping { static class EquippingNamespace { } }
namespace MoreMountains.Feedbacks { static class FeedbacksNamespace { } }
namespace ThinkingData.Analytics { static class AnalyticsNamespace { } }
namespace Cysharp.Threading.Tasks { static class TasksNamespace { } }
namespace Cysharp.Threading.Tasks.Linq { static class TasksLinqNamespace { } }
namespace DigitalRubyShared { static class FingersNamespace { } }
namespace QuantumTek.QuantumUI { static class QuantumUINamespace { } }
namespace Unity.VisualScripting { static class VisualScriptingNamespace { } }
namespace Unity.Collections { static class CollectionsNamespace { } }
namespace UnityEngine.U2D { static class U2DNamespace { } }
namespace UnityEngine.Rendering { static class RenderingNamespace { } }
