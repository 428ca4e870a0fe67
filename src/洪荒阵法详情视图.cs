/*
 * A view model for a formation detail panel. OnStart finds the registered UI view and binds the
 * button commands. While the object is enabled, it listens for the formation-detail sub-event,
 * copies that event's parameters into bindable properties, rebuilds the attribute list and then
 * shows the view. The equip, unequip and upgrade commands send operation events carrying the Id
 * that the last detail event delivered.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using UnityEngine;
using Peppermint.DataBinding;
using Hope.Common.Code;
using MongoDB.Bson;
public class 洪荒阵法详情视图:BaseViewModel<洪荒阵法详情视图>
{
    private UIView _view;
    /// <summary>
    /// Filled from key 0 of each detail event. Each command sends this value back to the server, so
    /// before the first event it is the default ObjectId.
    /// </summary>
    public ObjectId Id;
    private Color _颜色;
    public Color 颜色
    {
        get { return _颜色; }
        set { SetProperty(ref _颜色, value); }
    }

    private string _介绍;
    public string 介绍
    {
        get { return _介绍; }
        set { SetProperty(ref _介绍, value); }
    }

    private string _分类;
    public string 分类
    {
        get { return _分类; }
        set { SetProperty(ref _分类, value); }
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
    public bool 是否已装备
    {
        get { return _是否已装备; }
        set { SetProperty(ref _是否已装备, value); }
    }
    /// <summary>
    /// The same list instance is kept for the object's whole life. Each detail event clears it and
    /// refills it, so bindings never need to switch to a new list.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    private ICommand _升级按钮;
    public ICommand 升级按钮
    {
        get { return _升级按钮; }
        set { SetProperty(ref _升级按钮, value); }
    }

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

    protected override void OnStart()
    {
        // The view is looked up by category and name in the UIView database. Every handler later
        // calls Hide or Show on this reference.
        _view = UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "阵法详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }
        // The commands are created here rather than at field initialisation, so the bound buttons
        // have no command until OnStart runs.
        装备按钮 = new DelegateCommand(On装备按钮);
        卸下按钮 = new DelegateCommand(On卸下按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }

    private void On卸下按钮()
    {
        _view.Hide();
        // The panel is hidden before the request is sent, so unequipping closes the panel straight
        // away without waiting for a server reply.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_卸下, Id);
    }
    private void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_激活, Id);
    }
    private void On升级按钮()
    {
        // Unlike equip and unequip, upgrading sends the request but leaves the panel open.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法_升级, Id);
    }
    private void OnEnable()
    {
        // This is paired with OnDisable, so a disabled object never receives detail events.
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

    private void On详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 3, out string 名字);
        GameUtils.TryReadDic(response.Parameters, 2, out string 分类);
        GameUtils.TryReadDic(response.Parameters, 4, out int 等级);
        GameUtils.TryReadDic(response.Parameters, 13, out bool 是否已装备);
        GameUtils.TryReadDic(response.Parameters, 7, out QualityTypeCode quality);
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId Id);
        GameUtils.TryReadDic(response.Parameters, 19, out int 消耗);
        GameUtils.TryReadDic(response.Parameters, 10, out string 介绍);
        Debug.LogFormat("阵法详情==="+介绍);
        this.消耗 = 消耗;
        this.介绍 = 介绍;
        this.Id = Id;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.是否已装备 = 是否已装备;
        this.颜色 = GameUtils.ToQualityColor(quality);
        // Clearing first stops attributes from a previously shown formation from mixing with the
        // new ones.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 9, out System.Collections.IList list))
        {
            // The foreach casts each element to Dictionary<byte, object>. An element of any other
            // type throws an InvalidCastException partway through the rebuild.
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, 1, out string name);
                GameUtils.TryReadDic(item, 2, out string value);
                属性列表.Add(new 人物界面视图.GainItemViewModel { Name = name, GainValue = value });
            }
        }
        // The view is shown only after every property and the attribute list are filled, so it
        // opens with the new data.
        _view.Show();
    }


}
