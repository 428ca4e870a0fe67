/*
 * View model for a bar of character data. It copies server sub-event parameters into bindable
 * properties and sends operations for the rating button and renaming. OnShowStart requests game
 * data and 洪荒_人物信息. The replies are applied only through the listeners registered in OnEnable, so
 * they reach the properties only while the component is enabled. OnStart builds the four commands,
 * and the rename panel is driven by 显示改名界面 with the draft held in 新名字.
 */
using System;
using DG.Tweening;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 顶部角色信息视图 : BaseViewModel<顶部角色信息视图>
{
    private string        _境界;
    private string        _角色名;
    private string        _sprite;
    private string        _服务器名;
    private int           _playerId;
    private int           _等级;
    private long          _经验;
    private long          _经验上限;
    private float         _经验条;
    private long          _银币;
    private long          _元宝;
    private ICommand      _游戏打分按钮;
    private ICommand      _改名按钮;
    private ICommand      _关闭改名按钮;
    private ICommand      _确认改名按钮;
    private string        _新名字;
    private bool          _显示改名界面;

    /// <summary>
    /// Add and Remove are passed the same method groups, which compare equal as delegates. A
    /// disabled view therefore stops receiving these events.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.角色_经验值, On角色_经验值);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.AddSubEventListener(SubEventCode.货币_更新,    On货币_更新);
        NetworkFactory.AddSubEventListener(SubEventCode.Tap_打开评论,  OnTap_打开评论);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.角色_经验值, On角色_经验值);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.RemoveSubEventListener(SubEventCode.货币_更新,    On货币_更新);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Tap_打开评论, OnTap_打开评论);
    }

    private void On角色_经验值(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out long exp);
        GameUtils.TryReadDic(response.Parameters, 2, out long maxExp);
        经验   = exp;
        经验上限 = maxExp;
        // The ratio is a float division and is not clamped: 250 of 1000 gives 0.25, and 1200 of
        // 1000 gives 1.2. A cap of 0 yields Infinity, or NaN when 经验 is also 0, rather than
        // throwing.
        this.经验条 = (float)this.经验 / this.经验上限;
    }

    private void On货币_更新(EventData response)
    {
        // Only keys 1 and 3 are read, into 银币 and 元宝.
        GameUtils.TryReadDic(response.Parameters, 1, out long lv银币);
        GameUtils.TryReadDic(response.Parameters, 3, out long lv元宝);
        this.银币 = lv银币;
        this.元宝 = lv元宝;
    }

    private void On洪荒_人物信息(EventData response)
    {
        // Each key is a fixed slot in the event's parameter dictionary, and each out type is what
        // the reader is asked to produce for that slot.
        GameUtils.TryReadDic(response.Parameters, 3, out string name);
        GameUtils.TryReadDic(response.Parameters, 5, out int level);
        GameUtils.TryReadDic(response.Parameters, 6, out long exp);
        GameUtils.TryReadDic(response.Parameters, 7, out long maxExp);
        GameUtils.TryReadDic(response.Parameters, 2, out int id);
        GameUtils.TryReadDic(response.Parameters, 38, out string realm);
        GameUtils.TryReadDic(response.Parameters, 37, out string serverName);
        GameUtils.TryReadDic(response.Parameters, 35, out short modelId);

        角色名                         = name;
        服务器名                       = serverName;
        等级                          = level;
        经验                          = exp;
        经验上限                        = maxExp;
        // Same ratio as in On角色_经验值, with the same behavior on a zero cap.
        this.经验条                    = (float)this.经验 / this.经验上限;
        境界                          = realm;

        // Every info refresh resets the rename draft to the current name and closes the rename
        // panel, so an unsent draft is discarded.
        新名字     = name;
        显示改名界面 = false;

        // A defined modelId becomes its ModelTypeId member name and is stored as Sprite. Any
        // undefined value falls back to the name of 默认人族.
        if (Enum.IsDefined(typeof(ModelTypeId), modelId))
        {
            Sprite = ((ModelTypeId)modelId).ToString();
        }
        else
        {
            Sprite = ModelTypeId.默认人族.ToString();
        }

        Debug.LogFormat("-----------------{0},{1}", name, modelId);
    }


    /// <summary>
    /// The buttons have no command until this runs. Assigning through the properties lets bound
    /// buttons pick the commands up.
    /// </summary>
    protected override void OnStart()
    {
        this.游戏打分按钮 = new DelegateCommand(点击游戏打分按钮);

        // 改名
        this.显示改名界面 = false;
        改名按钮 = new DelegateCommand(点击改名按钮);

        关闭改名按钮 = new DelegateCommand(点击关闭改名按钮);

        确认改名按钮 = new DelegateCommand(点击确认改名按钮);
    }

    private void 点击确认改名按钮()
    {
        // Sends 新名字 as it stands. The panel is not closed here; only the close button or the next
        // 洪荒_人物信息 event resets 显示改名界面.
        NetworkFactory.SendOperationEvent(OperationEventCode.角色_改名,
                                    新名字);
    }

    private void 点击关闭改名按钮()
    {
        this.显示改名界面 = false;
    }

    private void 点击改名按钮()
    {
        this.显示改名界面 = true;
    }


    private void 点击游戏打分按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_领取打分奖励);
    }


    #region 属性

    /// <summary>
    /// Every setter below goes through SetProperty, which stores the value and lets bound views see
    /// the change.
    /// </summary>
    public string 境界
    {
        get => this._境界;
        set => this.SetProperty(ref _境界, value);
    }

    public string 角色名
    {
        get => this._角色名;
        set => this.SetProperty(ref _角色名, value);
    }

    public string Sprite
    {
        get => this._sprite;
        set => this.SetProperty(ref _sprite, value);
    }

    public string 服务器名
    {
        get => this._服务器名;
        set => this.SetProperty(ref _服务器名, value);
    }

    public int PlayerId
    {
        get => this._playerId;
        set => this.SetProperty(ref _playerId, value);
    }

    public int 等级
    {
        get => this._等级;
        set => this.SetProperty(ref _等级, value);
    }

    public long 经验
    {
        get => this._经验;
        set => this.SetProperty(ref _经验, value);
    }

    public long 经验上限
    {
        get => this._经验上限;
        set => this.SetProperty(ref _经验上限, value);
    }

    public float 经验条
    {
        get => this._经验条;
        set => this.SetProperty(ref _经验条, value);
    }

    public long 银币
    {
        get => this._银币;
        set => this.SetProperty(ref _银币, value);
    }

    public long 元宝
    {
        get => this._元宝;
        set => this.SetProperty(ref _元宝, value);
    }

    public ICommand 游戏打分按钮
    {
        get => this._游戏打分按钮;
        set => this.SetProperty(ref _游戏打分按钮, value);
    }

    public ICommand 改名按钮
    {
        get => this._改名按钮;
        set => this.SetProperty(ref _改名按钮, value);
    }

    public ICommand 关闭改名按钮
    {
        get => this._关闭改名按钮;
        set => this.SetProperty(ref _关闭改名按钮, value);
    }

    public ICommand 确认改名按钮
    {
        get => this._确认改名按钮;
        set => this.SetProperty(ref _确认改名按钮, value);
    }

    public string 新名字
    {
        get => this._新名字;
        set => this.SetProperty(ref _新名字, value);
    }

    public bool 显示改名界面
    {
        get => this._显示改名界面;
        set => this.SetProperty(ref _显示改名界面, value);
    }

    #endregion

    public override void OnShowStart()
    {
        Debug.LogFormat("OnShowStart 开始更新游戏登录视图的数据");
        // Both requests go out back to back. Their results come back asynchronously through the
        // sub-event listeners, not as return values.
        NetworkFactory.SendOperationEvent(OperationEventCode.请求游戏数据);
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_人物信息);
    }

    private void OnTap_打开评论(EventData response)
    {
        // Any Tap_打开评论 event opens the review through JavaManager, and the event's parameters are
        // not read.
        JavaManager.Instance.OpenReview();
    }
}
