/*
 * View model for the treasure (法宝) detail page, bound to UI through SetProperty change
 * notifications. OnStart finds the Doozy UIView in category "详情页" named "法宝详情" and creates the
 * commands. Each command sends an operation event whose only payload is the current Id. While the
 * component is enabled it listens for the 洪荒_法宝详情 sub-event. On详情 copies the response into the
 * bound properties, rebuilds 属性列表 and then shows the page. Id is only set by such a response, so
 * commands sent before the first one carry a default ObjectId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 西游法宝详情视图:BaseViewModel<西游法宝详情视图>
{
    /// <summary>
    /// Resolved once in OnStart and used without a null check by the hide commands and by On详情.
    /// </summary>
    private UIView _view;
    /// <summary>
    /// Overwritten by every detail response; it is the value every button sends back to the server.
    /// </summary>
    public ObjectId Id;
    private Color _颜色;
    private string _分类;
    private string _名字;
    private int _等级;
    private int _拥有数量;
    private int _升级需要数量;
    private bool _是否已装备;
    private ICommand _升级按钮;
    private int _消耗补天;
    private int _消耗元宝;
    private ICommand _装备按钮;
    private ICommand _卸下按钮;
    
    protected override void OnStart()
    {
        // FirstOrDefault yields null when no view matches, which is only logged; OnStart continues
        // and still creates the commands.
        this._view = UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "法宝详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", this.GetType().Name);
        }
        卸下按钮 = new DelegateCommand(On卸下按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        重置按钮 = new DelegateCommand(On重置按钮);
    }

    private void On重置按钮()
    {
        // Reset leaves the page open; the displayed values change only if another detail event
        // arrives.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_法宝_重置, new object[] { this.Id });
    }

    private void On卸下按钮()
    {
        // The page is hidden before the request is sent, so it closes without waiting for a reply.
        this._view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_卸下, new object[] { this.Id });
    }

    private void On装备按钮()
    {
        this._view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_激活, new object[] { this.Id });
    }

    private void On升级按钮()
    {
        // Unlike equip and unequip, upgrading keeps the page visible so a following detail event
        // can refresh it in place.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_升级, new object[] { this.Id });
    }
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps registrations paired, so a
        // disabled view does not react to detail events.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }
    private void On关闭按钮()
    {
        this._view.Hide();
    }
    private void On详情(EventData response)
    {
        // The bool results of these reads are ignored, so a missing key is not detected; only the
        // list read below branches on its result.
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.名称, out string 名称);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.类型, out string 类型);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.等级, out int 等级);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.bool_data, out bool isUsed);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.Type, out QualityTypeCode quality);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.ObjectId, out ObjectId Id);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.消耗元宝, out int 消耗元宝);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.消耗补天, out int 消耗补天);
        this.消耗元宝 = 消耗元宝;
        this.消耗补天 = 消耗补天;
        Debug.LogFormat($"isUsed={isUsed}");
        this.Id = Id;
        this.名字 = 名称;
        this.分类 = 类型;
        this.等级 = 等级;
        this.是否已装备 = isUsed;
        // The quality code is turned into the display colour by GameUtils.ToQualityColor.
        this.颜色 = GameUtils.ToQualityColor(quality);
        // Cleared first so attributes of the previously shown treasure do not remain; if the
        // response has no list, it stays empty.
        this.属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.列表, out IList 列表))
        {
            // Each element is cast to Dictionary<byte, object> by foreach, so an element of
            // another type throws InvalidCastException.
            foreach (Dictionary<byte, object> item in 列表)
            {
                // The name uses the raw key 1 while the value uses ParameterCode.数值; an element
                // {1: "攻击", 数值: "+10"} becomes Name "攻击", GainValue "+10".
                GameUtils.TryReadDic(item, 1, out string 属性名);
                GameUtils.TryReadDic(item, COMM.ParameterCode.数值, out string 属性值);
                this.属性列表.Add(new 人物界面视图.GainItemViewModel
                {
                    Name = 属性名,
                    GainValue = 属性值
                });
            }
        }
        // Shown last so the page opens with every property already updated.
        this._view.Show();
    }

    public Color 颜色
    {
        get => this._颜色;
        set => this.SetProperty(ref this._颜色, value);
    }

    public string 分类
    {
        get => this._分类;
        set => this.SetProperty(ref this._分类, value);
    }
    public string 名字
    {
        get => this._名字;
        set => this.SetProperty(ref this._名字, value);
    }

    public int 等级
    {
        get => this._等级;
        set => this.SetProperty(ref this._等级, value);
    }

    public int 拥有数量
    {
        get => this._拥有数量;
        set => this.SetProperty(ref this._拥有数量, value);
    }

    public int 升级需要数量
    {
        get => this._升级需要数量;
        set => this.SetProperty(ref this._升级需要数量, value);
    }

    public bool 是否已装备
    {
        get => this._是否已装备;
        set => this.SetProperty(ref this._是否已装备, value);
    }

    /// <summary>
    /// Getter-only, so bindings keep the same list instance; On详情 refills it in place.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    public ICommand 升级按钮
    {
        get => this._升级按钮;
        set => this.SetProperty(ref this._升级按钮, value);
    }

    public int 消耗补天
    {
        get => this._消耗补天;
        set => this.SetProperty(ref this._消耗补天, value);
    }
    public int 消耗元宝
    {
        get => this._消耗元宝;
        set => this.SetProperty(ref this._消耗元宝, value);
    }

    public ICommand 装备按钮
    {
        get => this._装备按钮;
        set => this.SetProperty(ref this._装备按钮, value);
    }

    public ICommand 卸下按钮
    {
        get => this._卸下按钮;
        set => this.SetProperty(ref this._卸下按钮, value);
    }
}
