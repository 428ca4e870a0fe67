/*
 * View model for the race (种族) detail page, with the same structure as the treasure detail view.
 * One 消耗 cost stands in for the two currency costs. OnStart looks up the UIView in category "详情页"
 * named "种族详情" and builds the commands, each of which posts the current Id to the server. The
 * 洪荒_种族详情 sub-event is handled only while the component is enabled. Its handler fills the bound
 * properties and the attribute list before showing the page.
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

public class 西游种族详情视图:BaseViewModel<西游种族详情视图>
{
    /// <summary>
    /// Found in OnStart; the close, equip and unequip commands hide it, and the detail handler
    /// shows it.
    /// </summary>
    private UIView _view;
    /// <summary>
    /// Set only from a detail response; before one arrives, every command sends the default
    /// ObjectId.
    /// </summary>
    public ObjectId Id;
    private Color _颜色;
    private string _分类;
    private int _消耗;
    private string _名字;
    private int _等级;
    private int _拥有数量;
    private int _升级需要数量;
    private bool _是否已装备;
    private ICommand _升级按钮;
    private ICommand _装备按钮;
    private ICommand _卸下按钮;
    
    protected override void OnStart()
    {
        // The match is by category and name; when nothing matches, an error is logged and _view
        // stays null.
        this._view = UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "种族详情");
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
        // Reset and upgrade do not hide the page; any refresh depends on a later detail event.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_种族_重置, new object[] { this.Id });
    }

    private void On卸下按钮()
    {
        // Hiding first means the page closes at once regardless of the server's answer.
        this._view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_卸下, new object[] { this.Id });
    }

    private void On装备按钮()
    {
        this._view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_激活, new object[] { this.Id });
    }

    private void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_升级, new object[] { this.Id });
    }
    private void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so each enable/disable cycle adds and
        // removes the handler exactly once.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_种族详情, On详情);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_种族详情, On详情);
    }
    private void On关闭按钮()
    {
        this._view.Hide();
    }
    private void On详情(EventData response)
    {
        // Results of these reads are discarded, so absent keys go unnoticed here.
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.名称, out string 名称);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.类型, out string 类型);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.等级, out int 等级);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.bool_data, out bool isUsed);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.Type, out QualityTypeCode quality);
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.ObjectId, out ObjectId Id);
        // The race page reads a single cost under ParameterCode.消耗, where the treasure page reads
        // separate 元宝 and 补天 costs.
        GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.消耗, out int 消耗);
        this.消耗 = 消耗;
        Debug.LogFormat($"isUsed={isUsed}");
        this.Id = Id;
        this.名字 = 名称;
        this.分类 = 类型;
        this.等级 = 等级;
        this.是否已装备 = isUsed;
        // The colour shown for the race comes from its quality code via GameUtils.ToQualityColor.
        this.颜色 = GameUtils.ToQualityColor(quality);
        // Emptied before refilling so only the newly received attributes are listed.
        this.属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, COMM.ParameterCode.列表, out IList 列表))
        {
            // foreach casts every element to Dictionary<byte, object>; any other element type
            // raises InvalidCastException.
            foreach (Dictionary<byte, object> item in 列表)
            {
                // Key 1 holds the attribute name and ParameterCode.数值 its value; both are read as
                // strings.
                GameUtils.TryReadDic(item, 1, out string 属性名);
                GameUtils.TryReadDic(item, COMM.ParameterCode.数值, out string 属性值);
                this.属性列表.Add(new 人物界面视图.GainItemViewModel
                {
                    Name = 属性名,
                    GainValue = 属性值
                });
            }
        }
        // Showing comes after all assignments so the bound UI already holds the new race's data.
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

    public int 消耗
    {
        get => this._消耗;
        set => this.SetProperty(ref this._消耗, value);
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
    /// Never replaced, only cleared and refilled, so bindings to this list stay valid.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    public ICommand 升级按钮
    {
        get => this._升级按钮;
        set => this.SetProperty(ref this._升级按钮, value);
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
