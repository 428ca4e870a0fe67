/*
 * Drives a login screen: it exposes bindable properties and commands, signs the user in by
 * username and password or by phone number and SMS code, and then moves on into the game. Both
 * login paths post to the backend through NetworkFactory, and on success call OnUserLoginSuccess.
 * That method stores the user id and tokens in PlayerPrefs, refreshes the displayed login state
 * and fetches user info. The user info supplies the server address and the verification flag, and
 * can start the game directly. PlayerPrefs is the shared state between steps, under the keys
 * "UserId", "Token", "RefreshToken", "Nickname", "china_ok", "同意隐私政策" and a level-prefixed server
 * URL key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MongoDB.Bson;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;
using Doozy.Runtime.Reactor;
using Doozy.Runtime.UIManager.Components;
using Hope.Common.Code;
using ExitGames.Client.Photon;
using TMPro;
using UnityEngine.InputSystem.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.InputSystem;
using Peppermint.DataBinding;

public class 游戏登录视图 : BaseViewModel<游戏登录视图>
{

    public static string Unionid;

    /// <summary>
    /// Re-reads PlayerPrefs on every access, so it reflects the latest write from a login callback
    /// or user-info response; a missing key counts as 0, which is false.
    /// </summary>
    public static bool IsChinaVerify { get { return PlayerPrefs.GetInt("china_ok", 0) == 1; } }

    /// <summary>
    /// Remaining SMS resend cooldown in seconds; any value above zero blocks 点击发送验证码按钮, and
    /// CountDown brings it back to zero.
    /// </summary>
    private byte _remainSecond;

    private string _游戏介绍;
    private string _账号;
    private string _密码;
    private string _password;
    private string _password1;
    private string _password2;
    private bool _显示账号登录页面;
    private bool _显示单纯手机登录页面;
    private ICommand _打开公告按钮;
    private ICommand _检查红点按钮;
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
    private ICommand _打开修改密码界面按钮;
    private ICommand _确认修改密码按钮;
    private bool _显示公告红点;
    private int _userId;
    private string _version;
    private string _nickname;
    private string _username;
    private bool _通过手机号登录;
    private bool _isLogin;
    private string _网络状态;
    private string _手机号码;
    private string _验证码;
    private string _验证码按钮文字;
    private bool _同意隐私政策;
    /// <summary>
    /// Game server address in "server_url:server_id" form, built in GetUserInfo and cached in
    /// PlayerPrefs; while empty, EnterGameAsync fetches user info before it connects.
    /// </summary>
    private string targetServerUrl;

    /// <summary>
    /// The listener is added here and removed in OnDisable, so only an enabled view reacts to the
    /// forced-announcement event; keep the two calls paired.
    /// </summary>
    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.强制打开公告, On强制打开公告);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.强制打开公告, On强制打开公告);
    }

    void On强制打开公告(EventData response)
    { // 强制打开公告
        On打开公告按钮();
    }

    void OnSignal(Doozy.Runtime.Signals.Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }

    /// <summary>
    /// Creates each command through its property and sets the default form state: phone login
    /// selected, both login pages hidden.
    /// </summary>
    protected override void OnStart()
    {
        打开公告按钮 = new DelegateCommand(On打开公告按钮);
        检查红点按钮 = new DelegateCommand(On检查红点按钮);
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
        打开修改密码界面按钮 = new DelegateCommand(On打开修改密码界面按钮);
        确认修改密码按钮 = new DelegateCommand(On确认修改密码按钮);
        切换至手机号登录 = new DelegateCommand(点击切换至手机号登录);
        切换至账号登录 = new DelegateCommand(点击切换至账号登录);

        通过手机号登录 = true;
        显示账号登录页面 = false;
        显示单纯手机登录页面 = false;
        验证码按钮文字 = "获取验证码";
        Version = "版本号:" + JavaManager.VersionCode;
        // GetString returns an empty string when the key is absent, which leaves targetServerUrl
        // empty and makes EnterGameAsync fetch user info first.
        targetServerUrl = PlayerPrefs.GetString(Game0.AddressableLevelName + "_server_url");
        StartCoroutine(SyncVersion());
        // LoadGameContent reads GameManager.Instance.GameId, so it is started only when that
        // instance exists.
        if (GameManager.Instance != null)
        {
            StartCoroutine(LoadGameContent());
        }
    }

    void On检查红点按钮() {
        JavaManager.Instance.GetBadgeDetails();
    }
    void On打开公告按钮() {
        JavaManager.Instance.TapBillboardOpenPanel();
    }

    IEnumerator LoadGameContent()
    {
        using (UnityWebRequest request = UnityWebRequest.Get(string.Format("http://www.game-portal.example/api/games/{0}", GameManager.Instance.GameId)))
        {
            yield return request.SendWebRequest();
            // On an HTTP or network error 游戏介绍 keeps its previous value; on success it receives
            // the raw response body.
            if (!request.isHttpError && !request.isNetworkError)
            {
                游戏介绍 = request.downloadHandler.text;
            }
        }
    }

    void On确认修改密码按钮()
    {
        this.StartCoroutine(UpdateAccount());
    }

    void On打开修改密码界面按钮()
    {
        // Pre-fills the edit form's Username with the current Nickname.
        Username = Nickname;
    }

    /// <summary>
    /// Posts the new username and the three password fields as a JSON body of the form
    /// data.attributes, authorized with the stored access token; the finished request goes to
    /// NetworkFactory.PostRequest with a failure text and a success callback.
    /// </summary>
    IEnumerator UpdateAccount()
    {
        string token = PlayerPrefs.GetString("Token");
        string url = JavaManager.ApiHost + "/api/account/update";
        NetworkFactory.DiscuzRequestObject dro = new NetworkFactory.DiscuzRequestObject { data = new NetworkFactory.DiscuzRequestObject.Data { attributes = new Dictionary<string, string> { { "username", Username }, { "password", Password }, { "password1", Password1 }, { "password2", Password2 } } } };
        Debug.Log("------UpdateAccount------" + JavaManager.ApiHost + "/api/account/update");
        using (UnityWebRequest request = new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dro))), downloadHandler = new DownloadHandlerBuffer() })
        {
            request.SetRequestHeader("Authorization", "Bearer " + token);
            request.SetRequestHeader("Accept", "application/json");
            request.SetRequestHeader("Content-Type", "application/json");
            yield return request.SendWebRequest();
            // Runs after the request completes, because the yield above returns only once
            // SendWebRequest finishes.
            NetworkFactory.PostRequest(request, "读取用户信息失败", (string str) =>
            {
                小提示视图.ShowMessage("恭喜您修改成功");

            });
        }
    }

    void 点击切换至账号登录()
    {
        通过手机号登录 = false;
    }

    void 点击切换至手机号登录()
    {
        通过手机号登录 = true;
    }

    /// <summary>
    /// Each run decrements once, updates the button text, waits one second and starts a fresh
    /// coroutine instead of looping. Starting from 60, the first run shows 59, and the run that
    /// reaches 0 restores the original label, about 59 seconds later.
    /// </summary>
    IEnumerator CountDown()
    {
        _remainSecond--;
        if (_remainSecond <= 0)
        {
            验证码按钮文字 = "获取验证码";
            yield break;
        }
        else
        {
            验证码按钮文字 = _remainSecond.ToString() + "秒后重发";
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(CountDown());
    }

    void 点击确认验证码按钮()
    {
        // Besides the phone number and code, the request marks itself as a registering login and
        // tags the reason with the runtime platform name, for example "APP注册_Android".
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("mobile", 手机号码);
        postData.Add("code", 验证码);
        postData.Add("register", "1");
        postData.Add("type", "login");
        postData.Add("register_reason", "APP注册_" + Application.platform.ToString());

        // The success path matches the password login, except that it also reports a registration
        // event through JavaManager.
        this.StartCoroutine(NetworkFactory.SendHttpPost("sms/verify", "注册失败", postData, (String str) =>
        {
            同意隐私政策 = true;
            // Marks the user as verified locally; the user-info response that OnUserLoginSuccess
            // triggers can overwrite this with the server's china_ok value.
            PlayerPrefs.SetInt("china_ok", 1);
            小提示视图.ShowMessage("登录成功");
            显示账号登录页面 = false;
            显示单纯手机登录页面 = false;
            OnUserLoginSuccess(str);
            JavaManager.Instance.SendEventRegister("mobile");
        }));
    }

    void 点击发送验证码按钮()
    {

        // A second tap during the cooldown only shows the remaining seconds and sends nothing.
        if (_remainSecond > 0)
        {
            小提示视图.ShowMessage(string.Format("请耐心等待{0}秒", _remainSecond));
            return;
        }
        Debug.LogFormat("获取验证码");

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("mobile", 手机号码);
        postData.Add("type", "login");

        // The cooldown starts before the request is sent, so a failed send still locks the button
        // for the full countdown.
        _remainSecond = 60;
        StartCoroutine(CountDown());

        this.StartCoroutine(NetworkFactory.SendHttpPost("sms/send?from=taptap", "获取验证码失败", postData, (String str) =>
        {
            小提示视图.ShowMessage("验证码发送成功，请查收。");
        }));

    }

    void 点击返回首页按钮()
    {
        显示账号登录页面 = false;
        显示单纯手机登录页面 = false;
    }

    void 点击立即登录按钮()
    {
        Debug.LogFormat("开始登录了 {0}", PlayerPrefs.GetInt("UserId"));
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("username", 账号);
        postData.Add("password", 密码);
        // The same NetworkFactory.SendHttpPost pattern as the SMS path: an endpoint, a failure
        // message, form fields and a callback that receives the response text on success.
        this.StartCoroutine(NetworkFactory.SendHttpPost("loginV2", "登录失败,请检查用户名和密码", postData, (String str) =>
        {
            // Has an effect only once ShowAsync has set started; before that the setter ignores
            // the write.
            同意隐私政策 = true;
            PlayerPrefs.SetInt("china_ok", 1);
            小提示视图.ShowMessage("登录成功");
            显示账号登录页面 = false;
            显示单纯手机登录页面 = false;
            OnUserLoginSuccess(str);
        }));
    }

    void 点击账号登录按钮()
    {
        // A positive GameManager.UserId means a session already exists, so the account form stays
        // hidden.
        if (GameManager.UserId > 0)
        {
            小提示视图.ShowMessage("请点击开始游戏");
        }
        else
        {
            显示账号登录页面 = true;
        }
    }

    /// <summary>
    /// Loads the "version" text asset through Addressables and appends it to the version label; for
    /// example, text "123" gives "版本号:&lt;VersionCode&gt;（123）".
    /// </summary>
    IEnumerator SyncVersion()
    {
        AsyncOperationHandle<TextAsset> asyncHandler = Addressables.LoadAssetAsync<TextAsset>("version");
        yield return asyncHandler;
        // An invalid handle stops here with a toast, before Addressables.Release is reached.
        if (!asyncHandler.IsValid())
        {
            JavaManager.Instance.ShowToast("获取版本号失败", 1);
            yield break;
        }
        if (asyncHandler.Status == AsyncOperationStatus.Succeeded)
        {
            String assetNumberText = asyncHandler.Result.text;
            try
            {
                // Non-numeric text leaves GameManager.AssetNumber unchanged, because the exception
                // is swallowed, but the text is still shown in the label.
                GameManager.AssetNumber = Convert.ToInt32(assetNumberText);
            }
            catch (Exception) { }
            Version = "版本号:" + JavaManager.VersionCode + "（" + assetNumberText + "）";
        }
        Addressables.Release(asyncHandler);
    }

    /// <summary>
    /// Expects a JSON response holding data.id and data.attributes.access_token and refresh_token.
    /// The values are stored before 刷新登录信息 runs, because that method reads them back from
    /// PlayerPrefs.
    /// </summary>
    public void OnUserLoginSuccess(string jsonData)
    {
        Debug.Log("user login success");
        JObject jd = JObject.Parse(jsonData);
        int userId = Convert.ToInt32(Convert.ToString(jd["data"]?["id"]));

        string accessToken = Convert.ToString(jd["data"]?["attributes"]?["access_token"]);
        string refreshToken = Convert.ToString(jd["data"]?["attributes"]?["refresh_token"]);
        PlayerPrefs.SetInt("UserId", userId);
        PlayerPrefs.SetString("Token", accessToken);
        PlayerPrefs.SetString("RefreshToken", refreshToken);
        Debug.Log(string.Format("userId={0}", userId));
        刷新登录信息();
        // With a GameManager, the full user info is fetched, including the server address;
        // otherwise Game0 is notified and only the profile and verification flag are fetched.
        if (GameManager.Instance != null)
        {
            this.StartCoroutine(GetUserInfo());
        }
        else
        {
            Game0.Instance.OnUserLoginSuccess();
            this.StartCoroutine(GetUserInfoOnly());
        }

        // Reports the login channel for GameManager.UserId; the success callback is empty, so only
        // the failure message is visible.
        StartCoroutine(NetworkFactory.SendHttpGet("http://www.game-portal.example/api/user/update/channel?user_id=" + GameManager.UserId + "&source=" + JavaManager.ChannelType, "快速创建角色失败,请稍后再试", (string str) =>
            {
            }));

    }

    /// <summary>
    /// Fetches the profile from the endpoint named by GameManager.Instance.ProdServerApi and
    /// derives targetServerUrl from it. For example, server_url "host" and server_id "7" give
    /// "host:7", which is cached under the level-prefixed key.
    /// </summary>
    IEnumerator GetUserInfo()
    {
        string token = PlayerPrefs.GetString("Token");
        string url = JavaManager.ApiHost + "/api/" + GameManager.Instance.ProdServerApi;
        Debug.Log("------GetUserInfo------" + url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.SetRequestHeader("Authorization", "Bearer " + token);
            request.SetRequestHeader("Accept", "application/json");
            yield return request.SendWebRequest();

            NetworkFactory.PostRequest(request, "读取用户信息失败", (String str) =>
            {
                Debug.Log("user info=" + str);

                JObject jd = JObject.Parse(str);
                try
                {
                    string serverUrl = Convert.ToString(jd["data"]?["attributes"]?["server_url"]);
                    string serverId = Convert.ToString(jd["data"]?["attributes"]?["server_id"]);
                    targetServerUrl = serverUrl + ":" + serverId;
                    Debug.Log("final server_url = " + targetServerUrl);
                    PlayerPrefs.SetString(Game0.AddressableLevelName + "_server_url", targetServerUrl);
                    string nickName = Convert.ToString(jd["data"]?["attributes"]?["username"]);
                    PlayerPrefs.SetString("Nickname", nickName);
                    // A missing china_ok converts from null to 0, so the user counts as unverified
                    // and FCM is called.
                    int china_ok = Convert.ToInt32(jd["data"]?["attributes"]?["china_ok"]);
                    PlayerPrefs.SetInt("china_ok", china_ok);
                    if (!IsChinaVerify)
                    {
                        JavaManager.Instance.FCM("", GameManager.UserId.ToString());
                    }
                    else
                    {
                        // Outside cluster mode a verified user enters the game straight from this
                        // callback; in cluster mode the user must press start.
                        if (!Game0.启用集群)
                        {
                            点击开始游戏按钮();
                        }
                    }

                }
                catch (Exception)
                {
                    小提示视图.ShowMessage("解析错误，请联系管理员");
                }
            });
        }
    }

    /// <summary>
    /// Exchanges the stored refresh token for a new token pair, sending no Authorization header. On
    /// success it stores both tokens, disconnects the current network session and asks the user to
    /// retry.
    /// </summary>
    public IEnumerator RefreshToken()
    {
        string refreshToken = PlayerPrefs.GetString("RefreshToken");
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("refresh_token", refreshToken);
        NetworkFactory.DiscuzRequestObject dro = new NetworkFactory.DiscuzRequestObject();
        dro.data = new NetworkFactory.DiscuzRequestObject.Data();
        dro.data.attributes = attributes;
        byte[] myData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dro));
        var url = JavaManager.ApiHost + "/api/refresh-token";
        // 用get傳與強烈不建議
        using (var www = new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(myData), downloadHandler = new DownloadHandlerBuffer() })
        {
            www.SetRequestHeader("Content-Type", "application/json");
            yield return www.SendWebRequest();

            // Any HTTP or network error is treated as an expired session and leaves the stored
            // tokens unchanged.
            if (www.isHttpError || www.isNetworkError)
            {
                小提示视图.ShowMessage("用户身份信息过期，请退出登录后，重新登录。");
            }
            else
            {
                JObject jd = JObject.Parse(www.downloadHandler.text);
                string accessToken = Convert.ToString(jd["data"]?["attributes"]?["access_token"]);
                string refresh_token = Convert.ToString(jd["data"]?["attributes"]?["refresh_token"]);
                PlayerPrefs.SetString("Token", accessToken);
                PlayerPrefs.SetString("RefreshToken", refresh_token);
                NetworkFactory.Instance.Disconnect();
                小提示视图.ShowMessage("请重试");
            }
        }
    }

    /// <summary>
    /// Same flow as GetUserInfo against a fixed endpoint, but it reads no server address, so
    /// targetServerUrl is left unchanged.
    /// </summary>
    IEnumerator GetUserInfoOnly()
    {
        string token = PlayerPrefs.GetString("Token");
        string url = JavaManager.ApiHost + "/api/userwechat";
        Debug.Log("------GetUserInfo------" + url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.SetRequestHeader("Authorization", "Bearer " + token);
            request.SetRequestHeader("Accept", "application/json");
            yield return request.SendWebRequest();

            NetworkFactory.PostRequest(request, "读取用户信息失败", (String str) =>
            {
                JObject jd = JObject.Parse(str);
                try
                {
                    string nickName = Convert.ToString(jd["data"]?["attributes"]?["username"]);
                    PlayerPrefs.SetString("Nickname", nickName);
                    int china_ok = Convert.ToInt32(jd["data"]?["attributes"]?["china_ok"]);
                    PlayerPrefs.SetInt("china_ok", china_ok);
                    Debug.Log("IsChinaVerify=" + IsChinaVerify);
                    if (!IsChinaVerify)
                    {
                        JavaManager.Instance.FCM("", GameManager.UserId.ToString());
                    }
                    else
                    {
                        if (!Game0.启用集群)
                        {
                            点击开始游戏按钮();
                        }
                    }

                }
                catch (Exception)
                {
                    小提示视图.ShowMessage("解析错误，请联系管理员");
                }
            });
        }
    }

    public void Logout()
    {
        Debug.Log("invoke logout");
    }

    void 点击检查更新按钮()
    {
        JavaManager.Instance.UpdateApp();
    }

    /// <summary>
    /// DeleteAll also clears the cached server URL, china_ok and the privacy flag. 刷新登录信息 then
    /// reads zero and shows the logged-out state, and the privacy flag is set false explicitly.
    /// </summary>
    public void 点击退出登录按钮()
    {
        PlayerPrefs.DeleteAll();
        刷新登录信息();
        JavaManager.Instance.Logout();
        同意隐私政策 = false;
    }

    void 点击确认框测试按钮()
    {
        // Opens the confirm dialog; the callback runs only when its confirm button is pressed.
        BaseViewModel<确认框视图>.Instance.OpenConfirm("标题", "内容", () =>
        {
            冒泡消息视图.ShowMessage("你点击了确定按钮");
        });
    }

    void 点击提示框测试按钮()
    {
        BaseViewModel<提示框视图>.Instance.Show("title", "content");
    }

    void 点击冒泡消息测试按钮()
    {
        冒泡消息视图.ShowMessage("经验值+100000");
    }


    void 点击提示框按钮()
    {
    }

    /// <summary>
    /// Each bound property below writes through SetProperty on its backing field.
    /// </summary>
    public string 游戏介绍 { get => _游戏介绍; set => SetProperty(ref _游戏介绍, value); }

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

    public string Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    public string Password1
    {
        get => _password1;
        set => SetProperty(ref _password1, value);
    }

    public string Password2
    {
        get => _password2;
        set => SetProperty(ref _password2, value);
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

    public ICommand 打开公告按钮
    {
        get => _打开公告按钮;
        set => SetProperty(ref _打开公告按钮, value);
    }

    public ICommand 检查红点按钮
    {
        get => _检查红点按钮;
        set => SetProperty(ref _检查红点按钮, value);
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
    public ICommand 打开修改密码界面按钮
    {
        get => _打开修改密码界面按钮;
        set => SetProperty(ref _打开修改密码界面按钮, value);
    }
    public ICommand 确认修改密码按钮
    {
        get => _确认修改密码按钮;
        set => SetProperty(ref _确认修改密码按钮, value);
    }
    public bool 显示公告红点
    {
        get => _显示公告红点;
        set => SetProperty(ref _显示公告红点, value);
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

    public string Username
    {
        get => _username;
        set => SetProperty(ref _username, value);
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

    /// <summary>
    /// Stays false until ShowAsync runs; until then the 同意隐私政策 setter drops every write.
    /// </summary>
    private bool started = false;
    public bool 同意隐私政策
    {
        get => _同意隐私政策;
        // The flag is persisted before the field changes, so a value accepted here survives a
        // restart and is restored in ShowAsync.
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
    /// Derives the login display from the stored "UserId": a missing key reads as 0, which sets
    /// IsLogin false and replaces the nickname with a fixed not-logged-in text.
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
            return;
        }
        IsLogin = true;
    }

    public void 点击开始游戏按钮()
    {
        网络状态 = "";
        // Cluster mode lets the user start without the privacy flag; otherwise an unset flag stops
        // here.
        if (!同意隐私政策 && !Game0.启用集群)
        {
            小提示视图.ShowMessage("需要阅读并接受隐私政策");
            return;
        }

        StartCoroutine(EnterGameAsync());
    }

    static bool announcementLoaded = false;

    /// <summary>
    /// Without a user id, it hands off to a third-party login chosen by substring match on the
    /// lowercased channel type, or falls back to the account form. With a user id, it checks
    /// verification, obtains the server address if needed and connects.
    /// </summary>
    IEnumerator EnterGameAsync()
    {
        if (GameManager.UserId == 0)
        {
            Debug.LogFormat("还未登录:" + JavaManager.ChannelType.ToLower());
            if (JavaManager.ChannelType.ToLower().Contains("taptap"))
            {
                Debug.LogFormat("还未登录111");
                JavaManager.Instance.ThirdLogin("TapTap");
                yield break;
            }
            else if (JavaManager.ChannelType.ToLower().Contains("kuaibao"))
            {
                JavaManager.Instance.ThirdLogin("KuaiBao");
                yield break;
            }
            else if (JavaManager.ChannelType.ToLower().Contains("youlong"))
            {
                JavaManager.Instance.ThirdLogin("YouLong");
                yield break;
            }
            else
            {
                显示账号登录页面 = true;
                yield break;
            }
        }
        else
        {
            Debug.LogFormat("用户已经登录:" + GameManager.UserId);
            // One channel type, compared by an exact case-sensitive match rather than the
            // lowercase Contains checks above, skips the verification step.
            if (!IsChinaVerify
            && JavaManager.ChannelType != "KuaiBao")
            {
                JavaManager.Instance.FCM("", GameManager.UserId.ToString());
                yield break;
            }
            else
            {
                Debug.LogFormat("防沉迷验证通过");

                Debug.LogFormat("点击了开始游戏按钮");
                if (string.IsNullOrEmpty(targetServerUrl))
                {
                    // GetUserInfo's callback can call 点击开始游戏按钮, which starts a second
                    // EnterGameAsync that already has the address, so this run must stop to avoid
                    // a second connect.
                    yield return GetUserInfo();
                    // 单服: the user info's callback has already started the game with that address.
                    if (!Game0.启用集群 && !string.IsNullOrEmpty(targetServerUrl)) yield break;
                }
                if (string.IsNullOrEmpty(targetServerUrl))
                {
                    小提示视图.ShowMessage("请退出登录后重试");
                    yield break;
                }
                else
                {
                    网络状态 = "正在连接服务器";
                    // In developer mode the test server URL replaces the stored address, and a
                    // message shows which URL is used.
                    if (!GameManager.Instance.开发模式)
                    {
                        NetworkFactory.Instance.Connect(targetServerUrl);
                    }
                    else
                    {
                        NetworkFactory.Instance.Connect(GameManager.Instance.TestServerUrl);
                        小提示视图.ShowMessage("A进入开发者模式:" + GameManager.Instance.TestServerUrl);
                    }
                }
            }
        }
    }

    void 点击切换服务器按钮()
    {
        // Only user ids in this fixed list can toggle developer mode; for anyone else the button
        // does nothing.
        List<int> gmOpenList = new List<int> { 31, 153255 };
        if (!gmOpenList.Contains(GameManager.UserId))
        {
            return;
        }
        GameManager.Instance.开发模式 = !GameManager.Instance.开发模式;
        if (GameManager.Instance.开发模式)
        {
            // The toast shows the active URL with a fixed host suffix removed, followed by the
            // mode label.
            JavaManager.Instance.ShowToast(GameManager.Instance.TestServerUrl.Replace(".game-portal.example", "") + "(开发模式)", 1);
        }
        else
        {
            JavaManager.Instance.ShowToast(targetServerUrl.Replace(".game-portal.example", "") + "(生产模式)", 1);
        }
    }

    /// <summary>
    /// Starts ShowAsync and asks JavaManager for badge details.
    /// </summary>
    public override void OnShowStart()
    {
        StartCoroutine(ShowAsync());
        JavaManager.Instance.GetBadgeDetails();
    }

    IEnumerator ShowAsync()
    {
        // Waiting until the end of the frame delays the state restore until after the current
        // frame finishes.
        yield return new WaitForEndOfFrame();

        刷新登录信息();
        网络状态 = "";
        // started must become true before the next line, or the restored privacy flag would be
        // dropped by its setter.
        started = true;
        GameManager.GameStarted = false;
        // Restores the persisted privacy flag; a missing key reads as 0, which is false.
        同意隐私政策 = PlayerPrefs.GetInt("同意隐私政策", 0) == 1;
        string channelType = JavaManager.ChannelType.ToLower();
        Debug.Log("A2**************channelType***************===" + channelType);
    }

}
