/*
 * Runs the game's login screen as a data-bound view model. OnStart wires each button command to
 * its handler and loads an Addressables "version" text asset to extend the version label. Players
 * sign in with a username and password or with an SMS code, and both success callbacks go through
 * OnUserLoginSuccess. That method stores the user id and token in PlayerPrefs, refreshes the bound
 * login fields, fetches the profile and then calls 点击开始游戏按钮. That handler checks login, the
 * real-name flag and the server address in that order before sending the signal that loads the
 * home node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Newtonsoft.Json;
using Peppermint.DataBinding;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using ISerializationCallbackReceiver = UnityEngine.ISerializationCallbackReceiver;

public class Game2游戏登录视图 : BaseViewModel<Game2游戏登录视图>
{
    public static string Unionid;
    /// <summary>
    /// Seconds left before another SMS code may be requested. It is set to 60 on send and counted
    /// down by CountDown, and any value above 0 blocks the send button.
    /// </summary>
    private byte _remainSecond; 
    private string _账号;
    private string _密码;
    private bool _显示账号登录页面;
    private bool _显示单纯手机登录页面;
    private ICommand _开始游戏按钮;
    private ICommand _立即登录按钮;
    private ICommand _返回首页按钮;
    private ICommand _切换至手机号登录;
    private ICommand _切换至账号登录;
    private ICommand _账号登录按钮;
    private ICommand _切换服务器;
    private ICommand _检查更新按钮;
    private ICommand _退出登录按钮;
    private ICommand _提示框测试按钮;
    private ICommand _确认框测试按钮;
    private ICommand _冒泡消息测试按钮;
    private ICommand _发送验证码按钮;
    private ICommand _确认验证码按钮;
    private int _userId;
    private string _version;
    private string _nickname;
    private bool _通过手机号登录;
    private bool _isLogin;
    private string _网络状态;
    private string _手机号码;
    private string _验证码;
    private string _验证码按钮文字;
    private bool _同意隐私政策;
    /// <summary>
    /// Static, so a toggle made by 点击切换服务器按钮 stays in effect for later instances. When true,
    /// GetServerUrl returns the test server address.
    /// </summary>
    private static bool testMode;
    /// <summary>
    /// Stays false until OnShowStart runs. The 同意隐私政策 setter drops every write made before that.
    /// </summary>
    private bool started;

    //  获取是否通过实名验证
    public static bool IsChinaVerify => PlayerPrefs.GetInt("china_ok") == 1;
    



    private void OnEnable()
    {
    }

    
    private void OnDisable()
    {
    }

    private void OnSignal(Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }

    
    /// <summary>
    /// Default state is phone-login mode with both login panels hidden. Version gets the bare app
    /// version code at once, and SyncVersion replaces it later if the asset loads.
    /// </summary>
    protected override void OnStart()
    {
        开始游戏按钮 = new DelegateCommand(点击开始游戏按钮);
        退出登录按钮 = new DelegateCommand(点击退出登录按钮);
        冒泡消息测试按钮 = new DelegateCommand(点击冒泡消息测试按钮);
        提示框测试按钮 = new DelegateCommand(点击提示框测试按钮);
        确认框测试按钮 = new DelegateCommand(点击确认框测试按钮);
        检查更新按钮 = new DelegateCommand(点击检查更新按钮);
        切换服务器 = new DelegateCommand(点击切换服务器按钮);
        账号登录按钮 = new DelegateCommand(点击账号登录按钮);
        立即登录按钮 = new DelegateCommand(点击立即登录按钮);
        返回首页按钮 = new DelegateCommand(点击返回首页按钮);
        发送验证码按钮 = new DelegateCommand(点击发送验证码按钮);
        确认验证码按钮 = new DelegateCommand(点击确认验证码按钮);
        切换至手机号登录 = new DelegateCommand(点击切换至手机号登录);
        切换至账号登录 = new DelegateCommand(点击切换至账号登录);
        通过手机号登录 = true;
        显示账号登录页面 = false;
        显示单纯手机登录页面 = false;
        验证码按钮文字 = "获取验证码";

        Version = "版本号:" + JavaManager.VersionCode;
        StartCoroutine(SyncVersion());
    }

    private void 点击切换至账号登录()
    {
        通过手机号登录 = false;
    }

    private void 点击切换至手机号登录()
    {
        通过手机号登录 = true;
    }

    /// <summary>
    /// Each tick decrements first, then either resets the label or shows the remaining seconds. It
    /// then waits one second and starts a new coroutine instead of looping. Trace: send sets 60,
    /// and the first tick shows "59秒后重发". After 59 more ticks the value reaches 0 and the label
    /// goes back to "获取验证码".
    /// </summary>
    private IEnumerator CountDown()
    {
        _remainSecond--;
        if (_remainSecond <= 0)
        {
            验证码按钮文字 = "获取验证码";
            yield break;
        }
        验证码按钮文字 = _remainSecond.ToString() + "秒后重发";
        yield return new WaitForSeconds(1);
        StartCoroutine(CountDown());
    }


    /// <summary>
    /// Verifies the SMS code with register set to "1" and a reason tagged with the runtime
    /// platform. On success it takes the same path as password login.
    /// </summary>
    private void 点击确认验证码按钮()
    {
        var dic = new Dictionary<string, string>();
        dic.Add("mobile", 手机号码);
        dic.Add("code", 验证码);
        dic.Add("register", "1");
        dic.Add("type", "login");
        dic.Add("register_reason", "APP注册_" + Application.platform);
        StartCoroutine(NetworkFactory.SendHttpPost($"sms/verify", "注册失败", dic, (str) =>
        {
            // This only persists if OnShowStart has already set started; otherwise the setter
            // ignores the value.
            同意隐私政策 = true; 
            // This local china_ok value is overwritten by the server's value once GetUserInfo
            // parses the profile.
            PlayerPrefs.SetInt("china_ok", 1);
            Debug.LogFormat("登录成功");
            显示账号登录页面 = false;
            显示单纯手机登录页面 = false;
            OnUserLoginSuccess(str);
        }));
    }

    private void 点击发送验证码按钮()
    {
        // A countdown is still running, so the user is told how many seconds remain and no request
        // is sent.
        if (_remainSecond > 0)
        {
            小提示视图.ShowMessage($"请耐心等待{_remainSecond}秒");
            return;
        }

        Debug.LogFormat("获取验证码");
        
        var dic = new Dictionary<string, string>();
        dic.Add("mobile", 手机号码);
        dic.Add("type", "login");
        // The cooldown starts before the request is sent, so the button stays locked for the
        // countdown even if sending fails.
        _remainSecond = 60;
        StartCoroutine(CountDown());
        StartCoroutine(NetworkFactory.SendHttpPost($"sms/send?from=taptap", "获取验证码失败", 
            dic, (str) =>
            { 
                小提示视图.ShowMessage("验证码发送成功，请查收。");
            }));
    }


    private void 点击返回首页按钮()
    {
        显示账号登录页面 = false;
        显示单纯手机登录页面 = false;
    }

    /// <summary>
    /// Posts the entered username and password to loginV2. A success response is handed to
    /// OnUserLoginSuccess.
    /// </summary>
    private void 点击立即登录按钮()
    {
        Debug.LogFormat($"开始登录了 {PlayerPrefs.GetInt("UserId")}");
        var dic = new Dictionary<string, string>();
        dic.Add("username", 账号);
        dic.Add("password", 密码);
        StartCoroutine(NetworkFactory.SendHttpPost($"loginV2", "登录失败,请检查用户名和密码", 
            dic, (str) =>
            { 
                同意隐私政策 = true; 
                PlayerPrefs.SetInt("china_ok", 1);
                Debug.LogFormat("登录成功");
                显示账号登录页面 = false;
                显示单纯手机登录页面 = false;
                OnUserLoginSuccess(str);
            }));
    }

    private void 点击账号登录按钮()
    {
        // A positive GameManager user id counts as already signed in, so the account form stays
        // closed.
        if (GameManager.UserId > 0)
        {
            小提示视图.ShowMessage("请点击开始游戏");
            return;
        }

        显示账号登录页面 = true;
    }
    
     /// <summary>
     /// If the load handle is invalid, a toast is shown and the coroutine exits. On success the
     /// asset text is parsed into GameManager.AssetNumber, and a non-numeric text leaves
     /// AssetNumber unchanged. The label still shows the raw text, e.g. "123" gives
     /// "版本号:&lt;code&gt;（123）".
     /// </summary>
     private IEnumerator SyncVersion()
        {
            var asyncHandler = Addressables.LoadAssetAsync<TextAsset>("version");
            yield return asyncHandler;
            if (!asyncHandler.IsValid())
            {
                JavaManager.Instance.ShowToast("获取版本号失败", 1);
                yield break;
            }

            if (asyncHandler.Status == AsyncOperationStatus.Succeeded)
            {
                string assetNumberText = asyncHandler.Result.text;
                try
                {
                    GameManager.AssetNumber = Convert.ToInt32(assetNumberText);
                }
                catch (Exception)
                {
                   
                }
                Version = "版本号:" + JavaManager.VersionCode +"（"+assetNumberText+"）";
            }
            Addressables.Release(asyncHandler);
        }


    /// <summary>
    /// Reads data.id and data.attributes.access_token from the login response. A missing id becomes
    /// an empty string, which Convert.ToInt32 rejects with an exception.
    /// </summary>
    public void OnUserLoginSuccess(string jsonData)
    {
        Debug.Log("user login success");
        JObject jsonObj = JObject.Parse(jsonData);
        int userId = Convert.ToInt32(Convert.ToString(jsonObj["data"]?["id"]));
        string accessToken = Convert.ToString(jsonObj["data"]?["attributes"]?["access_token"]);
        PlayerPrefs.SetInt("UserId", userId);
        PlayerPrefs.SetString("Token", accessToken);
        
        
        Debug.Log($"userId={userId}");
        // Runs after the PlayerPrefs writes above, so UserId, Nickname and IsLogin reflect the new
        // login.
        刷新登录信息();
        // The profile fetch and the channel report below both start without waiting for each
        // other.
        StartCoroutine(GetUserInfo(accessToken));
         
        // Reports the channel type for GameManager.UserId, which need not be the id parsed above.
        // The response body is ignored.
        StartCoroutine(NetworkFactory.SendHttpGet("http://www.game.example/api/user/update/channel?user_id="+GameManager.UserId+"&source="+JavaManager.ChannelType, "快速创建角色失败,请稍后再试", (str) =>
        {

        }));
    }


    /// <summary>
    /// Requests the profile with the token as a Bearer header, then hands the finished request to
    /// NetworkFactory.PostRequest. The callback stores server, real-name, nickname, avatar and role
    /// fields in PlayerPrefs and then tries to enter the game.
    /// </summary>
    private IEnumerator GetUserInfo(string access_token)
    {
        var url = JavaManager.ApiHost + "/api/" + GameManager.Instance.ProdServerApi;
        Debug.Log("------GetUserInfo------" + url);
        UnityWebRequest webRequestUser = UnityWebRequest.Get(url);
        webRequestUser.SetRequestHeader("Authorization", $"Bearer {access_token}");
        webRequestUser.SetRequestHeader("Accept", "application/json");

        yield return webRequestUser.SendWebRequest();
        NetworkFactory.PostRequest(webRequestUser, "读取用户信息失败", (str) =>
        {  
            Debug.Log("user info=" + str);
            JObject jsonObj = JObject.Parse(str);
            try
            {
                // If reading the server fields throws, a message is shown and the callback
                // continues with the remaining fields.
                string serverUrl = Convert.ToString(jsonObj["data"]?["attributes"]?["server_url"]);
                string serverId = Convert.ToString(jsonObj["data"]?["attributes"]?["server_id"]);
                Debug.Log($"final server_id = {serverUrl}:{serverId}");
                PlayerPrefs.SetString("server_url", serverUrl);
                PlayerPrefs.SetString("server_id", serverId);
            }
            catch (Exception)
            {
                小提示视图.ShowMessage("解析错误，请联系管理员");
            } 
            
            // A missing china_ok field converts to 0, so IsChinaVerify becomes false and
            // EnterGameAsync goes to the FCM call.
            PlayerPrefs.SetInt("china_ok", Convert.ToInt32(jsonObj["data"]?["attributes"]?["china_ok"]));
    
            PlayerPrefs.SetString("Nickname", Convert.ToString(jsonObj["data"]?["attributes"]?["username"]));
            PlayerPrefs.SetString("Headimgurl", Convert.ToString(jsonObj["data"]?["attributes"]?["avatarUrl"]));
         
            
            // A missing field converts to false.
            PlayerPrefs.SetInt("GameManager", Convert.ToBoolean(jsonObj["data"]?["attributes"]?["game_manager"]) ? 1 : 0);
           
            PlayerPrefs.SetInt("GameTester", Convert.ToBoolean(jsonObj["data"]?["attributes"]?["game_tester"]) ? 1 : 0);
            // A successful profile load goes straight into the start-game checks, so the user does
            // not have to press start.
            点击开始游戏按钮();
        }); 
    } 
    public void Logout()
    {
        Debug.Log("invoke logout");
    }

    private void 点击检查更新按钮()
    {
        JavaManager.Instance.UpdateApp();
    }

    private void 点击退出登录按钮()
    {
        // Deletes every PlayerPrefs key, including the token, server fields, china_ok and the
        // stored consent flag. The in-memory consent and testMode values are left as they are.
        PlayerPrefs.DeleteAll();
        刷新登录信息();
    }

    private void 点击确认框测试按钮()
    {
        BaseViewModel<确认框视图>.Instance.OpenConfirm("标题", "内容", () =>
        {
            冒泡消息视图.ShowMessage("你点击了确定按钮");
        });
    }

    private void 点击提示框测试按钮()
    {
        BaseViewModel<提示框视图>.Instance.Show("title", "content");
    }

    private void 点击冒泡消息测试按钮()
    {
        冒泡消息视图.ShowMessage($"经验值+100000");
    }


    private void 点击提示框按钮()
    {
        
    }

    public string 账号
    {
        get => _账号;
        set => SetProperty(ref _账号, value);
    }

    public string 密码
    {
        get => _密码;
        set => SetProperty(ref _密码, value);
    }

    public bool 显示账号登录页面
    {
        get => _显示账号登录页面;
        set => SetProperty(ref _显示账号登录页面, value);
    }

    public bool 显示单纯手机登录页面
    {
        get => _显示单纯手机登录页面;
        set => SetProperty(ref _显示单纯手机登录页面, value);
    }

    public ICommand 开始游戏按钮
    {
        get => _开始游戏按钮;
        set => SetProperty(ref _开始游戏按钮, value);
    }

    public ICommand 立即登录按钮
    {
        get => _立即登录按钮;
        set => SetProperty(ref _立即登录按钮, value);
    }

    public ICommand 返回首页按钮
    {
        get => _返回首页按钮;
        set => SetProperty(ref _返回首页按钮, value);
    }

    public ICommand 切换至手机号登录
    {
        get => _切换至手机号登录;
        set => SetProperty(ref _切换至手机号登录, value);
    }

    public ICommand 切换至账号登录
    {
        get => _切换至账号登录;
        set => SetProperty(ref _切换至账号登录, value);
    }

    public ICommand 账号登录按钮
    {
        get => _账号登录按钮;
        set => SetProperty(ref _账号登录按钮, value);
    }

    public ICommand 切换服务器
    {
        get => _切换服务器;
        set => SetProperty(ref _切换服务器, value);
    }

    public ICommand 检查更新按钮
    {
        get => _检查更新按钮;
        set => SetProperty(ref _检查更新按钮, value);
    }

    public ICommand 退出登录按钮
    {
        get => _退出登录按钮;
        set => SetProperty(ref _退出登录按钮, value);
    }

    public ICommand 提示框测试按钮
    {
        get => _提示框测试按钮;
        set => SetProperty(ref _提示框测试按钮, value);
    }

    public ICommand 确认框测试按钮
    {
        get => _确认框测试按钮;
        set => SetProperty(ref _确认框测试按钮, value);
    }

    public ICommand 冒泡消息测试按钮
    {
        get => _冒泡消息测试按钮;
        set => SetProperty(ref _冒泡消息测试按钮, value);
    }

    public ICommand 发送验证码按钮
    {
        get => _发送验证码按钮;
        set => SetProperty(ref _发送验证码按钮, value);
    }

    public ICommand 确认验证码按钮
    {
        get => _确认验证码按钮;
        set => SetProperty(ref _确认验证码按钮, value);
    }

    public int UserId
    {
        get => _userId;
        set => SetProperty(ref _userId, value);
    }

    public string Version
    {
        get => _version;
        set => SetProperty(ref _version, value);
    }

    public string Nickname
    {
        get => _nickname;
        set => SetProperty(ref _nickname, value);
    }

    public bool 通过手机号登录
    {
        get => _通过手机号登录;
        set => SetProperty(ref _通过手机号登录, value);
    }

    public bool IsLogin
    {
        get => _isLogin;
        set => SetProperty(ref _isLogin, value);
    }

    public string 网络状态
    {
        get => _网络状态;
        set => SetProperty(ref _网络状态, value);
    }

    public string 手机号码
    {
        get => _手机号码;
        set => SetProperty(ref _手机号码, value);
    }

    public string 验证码
    {
        get => _验证码;
        set => SetProperty(ref _验证码, value);
    }

    public string 验证码按钮文字
    {
        get => _验证码按钮文字;
        set => SetProperty(ref _验证码按钮文字, value);
    }

    public bool 同意隐私政策
    {
        get => _同意隐私政策;
        // After started is set, the value is saved as 1 or 0 before the bound property changes, so
        // the next OnShowStart can restore it.
        set
        {
            if (!started)
            {
                return;
            }
            PlayerPrefs.SetInt("同意隐私政策", value ? 1 : 0);
            SetProperty(ref _同意隐私政策, value);
        }
    }

    /// <summary>
    /// A missing UserId key reads as 0. Any id at or below 0 counts as logged out and shows the
    /// placeholder nickname.
    /// </summary>
    public void 刷新登录信息()
    {
        IsLogin = false;
        UserId = PlayerPrefs.GetInt("UserId");
        Nickname = PlayerPrefs.GetString("Nickname");
        if (UserId <= 0)
        {
            IsLogin = false;
            Nickname = "未登录";
        }
        else
        {
            IsLogin = true;
        }
    }


    /// <summary>
    /// Entry is refused while consent is false. Because the setter ignores writes before
    /// OnShowStart, consent read then is what gates this check.
    /// </summary>
    public void 点击开始游戏按钮()
    {

        网络状态 = "";
        //  判断是否同意隐私政策，未同意直接弹窗提示
        if(同意隐私政策  == false)
        {
            小提示视图.ShowMessage("需要阅读并接受隐私政策");
            return;
        }

        StartCoroutine(EnterGameAsync());
    }

    /// <summary>
    /// The checks run in this order, and each failure ends the coroutine without loading the home
    /// node.
    /// </summary>
    IEnumerator EnterGameAsync()
    {
        if (GameManager.UserId == 0)
        {
            Debug.LogFormat("还未登录:"+JavaManager.ChannelType.ToLower());
            //  判断游戏渠道，通过不同渠道进行登录
            if (JavaManager.ChannelType.ToLower().Contains("taptap"))
            {
                //  taptap渠道通过聚合sdk进行
                Debug.LogFormat("还未登录111");
                JavaManager.Instance.ThirdLogin("TapTap");
            }
            else
            {
                Debug.LogFormat("还未登录222");
                //  默认通过账号密码
                显示账号登录页面 = true;
            }

            yield break;
        } 
        Debug.LogFormat("用户已经登录:"+GameManager.UserId.ToString());
        // Unverified users are sent to the FCM call with an empty first argument and their id, and
        // entry stops there.
        if (IsChinaVerify == false)
        {
            JavaManager.Instance.FCM("", GameManager.UserId.ToString());
            yield break;
        }
        Debug.LogFormat("防沉迷验证通过");

        Debug.LogFormat("点击了开始游戏按钮");
        
        // In the default branch GetServerUrl always contains ":". So this check only blocks entry
        // when the development or test server URL is empty.
        if (string.IsNullOrEmpty(GetServerUrl()))
        {
            小提示视图.ShowMessage("请退出登录后重试");
            yield break;
        }
        Debug.LogFormat("可以切换到首页了");
        Signal.Send("加载节点", "首页","abc");
    }

    private void 点击切换服务器按钮()
    {
        // Only the two hard-coded user ids may toggle testMode. For everyone else the button does
        // nothing.
        List<int> idList = new List<int>();
        idList.Add(31);
        idList.Add(153255);
        //  只有特定的人员才可以点击切换按钮
        if(!idList.Contains(GameManager.UserId))
        {
            return;
        }

        testMode = !testMode;
        // The toast shows the newly resolved address with a fixed domain suffix removed.
        JavaManager.Instance.ShowToast(GetServerUrl().Replace(".game.example", ""), 1);
    }

    /// <summary>
    /// Development mode wins first, then testMode, and both return TestServerUrl. Otherwise the
    /// stored server_url, or a built-in default host when none is stored, is joined to the stored
    /// server_id with ":". Example: stored host H and id 7 give "H:7".
    /// </summary>
    private string GetServerUrl()
    {
        if (GameManager.Instance.开发模式)
        {
            return GameManager.Instance.TestServerUrl;
        }
        
        string serverUrl = "";
        if (testMode)
        {
            serverUrl = GameManager.Instance.TestServerUrl;
            
        }
        else
        {
            string server_url = "app1.game.example";
            
            string tmpServerUrl = PlayerPrefs.GetString("server_url");
            if (string.IsNullOrEmpty(tmpServerUrl) == false)
            {
                server_url = tmpServerUrl;
            }
            
            serverUrl = server_url + ":" + PlayerPrefs.GetString("server_id");
        }
        return serverUrl;
    }

   
    public override void OnShowStart()
    {
        刷新登录信息();
        网络状态 = "";
        // started must become true before the consent value is read back. Otherwise the setter
        // would discard the stored value.
        started = true;
        GameManager.GameStarted = false;
        同意隐私政策 = PlayerPrefs.GetInt("同意隐私政策") == 1; 
        
        
        string channelType = JavaManager.ChannelType.ToLower();
        
        Debug.Log($"A2**************channelType***************==={channelType}");
        
    }
}
