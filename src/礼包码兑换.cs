/*
 * Sends a gift-code redemption operation with the text of whichever input fields are assigned.
 * When both are set, the TMP field wins; with neither, the code is empty.
 */
using UnityEngine;
using Hope.Common.Code;
using TMPro;
using UnityEngine.UI;

public class 礼包码兑换 : MonoBehaviour
{
    public  InputField _Input;
    public  TMP_InputField _TMPInput;
    public void 兑换礼包()
    {
        string code = "";
        if (_Input != null)
        {
            code = _Input.text;
        }

        if (_TMPInput != null)
        {
            code = _TMPInput.text;
        }
        Debug.LogFormat("开始兑换:{0}", code);
        NetworkFactory.SendOperationEvent(OperationEventCode.礼包码_兑换, code);
    }
}
