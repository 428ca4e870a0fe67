/*
 * Shows the five elemental roots, the gathering array and the material stock, all filled from one
 * server response, and counts down to the next refresh. OnEnable registers the handler for the
 * 修真_灵根_初始化 sub-event and OnDisable removes it. OnShowStart and the countdown in LateUpdate both
 * request that event. The handler copies every field into bound properties, scales the bonuses and
 * picks the stock colors. The countdown runs only after Awake has found the 修真 flow controller and
 * only while its active node is named 灵根; each reply overwrites remainSecond with the time the
 * server sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using QuantumTek.QuantumUI;
using UnityEngine;

public class 修真_灵根视图 : BaseViewModel<修真_灵根视图>
{
    /// <summary>
    /// Both colors are public fields, so they are set in the Unity inspector; the handler chooses
    /// between them for each material.
    /// </summary>
    public Color 储量足够颜色;
    public Color 储量不足颜色;
    /// <summary>
    /// duration is the interval used to restart the countdown and the divisor for the progress bar;
    /// remainSecond starts equal to it and is replaced by each server reply.
    /// </summary>
    private float duration = 5f;
    private float remainSecond = 5f;
    private string nodeName = "灵根";//指引到的视图名称
    
    private Doozy.Runtime.Nody.FlowController flow;
    /// <summary>
    /// Latched true on the first frame where the controller, its flow and an active node all exist,
    /// and never cleared afterwards.
    /// </summary>
    private bool isFlowReady;

    void OnEnable()
    {
        // Registration is paired with removal in OnDisable, so a disabled view does not keep
        // receiving and applying responses.
        NetworkFactory.AddSubEventListener(SubEventCode.修真_灵根_初始化, On修真_灵根_初始化);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_灵根_初始化, On修真_灵根_初始化);
    }

    /// <summary>
    /// Parameters 1 to 5 each hold a nested dictionary for one element, with level at key 1, bonus
    /// at key 2 and upgrade cost at key 3. Keys 6 to 9 carry the array stats, 10 to 15 the material
    /// totals and demands, and 16 the seconds until the next refresh.
    /// </summary>
    private void On修真_灵根_初始化(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out Dictionary<byte, object> 金灵根信息);
        GameUtils.TryReadDic(金灵根信息, 1, out int 金等级1);
        GameUtils.TryReadDic(金灵根信息, 2, out int 金属性加成1);
        GameUtils.TryReadDic(金灵根信息, 3, out int 金升级所需灵气1);
        金等级 = 金等级1;
        // The bonus arrives as an integer in hundredths, so 1250 becomes 12.5; the f suffix forces
        // float division, since 1250/100 in integer math would give 12.
        金属性加成 = 金属性加成1/100f;
        金升级所需灵气 = 金升级所需灵气1;
        GameUtils.TryReadDic(response.Parameters, 2, out Dictionary<byte, object> 木灵根信息);
        GameUtils.TryReadDic(木灵根信息, 1, out int 木等级1);
        GameUtils.TryReadDic(木灵根信息, 2, out int 木属性加成1);
        GameUtils.TryReadDic(木灵根信息, 3, out int 木升级所需灵气1);
        木等级 = 木等级1;
        木属性加成 = 木属性加成1/100f;
        木升级所需灵气 = 木升级所需灵气1;
        GameUtils.TryReadDic(response.Parameters, 3, out Dictionary<byte, object> 水灵根信息);
        GameUtils.TryReadDic(水灵根信息, 1, out int 水等级1);
        GameUtils.TryReadDic(水灵根信息, 2, out int 水属性加成1);
        GameUtils.TryReadDic(水灵根信息, 3, out int 水升级所需灵气1);
        水等级 = 水等级1;
        水属性加成 = 水属性加成1/100f;
        水升级所需灵气 = 水升级所需灵气1;
        GameUtils.TryReadDic(response.Parameters, 4, out Dictionary<byte, object> 火灵根信息);
        GameUtils.TryReadDic(火灵根信息, 1, out int 火等级1);
        GameUtils.TryReadDic(火灵根信息, 2, out int 火属性加成1);
        GameUtils.TryReadDic(火灵根信息, 3, out int 火升级所需灵气1);
        火等级 = 火等级1;
        火属性加成 = 火属性加成1/100f;
        火升级所需灵气 = 火升级所需灵气1;
        GameUtils.TryReadDic(response.Parameters, 5, out Dictionary<byte, object> 土灵根信息);
        GameUtils.TryReadDic(土灵根信息, 1, out int 土等级1);
        GameUtils.TryReadDic(土灵根信息, 2, out int 土属性加成1);
        GameUtils.TryReadDic(土灵根信息, 3, out int 土升级所需灵气1);
        土等级 = 土等级1;
        土属性加成 = 土属性加成1/100f;
        土升级所需灵气 = 土升级所需灵气1;
        GameUtils.TryReadDic(response.Parameters, 6, out int 聚灵阵等级1);
        GameUtils.TryReadDic(response.Parameters, 7, out int 灵气储量1);
        GameUtils.TryReadDic(response.Parameters, 8, out int 灵气储量上限1);
        GameUtils.TryReadDic(response.Parameters, 9, out int 基础效率1);
        聚灵阵等级 = 聚灵阵等级1;
        灵气储量 = 灵气储量1;
        灵气储量上限 = 灵气储量上限1;
        基础效率 = 基础效率1;

        GameUtils.TryReadDic(response.Parameters, 10, out int 木头总量1);
        GameUtils.TryReadDic(response.Parameters, 11, out int 石矿石总量1);
        GameUtils.TryReadDic(response.Parameters, 12, out int 铁矿石总量1);
        GameUtils.TryReadDic(response.Parameters, 13, out int 木材需求1);
        GameUtils.TryReadDic(response.Parameters, 14, out int 石头需求1);
        GameUtils.TryReadDic(response.Parameters, 15, out int 黑铁需求1);
        木头总量 = 木头总量1;
        木材需求 = 木材需求1;
        // The comparison is strict, so stock exactly equal to the demand counts as enough: with 80
        // wood and a demand of 100 the row takes 储量不足颜色, and with 100 and 100 it takes 储量足够颜色.
        if (木头总量1 < 木材需求1)
        {
            木头颜色 = 储量不足颜色;
        }
        else
        {
            木头颜色 = 储量足够颜色;
        }

        石矿石总量 = 石矿石总量1;
        石头需求 = 石头需求1;
        if (石矿石总量1 < 石头需求1)
        {
            石头颜色 = 储量不足颜色;
        }
        else
        {
            石头颜色 = 储量足够颜色;
        }

        铁矿石总量 = 铁矿石总量1;
        黑铁需求 = 黑铁需求1;
        if (铁矿石总量1 < 黑铁需求1)
        {
            黑铁颜色 = 储量不足颜色;
        }
        else
        {
            黑铁颜色 = 储量足够颜色;
        }

        GameUtils.TryReadDic(response.Parameters, 16, out float 剩余时间);
        // Replacing the local countdown with the server value keeps the progress bar in line with
        // the server's timing instead of restarting from duration.
        remainSecond = 剩余时间;
        Debug.LogFormat("灵根 剩余时间" + 剩余时间.ToString());
    }

    protected override void OnStart()
    {
        // Each lambda captures one 五行属性 value, so all five buttons share one handler that differs
        // only by the element it sends.
        金升级按钮=new DelegateCommand(() =>
        {
            点击升级灵根按钮(五行属性.金属性);
        });
        木升级按钮=new DelegateCommand(() =>
        {
            点击升级灵根按钮(五行属性.木属性);
        });
        水升级按钮=new DelegateCommand(() =>
        {
            点击升级灵根按钮(五行属性.水属性);
        });
        火升级按钮=new DelegateCommand(() =>
        {
            点击升级灵根按钮(五行属性.火属性);
        });
        土升级按钮=new DelegateCommand(() =>
        {
            点击升级灵根按钮(五行属性.土属性);
        });
        
        聚灵阵升级按钮 = new DelegateCommand(点击聚灵阵升级按钮);
        // These starting colors show until the first response arrives, and are then replaced by
        // the two inspector colors.
        木头颜色 = Color.green;
        石头颜色 = Color.blue;
        黑铁颜色 = Color.black;
    }
    protected override void Awake()
    {
        base.Awake();
        // Finds the flow controller by its object name; FirstOrDefault gives null if none matches,
        // and LateUpdate then never becomes ready, so no countdown or refresh runs.
        flow=FlowControllerManager.Instance.ControllerList.FirstOrDefault(p=>p.name=="修真");
    }

    private void LateUpdate()
    {
        if (!isFlowReady&&flow!=null&&flow.flow!=null&&flow.flow.activeNode!=null)
        {
            isFlowReady = true;
        }
        if (!isFlowReady) return;
        // Outside the 灵根 node the timer is frozen rather than reset, so it resumes from the same
        // value when that node is active again.
        if (flow.flow.activeNode.nodeName != nodeName)return;
        {
            if (remainSecond>0)
            {
                remainSecond-=Time.deltaTime;
                // With duration 5 and 3.2 seconds left, the bar reads 0.64 and the text rounds up
                // to 00:04; a server time longer than duration makes the ratio exceed 1.
                进度条 = remainSecond/duration;
                进度条文本 = TimeSpan.FromSeconds(Math.Ceiling(remainSecond)).ToString("mm\\:ss");
            }
            else
            {
                // When time runs out, the countdown restarts at duration and a fresh
                // initialization is requested; the reply then overwrites both the data and
                // remainSecond.
                remainSecond = duration;
                NetworkFactory.SendOperationEvent(OperationEventCode.修真_灵根_初始化);
            } 
        }
    }

    private void 点击聚灵阵升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_灵根_升级聚灵阵);
    }

    private void 点击升级灵根按钮(五行属性 五行)
    {
       // The element is cast to byte before boxing, so the payload carries a byte whatever the
       // enum's underlying type is.
       NetworkFactory.SendOperationEvent(OperationEventCode.修真_灵根_升级,new object[]{(byte)五行}); 
    }

    public float 进度条
    {
        get { return _进度条; }
        set { this.SetProperty(ref _进度条, value); }
    }

    private float _进度条;

    public string 进度条文本
    {
        get { return _进度条文本; }
        set { this.SetProperty(ref _进度条文本, value); }
    }

    private string _进度条文本;

    public ICommand 聚灵阵升级按钮
    {
        get { return _聚灵阵升级按钮; }
        set { this.SetProperty(ref _聚灵阵升级按钮, value); }
    }

    private ICommand _聚灵阵升级按钮;

    public ICommand 金升级按钮
    {
        get { return _金升级按钮; }
        set { this.SetProperty(ref _金升级按钮, value); }
    }

    private ICommand _金升级按钮;

    public ICommand 木升级按钮
    {
        get { return _木升级按钮; }
        set { this.SetProperty(ref _木升级按钮, value); }
    }

    private ICommand _木升级按钮;

    public ICommand 水升级按钮
    {
        get { return _水升级按钮; }
        set { this.SetProperty(ref _水升级按钮, value); }
    }

    private ICommand _水升级按钮;

    public ICommand 火升级按钮
    {
        get { return _火升级按钮; }
        set { this.SetProperty(ref _火升级按钮, value); }
    }

    private ICommand _火升级按钮;


    public ICommand 土升级按钮
    {
        get { return _土升级按钮; }
        set { this.SetProperty(ref _土升级按钮, value); }
    }

    private ICommand _土升级按钮;


    public int 聚灵阵等级
    {
        get { return _聚灵阵等级; }
        set { this.SetProperty(ref _聚灵阵等级, value); }
    }

    private int _聚灵阵等级;


    public int 灵气储量
    {
        get { return _灵气储量; }
        set { this.SetProperty(ref _灵气储量, value); }
    }

    private int _灵气储量;

    public int 灵气储量上限
    {
        get { return _灵气储量上限; }
        set { this.SetProperty(ref _灵气储量上限, value); }
    }

    private int _灵气储量上限;

    public int 基础效率
    {
        get { return _基础效率; }
        set { this.SetProperty(ref _基础效率, value); }
    }

    private int _基础效率;

    public int 木头总量
    {
        get { return _木头总量; }
        set { this.SetProperty(ref _木头总量, value); }
    }

    private int _木头总量;

    public Color 木头颜色
    {
        get { return _木头颜色; }
        set { this.SetProperty(ref _木头颜色, value); }
    }

    private Color _木头颜色;

    public Color 石头颜色
    {
        get { return _石头颜色; }
        set { this.SetProperty(ref _石头颜色, value); }
    }

    private Color _石头颜色;
    public Color 黑铁颜色
    {
        get { return _黑铁颜色; }
        set { this.SetProperty(ref _黑铁颜色, value); }
    }

    private Color _黑铁颜色;

    public int 石矿石总量
    {
        get { return _石矿石总量; }
        set { this.SetProperty(ref _石矿石总量, value); }
    }

    private int _石矿石总量;

    public int 铁矿石总量
    {
        get { return _铁矿石总量; }
        set { this.SetProperty(ref _铁矿石总量, value); }
    }

    private int _铁矿石总量;

    public float 金属性加成
    {
        get { return _金属性加成; }
        set { this.SetProperty(ref _金属性加成, value); }
    }

    private float _金属性加成;

    public float 木属性加成
    {
        get { return _木属性加成; }
        set { this.SetProperty(ref _木属性加成, value); }
    }

    private float _木属性加成;

    public float 水属性加成
    {
        get { return _水属性加成; }
        set { this.SetProperty(ref _水属性加成, value); }
    }

    private float _水属性加成;

    public float 火属性加成
    {
        get { return _火属性加成; }
        set { this.SetProperty(ref _火属性加成, value); }
    }

    private float _火属性加成;

    public float 土属性加成
    {
        get { return _土属性加成; }
        set { this.SetProperty(ref _土属性加成, value); }
    }

    private float _土属性加成;

    public int 金等级
    {
        get { return _金等级; }
        set { this.SetProperty(ref _金等级, value); }
    }

    private int _金等级;

    public int 木等级
    {
        get { return _木等级; }
        set { this.SetProperty(ref _木等级, value); }
    }

    private int _木等级;

    public int 水等级
    {
        get { return _水等级; }
        set { this.SetProperty(ref _水等级, value); }
    }

    private int _水等级;

    public int 火等级
    {
        get { return _火等级; }
        set { this.SetProperty(ref _火等级, value); }
    }

    private int _火等级;

    public int 土等级
    {
        get { return _土等级; }
        set { this.SetProperty(ref _土等级, value); }
    }

    private int _土等级;

    public int 金升级所需灵气
    {
        get { return _金升级所需灵气; }
        set { this.SetProperty(ref _金升级所需灵气, value); }
    }

    private int _金升级所需灵气;

    public int 木升级所需灵气
    {
        get { return _木升级所需灵气; }
        set { this.SetProperty(ref _木升级所需灵气, value); }
    }

    private int _木升级所需灵气;

    public int 水升级所需灵气
    {
        get { return _水升级所需灵气; }
        set { this.SetProperty(ref _水升级所需灵气, value); }
    }

    private int _水升级所需灵气;

    public int 火升级所需灵气
    {
        get { return _火升级所需灵气; }
        set { this.SetProperty(ref _火升级所需灵气, value); }
    }

    private int _火升级所需灵气;

    public int 土升级所需灵气
    {
        get { return _土升级所需灵气; }
        set { this.SetProperty(ref _土升级所需灵气, value); }
    }

    private int _土升级所需灵气;

    public int 木材需求
    {
        get { return _木材需求; }
        set { this.SetProperty(ref _木材需求, value); }
    }

    private int _木材需求;

    public int 石头需求
    {
        get { return _石头需求; }
        set { this.SetProperty(ref _石头需求, value); }
    }

    private int _石头需求;

    public int 黑铁需求
    {
        get { return _黑铁需求; }
        set { this.SetProperty(ref _黑铁需求, value); }
    }

    private int _黑铁需求;

    /// <summary>
    /// 用于开启视图时候一次性刷新UI
    /// </summary>
    public override void OnShowStart()
    {
        // Requests the full state each time the view opens; the fields update only when the
        // registered handler receives the reply, which needs OnEnable to have run.
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_灵根_初始化);
    }

    public void OnHide()
    {
    }
}
