/*
 * Shows one item's detail popup and sends the equip, unequip, upgrade and reroll requests for it.
 * OnStart finds the Doozy view by category and name and creates the five commands. The detail
 * reply, heard only while the component is enabled, stores Id and the display fields, rebuilds
 * 属性列表, and then shows the view. Every request sends the Id from the latest reply, so each command
 * acts on whichever item was last shown. Equip, unequip and close hide the view, while upgrade and
 * reroll leave it open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public partial class 法宝详情视图 : BaseViewModel<法宝详情视图>
{
    private UIView _view;
    /// <summary>
    /// Written only by the detail handler and read by every request command.
    /// </summary>
    public ObjectId Id;
    
    protected override void OnStart()
    {
        // A missing view is only logged, so OnStart has to run before any command or detail reply,
        // since both use _view.
        _view = UIView.database.FirstOrDefault(p=>p.Id.Category=="详情页"&&p.Id.Name=="法宝详情");
        if(_view==null)
        {
            Debug.LogErrorFormat($"{this.GetType().Name}页面丢失");
        }
        卸下按钮 = new DelegateCommand(On卸下按钮, null);
        装备按钮 = new DelegateCommand(On装备按钮, null);
        升级按钮 = new DelegateCommand(On升级按钮, null);
        关闭按钮 = new DelegateCommand(On关闭按钮, null);
        重置按钮 = new DelegateCommand(On重置按钮, null);
    }

    private void On重置按钮()
    {
        NetworkFactory.SendOperationEvent((short)OperationEventCode.发送_重铸法宝属性, Id);
    }
    
    private void On卸下按钮()
    {
        // The popup hides before the request is sent, so it closes without waiting for the
        // server's answer.
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_卸下, Id);
    }

    private void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_激活, Id);
    }

    private void On升级按钮()
    {
        // The popup stays open, and its fields change only when another detail reply arrives.
        NetworkFactory.SendOperationEvent(OperationEventCode.突破法宝属性, Id);
    }

    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }
    
    private void On关闭按钮()
    {
        _view.Hide();
    }

    private void On详情(EventData response)
    {
        // Top-level keys are 0 id, 2 category, 3 name, 4 level, 7 quality, 9 attribute list, 10
        // description, 13 equipped flag and 19 upgrade cost.
        GameUtils.TryReadDic<string>(response.Parameters, 3, out var name);
        GameUtils.TryReadDic<string>(response.Parameters, 2, out var category);
        GameUtils.TryReadDic<string>(response.Parameters, 10, out var content);
        GameUtils.TryReadDic<int>(response.Parameters, 4, out var level);
        GameUtils.TryReadDic<bool>(response.Parameters, 13, out var isUsed);
        GameUtils.TryReadDic<QualityTypeCode>(response.Parameters, 7, out var quality);
        GameUtils.TryReadDic<ObjectId>(response.Parameters, 0, out var id);
        GameUtils.TryReadDic<int>(response.Parameters, 19, out var ConsumeCount);
        消耗 = ConsumeCount;
        Debug.LogFormat("isUsed="+isUsed);
        this.Id = id;
        this.名字 = name;
        this.分类 = category;
        this.等级 = level;
        this.是否已装备 = isUsed;
        // Quality is kept only as its display colour, not as a value of its own.
        this.颜色 = GameUtils.ToQualityColor(quality);
        this.介绍 = content;
        
        // Cleared even when key 9 is missing, in which case the popup shows no attributes.
        属性列表.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 9, out var goods))
        {
            foreach (Dictionary<byte, object> item in goods)
            {
                GameUtils.TryReadDic<string>(item, 1, out var goodName);
                GameUtils.TryReadDic<string>(item, 2, out var goodValue);
                // Rows reuse GainItemViewModel from 人物界面视图, with key 1 as the name and key 2 as
                // the value, both read as strings.
                属性列表.Add(new 人物界面视图.GainItemViewModel()
                {
                    Name = goodName,
                    GainValue =goodValue
                });
            }
        }
        // The view is shown last, so it appears with every field already filled from this reply.
        _view.Show();
    }


    
    private Color _颜色;
    public Color 颜色
    {
        get { return _颜色; }
        set { SetProperty(ref _颜色, value); }
    }

    private string _分类;
    public string 分类
    {
        get { return _分类; }
        set { SetProperty(ref _分类, value); }
    }
    private string _介绍;
    public string 介绍
    {
        get { return _介绍; }
        set { SetProperty(ref _介绍, value); }
    }
    
    private string _名字;
    public string 名字
    {
        get { return _名字; }
        set { SetProperty(ref _名字, value); }
    }

    private int _等级;
    public int 等级
    {
        get { return _等级; }
        set { SetProperty(ref _等级, value); }
    }

    private int _拥有数量;
    public int 拥有数量
    {
        get { return _拥有数量; }
        set { SetProperty(ref _拥有数量, value); }
    }

    private int _升级需要数量;
    public int 升级需要数量
    {
        get { return _升级需要数量; }
        set { SetProperty(ref _升级需要数量, value); }
    }
    
    private bool _是否已装备;
    /// <summary>
    /// Mirrors the used flag from key 13 of the latest detail reply.
    /// </summary>
    public bool 是否已装备
    {
        get { return _是否已装备; }
        set { SetProperty(ref _是否已装备, value); }
    }

    private ICommand _升级按钮;
    public ICommand 升级按钮
    {
        get { return _升级按钮; }
        set { SetProperty(ref _升级按钮, value); }
    }

    /// <summary>
    /// 升级消耗的材料数量
    /// </summary>
    private int _消耗;
    public int 消耗
    {
        get { return _消耗; }
        set { SetProperty(ref _消耗, value); }
    }

    private ICommand _装备按钮;
    public ICommand 装备按钮
    {
        get { return _装备按钮; }
        set { SetProperty(ref _装备按钮, value); }
    }
    
    private ICommand _卸下按钮;
    public ICommand 卸下按钮
    {
        get { return _卸下按钮; }
        set { SetProperty(ref _卸下按钮, value); }
    }

    /// <summary>
    /// 属性列表
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();



}
