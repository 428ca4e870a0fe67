/*
 * Shows the details of one skill in a detail view and sends the player's equip, unequip, upgrade
 * and reset choices to the server. The view is found once in OnStart, where the button commands
 * are also built. While the component is enabled it listens for the skill-detail event, and On详情
 * copies the reply into bindable properties before opening the view. Every command sends the Id
 * taken from the latest reply, so the buttons act on whichever skill was shown last.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DG.Tweening;
using DigitalRubyShared;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using System.Net.Sockets;
using Doozy.Runtime.UIManager.Components;

public class 西游技能详情视图 : BaseViewModel<西游技能详情视图>
{
    private UIView _view;
    public ObjectId Id;

    private Color _颜色;
    private string _描述;
    private string _分类;
    private string _名字;
    private int _等级;
    private bool _是否已装备;
    private ICommand _升级按钮;
    private ICommand _卸下按钮;

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    private int _消耗;

    private ICommand _装备按钮;

    protected override void OnStart()
    {
        // Takes the first registered UIView whose category and name match; if none matches, only
        // an error is logged.
        _view = UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "技能详情");
        if (_view == null)
        {
            UnityEngine.Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        // Commands are assigned through their properties, so bound buttons are notified when the
        // commands are set.
        卸下按钮 = new DelegateCommand(On卸下按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        重置按钮 = new DelegateCommand(On重置按钮);
    }

    private void On重置按钮()
    {
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_技能_重置, Id);
    }

    /// <summary>
    /// Equip and unequip close the view before sending, while upgrade and reset leave it open for
    /// the next detail reply.
    /// </summary>
    private void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_激活, Id);
    }

    private void On卸下按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_卸下, Id);
    }

    private void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_升级, Id);
    }

    /// <summary>
    /// The listener is tied to the enable state, so detail replies that arrive while the component
    /// is disabled never open the view.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_技能详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_技能详情, On详情);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }

    private void On详情(EventData response)
    {
        // Each field is read by the byte key used in the server reply.
        response.Parameters.TryReadDic(3,out string 名字);
        response.Parameters.TryReadDic(2,out string 分类);
        response.Parameters.TryReadDic(10,out string 描述);
        response.Parameters.TryReadDic(4,out int 等级);
        response.Parameters.TryReadDic(13,out bool 是否已装备);
        response.Parameters.TryReadDic(7,out QualityTypeCode 品质);
        response.Parameters.TryReadDic(0,out ObjectId id);
        response.Parameters.TryReadDic(19,out int 消耗);
        this.消耗 = 消耗;
        // Replacing Id here is what points every later button command at this skill.
        Id = id;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.是否已装备 = 是否已装备;
        this.描述 = 描述;
        this.颜色 = 品质.ToQualityColor();

        // Cleared before refilling so attributes from the previously shown skill do not remain; if
        // key 9 is absent, the list stays empty.
        属性列表.Clear();
        if (response.Parameters.TryReadDic(9,out IList 属性列表Dic))
        {
            // The foreach casts each element to Dictionary<byte,object>, so an element of any
            // other type throws InvalidCastException.
            foreach (Dictionary<byte,object> item in 属性列表Dic)
            {
                item.TryReadDic(1,out string name);
                item.TryReadDic(2,out string 属性值);
                this.属性列表.Add(new 人物界面视图.GainItemViewModel(){Name = name,GainValue = 属性值});
            }
        }
        
        // Showing comes last so the view opens with every property and the attribute list already
        // filled.
        _view.Show();
    }

    public Color 颜色
    {
        get { return _颜色; }
        set { this.SetProperty(ref _颜色, value, "颜色"); }
    }

    public string 描述
    {
        get { return _描述; }
        set { this.SetProperty(ref _描述, value, "描述"); }
    }

    public string 分类
    {
        get { return _分类; }
        set { this.SetProperty(ref _分类, value, "分类"); }
    }

    public string 名字
    {
        get { return _名字; }
        set { this.SetProperty(ref _名字, value, "名字"); }
    }

    public int 等级
    {
        get { return _等级; }
        set { this.SetProperty(ref _等级, value, "等级"); }
    }

    public bool 是否已装备
    {
        get { return _是否已装备; }
        set { this.SetProperty(ref _是否已装备, value, "是否已装备"); }
    }

    public ICommand 升级按钮
    {
        get { return _升级按钮; }
        set { this.SetProperty(ref _升级按钮, value, "升级按钮"); }
    }

    public ICommand 卸下按钮
    {
        get { return _卸下按钮; }
        set { this.SetProperty(ref _卸下按钮, value, "卸下按钮"); }
    }

    public int 消耗
    {
        get { return _消耗; }
        set { this.SetProperty(ref _消耗, value, "消耗"); }
    }

    public ICommand 装备按钮
    {
        get { return _装备按钮; }
        set { this.SetProperty(ref _装备按钮, value, "装备按钮"); }
    }
}
