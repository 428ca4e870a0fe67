/*
 * Shows one formation's details. On详情 fills the bindable fields and the attribute list from a
 * 洪荒_阵法详情 sub-event, then shows the panel that OnStart found under 详情页/阵法详情. The equip, unequip
 * and upgrade commands send the stored Id as 洪荒_阵法_激活, 洪荒_阵法_卸下 and 洪荒_阵法_升级 requests. OnStart
 * must run before any event or command, because it sets both the panel and the commands.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine.UI;

using Color = UnityEngine.Color;
using MongoDB.Bson;


public class 阵法详情视图 : BaseViewModel<阵法详情视图>
{
    /// <summary>
    /// Shared by the commands and On详情. If the lookup in OnStart fails, only an error is logged.
    /// </summary>
    UIView _view;

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new();

    /// <summary>
    /// Replaced by each detail event, and every request sends the Id carried by the latest event.
    /// </summary>
    public  ObjectId Id;  

    Color _颜色;
    public Color 颜色
    {
        get => _颜色;
        set => this.SetProperty(ref _颜色, value);
    }
    int _消耗元宝;
    public int 消耗元宝
    {
        get => _消耗元宝;
        set => this.SetProperty(ref _消耗元宝, value);
    }
    int _消耗银币;
    public int 消耗银币
    {
        get => _消耗银币;
        set => this.SetProperty(ref _消耗银币, value);
    }
    int _消耗灵石;
    public int 消耗灵石
    {
        get => _消耗灵石;
        set => this.SetProperty(ref _消耗灵石, value);
    }
    
    string _介绍;
    public string 介绍
    {
        get => _介绍;
        set => this.SetProperty(ref _介绍, value);
    }
    string _分类;
    public string 分类
    {
        get => _分类;
        set => this.SetProperty(ref _分类, value);
    }
    string _名字;
    public string 名字
    {
        get => _名字;
        set => this.SetProperty(ref _名字, value);
    }
    int _等级;
    public int 等级
    {
        get => _等级;
        set => this.SetProperty(ref _等级, value);
    }

    /// <summary>
    /// 拥有数量, 升级需要数量 and 消耗 are not assigned in On详情, so they keep their earlier values.
    /// </summary>
    int _拥有数量;
    public int 拥有数量
    {
        get => _拥有数量;
        set =>  this.SetProperty(ref _拥有数量, value);
    }
    int _升级需要数量;
    public int 升级需要数量
    {
        get => _升级需要数量;
        set => this.SetProperty(ref _升级需要数量, value);
    }


    /// <summary>
    /// Read from key 13, the same key the list handler uses to sort formations into the active
    /// group.
    /// </summary>
    bool _是否已装备;  
    public bool 是否已装备
    {
        get => _是否已装备;
        set => this.SetProperty(ref _是否已装备, value);
    }




    ICommand _升级按钮;
    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => this.SetProperty(ref _升级按钮, value);
    }


    int _消耗;
    public int 消耗
    {
        get => _消耗;
        set => this.SetProperty(ref _消耗, value);
    }

    ICommand _装备按钮;
    public ICommand 装备按钮
    {
        get => _装备按钮;
        set => this.SetProperty(ref _装备按钮, value);
    }
    ICommand _卸下按钮;
    public ICommand 卸下按钮
    {
        get => _卸下按钮;
        set => this.SetProperty(ref _卸下按钮, value);
    }


    protected override void OnStart()
    {
        _view = (UIContainerComponent<UIView>.database
       .FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "阵法详情"));

        if (_view == null)
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);

        装备按钮 = new DelegateCommand(On装备按钮);
        卸下按钮 = new DelegateCommand(On卸下按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }


    void On卸下按钮()
    {
        // Hides the panel before sending. Its fields keep their values until the next detail
        // event.
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_卸下, Id);
    }


    void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_激活, Id);
    }

    /// <summary>
    /// Upgrade does not hide the panel, so a later detail event refills it in place and calls Show
    /// again.
    /// </summary>
    void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_升级, Id);
    }

    private void OnEnable()
    {

        // Paired with the removal in OnDisable, so only an enabled component receives detail
        // events.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_阵法详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_阵法详情, On详情);
    }




    void On关闭按钮()
    {
        _view.Hide();
    }


    void On详情(EventData response)

    {
        // Each value is read by its numeric key. Return values are ignored, so a missing key goes
        // unreported.
        response.Parameters.TryReadDic<string>(3, out var name);
        response.Parameters.TryReadDic<string>(2, out var fenlei);
   
        response.Parameters.TryReadDic<int>(4, out var lv);
        response.Parameters.TryReadDic<bool>(13, out var isUsed);
        response.Parameters.TryReadDic<QualityTypeCode>(7, out var qual);
        response.Parameters.TryReadDic<ObjectId>(0, out var id);

        response.Parameters.TryReadDic<string>(10, out var descript);

        // Keys 22, 23 and 24 carry the amounts bound to 消耗元宝, 消耗银币 and 消耗灵石.
        response.Parameters.TryReadDic<int>(22, out var yuanbao);
        response.Parameters.TryReadDic<int>(23, out var yinbi);
        response.Parameters.TryReadDic<int>(24, out var lingshi);
        消耗元宝 =yuanbao;
        消耗银币 = yinbi;
        消耗灵石 = lingshi;


        Debug.LogFormat("阵法详情==="+ descript);

   

        介绍 = descript;
        Id = id;
        名字 = name;
        分类 = fenlei;
        等级 = lv;
        是否已装备 = isUsed;
        // The colour comes from the quality enum at key 7 through the same mapping the list rows
        // use.
        颜色 = qual.ToQualityColor();


        // The list is cleared even when key 9 is absent, so a formation without attributes shows
        // an empty list rather than the previous one.
        属性列表.Clear();
        if (response.Parameters.TryReadDic<IList>(9, out var list))
        {
            // foreach casts each element to Dictionary<byte, object>; any other element type
            // throws InvalidCastException.
            foreach (Dictionary<byte, object> item in list)
            {
                item.TryReadDic<string>(1, out var 属性名);
                item.TryReadDic<string>(2, out var 属性值);

                属性列表.Add(new()
                {
                    Name = 属性名,
                    GainValue = 属性值,
                });
            }
        }

        // Shown last, after every field has been updated.
        _view.Show();


    }


  


}
