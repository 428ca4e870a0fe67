/*
 * Bridges Unity and the Android activity through one AndroidJavaObject obtained in Awake. Public
 * methods forward game requests (login, pay, ads, analytics, version and licence queries) by
 * calling named Java methods. Methods that take a single string mostly react to outcomes: they
 * update static ad state, PlayerPrefs and the login view model, or start coroutines that call the
 * game server. The static properties and getters fall back to fixed defaults when Instance or jo
 * is missing, or when the Java call throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hope.Common.Code;
using UnityEngine;
using UnityEngine.Networking;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Newtonsoft.Json.Linq;

public class JavaManager: MonoBehaviour
{
    /// <summary>
    /// Assigned only by the first instance to run Awake; any later JavaManager destroys its own
    /// GameObject, so static properties always read this one object.
    /// </summary>
    public  static JavaManager Instance; //单例对象
    
    /// <summary>
    /// Holds the current Android activity once Awake assigns it; before that it is null, and
    /// methods that use ?. or a null check do nothing instead of calling.
    /// </summary>
    private  AndroidJavaObject jo;
    
    /// <summary>
    /// Serialized settings copied verbatim between quotes into the init JSON in Awake, so they must
    /// be set on the component before Awake runs.
    /// </summary>
    public  string GroMoreAppId;
    public  string GroMoreAppName;
    public  string TapAdMediaId;
    public  string TapAdMediaName;
    public  string TapAdMediaKey;
    public  string TapAdClientId;

    /// <summary>
    /// Static, so it outlives scene loads; set once TapBillboardOpenPanel finishes without
    /// throwing, and checked by OnReceiveNewBadge so the panel opens automatically at most once per
    /// run.
    /// </summary>
    public static bool firstOpenLoaded;
    
    void Awake()
    {
        //整个运行期间是唯一的，场景由一个加载为另一个时，不会被销毁
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            // Returning here keeps a duplicate from touching the Java side, so native init happens
            // only once per process.
            return;
        }
        
        Debug.LogFormat("JavaManager awake1");

        Debug.Log("Manager onStart");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        bool newVersionInitSuccess = false;
        try
        {
            // Produces one flat object, e.g.
            // {"GroMoreAppId":"a","GroMoreAppName":"b",...,"TapAdClientId":"f"}, with every value
            // as a string.
            string data = "{\"GroMoreAppId\":\"" + GroMoreAppId + "\"";
            data += ",\"GroMoreAppName\":\"" + GroMoreAppName + "\"";
            data += ",\"TapAdMediaId\":\"" + TapAdMediaId + "\"";
            data += ",\"TapAdMediaName\":\"" + TapAdMediaName + "\"";
            data += ",\"TapAdMediaKey\":\"" + TapAdMediaKey + "\"";
            data += ",\"TapAdClientId\":\"" + TapAdClientId + "\"}";
            Debug.Log("JavaManager Init Json");
            // If the activity lacks this method, Call throws, so the next two lines are skipped
            // and the flag stays false.
            jo.Call("OnUnityInitWithJson", data);
            newVersionInitSuccess = true;
            ShowToast("新版初始化完成");
        }
        catch (Exception e)
        {
            newVersionInitSuccess = false;
        }

        bool oldVersionInitSuccess = false;
        // The parameterless init is tried only when the JSON init threw, so at most one of the two
        // flags ends up true.
        if (!newVersionInitSuccess)
        {
            try
            {
                jo.Call("OnUnityInit");
                oldVersionInitSuccess = true;
            }
            catch (Exception e)
            {
                oldVersionInitSuccess = false;
            }
        }

        Debug.Log($"JavaManager Awake : newVersionInitSuccess={newVersionInitSuccess},oldVersionInitSuccess={oldVersionInitSuccess}");

        Debug.LogFormat("JavaManager awake3");
    }
    
    /// <summary>
    /// Start runs after Awake, so jo is already set; the accept call is sent only when the stored
    /// PlayerPrefs int is 1, and a missing key reads as 0, which sends nothing.
    /// </summary>
    private  void Start()
    {
        try
        {
            if(PlayerPrefs.GetInt("同意隐私政策",0)==1)
            {
                jo.Call("OnUnityInitAccept");
            }
        }catch(Exception e){
            
        }
    }

    void OnDestroy()
    {
    }

    void OnGoogle_验证订单完成(EventData response)
    {
        string OrderId;
        // Parameter key 1 of the event is read as the order id and forwarded unchanged to the
        // native consume call.
        GameUtils.TryReadDic(response.Parameters, (byte)1, out OrderId);
        ConsumeGoogleItem(OrderId);
    }
    
    // ===--- main -----------------------------------------------------------------
    // ===--- account -------------------------------------------------------------
	public  void GoogleLogin()
	{
		Debug.Log("Unity GoogleLogin");
        Debug.Log("开始调用login");
        jo.Call("GoogleLogin");
	}
    
    public  void Pay(string payType,string jsonData)
    {
        if (jo != null)
        {
            jo.Call("Pay",payType,jsonData);
        }
    }
    
    // 支付成功回调
    public  void OnPaySuccess(string payType)
    {
        Debug.Log("支付成功="+payType);
        // Only the recharge-success event goes to the server; payType is used just for the log
        // line.
        NetworkFactory.SendOperationEvent(OperationEventCode.OPERATION_EVENT_CODE_USER_RECHARGE_SUCCESS_REQ);
    }
    
    
    public  void OnLogout(string payType)
    {
        // Wipes every PlayerPrefs key, including the one Start checks and the china_ok flag that
        // OnFCMSuccess writes.
        PlayerPrefs.DeleteAll();
        BaseViewModel<游戏登录视图>.Instance.刷新登录信息();
        Doozy.Runtime.Signals.Signal.Send("功能","退出游戏","abc");
    }
    
    public  void TapBillboardOpenPanel()
    {
        try {
            // With jo null the ?. skips the call without throwing, so the red dot is still cleared
            // and firstOpenLoaded still set.
            jo?.Call("TapBillboardOpenPanel");
            BaseViewModel<游戏登录视图>.Instance.显示公告红点 = false;
            firstOpenLoaded = true;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    
    public void GetBadgeDetails()
    {
        try {
            if (jo != null)
            {
                jo.Call("GetBadgeDetails");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    
    public void OnReceiveNewBadge(string result)
    {
        // Returns early while the login view model has no instance, so a badge result that arrives
        // first is dropped.
        if (BaseViewModel<游戏登录视图>.Instance == null)
        {
            return;
        }
        // Only the exact string "1" shows the dot; any other value, including empty, hides it.
        if (result == "1")
        {
            BaseViewModel<游戏登录视图>.Instance.显示公告红点 = true;
            if (!firstOpenLoaded)
            {
                Instance.TapBillboardOpenPanel();
            }
        }
        else
        {
            BaseViewModel<游戏登录视图>.Instance.显示公告红点 = false;
        }
    }
    
    public  void OnPlayVoice(string  result)
    {
        Debug.LogFormat($"***********OnPlayVoice***********={result}");
    }
    
    public  void OnStopVoice(string  result)
    {
        Debug.LogFormat("***********OnStopVoice***********="+result);
    }
    
    // 点击了自定义广告回调
    public  void OnCustomUrlClick(string  result)
    {
        Debug.LogFormat("***********OnCustomUrlClick***********="+result);
    }
    
    //Google支付成功回调
    public  void OnGooglePaySuccess(string jsonData)
    {
        // JObject.Parse throws on malformed JSON, and nothing in this method catches it.
        JObject jsonResult = JObject.Parse(jsonData);
        string productId = Convert.ToString(jsonResult["ProductId"]);
        string purchaseToken= Convert.ToString(jsonResult["PurchaseToken"]);
        string OrderId = Convert.ToString(jsonResult["OrderId"]);
        
        Debug.Log("unity OnGooglePaySuccess="+jsonData);
    }
    
    /// 发送商品信息
    public  void SendGoogleItem()
    {
        if(jo!= null)
            jo.Call("SendGoogleItem");
    }
    
    public  void ConsumeGoogleItem(string orderId)
    {
        if(jo!= null)
            jo.Call("ConsumeGoogleItem",orderId);
    }
    // ===--- account -------------------------------------------------------------

    // ===--- sdks -------------------------------------------------------
    public  void UploadGameRoleInfo(bool createRole,string serverID,string serverName, string gameRoleName, string gameRoleID,string gameRoleLevel,string roleCreateTime)
    {
        try
        {
            // createRole goes in as a quoted "True" or "False"; the other fields pass through
            // JsonConvert.ToString, which adds quotes and escapes, so a server name a"b becomes
            // "a\"b".
            string data = "{\"createRole\":\"" + createRole.ToString() + "\"";
            data += ",\"serverID\":" + Newtonsoft.Json.JsonConvert.ToString(serverID);
            data += ",\"serverName\":" + Newtonsoft.Json.JsonConvert.ToString(serverName);
            data += ",\"gameRoleName\":" + Newtonsoft.Json.JsonConvert.ToString(gameRoleName);
            data += ",\"gameRoleID\":" + Newtonsoft.Json.JsonConvert.ToString(gameRoleID);
            data += ",\"gameRoleLevel\":" + Newtonsoft.Json.JsonConvert.ToString(gameRoleLevel);
            data += ",\"roleCreateTime\":" + Newtonsoft.Json.JsonConvert.ToString(roleCreateTime) + "}";
            Debug.Log("Quick userInfo Json=" + data);
            jo?.Call("UploadGameRoleInfo", data);
        }
        catch (Exception e)
        {
            Debug.Log("UploadGameRoleInfo 失败:" + e.Message);
        }
    }

    // *注册行为*
    public  void SendEventRegister(string type)
    {
        try
        {
            jo?.Call("OnEventRegister", type);
        }
        catch (Exception e)
        {
        }
    }
    
    // *付款行为*
    public  void SendEventPurchase(string type, string itemName, string itemId, string channel, int price)
    {
        try
        {
            // All five values are sent as JSON strings, e.g. price 6 becomes "price":"6"; any
            // exception from the native call is swallowed.
            string data = "{\"type\":\"" + type + "\"";
            data += ",\"name\":\"" + itemName + "\"";
            data += ",\"id\":\"" + itemId + "\"";
            data += ",\"channel\":\"" + channel + "\"";
            data += ",\"price\":\"" + price.ToString() + "\"}";
            jo?.Call("OnEventPurchase", data);
        }
        catch (Exception e)
        {
        }
    }

    public  void Logout()
    {
        jo?.Call("Logout");
    }
    
    /// <summary>
    /// 退出游戏
    /// </summary>
    public  void ExitGame()
    {
        jo?.Call("ExitGame");
    }
    
    public  void OpenReview()
    {
        jo?.Call("OpenReview");
    }
    
    /// <summary>
    /// 检查更新
    /// </summary>
    public  void UpdateApp()
    {
        jo?.Call("UpdateApp");
    }
    
    /// <summary>
    /// 更新其他游戏
    /// </summary>
    public  void UpdateOtherApp(string appId,string url)
    {
        jo?.Call("UpdateOtherApp",appId,url);
    }

    /// <summary>
    /// 发送游戏激活行为到国家防沉迷中心
    /// </summary>
    /// <param name="id">官方登录的UID</param>
    public  void FCM(string mode,string id)
    {
        // postdata is only logged; the native call receives mode and id as two separate arguments.
        var postdata = "{\"Type\":\"Anti\"" + ",\"UserID\":\"" + id + "\"}";
        Debug.Log("FCM Json=" + postdata);
        jo?.Call("FCM",mode, id);
        
    }
    
    public  void OnFCMSuccess()
    {
        Debug.Log("OnFCMSuccess");
        
        // The flag is stored before the HTTP request, and the request callback is empty, so the
        // server response does not affect it.
        PlayerPrefs.SetInt("china_ok", 1);
        StartCoroutine(NetworkFactory.SendHttpGet($"{ApiHost}/api/userwechat/chinaok?"+"user_id="+GameManager.UserId,"实名验证接口错误",(result)=>{}));

        if(Game0.启用集群)
        {
            小提示视图.ShowMessage("防沉迷验证通过");
        } else
        {
            BaseViewModel<游戏登录视图>.Instance.点击开始游戏按钮();
        }
        
        
    }

    public  void OnTapAdReady(string message)
    {
        // Static and set only here; nothing in this class resets it to false.
        JavaManager.IsTapADReady = true;
        Debug.LogFormat($"TapAD is ready : {message}");
    }
    
    public  void OnGroMoreVideoError(string message)
    {
        Debug.Log("OnGroMoreVideoError="+message);
        ShowToast(message);
        // The fallback ad slot is chosen by game id: 90000 uses "1000275", 30000 uses "1000277",
        // and every other id uses "1000211".
        if (GameManager.Instance.GameId == 90000)
        {
            Instance.LoadTapAD(GameManager.UserId.ToString(), "1000275"); 
        }else if (GameManager.Instance.GameId == 30000)
        {
            Instance.LoadTapAD(GameManager.UserId.ToString(), "1000277"); 
        }
        else
        {
            Instance.LoadTapAD(GameManager.UserId.ToString(), "1000211"); 
        }
    }
    
    public  void OnGroMoreVideoComplete(string content)
    {
        try
        {
            Debug.LogFormat("OnGroMoreVideoComplete="+content);
            // Expects "source=value"; e.g. "abc=12.7" gives source "abc" and value 12, because the
            // cast truncates. Without '=', str[1] throws, the catch logs it, and both statics keep
            // their previous values.
            var str = content.Split('=');
            JavaManager.LastEcpmSource=str[0];
            JavaManager.LastEcpmValue=(int)Convert.ToDouble(str[1]);
            LastEcpmAt = System.DateTime.Now;
            Debug.LogFormat("OnGroMoreVideoComplete source="+JavaManager.LastEcpmSource+",value="+JavaManager.LastEcpmValue);
        }
        catch (Exception e)
        {
            Debug.LogFormat("OnGroMoreVideoComplete error:"+e.Message);
        }
        
        // Runs after the try/catch, so the sync is sent even when parsing failed, using whatever
        // values were last stored.
        StartCoroutine(SyncEcpm());
    }

    /// <summary>
    /// Starts at component creation and changes only when a completion string parses successfully.
    /// </summary>
    public System.DateTime LastEcpmAt = System.DateTime.Now;

    public static int LastEcpmValue;
    public static string LastEcpmSource;
    
    /// <summary>
    /// Fires a GET with the stored eCPM, game id and channel; it waits for completion and then
    /// disposes the request without reading the response.
    /// </summary>
    IEnumerator SyncEcpm()
    {
       String url = $"https://www.game-api.example/api/syncecpm?user_id={GameManager.UserId}&ecpm={JavaManager.LastEcpmValue}&gid={GameManager.Instance.GameId}&cid={JavaManager.ChannelType}&source={JavaManager.LastEcpmSource}";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();
        }
    }
    
    /// <summary>
    /// 获取版本
    /// </summary>
    public static int VersionCode
    {
        get
        {
            // Returns -1 before Awake has captured the activity; once jo exists, an exception from
            // the Java call reaches the caller, because there is no try here.
            if (Instance == null || Instance.jo == null)
            {
                return -1;
            }

            return Instance.jo.Call<int>("GetVersionCode");
        }
    }

    public static string VersionName
    {
        get
        {
            if (Instance == null || Instance.jo == null)
            {
                return "0.1";
            }
            return Instance.jo.Call<string>("GetVersionName");
        }
    }
    
    public static string ChannelType
    {
        get
        {
            if (Instance == null || Instance.jo == null)
            {
                return "TapTap";
            }
            return Instance.jo.Call<string>("GetChannelType");
        }
    }
    
    private static  string _apiHost;

    /// <summary>
    /// Caches the first non-empty host. If the Java call returns null or empty, the next read asks
    /// again. If it throws, including when Instance is null, the fallback host is cached for the
    /// rest of the run.
    /// </summary>
    public  static string ApiHost
    {
        get
        {
            if (!string.IsNullOrEmpty(_apiHost))
            {
                return _apiHost;
            }

            try
            {
                _apiHost = Instance.jo.Call<string>("GetApiHost");
                Debug.Log("set api host to = "+_apiHost);
            }
            catch (Exception e)
            {
                _apiHost = "https://www.game-api.example";
            }

            return _apiHost;
        }
    }

    public  void ShowToast(string message,int second = 1)
    {
        Debug.Log("ShowToast="+message);
        try {
            // If the Java call throws, the message is shown with the in-game bubble view instead;
            // when jo is null, nothing is shown at all.
            jo?.Call("ShowToast", message);
        }
        catch (Exception e) {
            冒泡消息视图.ShowMessage(message);
            Debug.Log(e.Message);
        }
    }

    public static string AssetNumber = null;

    public  void SetAdUserId(string userId)
    {
        try
        {
            jo?.Call("SetAdUserId",userId);
        }
        catch (Exception e)
        {
            Debug.Log("未实现:SetAdUserId");
        }
    }
    
    //播放游戏广告
    public  void ShowAd(string userId,string slotId)
    { 
        Debug.LogFormat("**************ShowAdA1,"+userId);
        Debug.LogFormat("**************ShowAdA4");
        jo?.Call("ShowAd",userId, slotId);
        Debug.LogFormat("**************ShowAdA5");
        Debug.LogFormat("**************ShowAdA6");
    }
    
    /// <summary>
    /// 快报广告
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="slotId"></param>
    public  void LoadTapAD(string userId,string slotId)
    {
        try
        {
            // Convert.ToInt32 throws on a non-numeric slotId inside the try, so a bad slot and a
            // missing native method both lead to the same toast and UpdateApp call.
            jo?.Call("LoadTapAD",userId, System.Convert.ToInt32(slotId));
        }
        catch (Exception e)
        {
            ShowToast("版本过低");
            UpdateApp();
        }        
    }
    public static bool IsTapADReady = false;
    /// <summary>
    /// Every read makes a fresh native call; reading it before the activity is captured returns
    /// false.
    /// </summary>
    public  static bool TryGetPendingAward
    {
        get
        {
            if (Instance == null || Instance.jo == null)
            {
                return false;
            }
            return Instance.jo.Call<bool>("TryGetPendingAward");
        }
    } 
    
    public  void OnRewardedVideoAdRewarded(string  message)
    {
        Debug.Log("OnRewardedVideoAdRewarded="+message);
    } 
    
    public  void OnUnityPause()
    {
        jo?.Call("OnUnityPause");
    }
    
    public  void OnUnityResume()
    {
        jo?.Call("OnUnityResume");
    }
    
    public  string  GetChannelNumber()
    {
        try
        {
            // Reads through Instance rather than this object's jo; any failure, including a null
            // Instance, logs an error and returns the fixed default below.
            return Instance.jo.Call<string>("GetChannelNumber");
        }
        catch (Exception e)
        {
            Debug.LogError("GetChannelNumber未定义");
        }
        return "taptap";
    }
    
    /// <summary>
    /// Like the other string getters below, returns the native value when the call succeeds and a
    /// fixed placeholder text otherwise.
    /// </summary>
    public  string GetChuBanDanWei()
    {
        try
        {
            return Instance.jo.Call<string>("GetChuBanDanWei");
        }
        catch (Exception e)
        {
            Debug.LogError("GetChuBanDanWei未定义");
        }
        return "出版物未定义";
    }
    
    public  string GetPiWen()
    {
        try
        {
            return Instance.jo.Call<string>("GetPiWen");
        }
        catch (Exception e)
        {
            Debug.LogError("GetPiWen未定义");
        }
        return "批文未定义";
    }
    
    public  string GetBanHao()
    {
        try
        {
            return Instance.jo.Call<string>("GetBanHao");
        }
        catch (Exception e)
        {
            Debug.LogError("GetBanHao未定义");
        }
        return "版号未定义";
    }
    
    public  string GetZhuZuoQuan()
    {
        try
        {
            return Instance.jo.Call<string>("GetZhuZuoQuan");
        }
        catch (Exception e)
        {
            Debug.LogError("GetZhuZuoQuan未定义");
        }
        return "著作权信息未定义";
    }
    
    public  string GetProductName()
    {
        try
        {
            return Instance.jo.Call<string>("GetProductName");
        }
        catch (Exception e)
        {
            Debug.LogError("GetProductName未定义");
        }
        return "攻守兼备";
    }
    
    public  int GetShiLingId()
    {
        // The default stays in result when the call throws, so a failed lookup returns 324;
        // GetYongHuXieYiId and GetYinSiId work the same way with 325 and 329.
        int result = 324;
        try
        {
            result = Instance.jo.Call<int>("GetShiLingId");
        }
        catch (Exception e)
        {
            Debug.LogError("未找到适龄提示ID，默认采用:"+result);
        }
        return result;
    }
    
    public  int GetYongHuXieYiId()
    {
        int result = 325;
        try
        {
            result = Instance.jo.Call<int>("GetYongHuXieYiId");
        }
        catch (Exception e)
        {
            Debug.LogError("未找到用户协议ID，默认采用："+result);
        }
        return result;
    }
    public  int GetYinSiId()
    {
        int result = 329;
        try
        {
            result = Instance.jo.Call<int>("GetYinSiId");
        }
        catch (Exception e)
        {
            Debug.LogError("未找到隐私政策ID，默认采用："+result);
        }
        return result;
    }

    public  void ThirdLogin(string loginType)
    {
        jo?.Call("ThirdLogin",loginType);
    }
    
    /// <summary>
    /// 发送行为数据到服务器
    /// </summary>
    public  void SendAFEvent(string eventName,string eventData)
    {
        // ChannelType calls into Java on every read; the "Quick" channel skips sending, and a null
        // jo or Instance yields "TapTap", so the event is still attempted.
        if (ChannelType == "Quick")
        {
            return;
        }
        try
        {
            Instance.jo.Call("SendAFEvent",eventName,eventData);
        }
        catch (Exception e)
        {
            Debug.LogError("SendAFEvent未定义:"+eventName);
        }
    }
    
    public  void KuaiBaoLogout(string json)
    {
        BaseViewModel<游戏登录视图>.Instance.点击退出登录按钮();
    }
    
    public  void OnChannelLoginSuccess(string json)
    {
        // JObject.Parse throws on malformed input; a missing key yields a null token, and
        // Convert.ToString(null) returns an empty string, so absent fields become "".
        JObject jsonResult = JObject.Parse(json);
        string loginType = Convert.ToString(jsonResult["LoginType"]);
        string gid = Convert.ToString(jsonResult["UserId"]);
        string username = Convert.ToString(jsonResult["Username"]);
        string code = Convert.ToString(jsonResult["Code"]);
        string key = Convert.ToString(jsonResult["Key"]);
        string ClientId = Convert.ToString(jsonResult["ClientId"]);
        // The coroutine continues after this method returns, so the log lines below run before the
        // server request finishes.
        StartCoroutine(PostLogin(loginType,gid,username,code,key,ClientId));
        Debug.Log("OnChannelLoginSuccessA");
        Debug.Log(loginType);
        Debug.Log("OnChannelLoginSuccessB");
    }
    IEnumerator PostLogin(string loginType, string gid, string username,string code,string key,string clientId)
    {
        if (loginType == "TapTap")
        {
            // Unionid is set before the request is sent, so it keeps this id even if the login
            // request fails.
            游戏登录视图.Unionid = gid;
            UnityWebRequest webRequest = UnityWebRequest.Get($"{ApiHost}/api/oauth/taptap/user?code="+code+"&key="+key+"&client_id="+clientId);
            webRequest.SetRequestHeader("Accept", "application/json");
            yield return webRequest.SendWebRequest();
            NetworkFactory.PostRequest(webRequest,"TapTap登录失败",(str)=>{
                BaseViewModel<游戏登录视图>.Instance.OnUserLoginSuccess(str);
            },(errorMessage)=>{
                BaseViewModel<游戏登录视图>.Instance.Logout();
            });
        }
        else
        {
            // Only username is URL-escaped; the channel number comes from GetChannelNumber and
            // falls back to its default if the native call fails.
            UnityWebRequest webRequest = UnityWebRequest.Get($"{ApiHost}/api/oauth/google/user?gid="+gid+"&name="+Uri.EscapeDataString(username)+"&type="+loginType+"&code="+code+"&cid="+GetChannelNumber());
            webRequest.SetRequestHeader("Accept", "application/json");
            yield return webRequest.SendWebRequest();
            NetworkFactory.PostRequest(webRequest, "第三方登录失败", (str) =>
            {
                BaseViewModel<游戏登录视图>.Instance.OnUserLoginSuccess(str);
            }, (errorMessage) =>
            {
                BaseViewModel<游戏登录视图>.Instance.Logout();
            });
        }
        // Reached after whichever branch ran has finished its request, whether the login succeeded
        // or not.
        Instance.SendEventRegister(loginType);
    }

    // ===--- sdks -------------------------------------------------------
}
