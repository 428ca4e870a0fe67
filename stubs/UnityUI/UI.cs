// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, TMPro, UnityEngine.InputSystem, UnityEngine.UIElements): plain holders of the values src sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
    public class ScrollRect : MonoBehaviour { public float verticalNormalizedPosition; }

    public class InputField : MonoBehaviour { public string text = ""; }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour { public string text = ""; }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// The old name is dropped here; Unity keeps it in oldName and reads saved data under it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.InputSystem { public class PlayerInput : MonoBehaviour { } }
namespace UnityEngine.InputSystem.UI { public class InputSystemUIInputModule : MonoBehaviour { } }
namespace UnityEngine.UIElements { public class VisualElement { } }
