/*
 * Makes a button send a configured Doozy signal on click, gated by a minimum level. Awake attaches
 * the click listener. On click, if no top character-info view exists, the signal goes out with no
 * level check. Otherwise the player's level is compared with 最低等级: either the signal is sent and a
 * node is opened, or a hint is shown.
 */
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;

namespace NetGameClient.UI
{
    [RequireComponent(typeof(UIButton))]
    public class 发送信号 : MonoBehaviour
    {
        public string 信号分类;
        public string 信号名字;
        public int 最低等级;
        

        private UIButton _button;
        
        /// <summary>
        /// The click listener is added only when a UIButton is found; otherwise the error is logged
        /// and the object never reacts to clicks.
        /// </summary>
        private void Awake()
        {
            _button = GetComponent<UIButton>();
            if (_button == null)
            {
                UnityEngine.Debug.LogErrorFormat("帮助中心 按钮不存在 {0}", gameObject.name);
                return;
            }
            
            _button.behaviours.AddBehaviour(Doozy.Runtime.UIManager.UIBehaviour.Name.OnClick).Event.AddListener(OnButtonClick);
        }
    
        private void OnButtonClick()
        {
            if (顶部角色信息视图.Instance == null)
            {
                Signal.Send(信号分类, 信号名字, "");
            }
            else if(顶部角色信息视图.Instance.等级 >= 最低等级)
            {
                // A level equal to 最低等级 passes because the check is >=. After the signal, the 空节点
                // node of 二级视图控制器 is opened.
                Signal.Send(信号分类, 信号名字, "");
                GraphNodeLoader.OpenNode("二级视图控制器", "空节点");
            }
            else
            {
                // Example: with 最低等级 = 10 and level 7, this shows "10级后开启" and sends nothing.
                小提示视图.ShowMessage($"{最低等级}级后开启");
            }
            
        }
    }
}
