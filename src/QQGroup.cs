/*
 * Makes the attached UIButton, when clicked, call an Android Java class with Key to join a group;
 * if the call returns false, the player gets a hint showing the QQ field's value so they can join
 * by hand.
 */
using Doozy.Runtime.Mody;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class QQGroup : MonoBehaviour
{
    public string QQ ;
    public string Key;
    private UIButton _button;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat( "QQGroup 按钮不存在 {0}" ,  gameObject.name  );
            return;
        }
        var modyEvent =(ModyEvent) _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick);
        modyEvent.Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        JoinQQGroup();
    }

    public void JoinQQGroup()
    {
        var key = this.Key;
        // AndroidJavaObject works only in an Android player; the using block releases the Java
        // reference once the call returns.
        using (var obj = new AndroidJavaObject("com.dalravan.game.qqgroup.QQGroupActivity"))
        {
            bool isJoin = obj.Call<bool>("joinQQGroup", key);
            if (!isJoin)
            {
                小提示视图.ShowMessage( "未安装手机QQ或者版本不支持\n可以手动加入QQ群:<color=red>"+ this.QQ +"</color>");
            }
        }
    }

}
