/*
 * Shows one skill in a Doozy detail view and offers equip, unequip, upgrade, strengthen, reset and
 * close actions on it. OnStart finds the view named 技能详情 in category 详情页 and builds one command
 * per action. A detail sub-event fills the bound properties and attribute list, stores the skill's
 * ObjectId and shows the view. Every server action sends only that Id, so it applies to whichever
 * skill's detail event was handled last. Equip and unequip hide the view before sending, while
 * upgrade, strengthen and reset leave it open; the shown values change only when another detail
 * event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Runtime.UIManager.Containers;
using Color = UnityEngine.Color;

public class 洪荒技能详情视图 : BaseViewModel<洪荒技能详情视图>
{
    private UIView _view;
    /// <summary>
    /// Set by each detail event and sent as the only parameter of every server action.
    /// </summary>
    public ObjectId Id;

    private Color _颜色;
    private string _描述;

    private string _分类;


    private string _名字;
    private short _强化次数;
    /// <summary>
    /// Derived locally from 强化次数, not read from the server.
    /// </summary>
    private float _强化效果;

    private int _等级;

    private bool _是否已装备;
    private ICommand _升级按钮;
    private ICommand _强化按钮;
    private ICommand _卸下按钮;
    private int _消耗;
    private ICommand _装备按钮;

    protected override void OnStart()
    {
        // Null when no registered view has both this category and this name; that case is only
        // logged, yet On详情 and the equip, unequip and close commands call methods on _view.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database.FirstOrDefault((UIView p) => p.Id.Category == "详情页" && p.Id.Name == "技能详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        卸下按钮 = new DelegateCommand(On卸下按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        重置按钮 = new DelegateCommand(On重置按钮);
        强化按钮 = new DelegateCommand(On强化按钮);
    }

    private void On重置按钮()
    {
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_技能_重置, new object[] { Id });
    }

    private void On装备按钮()
    {
        // Hidden before the request is sent, so the panel closes whatever the server does with the
        // request.
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_激活, new object[] { Id });
    }

    private void On卸下按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_卸下, new object[] { Id });
    }

    private void On升级按钮()
    {
        // Nothing is updated locally; 等级 and 消耗 change only when a new detail event is handled.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能_升级, new object[] { Id });
    }

    private void On强化按钮()
    {
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_技能强化, new object[] { Id });
    }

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
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Name, out string name);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Suffix, out string suffix);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Description, out string description);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Level, out int level);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.IsEquipment, out bool isEquipment);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Quality, out QualityTypeCode qualityCode);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.ID, out ObjectId id);
        // The pointCode parameter is what the view shows as the cost 消耗.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.pointCode, out int pointCode);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.level_strengthen, out short strengthLv);
        强化次数 = strengthLv;
        // Each strengthen level counts as 0.5; e.g. 3 levels give 1.5, and 0 levels give 0.
        强化效果 = strengthLv * 0.5f;
        消耗 = pointCode;
        Id = id;
        名字 = name;
        // The server's Suffix is shown as the category 分类.
        分类 = suffix;
        等级 = level;
        是否已装备 = isEquipment;
        描述 = description;
        颜色 = GameUtils.ToQualityColor(qualityCode);
        // Cleared before refilling, so attributes of the previously shown skill don't remain.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Property, out IList tempPropertyList))
        {
            foreach (Dictionary<byte, object> tempProperty in tempPropertyList)
            {
                GameUtils.TryReadDic(tempProperty, (byte)ParameterCode.Key, out string tempName);
                GameUtils.TryReadDic(tempProperty, (byte)ParameterCode.Value, out string tempValue);
                // Key and Value become the row's Name and GainValue, both read as strings.
                属性列表.Add(new 人物界面视图.GainItemViewModel
                {
                    Name = tempName,
                    GainValue = tempValue
                });
            }
        }

        // Shown only after all bound values are set, so the view opens with this skill's data.
        _view.Show();
    }

    public Color 颜色
    {
        get => _颜色;
        set => SetProperty(ref _颜色, value);
    }

    public string 描述
    {
        get => _描述;
        set => SetProperty(ref _描述, value);
    }

    public string 分类
    {
        get => _分类;
        set => SetProperty(ref _分类, value);
    }

    public string 名字
    {
        get => _名字;
        set => SetProperty(ref _名字, value);
    }

    public short 强化次数
    {
        get => _强化次数;
        set => SetProperty(ref _强化次数, value);
    }

    public float 强化效果
    {
        get => _强化效果;
        set => SetProperty(ref _强化效果, value);
    }

    public int 等级
    {
        get => _等级;
        set => SetProperty(ref _等级, value);
    }

    public bool 是否已装备
    {
        get => _是否已装备;
        set => SetProperty(ref _是否已装备, value);
    }

    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new();

    public ICommand 强化按钮
    {
        get => _强化按钮;
        set => SetProperty(ref _强化按钮, value);
    }

    public ICommand 卸下按钮
    {
        get => _卸下按钮;
        set => SetProperty(ref _卸下按钮, value);
    }

    public int 消耗
    {
        get => _消耗;
        set => SetProperty(ref _消耗, value);
    }

    public ICommand 装备按钮
    {
        get => _装备按钮;
        set => SetProperty(ref _装备按钮, value);
    }
}
