/*
 * Drives login from an inspector-configured panel. The enter-game command connects to ServerUrl,
 * and the Connect status sends the fields as an Auth operation. A successful Auth response sends
 * EnterGame. A successful EnterGame response stores the player's ids and name in HeroManager and
 * sends the map-instance init event. Listeners exist only while the component is enabled, so
 * responses arriving while it is disabled go unhandled.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 管理员视图 : BaseViewModel<管理员视图> {
    public string ServerUrl;
    public int UserId;
    public string Token;
    public int AppVersion;
    public int ClientVersion;
    public int AssetVersion;
    public byte ChannelType;
    public byte PublishType;
    public byte OsType;
    public string DeviceId;
    public byte Orientation;
    public string DeviceModel;
    public int Language;

    public GameObject 目标A;
    public GameObject 目标B;
    public GameObject 目标C;
    public GameObject 目标D;

    private ICommand _进入游戏按钮;

    public ICommand 进入游戏按钮 {
        get => _进入游戏按钮;
        set => SetProperty(ref _进入游戏按钮, value);
    }

    private ICommand _模拟战斗按钮;

    public ICommand 模拟战斗按钮 {
        get => _模拟战斗按钮;
        set { SetProperty(ref _模拟战斗按钮, value); }
    }

    /// <summary>
    /// Paired with OnDisable, which removes exactly these three listeners.
    /// </summary>
    void OnEnable() {
        NetworkFactory.AddResponseListener(OperationCode.Auth, OnAuthResponse);
        NetworkFactory.AddResponseListener(OperationCode.EnterGame, OnEnterGame);
        NetworkFactory.OnNetworkStatusChanged += OnStatusChanged;
    }

    void OnDisable() {
        NetworkFactory.RemoveResponseListener(OperationCode.Auth, OnAuthResponse);
        NetworkFactory.RemoveResponseListener(OperationCode.EnterGame, OnEnterGame);
        NetworkFactory.OnNetworkStatusChanged -= OnStatusChanged;
    }

    private void OnEnterGame(OperationResponse response) {
        Debug.LogFormat("On Enter Game");
        // Any non-zero ReturnCode counts as failure and stops the flow before HeroManager is
        // touched.
        if (response.ReturnCode != 0) {
            Debug.LogErrorFormat("进入游戏失败 : {0}", response.DebugMessage);
            return;
        }

        Debug.LogFormat("fuck=" + (byte) 14);
        response.Parameters.TryReadDic(1, out ObjectId userId);
        response.Parameters.TryReadDic(2, out byte lev);
        response.Parameters.TryReadDic(3, out string userName);
        response.Parameters.TryReadDic(4, out int playerId);
        response.Parameters.TryReadDic(5, out int money);
        response.Parameters.TryReadDic(6, out bool platformCERT);
        response.Parameters.TryReadDic(7, out bool isActive);
        response.Parameters.TryReadDic(8, out string platformAccount);
        response.Parameters.TryReadDic(9, out int vipLev);

        // MmoManager compares against HeroManager.Id to skip the local hero's unit, and it is set
        // here before the map-instance init event is sent.
        HeroManager.Id = userId;
        HeroManager.Instance.PlayerId = playerId;
        HeroManager.Instance.PlayerName = userName;
        NetworkFactory.SendOperationEvent(OperationEventCode.地图实例初始化);
    }

    private void OnAuthResponse(OperationResponse response) {
        Debug.LogFormat("On Auth Response");
        if (response.ReturnCode != 0) {
            Debug.LogError(response.ReturnCode);
            return;
        }

        Debug.LogFormat("start enter game");
        // Runs only after a successful Auth response, so this component sends EnterGame only once
        // authenticated.
        NetworkFactory.SendOperation(OperationCode.EnterGame, 0);
    }

    protected override void Awake() {
        base.Awake();
        // Caps the frame rate at 60 when this component wakes.
        Application.targetFrameRate = 60;
    }

    private void OnStatusChanged(StatusCode statusCode) {
        Debug.LogFormat("OnStatusChanged=" + statusCode);
        // Only the Connect status triggers authentication; every other status is just logged.
        if (statusCode == StatusCode.Connect) {
            NetworkFactory.SendOperation(OperationCode.Auth,
                this.UserId,
                this.Token,
                this.AppVersion,
                this.ClientVersion,
                this.AssetVersion,
                this.ChannelType,
                this.PublishType,
                this.OsType,
                this.DeviceId,
                this.Orientation,
                this.DeviceModel,
                this.Language
            );
        }
    }



    /// <summary>
    /// The commands are assigned here, after Awake, and SetProperty notifies the bound buttons of
    /// them.
    /// </summary>
    protected override void OnStart() {
        进入游戏按钮 = new DelegateCommand(On进入游戏按钮);
        模拟战斗按钮 = new DelegateCommand(On模拟战斗按钮);
    }

    private void On模拟战斗按钮() {
        NetworkFactory.SendOperationEvent(OperationEventCode.管理员_模拟战斗,(short)3000);
    }

    private void On进入游戏按钮() {
        Debug.LogFormat("你点击了进入游戏");
        NetworkFactory.Instance.Connect(this.ServerUrl);
    }

    public void TestClick() {
        Debug.LogFormat("clicked");
    }
}
