/*
 * Shows the detail page for one 种族 entry in the same pattern as the 法宝 page. OnStart finds the
 * Doozy UIView in category "详情页" named "种族详情" and binds the button commands. While the component
 * is enabled, On详情 handles the 洪荒_种族详情 sub-event: it fills the bound properties and 属性列表 from the
 * event parameters, keeps the ObjectId in Id and then shows the view. Buttons send 种族 operation
 * events with that Id. Equip and unequip hide the view first, and close only hides it. The upgrade
 * cost is kept only as the number 消耗, with no cost text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;
using UnityEngine;
using System.Linq;
using Doozy.Runtime.Common.Extensions;
using UnityEngine.Rendering;
using Doozy.Runtime.UIManager.Animation;
using Newtonsoft.Json.Linq;
using MongoDB.Bson.Serialization;
using MongoDB.Bson;
using Hope.Common.Code;

public class 洪荒种族详情视图 : BaseViewModel<洪荒种族详情视图>
{
    private Doozy.Runtime.UIManager.Containers.UIView _view;
    /// <summary>
    /// Set from parameter 0 in On详情 and sent by each operation, so the buttons act on the entry
    /// that was last shown.
    /// </summary>
    public ObjectId Id;


    protected override void OnStart()
    {
        // If no view matches both category and name, _view stays null and only an error is logged.
        _view = Doozy.Runtime.UIManager.Containers.UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "种族详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        卸下按钮 = new Peppermint.DataBinding.DelegateCommand(On卸下按钮);
        装备按钮 = new Peppermint.DataBinding.DelegateCommand(On装备按钮);
        升级按钮 = new Peppermint.DataBinding.DelegateCommand(On升级按钮);
        关闭按钮 = new Peppermint.DataBinding.DelegateCommand(On关闭按钮);
        重置按钮 = new Peppermint.DataBinding.DelegateCommand(On重置按钮);
    }

    #region 按钮

    private void On重置按钮()
    {
        // Reset and upgrade leave the view open, so a later 种族详情 event can refresh it in place
        // through On详情.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_种族_重置, Id);
    }

    private void On卸下按钮()
    {
        // Hides the page before sending the request, as equipping does below.
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_卸下, Id);
    }

    private void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_激活, Id);
    }

    private void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_升级, Id);
    }
    #endregion

    #region SubEvent

    private void OnEnable()
    {
        // Added here and removed in OnDisable, so only an enabled view reacts and the handler is
        // never attached twice.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_种族详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_种族详情, On详情);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }

    private void On详情(ExitGames.Client.Photon.EventData response)

    {
        // Values are read from the event parameters by byte key. These keys match the ones used
        // for the 法宝 detail event.
        GameUtils.TryReadDic(response.Parameters, 3, out string 名字);
        GameUtils.TryReadDic(response.Parameters, 2, out string 分类);
        GameUtils.TryReadDic(response.Parameters, 4, out int 等级);
        GameUtils.TryReadDic(response.Parameters, 13, out bool 是否已装备);
        GameUtils.TryReadDic(response.Parameters, 7, out QualityTypeCode 品质);
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId id);
        GameUtils.TryReadDic(response.Parameters, 19, out int 升级消耗);

        // 消耗 is the raw cost from key 19. No per-currency breakdown is read for this page.
        this.消耗 = 升级消耗;
        Debug.LogFormat("isUsed=" + 是否已装备.ToString());
        // Replaced only here, so the buttons target whichever entry this event described.
        Id= id;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.是否已装备 = 是否已装备;
        this.颜色 = GameUtils.ToQualityColor(品质);
        // Cleared before refilling so a previous entry's attributes do not linger. If TryReadDic
        // finds no list under key 9, the list stays empty.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 9, out System.Collections.IList attributeList))
        {
            // Each element must be a Dictionary<byte, object> with the name under key 1 and the
            // value text under key 2. Any other element type makes the foreach cast throw.
            foreach (Dictionary<byte, object> 属性 in attributeList)
            {
                GameUtils.TryReadDic(属性, 1, out string name);
                GameUtils.TryReadDic(属性, 2, out string gainValue);
                属性列表.Add(new 人物界面视图.GainItemViewModel
                {
                    Name = name,
                    GainValue = gainValue
                });
            }
        }

        // Shown after every property is set, so the page opens with this entry's data.
        _view.Show();
    }

    #endregion

    #region VM

    public UnityEngine.Color 颜色
    {
        get => _颜色;
        set => SetProperty(ref _颜色, value);
    }

    public string 分类
    {
        get => _分类;
        set => SetProperty(ref _分类, value);
    }
    public int 消耗
    {
        get => _消耗;
        set => SetProperty(ref _消耗, value);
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
    public int 拥有数量
    {
        get => _拥有数量;
        set => SetProperty(ref _拥有数量, value);
    }
    public int 升级需要数量
    {
        get => _升级需要数量;
        set => SetProperty(ref _升级需要数量, value);
    }
    public bool 是否已装备
    {
        get => _是否已装备;
        set => SetProperty(ref _是否已装备, value);
    }

    private UnityEngine.Color _颜色;
    private string _分类;
    private int _消耗;
    private string _名字;
    private int _等级;
    private int _拥有数量;
    private int _升级需要数量;
    private bool _是否已装备;
    public Peppermint.DataBinding.ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    public Peppermint.DataBinding.ICommand 装备按钮
    {
        get => _装备按钮;
        set => SetProperty(ref _装备按钮, value);
    }

    public Peppermint.DataBinding.ICommand 卸下按钮
    {
        get => _卸下按钮;
        set => SetProperty(ref _卸下按钮, value);
    }
    private Peppermint.DataBinding.ICommand _升级按钮;
    private Peppermint.DataBinding.ICommand _装备按钮;
    private Peppermint.DataBinding.ICommand _卸下按钮;
    /// <summary>
    /// A fixed instance. On详情 rewrites its contents, so bindings keep the same list.
    /// </summary>
    public Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel>();
    #endregion

}
