/*
 * Backs the skill-detail popup. OnStart looks up the Doozy UIView with category 详情页 and name 技能详情,
 * then wires five commands. Reset, equip, unequip and upgrade send the current skill Id to the
 * server, and close only hides the view. While the component is enabled, the detail sub-event
 * copies the skill's name, category, description, level, equipped flag, colour and three costs
 * into bound properties, rebuilds the attribute list and then shows the view. Equip and unequip
 * hide the view before sending; upgrade and reset leave it open.
 */
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;

public class 技能详情视图 : BaseViewModel<技能详情视图>
{
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ();
    private UIView _view;
    /// <summary>
    /// A public field without notification; each detail event sets it and the action commands send
    /// it, so it holds the default ObjectId until the first event arrives.
    /// </summary>
    public ObjectId Id;
    private Color _颜色;
    private int _消耗元宝;
    private int _消耗银币;
    private int _消耗灵石;
    private string _描述;
    private string _分类;
    private string _名字;
    private int _等级;
    private bool _是否已装备;
    protected override void OnStart()
    {
        // FirstOrDefault returns null when no registered view matches. The error is only logged,
        // and every Hide and Show call below depends on _view having been found here.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "技能详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }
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
    private void On装备按钮()
    {
        // The view is hidden before the request goes out, so the popup closes whether or not the
        // server accepts the change.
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
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.名字, out string 名字);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.分类, out string 分类);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.描述, out string 描述);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.等级, out int 等级);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.是否已装备, out bool 是否已装备);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.品质, out QualityTypeCode 品质);
        // Read into a local that shadows the Id field; the field is assigned from this local
        // below.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Id, out ObjectId Id);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.消耗元宝, out int 消耗元宝);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.消耗银币, out int 消耗银币);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.消耗灵石, out int 消耗灵石);
        this.消耗元宝 = 消耗元宝;
        this.消耗银币 = 消耗银币;
        this.消耗灵石 = 消耗灵石;
        this.Id = Id;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.是否已装备 = 是否已装备;
        this.描述 = 描述;
        // The raw name assigned above is replaced at once by its display name, so bindings see two
        // changes to 名字 in a row.
        this.名字 = NameManager.GetName(this.名字);
        this.颜色 = GameUtils.ToQualityColor(品质);
        // Cleared even when the reply carries no attribute list, so attributes from a previously
        // shown skill never remain.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.属性列表, out IList list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, (byte)ParameterCode.String, out string propertyName);
                // Values are read as strings and passed through as given; no formatting happens
                // here.
                GameUtils.TryReadDic(item, (byte)ParameterCode.Value, out string propertyValue);
                属性列表.Add(new 人物界面视图.GainItemViewModel { Name = propertyName, GainValue = propertyValue });
            }
        }
        // Show comes last so the popup opens with every field already filled.
        _view.Show();
    }

    public Color 颜色
    {
        get => _颜色;
        set => SetProperty(ref _颜色, value);
    }

    public int 消耗元宝
    {
        get => _消耗元宝;
        set => SetProperty(ref _消耗元宝, value);
    }

    public int 消耗银币
    {
        get => _消耗银币;
        set => SetProperty(ref _消耗银币, value);
    }

    public int 消耗灵石
    {
        get => _消耗灵石;
        set => SetProperty(ref _消耗灵石, value);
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

    public ICommand 卸下按钮
    {
        get => _卸下按钮;
        set => SetProperty(ref _卸下按钮, value);
    }

    private ICommand _升级按钮;
    private ICommand _卸下按钮;
    private int _消耗;
    private ICommand _装备按钮;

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
