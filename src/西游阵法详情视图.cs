/*
 * Shows one 阵法 detail panel. A server sub-event supplies the id, name, category, level, quality
 * colour, cost, description, equipped flag and an attribute list, and the handler then opens the
 * Doozy view. The stored Id is shared by the 装备, 卸下 and 升级 commands, so each sends the item from
 * the last event. OnEnable and OnDisable attach and detach the event handler.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;
using MongoDB.Bson;
using Photon.Realtime;
using Hope.Common.Code;
using ExitGames.Client.Photon;
using System.Linq;
using Peppermint.DataBinding;

public class 西游阵法详情视图 : BaseViewModel<西游阵法详情视图>
{

    private UIView _view;
    /// <summary>
    /// Set only from key 0 of the last detail event; all three action commands send this value.
    /// </summary>
    public ObjectId Id;
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    private Color _颜色;
    private string _介绍;
    private string _分类;
    private string _名字;
    private int _等级;
    private int _拥有数量;
    private int _升级需要数量;    //升级所需的道具数量

    private bool _是否已装备;

    private ICommand _升级按钮;
    private int _消耗;

    private ICommand _装备按钮;

    private ICommand _卸下按钮;

    protected override void OnStart()
    {
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "阵法详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }
        装备按钮 = new DelegateCommand(On装备按钮);
        卸下按钮 = new DelegateCommand(On卸下按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }

    private void On卸下按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_卸下, Id);
    }

    private void On装备按钮()
    {
        
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_激活, Id);
    }

    /// <summary>
    /// Unlike 装备 and 卸下, this keeps the view open after sending.
    /// </summary>
    private void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_升级, Id);
    }

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_阵法详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_阵法详情, On详情);
    }
    private void On关闭按钮()
    {
        _view.Hide();
    }
    /// <summary>
    /// Reads fields straight from the event parameters rather than from a nested dictionary: 0 id,
    /// 2 category string, 3 name, 4 level, 7 quality, 9 attribute list, 10 description, 13 equipped
    /// flag, 19 cost.
    /// </summary>
    void On详情(EventData response)
    {

        response.Parameters.TryReadDic<string>(3, out var name);
        response.Parameters.TryReadDic<string>(2, out var type);
        response.Parameters.TryReadDic<int>(4, out var level);
        response.Parameters.TryReadDic<bool>(13, out var 是否装备上);
        response.Parameters.TryReadDic<QualityTypeCode>(7, out var quality);
        response.Parameters.TryReadDic<ObjectId>(0, out var id);
        response.Parameters.TryReadDic<int>(19, out var cost);

        response.Parameters.TryReadDic<string>(10, out var desc);
        Debug.LogFormat("阵法详情===" + desc);
        消耗 = cost;
        介绍 = desc;
        Id = id;
        名字 = name;
        分类 = type;
        等级 = level;
        是否已装备 = 是否装备上;
        颜色 = quality.ToQualityColor();
        // Cleared before key 9 is checked, so an event without attributes leaves the list empty.
        // Entries are plain text, with no colour tags or 品质 set.
        属性列表.Clear();
        if (response.Parameters.TryReadDic<IList>(9, out var infos))
        {

            foreach (Dictionary<byte, object> info in infos)
            {
                info.TryReadDic<string>(1, out var infoname);
                info.TryReadDic<string>(2, out var infovalue);
                属性列表.Add(new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue });
            }
        }
        _view.Show();


    }




    public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色,value); }
    public string 介绍 { get => _介绍; set => SetProperty(ref _介绍,value); }
    public string 分类 { get => _分类; set => SetProperty(ref _分类,value); }
    public string 名字 { get => _名字; set => SetProperty(ref _名字,value); }
    public int 等级 { get => _等级; set => SetProperty(ref _等级,value); }
    public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量,value); }
    public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量,value); }

    

    public bool 是否已装备 { get => _是否已装备; set => SetProperty(ref _是否已装备,value); }
    public ICommand 升级按钮 { get => _升级按钮; set => SetProperty(ref _升级按钮,value); }
    public int 消耗 { get => _消耗; set => SetProperty(ref _消耗,value); }
    public ICommand 装备按钮 { get => _装备按钮; set => SetProperty(ref _装备按钮,value); }
    public ICommand 卸下按钮 { get => _卸下按钮; set => SetProperty(ref _卸下按钮, value); }
}
