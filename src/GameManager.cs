/*
 * Keeps the client's session with the game server. It sends the sign-in request when the
 * connection opens, reads the reply, asks to enter the game and stores player and server details
 * in static fields that other code reads. Start registers handlers for server replies and pushed
 * events, and OnDestroy removes the same ones. Sign-in runs OnNetworkStatusChanged, OnConnected,
 * OnAuthResponse, EnterGame, then OnEnterGame; OnCreatePlayerResponse calls EnterGame again once a
 * character exists. Pushed events go to message views, native payment and app calls, URL opening
 * and Doozy signals, and a coroutine reports the time scale every ten seconds while the app is not
 * paused.
 */
using Doozy.Runtime.Mody;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Components;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Protocol;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using MongoDB.Bson;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so each new GameManager replaces the previous reference; code that reads it
	/// before any Awake sees null.
	/// </summary>
	public static GameManager Instance;
	// Reply keys some views read by name: ParameterN is key N.
	public const byte Parameter1 = 1, Parameter2 = 2, Parameter3 = 3, Parameter4 = 4, Parameter5 = 5, Parameter6 = 6, Parameter7 = 7, Parameter10 = 10,
		Parameter11 = 11, Parameter12 = 12, Parameter13 = 13, Parameter21 = 21, Parameter22 = 22, Parameter23 = 23, Parameter31 = 31, Parameter32 = 32, Parameter33 = 33;
	/// <summary>
	/// Becomes true only after a successful EnterGame reply; nothing in this class sets it back to
	/// false.
	/// </summary>
	public static bool GameStarted;

	public enum ClientDisconnectReason : byte {
		未知原因 = 0, 被其他人顶号 = 1, 主动退出 = 2,进入跨服 = 3,返回本服 = 4
	}
	/// <summary>
	/// Written when the server moves the player to another server (进入跨服), and reset to 未知原因 on a
	/// successful entry or a 重置断开原因 event. GoHome reads it to decide whether to load a scene.
	/// </summary>
	public static ClientDisconnectReason DisconnectReason;
	public static bool AdminModel {
		get {
			// Any non-zero stored value counts as admin; a missing key reads as 0, so the default
			// is false.
			if (PlayerPrefs.GetInt("AdminModel") == 0) {
				return false;
			}
			return true;
		}
	}
	
	public static bool IsLogin {
		get {
			// Both values come from PlayerPrefs, so a missing key gives UserId 0 or an empty
			// Token, and either case means not logged in.
			return UserId > 0 && !string.IsNullOrEmpty(Token);
		}
	}
	public int GameId;
	public bool 开发模式;
	public string TestServerUrl;
	public string ProdServerApi;
	public string 独立版服务器地址;
	public string AdSlotId;
	public string QQGroup;
	public Color 白色颜色;
	public Color 绿色颜色;
	public Color 蓝色颜色;
	public Color 红色颜色;
	public Color 金色颜色;
	public Color 装备普通属性颜色;
	public Color 装备炼化属性颜色;
	public Color 装备重铸属性颜色;
	public DeviceOrientation Orientation = DeviceOrientation.Portrait;
	public static string LevelSceneName = "Level";
	public static string HomeSceneName = "HomeScene";
	public static string 颜色_0转 = "#00FF06";
	public static string 颜色_1转 = "#D18500";
	public static string 颜色_2转 = "#00FFFC";
	public static List<string> AddressKeyList = new List<string>();
	public static string DefaultModelName = "士兵系列/三国大刀兵1.prefab";
	public static string ConfigKey = "111111";
	public static float MmoZOrder = 110f;
	public static int UserId {
		get {
			// PlayerPrefs.GetInt returns 0 when the key is absent, which IsLogin treats as logged
			// out.
			return PlayerPrefs.GetInt("UserId");
		}
	}

	public static string Token {
		get {
			return PlayerPrefs.GetString("Token");
		}
	}
	public static int CharacterId;
	public static ObjectId ActorId;
	public static int PlayerId;
	public static int ServerId;
	public static string PlayerName;
	public static string ServerName;
	/// <summary>
	/// 用来判断是否是GM账号
	/// </summary>
	public static bool IsGameManager {
		get {
			// Only exactly 1 counts. OnEnterGame writes 1 or 0 under this same key from the
			// server's GM flag.
			if (PlayerPrefs.GetInt("GameManager") == 1) {
				return true;
			}
			return false;
		}
	}
	//是否为注伤区账号
	public static bool IsGameTester {
		get {
			// As with IsGameManager, only a stored 1 counts; 0, 2 or a missing key all give false.
			if (PlayerPrefs.GetInt("GameTester") == 1)
			{
				return true;
			}
			return false;
		}
	}

	void Awake () {
		Application.targetFrameRate = 60;
		Instance = this;
		// Stops the screen from dimming for as long as the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
	}
	// Use this for initialization
	void Start () {
		// Each listener added here has a matching removal in OnDestroy with the same delegate; a
		// handler added here without that removal would stay registered after this object is
		// destroyed.
		NetworkFactory.AddResponseListener(OperationCode.Auth, OnAuthResponse);
		NetworkFactory.AddResponseListener(OperationCode.EnterGame, OnEnterGame);
		NetworkFactory.AddResponseListener(OperationCode.PlayerCreate, OnCreatePlayerResponse);		
		NetworkFactory.AddEventListener(EventCode.OpenUiNode, OnOpenUiNode);
		NetworkFactory.AddSubEventListener(SubEventCode.Ui_打开视图, Ui_打开视图);
		NetworkFactory.AddSubEventListener(SubEventCode.界面_关闭全部, On界面_关闭全部);
		NetworkFactory.AddSubEventListener(SubEventCode.重置断开原因, On重置断开原因);

		NetworkFactory.AddSubEventListener(SubEventCode.打开浏览器, On打开浏览器);
		NetworkFactory.AddSubEventListener(SubEventCode.打开淘宝, On打开淘宝);
		NetworkFactory.AddSubEventListener(SubEventCode.打开QQ群, On打开QQ群);

		NetworkFactory.AddEventListener(EventCode.OpenNpcMenu, OnOpenNpcMenu);

		
		NetworkFactory.AddSubEventListener(SubEventCode.任务对话_展示, 任务对话_展示);
		NetworkFactory.AddEventListener(EventCode.OpenAlertPanelEvent, OnOpenAlertPanelEvent);
		NetworkFactory.AddSubEventListener(SubEventCode.提示_获得活动, 提示_获得活动);
		NetworkFactory.AddEventListener(EventCode.OpenConfirmPanelEvent, OnOpenConfirmPanelEvent);
		NetworkFactory.AddSubEventListener(SubEventCode.答题任务, On任务答题);
		NetworkFactory.AddSubEventListener(SubEventCode.道具_输入使用数量, On道具_输入使用数量);
		NetworkFactory.AddEventListener(EventCode.OpenMessagePop, OnOpenMessagePop);
		NetworkFactory.AddEventListener(EventCode.OpenTopMessagePop, OnOpenTopMessagePop);
		NetworkFactory.AddEventListener(EventCode.SendSignal, OnSendSignal);
		NetworkFactory.AddEventListener(EventCode.ShowVfx, OnShowVfx);
		NetworkFactory.AddSubEventListener(SubEventCode.集市_商品下单, On订单_商品下单);
		//TapTap的应用跳转
		NetworkFactory.AddSubEventListener(SubEventCode.Tap_打开APP, OnTap_打开APP);
		NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_游龙下单, On奇珍异宝_游龙下单);
		//聚量支付上报
		NetworkFactory.AddSubEventListener(SubEventCode.巨量引擎支付事件, On巨量引擎支付事件);
		// Started last, after all listeners are in place; it runs for the lifetime of this object.
		StartCoroutine(心跳检测());   
	}

	private void OnDestroy()
	{
		// Mirrors the registrations in Start one for one.
		NetworkFactory.RemoveResponseListener(OperationCode.Auth, OnAuthResponse);
		NetworkFactory.RemoveResponseListener(OperationCode.EnterGame, OnEnterGame);
		NetworkFactory.RemoveResponseListener(OperationCode.PlayerCreate, OnCreatePlayerResponse);
		NetworkFactory.RemoveEventListener(EventCode.OpenUiNode, OnOpenUiNode);
		NetworkFactory.RemoveSubEventListener(SubEventCode.Ui_打开视图, Ui_打开视图);
		NetworkFactory.RemoveSubEventListener(SubEventCode.界面_关闭全部, On界面_关闭全部);
		NetworkFactory.RemoveSubEventListener(SubEventCode.重置断开原因, On重置断开原因);
		
		NetworkFactory.RemoveSubEventListener(SubEventCode.打开浏览器, On打开浏览器);
		NetworkFactory.RemoveSubEventListener(SubEventCode.打开淘宝, On打开淘宝);
		NetworkFactory.RemoveSubEventListener(SubEventCode.打开QQ群, On打开QQ群);

		NetworkFactory.RemoveEventListener(EventCode.OpenNpcMenu, OnOpenNpcMenu);
		
		NetworkFactory.RemoveSubEventListener(SubEventCode.任务对话_展示, 任务对话_展示);
		NetworkFactory.RemoveEventListener(EventCode.OpenAlertPanelEvent, OnOpenAlertPanelEvent);
		NetworkFactory.RemoveSubEventListener(SubEventCode.提示_获得活动, 提示_获得活动);
		NetworkFactory.RemoveEventListener(EventCode.OpenConfirmPanelEvent, OnOpenConfirmPanelEvent);
		NetworkFactory.RemoveSubEventListener(SubEventCode.答题任务, On任务答题);
		NetworkFactory.RemoveSubEventListener(SubEventCode.道具_输入使用数量, On道具_输入使用数量);
		NetworkFactory.RemoveEventListener(EventCode.OpenMessagePop, OnOpenMessagePop);
		NetworkFactory.RemoveEventListener(EventCode.OpenTopMessagePop, OnOpenTopMessagePop);
		NetworkFactory.RemoveEventListener(EventCode.SendSignal, OnSendSignal);

		NetworkFactory.RemoveEventListener(EventCode.ShowVfx, OnShowVfx);
		NetworkFactory.RemoveSubEventListener(SubEventCode.集市_商品下单, On订单_商品下单);
		//TapTap的应用跳转
		NetworkFactory.RemoveSubEventListener(SubEventCode.Tap_打开APP, OnTap_打开APP);
		//奇珍异宝的支付
		NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_游龙下单, On奇珍异宝_游龙下单);
		//聚量支付上报
		NetworkFactory.RemoveSubEventListener(SubEventCode.巨量引擎支付事件, On巨量引擎支付事件);

	}

    private void On巨量引擎支付事件(EventData response)
    {
		// Reads keys 1, 2, 3 and 5 and passes the channel type as the fourth argument, so key 4 of
		// the event is not read.
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string out_0);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string out_1);
		GameUtils.TryReadDic<string>(response.Parameters, 3, out string out_2);
		GameUtils.TryReadDic<int>(response.Parameters, 5, out int out_4);
		JavaManager.Instance.SendEventPurchase(out_0,out_1,out_2, JavaManager.ChannelType,out_4);

	}

    private void OnShowVfx(EventData response) {
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string effectName);
		// The effect is always placed at the 首页视图 view's position, whatever scene is active, so
		// that view must exist when this event arrives.
		ExplosionManager.ShowEffectByName(effectName, BaseViewModel<首页视图>.Instance.transform.position);
	}
	private IEnumerator 心跳检测() {
		while (true) {
			// Waits first, so the first report goes out ten seconds after Start.
			yield return new WaitForSeconds(10f);
			if (!isPause)
			{
				// The float time scale is cast to byte, which drops the fraction: 1.5 is sent as
				// 1, 2.0 as 2.
				NetworkFactory.SendOperationEvent(OperationEventCode.上报游戏加速,(byte)Time.timeScale);
			}
		}
	}

	private void OnOpenMessagePop(EventData response) {
		// Key 1 is read by direct index and cast, not through TryReadDic.
		string 消息 = (string)response.Parameters[1];
		冒泡消息控制器.AddMessage(消息);
		新版冒泡消息控制器.AddMessage(消息);

		// Each message view gets the prefixed text only while its instance exists; the bubble
		// controllers above always get the plain text.
		if (BaseViewModel<战斗视图>.Instance != null)
		{
			战斗视图.MessageCache.Add("<color=red>【系统消息】</color>"+ 消息);
		}
		if (BaseViewModel<修真_战斗视图>.Instance != null)
		{
			修真_战斗视图.MessageCache.Add("<color=red>【系统消息】</color>" + 消息);
		}
		if (BaseViewModel<赏金三国战斗视图>.Instance != null)
		{
			赏金三国战斗视图.MessageCache.Add("<color=red>【系统消息】</color>" + 消息);
		}
		if (BaseViewModel<修真_首页视图>.Instance != null)
		{
			修真_首页视图.AddMessage("<color=red>【系统消息】</color>" + 消息);
		}
		
	}
	private void OnOpenTopMessagePop(EventData response)
	{
		string 消息 = (string)response.Parameters[1];
		冒泡消息控制器.AddMessage(消息);
		新版冒泡消息控制器.AddMessage(消息);
		// The prefix is applied once here, so every cache below receives the same prefixed string.
		消息 = "<color=red>【系统消息】</color>" + 消息;

		// Added with no instance check, so top messages pile up in this static cache even when the
		// battle view is not open, unlike OnOpenMessagePop.
		战斗视图.MessageCache.Add(消息);
		if (BaseViewModel<赏金三国战斗视图>.Instance != null)
		{
			赏金三国战斗视图.MessageCache.Add(消息);
		}
	}

    private void OnTap_打开APP(EventData response)
    {
		//打开TapTap应用到指定商店
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string appId);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string appUrl);
		Debug.LogFormat("打开TapApp:{0},{1}", appId, appUrl);
		// Hands the id and URL from keys 1 and 2 to the native layer, which opens the other app.
		JavaManager.Instance.UpdateOtherApp(appId, appUrl);
    }

    private void On订单_商品下单(EventData response) {
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string out_0);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string out_1);
		GameUtils.TryReadDic<string>(response.Parameters, 3, out string out_2);
		GameUtils.TryReadDic<string>(response.Parameters, 4, out string out_3);
		GameUtils.TryReadDic<string>(response.Parameters, 5, out string out_4);
		GameUtils.TryReadDic<byte>(response.Parameters, 6, out byte out_5);
			Debug.LogFormat("AAA商品下单成功:prepay_id={0}", out_0);

		// Only the first value reaches the payment call. For a prepay id of abc the JSON is
		// {"prepay_id":"abc"}.
		string jsonResult = "{\"prepay_id\":\"" + out_0 + "\"}";

		JavaManager.Instance.Pay("Alipay",jsonResult);
    }

	private void On奇珍异宝_游龙下单(EventData response)
	{
		GameUtils.TryReadDic<byte>(response.Parameters, 1, out byte out_0);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string out_1);
		GameUtils.TryReadDic<string>(response.Parameters, 3, out string out_2);
		GameUtils.TryReadDic<float>(response.Parameters, 4, out float out_3);
		GameUtils.TryReadDic<string>(response.Parameters, 5, out string out_4);

		// Every field is written as a quoted string, including the byte gid and the float price.
		// For gid 3, price 6 and order A1 the text holds "gid":"3", "price":"6" and
		// "orderSn":"A1". The float uses the current culture's ToString.
		string jsonResult = "{\"gid\":\"" + out_0 + "\",\"itemName\":\"" + out_1 + "\",\"itemDesc\":\"" + out_2 + "\",\"price\":\"" + out_3 + "\",\"orderSn\":\"" + out_4 + "\"}";
		Debug.Log("On奇珍异宝_游龙下单:" + jsonResult);
		JavaManager.Instance.Pay("YouLong", jsonResult);
	}

	private void OnSendSignal(EventData response)
	{
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string groupName);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string signalName);
		Doozy.Runtime.Signals.Signal.Send(groupName, signalName, "");
	}

	public static void UpdateCatalog()
	{
	}
	private void On道具_输入使用数量(EventData response) {
		
	}

	public void JoinQQGroup(string key) {
		// The channel check ignores case, so any channel type containing kuaibao in any casing
		// replaces the key from the event with a fixed one.
		if(JavaManager.ChannelType.ToLower().Contains("kuaibao"))
        {
			key = "QQ_GROUP_KEY_PLACEHOLDER";
        }
		// The native object is stored in the static field jo and disposed when the using block
		// ends.
		using (jo = new AndroidJavaObject("com.dalravan.game.qqgroup.QQGroupActivity"))
		{
			// The native call reports false when QQ is not installed or too old; the fallback
			// message then shows the QQGroup field for the player to join by hand.
			bool joined = jo.Call<bool>("joinQQGroup",new object[] { key });
			if (!joined) {
				小提示视图.ShowMessage("未安装手机QQ或者版本不支持\n可以手动加入QQ群:<color=red>"+ QQGroup + "</color>");
			}
		}
	}

	private void On任务答题(EventData response) {
	}

	private void OnOpenConfirmPanelEvent(EventData response) {
	}

	private void 提示_获得活动(EventData response) {
	}

	private void OnOpenAlertPanelEvent(EventData response) {
	}

	/// <summary>
	/// 任务对话 展示。
	/// </summary>
	/// <param name="response"></param>
	private void 任务对话_展示(EventData response) {
	}


	private void OnOpenNpcMenu(EventData response) {
	}

	/// <summary>
	/// 打开QQ群。
	/// </summary>
	/// <param name="response"></param>
	private void On打开QQ群(EventData response) {
		// Passes key 1 as the group key; JoinQQGroup may replace it depending on the channel.
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string key);
		JoinQQGroup(key);
	}

	private void OnApplicationPause(bool pause)
	{
        // Runs only on resume: the server is told again that the character entered the game.
        if (!pause)
        {
			Debug.LogFormat("游戏正在前台运行");
			NetworkFactory.SendOperationEvent(OperationEventCode.角色进入游戏,new object[0]);
		}
		// Stored after the resume report, and read by the heartbeat coroutine to skip reports
		// while paused.
		isPause = pause;
	}

	private void On打开淘宝(EventData response) {
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string opConent);
	}
	private static AndroidJavaObject jo;
	/// <summary>
	/// Static, so it is shared by every GameManager instance and outlives any single one.
	/// </summary>
	private static bool isPause = false;

	/// <summary>
	/// 打开浏览器。
	/// </summary>
	/// <param name="response"></param>
	private void On打开浏览器(EventData response) {
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string url);
		// Opens whatever URL arrives in key 1 through the platform's default handler.
		Application.OpenURL(url);
	}

	/// <summary>
	/// 重置断开原因。
	/// </summary>
	/// <param name="response"></param>
	private void On重置断开原因(EventData response) {
		DisconnectReason = ClientDisconnectReason.未知原因;
	}

	/// <summary>
	/// 关闭全部界面。
	/// </summary>
	/// <param name="response"></param>
	private void On界面_关闭全部(EventData response) {
		

	}
	private void OnEnable() {
		// OnEnable and OnDisable keep the sceneLoaded subscription paired with the object's active
		// state.
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
	}

	public void StartEnterGame() {
	}

	public void OnNetworkStatusChanged(StatusCode statusCode) {
		// Only Connect is handled. The sign-in request is sent before the login view's status text
		// changes, so that view must exist at that point.
		if (statusCode == StatusCode.Connect) {
			OnConnected();
			BaseViewModel<游戏登录视图>.Instance.网络状态 = "成功建立连接";
		}
	}

	public static bool GlobalServer;

	/// <summary>
	/// Field order in this auth request is positional. The fifth value is sent as 100 * 2 = 200.
	/// The server reads the fields by index, so changing the order or the types breaks sign-in.
	/// </summary>
	public void OnConnected() {
		// Besides the values named above, the tail sends the orientation as a byte, the device
		// model, AssetNumber, the channel type and the cluster flag, in that order.
		var clientBit = 1;
		var speed = 60;
		var val = 100;
		NetworkFactory.SendOperation(OperationCode.Auth, new object[] {
			UserId,
			Token,
			clientBit,
			speed,
			val * 2,
			(byte)0,
			(byte)8,
			(byte)GetOsType(),
			GetDeviceUniqueId(),
			(byte)Orientation,
			SystemInfo.deviceModel,
			AssetNumber,
			JavaManager.ChannelType,
			Game0.启用集群
		});
	}

	public static string GetDeviceUniqueId() {
		// Logged on every call, and read fresh from Unity each time rather than cached.
		string deviceUniqueId = SystemInfo.deviceUniqueIdentifier;
		Debug.LogFormat("GetDeviceUniqueId=" + deviceUniqueId);
		return deviceUniqueId;
	}

	public static string GetMacAddress() {
		NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces(); //获取计算机中网络接口卡信息
		string mac = "";
		// Takes the adapter whose Description is exactly en0. Until then it keeps the first
		// adapter whose address string is non-empty, so with adapters A then en0 it returns en0's
		// address, and with no en0 it returns A's.
		foreach (NetworkInterface adapter in nics) {   //网络适配器 
			Debug.Log(adapter.Description);
			if (adapter.Description == "en0")
			{
				mac = adapter.GetPhysicalAddress().ToString();//获取以太网卡的MAC硬件地址
				break;
			}
			// Once mac is non-empty this branch no longer runs, so later non-en0 adapters cannot
			// replace the first pick.
			if (mac == "") {
				mac = adapter.GetPhysicalAddress().ToString();//获取以太网卡的MAC硬件地址
			}
		}
		return mac;
	}

	public static OsType GetOsType() {
		
		// Always reports 安卓; OnConnected sends this value cast to byte.
		return OsType.安卓;
	}
	public static int AssetNumber;
	public static bool VersionValid;

	public void OnAuthResponse(OperationResponse response) {
		
		// 108 means the client version is rejected: the player is told to restart and the
		// connection is dropped before any other code is checked.
		if (response.ReturnCode== 108) {
			VersionValid = false;
            Debug.LogFormat("客户端版本过低");
			BaseViewModel<游戏登录视图>.Instance.网络状态 = "认证失败";
			小提示视图.ShowMessage("客户端版本过低\n更新方法:\n点击最下面的<color=red>退出游戏</color>按钮\n然后重新打开游戏即可");
			NetworkFactory.Instance.Disconnect();
			return;
		}
		// Set true for every code other than 108, including the failures below, so it records only
		// that the version was accepted.
		VersionValid = true;
		
		if (response.ReturnCode == 105) {
			// An expired-token reply is the only 105 case that keeps the connection; the login
			// view refreshes the token instead of disconnecting.
			if (response.DebugMessage.Contains("用户身份信息过期")) {

				StartCoroutine(BaseViewModel<游戏登录视图>.Instance.RefreshToken());
				return;
			}


            Debug.LogFormat("身份验证失败");
			小提示视图.ShowMessage("身份验证失败");
			// The player first sees the general failure message, then either the ban notice or the
			// server's own debug text.
			if (response.DebugMessage == "ban_user") {

				小提示视图.ShowMessage("账号被禁用");
			} else {
				小提示视图.ShowMessage(response.DebugMessage);

			}
			BaseViewModel<游戏登录视图>.Instance.网络状态 = "认证失败";
			NetworkFactory.Instance.Disconnect();
			return;
		} else if (response.ReturnCode != 0) {
			Debug.LogFormat("认证失败,未知错误{0}", response.ReturnCode);
			小提示视图.ShowMessage(string.Format("认证失败,未知错误{0}", response.ReturnCode));
			BaseViewModel<游戏登录视图>.Instance.网络状态 = "认证失败";
			NetworkFactory.Instance.Disconnect();
			return;
		}
		BaseViewModel<游戏登录视图>.Instance.网络状态 = "身份验证成功";
		Debug.LogFormat("身份验证成功");

		// The character list in key 1 is read but not used further here.
		GameUtils.TryReadDic<IList>(response.Parameters, 1, out IList characters);
		GameUtils.TryReadDic<bool>(response.Parameters, 2, out bool isEnablePay);
		GameUtils.TryReadDic<bool>(response.Parameters, 3, out bool isEnableTrade);
		GameUtils.TryReadDic<string>(response.Parameters, 4, out string desc);
		GameUtils.TryReadDic<bool>(response.Parameters, 5, out bool isGlobalServer);
		GameUtils.TryReadDic<int>(response.Parameters, 6, out int serverId);
		GameUtils.TryReadDic<string>(response.Parameters, 7, out string serverName);
		CanPay = isEnablePay;
		CanTrade = isEnableTrade;
		GlobalServer = isGlobalServer;
		ServerId = serverId;
		ServerName = serverName;
		// The original server is kept only on a normal server, so a sign-in on a global server
		// leaves the last home server in place.
		if (!GlobalServer) {
			OriginalServerId = serverId;
			OriginalServerName = serverName;
		}
		// Sends playerId 0; the server's reply then goes to OnEnterGame.
		EnterGame();
	}
	public static bool CanPay;
	/// <summary>
	/// 离线交易
	/// </summary>
	public static bool CanTrade;

	public static Hope.Common.Code.PublishType ServerType;

	public static bool IsInCopy;

	public void OnCreatePlayerResponse(OperationResponse response) {
		if (response.ReturnCode == 0) {
			// The new character arrives as a nested dictionary under key 1 and is filled into
			// PlayerEntity by the data contract.
			GameUtils.TryReadDic(response.Parameters, 1, out Dictionary<byte, object> parameters);
			PlayerEntity playerCharacter = new PlayerEntity();
			NetworkDataContract<PlayerEntity>.Deserialize(parameters, playerCharacter);
			Debug.LogFormat("创建了新的角色:{0}", playerCharacter.PlayerId);
			// Entering now uses the new character's id rather than 0.
			EnterGame(playerCharacter.PlayerId);
		} else {
			Debug.LogFormat("... 创建失败 {0}", response.DebugMessage);
		}
	}

	public void EnterGame(int playerId=0) {
		// A playerId of 0 is what OnAuthResponse sends; OnCreatePlayerResponse sends the id of the
		// newly made character.
		NetworkFactory.SendOperation(OperationCode.EnterGame,playerId);
	}

	/// <summary>
	/// 原始服务器Id
	/// </summary>
	public static int OriginalServerId;
	/// <summary>
	/// 原始服务器名称
	/// </summary>
	public static string OriginalServerName;
	public void OnEnterGame(OperationResponse response) {
		// 109 moves the player to another server: the home server is saved, the disconnect reason
		// is set, then the connection is dropped, in that order, so the disconnect handler sees
		// the reason already set.
		if (response.ReturnCode == 109) {
			//进入跨服
			GameUtils.TryReadDic<int>(response.Parameters, 1, out int originalServerId);
			GameUtils.TryReadDic<string>(response.Parameters, 2, out string originalServerName);
			OriginalServerId = originalServerId;
			OriginalServerName = originalServerName;
			DisconnectReason = ClientDisconnectReason.进入跨服;
			NetworkFactory.Instance.Disconnect();
		} else if (response.ReturnCode == 106) {
			// 106 means no character exists yet; nothing else is done here.
			Debug.LogFormat("还未创建角色,引导创建");
		} else if (response.ReturnCode == 0) {
			GameUtils.TryReadDic<ObjectId>(response.Parameters, 1, out ObjectId actorId);
			GameUtils.TryReadDic<byte>(response.Parameters, 2, out byte lessonId);
			GameUtils.TryReadDic<string>(response.Parameters, 3, out string playerName);
			GameUtils.TryReadDic<int>(response.Parameters, 4, out int playerId);
			GameUtils.TryReadDic<int>(response.Parameters, 5, out int currentServerId);
			GameUtils.TryReadDic<bool>(response.Parameters, 6, out bool isGM);
			GameUtils.TryReadDic<bool>(response.Parameters, 7, out bool isInLevel);
			GameUtils.TryReadDic<int>(response.Parameters, 8, out int playerLevel);

			// Reports the time scale at once instead of waiting up to ten seconds for the next
			// heartbeat.
			NetworkFactory.SendOperationEvent(OperationEventCode.上报游戏加速, (byte)Time.timeScale);
			// The byte from key 2 is widened into CharacterId.
			CharacterId = lessonId;
			ActorId = actorId;
			PlayerName = playerName;
			PlayerId = playerId;
			ServerId = currentServerId;
			if (BaseViewModel<顶部角色信息视图>.Instance != null) {
				BaseViewModel<顶部角色信息视图>.Instance.等级 = playerLevel;
				BaseViewModel<顶部角色信息视图>.Instance.PlayerId = PlayerId;
			}
			NetworkFactory.SendOperationEvent(OperationEventCode.过最新使用日期, new object[0]);
			// Stores the GM flag under the key that IsGameManager reads, so it still applies after
			// a restart until the next entry overwrites it.
			PlayerPrefs.SetInt("GameManager", (isGM == true) ? 1 : 0);
			DisconnectReason = ClientDisconnectReason.未知原因;
			Debug.LogFormat("成功进入游戏:{0},{1},{2}", playerId, playerName, currentServerId);
			BaseViewModel<游戏登录视图>.Instance.网络状态 = "成功进入游戏";
			if (BaseViewModel<聊天视图>.Instance != null) {
				BaseViewModel<聊天视图>.Instance.OnEnterGame();
			}
			GameStarted = true;
			NetworkFactory.SendOperationEvent(OperationEventCode.角色进入游戏, new object[0]);
			
			// For GameId 90000 the home node is always loaded, even when the server says the
			// player is in a level.
			if (GameId == 90000)
			{
				//等待资料获取
				if (!JavaManager.TryGetPendingAward)
				{
					// Both branches skip scene loading while JavaManager.TryGetPendingAward is
					// true.
					Signal.Send("加载节点", "首页", "abc");
				}
			}
			else
			{
				//等待资料获取
				if (!JavaManager.TryGetPendingAward)
				{
					
						// Otherwise isInLevel chooses between the battle node and the home node.
						if (isInLevel)
						{
						Signal.Send("加载节点", "战斗", "");
						}
						else
						{
						Signal.Send("加载节点", "首页", "abc");
					}
				}
			}
			//关闭断线重连的界面实例
			if (BaseViewModel<网络重连视图>.Instance != null)
			{
				// Lets an open reconnect view react to the successful entry.
				BaseViewModel<网络重连视图>.Instance.OnEnterGame();
			}
			NetworkFactory.SendOperationEvent(OperationEventCode.请求王者荣耀充值活动任务, new object[0]);





		} else {
            Debug.LogErrorFormat("进入游戏失败 : {0}", response.DebugMessage);
		}
	}

	public void Logout() {
		NetworkFactory.SendOperation(OperationCode.Logout);
	}

	public static bool IsInLevel {
		get {
			// Compares the active scene with LevelSceneName only; scenes named Level2 or Level3 do
			// not count.
			return SceneManager.GetActiveScene().name == LevelSceneName;
		}
	}

	public static bool IsGoingHome = false;
	public void GoHome() {
		// Guard against repeated calls: this class never clears the flag, so after the first call
		// later calls return at once.
		if (IsGoingHome) {
			return;
		}
		IsGoingHome = true;

		Debug.LogFormat("will go home");
		// Acts only in a scene named exactly Level2 or one whose name contains Level3; in any
		// other scene the flag is still set and nothing else happens.
		if (SceneManager.GetActiveScene().name == "Level2" || SceneManager.GetActiveScene().name.Contains("Level3")) {
			NetworkFactory.Instance.Disconnect();

			// A scene loads only when the player left on purpose or was logged in from elsewhere;
			// other reasons stop after the disconnect. The scene name follows the Instance
			// orientation.
			if (DisconnectReason == ClientDisconnectReason.主动退出 || DisconnectReason == ClientDisconnectReason.被其他人顶号) {
				if (Instance.Orientation == DeviceOrientation.Portrait) {
					SceneManager.LoadSceneAsync("PortraitLevel1");
				} else {
					SceneManager.LoadSceneAsync("Level1");
				}
			}
		}
	}

	private void OnOpenUiNode(EventData eventData) {
		// Keys 1 and 2 name the graph and node to open; key 3 is read but not passed on.
		GameUtils.TryReadDic<string>(eventData.Parameters, 1, out string graphName);
		GameUtils.TryReadDic<string>(eventData.Parameters, 2, out string nodeName);
		GameUtils.TryReadDic<Dictionary<byte, object>>(eventData.Parameters, 3, out Dictionary<byte, object> jsonObject);
		Debug.LogFormat("will open graph {0},node {1}", graphName, nodeName);
		GraphNodeLoader.OpenNode(graphName, nodeName);
	}

	private void Ui_打开视图(EventData response) {
		GameUtils.TryReadDic<string>(response.Parameters, 1, out string graphName);
		GameUtils.TryReadDic<string>(response.Parameters, 2, out string nodeName);
		// Does the same as OnOpenUiNode for the sub-event path, without reading a third key.
		GraphNodeLoader.OpenNode(graphName, nodeName);
	}
}
