/*
 * Binds a four-field production screen (稻田, 森林, 石矿, 铁矿) to server data: level, stock, assigned and
 * maximum 道童, output and upgrade cost for each field. Showing the view sends the 修真_道场_初始化
 * operation. The reply is unpacked by On修真_道场_初始化 into bound properties that notify through
 * SetProperty, and only while the listener added in OnEnable is registered. LateUpdate counts down
 * while the Nody flow named 修真 sits on the 道场 node, drives the progress bar and text from that
 * countdown, and re-sends the operation at zero so the reply restarts the timer. The buttons only
 * send operations and change no local state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Doozy.Runtime.Nody;
using Peppermint.DataBinding;
using UnityEngine;

public class 修真_道场视图 : BaseViewModel<修真_道场视图>
{

    /// <summary>
    /// Values follow declaration order, 稻田 = 0 through 铁矿 = 3. 升级资源 and 分配道童 cast them to byte and
    /// send them to the server, so reordering or inserting members changes what the server
    /// receives.
    /// </summary>
    public enum ResourceTypeCode : byte
    {
        稻田,
        森林,
        石矿,
        铁矿,


    }

    #region NODY
    /// <summary>
    /// Controller looked up in Awake by the name 修真. It is null when no controller has that name,
    /// which LateUpdate checks before reading it.
    /// </summary>
    FlowController flow;
    /// <summary>
    /// Latched to true once the controller's flow and its active node both exist. Nothing shown
    /// resets it, so the null checks in LateUpdate only run until then.
    /// </summary>
    bool isFlowReady;
    #endregion
    #region 生命周期
    /// <summary>
    /// 视图首次显示 按照正常流程执行到此方法处 可以向服务端发送请求
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat("on show start 修真_道场_初始化");
        // The reply is handled by On修真_道场_初始化, which receives it only while the listener added in
        // OnEnable is registered.
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_道场_初始化);

    }
    public void OnHide()
    {

    }
    #endregion
    #region 属性
    private bool _是否生产中;

    private Peppermint.DataBinding.ICommand _闲置道童增加按钮;

    /// <summary>
    /// Each 是否满级 flag is set only by the init handler, and only to true, when that field's upgrade
    /// requirement reads as 0.
    /// </summary>
    private bool _稻田是否满级;

    private bool _森林是否满级;

    private bool _石矿是否满级;

    private bool _铁矿是否满级;

    private Peppermint.DataBinding.ICommand _森林道童增加按钮;

    private Peppermint.DataBinding.ICommand _石矿道童增加按钮;

    private Peppermint.DataBinding.ICommand _铁矿道童增加按钮;

    private Peppermint.DataBinding.ICommand _稻田道童增加按钮;

    private Peppermint.DataBinding.ICommand _森林道童减少按钮;

    private Peppermint.DataBinding.ICommand _石矿道童减少按钮;

    private Peppermint.DataBinding.ICommand _铁矿道童减少按钮;

    private Peppermint.DataBinding.ICommand _稻田道童减少按钮;

    private Peppermint.DataBinding.ICommand _森林升级按钮;

    private Peppermint.DataBinding.ICommand _石矿升级按钮;

    private Peppermint.DataBinding.ICommand _铁矿升级按钮;

    private Peppermint.DataBinding.ICommand _稻田升级按钮;

    private int _道童数量;

    /// <summary>
    /// Fraction of the countdown left, remainSecond / duration, written each frame by LateUpdate.
    /// </summary>
    private float _道场进度条;

    private string _道场进度条文本;

    private int _森林级别;

    private int _稻田级别;

    private int _石矿级别;

    private int _铁矿级别;

    private int _稻田储量最小值;

    private int _稻田储量最大值;

    /// <summary>
    /// Unlike the other three output fields this is a string, so a positive value can carry a
    /// leading plus sign.
    /// </summary>
    private string _稻田产量;

    /// <summary>
    /// Each 是否满仓 flag is true when that field's 储量最小值 is at or above its 储量最大值.
    /// </summary>
    private bool _稻田是否满仓;

    private int _稻田道童上场量;

    private int _稻田道童上限;

    private int _森林储量最小值;

    private int _森林储量最大值;

    private int _森林产量;

    private bool _森林是否满仓;

    private int _森林道童上场量;

    private int _森林道童上限;

    private int _石矿储量最小值;

    private int _石矿储量最大值;

    private int _石矿产量;

    private bool _石矿是否满仓;

    private int _石矿道童上场量;

    private int _石矿道童上限;

    private int _铁矿储量最小值;

    private int _铁矿储量最大值;

    private int _铁矿产量;

    private bool _铁矿是否满仓;

    private int _铁矿道童上场量;

    private int _铁矿道童上限;

    /// <summary>
    /// 稻田升级需求
    /// </summary>
    private int _稻田升级需求;

    /// <summary>
    /// 森林升级需求
    /// </summary>
    private int _森林升级需求;

    /// <summary>
    /// 石矿升级需求
    /// </summary>
    private int _石矿升级需求;

    /// <summary>
    /// 铁矿升级需求
    /// </summary>
    private int _铁矿升级需求;
    #endregion

    #region 生命周期
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled view stops receiving init replies.
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.修真_道场_初始化, On修真_道场_初始化);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.修真_道场_初始化, On修真_道场_初始化);

    }

    /// <summary>
    /// Length in seconds of one countdown cycle. It is the divisor for the progress bar and the
    /// value remainSecond is reset to when it runs out.
    /// </summary>
    private float duration = 5;
    /// <summary>
    /// Seconds left in the current cycle. LateUpdate counts it down, and each init reply overwrites
    /// it with the server's remaining time.
    /// </summary>
    private float remainSecond = 5;
    /// <summary>
    /// The countdown only advances while the flow's active node has this name.
    /// </summary>
    private string nodeName = "道场";

    /// <summary>
    /// 全部的数据更新完毕 进度条满 可以进行仓库数据更新
    /// </summary>
    /// <param name="response"></param>
    void On修真_道场_初始化(EventData response)
    {
        Debug.LogFormat("On修真_道场_初始化");
        // The out variables reuse the field names and shadow them. Every value is therefore pushed
        // through the property (plain name or this.) so SetProperty fires its notification, rather
        // than written straight into the backing field.
        GameUtils.TryReadDic<int>(response.Parameters, 1, out int _道童数量);
        道童数量 = _道童数量;

        // Top-level keys: 1 is the 道童 count, 2 to 5 are one nested dictionary per field, 6 is 稻田
        // output, 7 is the seconds remaining and 8 is whether production is running.
        GameUtils.TryReadDic<Dictionary<byte, object>>(response.Parameters, 2, out var 稻田储量);
        GameUtils.TryReadDic<Dictionary<byte, object>>(response.Parameters, 3, out var 森林储量);
        GameUtils.TryReadDic<Dictionary<byte, object>>(response.Parameters, 4, out var 石矿储量);
        GameUtils.TryReadDic<Dictionary<byte, object>>(response.Parameters, 5, out var 铁矿储量);
        GameUtils.TryReadDic<int>(response.Parameters, 6, out var 稻田产量);
        //稻田储量
        GameUtils.TryReadDic<int>(稻田储量, 1, out var _稻田级别);
        // Nested keys for each field: 1 level, 2 储量最小值, 3 assigned 道童, 4 道童 cap, 5 储量最大值, 7
        // upgrade requirement. 稻田 skips nested key 6 because its output comes from top-level key
        // 6.
        GameUtils.TryReadDic<int>(稻田储量, 2, out var _稻田储量最小值);
        GameUtils.TryReadDic<int>(稻田储量, 3, out var _稻田道童上场量);
        GameUtils.TryReadDic<int>(稻田储量, 4, out var _稻田道童上限);
        GameUtils.TryReadDic<int>(稻田储量, 5, out var _稻田储量最大值);
        GameUtils.TryReadDic<int>(稻田储量, 7, out var _稻田升级需求);

        // Positive output gets a plus sign, so 12 becomes "+12", while 0 stays "0" and -3 stays
        // "-3".
        if (稻田产量 > 0)
        {
            this.稻田产量 = "+" + 稻田产量;
        }
        else
        {
            this.稻田产量 = "" + 稻田产量;
        }
        this.稻田级别 = _稻田级别;
        this.稻田储量最小值 = _稻田储量最小值;
        this.稻田储量最大值 = _稻田储量最大值;
        // Cleared before the comparison, so a store that has dropped below its cap loses the full
        // flag. For example, 最小值 100 with 最大值 100 gives true, and 80 with 100 gives false.
        this.稻田是否满仓 = false;
        this.稻田道童上场量 = _稻田道童上场量;
        this.稻田道童上限 = _稻田道童上限;
        this.稻田升级需求 = _稻田升级需求;
        if (_稻田储量最小值 >= _稻田储量最大值)
        {
            this.稻田是否满仓 = true;
        }
        // A requirement of 0 marks the field as fully upgraded.
        if (_稻田升级需求 == 0)
        {
            this.稻田是否满级 = true;
        }

        // Same layout as 稻田, except that output comes from nested key 6 as an int.
        GameUtils.TryReadDic<int>(森林储量, 1, out var _森林级别);
        GameUtils.TryReadDic<int>(森林储量, 2, out var _森林储量最小值);
        GameUtils.TryReadDic<int>(森林储量, 3, out var _森林道童上场量);
        GameUtils.TryReadDic<int>(森林储量, 6, out var _森林产量);
        GameUtils.TryReadDic<int>(森林储量, 4, out var _森林道童上限);
        GameUtils.TryReadDic<int>(森林储量, 5, out var _森林储量最大值);
        GameUtils.TryReadDic<int>(森林储量, 7, out var _森林升级需求);
        this.森林级别 = _森林级别;
        this.森林储量最小值 = _森林储量最小值;
        this.森林储量最大值 = _森林储量最大值;
        this.森林产量 = _森林产量;
        this.森林是否满仓 = false;
        this.森林道童上场量 = _森林道童上场量;
        this.森林道童上限 = _森林道童上限;
        this.森林升级需求 = _森林升级需求;
        if (_森林储量最小值 >= _森林储量最大值)
        {
            this.森林是否满仓 = true;
        }
        if (_森林升级需求 == 0)
        {
            this.森林是否满级 = true;
        }

        GameUtils.TryReadDic<int>(石矿储量, 1, out var _石矿级别);
        GameUtils.TryReadDic<int>(石矿储量, 2, out var _石矿储量最小值);
        GameUtils.TryReadDic<int>(石矿储量, 3, out var _石矿道童上场量);
        GameUtils.TryReadDic<int>(石矿储量, 6, out var _石矿产量);
        GameUtils.TryReadDic<int>(石矿储量, 4, out var _石矿道童上限);
        GameUtils.TryReadDic<int>(石矿储量, 5, out var _石矿储量最大值);
        GameUtils.TryReadDic<int>(石矿储量, 7, out var _石矿升级需求);
        this.石矿级别 = _石矿级别;
        this.石矿储量最小值 = _石矿储量最小值;
        this.石矿储量最大值 = _石矿储量最大值;
        this.石矿产量 = _石矿产量;
        this.石矿是否满仓 = false;
        this.石矿道童上场量 = _石矿道童上场量;
        this.石矿道童上限 = _石矿道童上限;
        this.石矿升级需求 = _石矿升级需求;
        if (_石矿储量最小值 >= _石矿储量最大值)
        {
            this.石矿是否满仓 = true;
        }
        if (_石矿升级需求 == 0)
        {
            this.石矿是否满级 = true;
        }
        GameUtils.TryReadDic<int>(铁矿储量, 1, out var _铁矿级别);
        GameUtils.TryReadDic<int>(铁矿储量, 2, out var _铁矿储量最小值);
        GameUtils.TryReadDic<int>(铁矿储量, 3, out var _铁矿道童上场量);
        GameUtils.TryReadDic<int>(铁矿储量, 6, out var _铁矿产量);
        GameUtils.TryReadDic<int>(铁矿储量, 4, out var _铁矿道童上限);
        GameUtils.TryReadDic<int>(铁矿储量, 5, out var _铁矿储量最大值);
        GameUtils.TryReadDic<int>(铁矿储量, 7, out var _铁矿升级需求);
        this.铁矿级别 = _铁矿级别;
        this.铁矿储量最小值 = _铁矿储量最小值;
        this.铁矿储量最大值 = _铁矿储量最大值;
        this.铁矿产量 = _铁矿产量;
        this.铁矿是否满仓 = false;
        this.铁矿道童上场量 = _铁矿道童上场量;
        this.铁矿道童上限 = _铁矿道童上限;
        this.铁矿升级需求 = _铁矿升级需求;
        if (_铁矿储量最小值 >= _铁矿储量最大值)
        {
            this.铁矿是否满仓 = true;
        }
        if (_铁矿升级需求 == 0)
        {
            this.铁矿是否满级 = true;
        }

        // Key 7 holds the time as a float. Assigning it to remainSecond restarts the countdown in
        // LateUpdate from the server's value rather than from duration.
        GameUtils.TryReadDic<float>(response.Parameters, 7, out var 剩余时间);
        GameUtils.TryReadDic<bool>(response.Parameters, 8, out var _是否生产中);
        Debug.LogFormat("剩余时间=" + 剩余时间);
        this.remainSecond = 剩余时间;
        this.是否生产中 = _是否生产中;

    }

    /// <summary>
    /// Creates the bound commands. Each upgrade button sends its field's code, and each add or
    /// remove button sends that code with +1 or -1.
    /// </summary>
    protected override void OnStart()
    {

        闲置道童增加按钮 = new DelegateCommand(On闲置道童增加按钮);
        稻田升级按钮 = new DelegateCommand(() => { 升级资源(ResourceTypeCode.稻田); });
        森林升级按钮 = new DelegateCommand(() => { 升级资源(ResourceTypeCode.森林); });
        石矿升级按钮 = new DelegateCommand(() => { 升级资源(ResourceTypeCode.石矿); });
        铁矿升级按钮 = new DelegateCommand(() => { 升级资源(ResourceTypeCode.铁矿); });
        稻田道童增加按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.稻田, 1); });
        森林道童增加按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.森林, 1); });
        石矿道童增加按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.石矿, 1); });
        铁矿道童增加按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.铁矿, 1); });
        稻田道童减少按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.稻田, -1); });
        森林道童减少按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.森林, -1); });
        石矿道童减少按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.石矿, -1); });
        铁矿道童减少按钮 = new DelegateCommand(() => { 分配道童(ResourceTypeCode.铁矿, -1); });

        // Initial requirement values; each init reply overwrites them with nested key 7.
        稻田升级需求 = 999;
        森林升级需求 = 888;
        石矿升级需求 = 777;
        铁矿升级需求 = 666;
    }

    protected override void Awake()
    {
        base.Awake();
        // Takes the first controller named 修真 from the manager's list. FirstOrDefault leaves flow
        // null when none matches.
        flow =
        FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name == "修真");
    }

    void LateUpdate()
    {

        // Waits for the controller and its flow to have an active node before the node name is
        // read below.
        if (isFlowReady == false && flow != null)
        {
            if (flow.flow != null && flow.flow.activeNode != null)
            {
                isFlowReady = true;
            }
        }
        if (isFlowReady && flow.flow.activeNode.nodeName == nodeName)
        {
            if (remainSecond > 0)
            {
                // With duration 5, a remainSecond of 2.5 gives a bar of 0.5 and the text 00:03.
                // Math.Ceiling rounds 2.5 up to 3 before the value is formatted as minutes and
                // seconds.
                remainSecond -= Time.deltaTime;
                this.道场进度条 = remainSecond / duration;
                this.道场进度条文本 = System.TimeSpan.FromSeconds(Math.Ceiling(remainSecond)).ToString(@"mm\:ss");
            }
            else
            {
                // Resetting before sending makes the request go out once per cycle, instead of on
                // every frame while the value stays at or below 0. The reply then sets the real
                // remaining time.
                remainSecond = duration;
                NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_道场_初始化);
            }
        }
    }

    #endregion 生命周期

    #region
    /// <summary>
    /// Set from top-level key 8 of each init reply.
    /// </summary>
    public bool 是否生产中
    {
        get
        {
            return _是否生产中;
        }
        set
        {
            SetProperty(ref _是否生产中, value);
        }
    }

    /// <summary>
    /// Sends only the field's byte code; no local property changes here.
    /// </summary>
    void 升级资源(ResourceTypeCode resource)
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_道场_资源升级, (byte)resource);
    }

    /// <summary>
    /// amount is +1 or -1 from the add and remove buttons, sent as a short after the field's byte
    /// code.
    /// </summary>
    void 分配道童(ResourceTypeCode resource, short amount)
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_道场_分配道童, (byte)resource, amount);
    }

    /// <summary>
    /// Sends 修真_道场_取走所有花费 with no arguments; no local property changes here.
    /// </summary>
    void On闲置道童增加按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_道场_取走所有花费);
    }

    public Peppermint.DataBinding.ICommand 闲置道童增加按钮
    {
        get
        {
            return _闲置道童增加按钮;
        }
        set
        {
            SetProperty(ref _闲置道童增加按钮, value);
        }
    }

    public bool 稻田是否满级
    {
        get
        {
            return _稻田是否满级;
        }
        set
        {
            SetProperty(ref _稻田是否满级, value);
        }
    }

    public bool 森林是否满级
    {
        get
        {
            return _森林是否满级;
        }
        set
        {
            SetProperty(ref _森林是否满级, value);
        }
    }

    public bool 石矿是否满级
    {
        get
        {
            return _石矿是否满级;
        }
        set
        {
            SetProperty(ref _石矿是否满级, value);
        }
    }

    public bool 铁矿是否满级
    {
        get
        {
            return _铁矿是否满级;
        }
        set
        {
            SetProperty(ref _铁矿是否满级, value);
        }
    }

    public Peppermint.DataBinding.ICommand 森林道童增加按钮
    {
        get
        {
            return _森林道童增加按钮;
        }
        set
        {
            SetProperty(ref _森林道童增加按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 石矿道童增加按钮
    {
        get
        {
            return _石矿道童增加按钮;
        }
        set
        {
            SetProperty(ref _石矿道童增加按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 铁矿道童增加按钮
    {
        get
        {
            return _铁矿道童增加按钮;
        }
        set
        {
            SetProperty(ref _铁矿道童增加按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 稻田道童增加按钮
    {
        get
        {
            return _稻田道童增加按钮;
        }
        set
        {
            SetProperty(ref _稻田道童增加按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 森林道童减少按钮
    {
        get
        {
            return _森林道童减少按钮;
        }
        set
        {
            SetProperty(ref _森林道童减少按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 石矿道童减少按钮
    {
        get
        {
            return _石矿道童减少按钮;
        }
        set
        {
            SetProperty(ref _石矿道童减少按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 铁矿道童减少按钮
    {
        get
        {
            return _铁矿道童减少按钮;
        }
        set
        {
            SetProperty(ref _铁矿道童减少按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 稻田道童减少按钮
    {
        get
        {
            return _稻田道童减少按钮;
        }
        set
        {
            SetProperty(ref _稻田道童减少按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 森林升级按钮
    {
        get
        {
            return _森林升级按钮;
        }
        set
        {
            SetProperty(ref _森林升级按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 石矿升级按钮
    {
        get
        {
            return _石矿升级按钮;
        }
        set
        {
            SetProperty(ref _石矿升级按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 铁矿升级按钮
    {
        get
        {
            return _铁矿升级按钮;
        }
        set
        {
            SetProperty(ref _铁矿升级按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 稻田升级按钮
    {
        get
        {
            return _稻田升级按钮;
        }
        set
        {
            SetProperty(ref _稻田升级按钮, value);
        }
    }

    /// <summary>
    /// Set from top-level key 1 of each init reply.
    /// </summary>
    public int 道童数量
    {
        get
        {
            return _道童数量;
        }
        set
        {
            SetProperty(ref _道童数量, value);
        }
    }

    /// <summary>
    /// Stays at the last value written before remainSecond reached 0 or below, because LateUpdate
    /// does not write it on the reset frame.
    /// </summary>
    public float 道场进度条
    {
        get
        {
            return _道场进度条;
        }
        set
        {
            SetProperty(ref _道场进度条, value);
        }
    }

    /// <summary>
    /// Text is the seconds left, rounded up, formatted as mm:ss.
    /// </summary>
    public string 道场进度条文本
    {
        get
        {
            return _道场进度条文本;
        }
        set
        {
            SetProperty(ref _道场进度条文本, value);
        }
    }

    public int 森林级别
    {
        get
        {
            return _森林级别;
        }
        set
        {
            SetProperty(ref _森林级别, value);
        }
    }

    public int 稻田级别
    {
        get
        {
            return _稻田级别;
        }
        set
        {
            SetProperty(ref _稻田级别, value);
        }
    }

    public int 石矿级别
    {
        get
        {
            return _石矿级别;
        }
        set
        {
            SetProperty(ref _石矿级别, value);
        }
    }

    public int 铁矿级别
    {
        get
        {
            return _铁矿级别;
        }
        set
        {
            SetProperty(ref _铁矿级别, value);
        }
    }

    public int 稻田储量最小值
    {
        get
        {
            return _稻田储量最小值;
        }
        set
        {
            SetProperty(ref _稻田储量最小值, value);
        }
    }

    public int 稻田储量最大值
    {
        get
        {
            return _稻田储量最大值;
        }
        set
        {
            SetProperty(ref _稻田储量最大值, value);
        }
    }

    public string 稻田产量
    {
        get
        {
            return _稻田产量;
        }
        set
        {
            SetProperty(ref _稻田产量, value);
        }
    }

    public bool 稻田是否满仓
    {
        get
        {
            return _稻田是否满仓;
        }
        set
        {
            SetProperty(ref _稻田是否满仓, value);
        }
    }

    public int 稻田道童上场量
    {
        get
        {
            return _稻田道童上场量;
        }
        set
        {
            SetProperty(ref _稻田道童上场量, value);
        }
    }

    public int 稻田道童上限
    {
        get
        {
            return _稻田道童上限;
        }
        set
        {
            SetProperty(ref _稻田道童上限, value);
        }
    }

    public int 森林储量最小值
    {
        get
        {
            return _森林储量最小值;
        }
        set
        {
            SetProperty(ref _森林储量最小值, value);
        }
    }

    public int 森林储量最大值
    {
        get
        {
            return _森林储量最大值;
        }
        set
        {
            SetProperty(ref _森林储量最大值, value);
        }
    }

    public int 森林产量
    {
        get
        {
            return _森林产量;
        }
        set
        {
            SetProperty(ref _森林产量, value);
        }
    }

    public bool 森林是否满仓
    {
        get
        {
            return _森林是否满仓;
        }
        set
        {
            SetProperty(ref _森林是否满仓, value);
        }
    }

    public int 森林道童上场量
    {
        get
        {
            return _森林道童上场量;
        }
        set
        {
            SetProperty(ref _森林道童上场量, value);
        }
    }

    public int 森林道童上限
    {
        get
        {
            return _森林道童上限;
        }
        set
        {
            SetProperty(ref _森林道童上限, value);
        }
    }

    public int 石矿储量最小值
    {
        get
        {
            return _石矿储量最小值;
        }
        set
        {
            SetProperty(ref _石矿储量最小值, value);
        }
    }

    public int 石矿储量最大值
    {
        get
        {
            return _石矿储量最大值;
        }
        set
        {
            SetProperty(ref _石矿储量最大值, value);
        }
    }

    public int 石矿产量
    {
        get
        {
            return _石矿产量;
        }
        set
        {
            SetProperty(ref _石矿产量, value);
        }
    }

    public bool 石矿是否满仓
    {
        get
        {
            return _石矿是否满仓;
        }
        set
        {
            SetProperty(ref _石矿是否满仓, value);
        }
    }

    public int 石矿道童上场量
    {
        get
        {
            return _石矿道童上场量;
        }
        set
        {
            SetProperty(ref _石矿道童上场量, value);
        }
    }

    public int 石矿道童上限
    {
        get
        {
            return _石矿道童上限;
        }
        set
        {
            SetProperty(ref _石矿道童上限, value);
        }
    }

    public int 铁矿储量最小值
    {
        get
        {
            return _铁矿储量最小值;
        }
        set
        {
            SetProperty(ref _铁矿储量最小值, value);
        }
    }

    public int 铁矿储量最大值
    {
        get
        {
            return _铁矿储量最大值;
        }
        set
        {
            SetProperty(ref _铁矿储量最大值, value);
        }
    }

    public int 铁矿产量
    {
        get
        {
            return _铁矿产量;
        }
        set
        {
            SetProperty(ref _铁矿产量, value);
        }
    }

    public bool 铁矿是否满仓
    {
        get
        {
            return _铁矿是否满仓;
        }
        set
        {
            SetProperty(ref _铁矿是否满仓, value);
        }
    }

    public int 铁矿道童上场量
    {
        get
        {
            return _铁矿道童上场量;
        }
        set
        {
            SetProperty(ref _铁矿道童上场量, value);
        }
    }

    public int 铁矿道童上限
    {
        get
        {
            return _铁矿道童上限;
        }
        set
        {
            SetProperty(ref _铁矿道童上限, value);
        }
    }

    /// <summary>
    /// A value of 0 from the init reply also sets 稻田是否满级.
    /// </summary>
    public int 稻田升级需求
    {
        get
        {
            return _稻田升级需求;
        }
        set
        {
            SetProperty(ref _稻田升级需求, value);
        }
    }

    public int 森林升级需求
    {
        get
        {
            return _森林升级需求;
        }
        set
        {
            SetProperty(ref _森林升级需求, value);
        }
    }

    public int 石矿升级需求
    {
        get
        {
            return _石矿升级需求;
        }
        set
        {
            SetProperty(ref _石矿升级需求, value);
        }
    }

    /// <summary>
    /// Starts at 666 from OnStart, then comes from nested key 7 of the 铁矿 dictionary.
    /// </summary>
    public int 铁矿升级需求
    {
        get
        {
            return _铁矿升级需求;
        }
        set
        {
            SetProperty(ref _铁矿升级需求, value);
        }
    }
    #endregion

}
