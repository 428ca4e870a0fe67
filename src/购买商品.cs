/*
 * Button behaviour that sends a 洪荒_商品购买 operation on each click. The payload is GoodId followed by
 * the fixed values 1 and (byte)0.
 */
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using Hope.Common.Code;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class 购买商品 : MonoBehaviour
{
    public int GoodId;
    private UIButton _button;

    void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat("ReadSystemConfigButton 按钮不存在 {0}", gameObject.name);
            return;
        }
        // The listener is attached once in Awake; each click sends a new request.
        _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick).Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        Debug.LogFormat("购买商品：" + GoodId);
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商品购买, new object[] { GoodId, 1, (byte)0 });
    }
}
