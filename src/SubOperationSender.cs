/*
 * Hooks a pointer-click behaviour onto the required UIButton in Awake. Each click turns the Code
 * string into an OperationEventCode and sends it through NetworkFactory.SendOperationEvent.
 * OnDestroy removes the listeners and the behaviour again.
 */
using System;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using Hope.Common.Code;
using UnityEngine;

/// <summary>
///     子操作处理按钮
/// </summary>
[RequireComponent(typeof(UIButton))]
public class SubOperationSender : MonoBehaviour
{
    /// <summary>
    /// 操作事件子码
    /// </summary>
    public string Code;

    /// <summary>
    ///     按钮
    /// </summary>
    private UIButton _button;

    /// <summary>
    ///     UI行为
    /// </summary>
    private UIBehaviour _uiBehaviour;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat("SubOperationSender 按钮不存在 {0}", gameObject.name);
            // Returning here leaves the button with no click handler.
            return;
        }

        _uiBehaviour = _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick);
        _uiBehaviour.Event.AddListener(OnButtonClick);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        _uiBehaviour.Event.RemoveAllListeners();
        _button.RemoveBehaviour(UIBehaviour.Name.PointerClick);
    }

    /// <summary>
    ///     当按钮被点击
    /// </summary>
    private void OnButtonClick()
    {
        // Enum.Parse is case-sensitive and throws if Code is empty or matches no member name or
        // number.
        var subOperation = (OperationEventCode)Enum.Parse(typeof(OperationEventCode), Code);
        Debug.LogFormat("send sub operation {0}", subOperation);
        NetworkFactory.SendOperationEvent(subOperation);
    }
}
