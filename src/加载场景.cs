/*
 * Turns a button into a game launcher. A click first disconnects any network session. It then
 * either loads an Addressables scene or, when 开启游戏 is off, opens the game detail panel with the
 * description, button label, app id, URL and text speed. Loading any scene other than Level1
 * requires a logged-in user and an accepted privacy policy.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using NetGameClient.UI;

[RequireComponent(typeof(UIButton))]
public class 加载场景 : MonoBehaviour
{
    public string 场景名字;
    
    public float Speed = 10f;
    
    public bool 开启游戏;
    public bool 显示跳转按钮;
    public string 按钮名字;
    public string AppId;
    public string AppUrl;
    [TextArea(20, 100)]
    public string 说明;
    
    private UIButton _button;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            UnityEngine.Debug.LogErrorFormat("ReadSystemConfigButton 按钮不存在 {0}", gameObject.name);
            return;
        }
        _button.behaviours.AddBehaviour(Doozy.Runtime.UIManager.UIBehaviour.Name.OnClick).Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        if (NetworkFactory.Instance != null)
        {
            NetworkFactory.Instance.Disconnect();
        }
        
        if (开启游戏)
        {
            // UserId 0 means not logged in. Level1 is exempt from this check and from the privacy
            // check. The disconnect above has already happened when either check fails.
            if (GameManager.UserId == 0 && 场景名字 != "Level1")
            {
                小提示视图.ShowMessage("还未登录");
                
                Game0.Instance.打开登录面板();
                
                return;
            }

            if (BaseViewModel<游戏登录视图>.Instance.同意隐私政策 == false && 场景名字 != "Level1")
            {
                小提示视图.ShowMessage("需要阅读并接受隐私政策");
                return;
            }
            StartCoroutine(LoadSceneAsync());
        }
        else
        {
            游戏详情页.Show(说明, 按钮名字, 显示跳转按钮, AppId, AppUrl, this.Speed);
        }
    }

    IEnumerator LoadSceneAsync()
    {
        // The name is stored before loading so the loaded scene can key data by it; 红点控制器 builds
        // its PlayerPrefs keys from it.
        Game0.AddressableLevelName = 场景名字;
        yield return UnityEngine.AddressableAssets.Addressables.LoadSceneAsync(场景名字);
        
    }

}
