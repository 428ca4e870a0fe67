/*
 * Shows the detail page for one 法宝 item. OnStart finds the Doozy UIView in category "详情页" named
 * "法宝详情" and binds the button commands. While the component is enabled it handles the 洪荒_法宝详情
 * sub-event: On详情 copies the event parameters into the bound properties and 属性列表, builds the cost
 * text, stores the item's ObjectId in Id and then shows the view. Every button sends an operation
 * event carrying that Id. Equip and unequip also hide the view, and close only hides it.
 */
using Hope.Common.Code;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class 洪荒法宝详情视图: BaseViewModel< 洪荒法宝详情视图>
{
    /// <summary>
    /// Looked up once in OnStart and used by the buttons and On详情, so it has to be found before any
    /// of them run.
    /// </summary>
    private Doozy.Runtime.UIManager.Containers.UIView _view;
    /// <summary>
    /// Set from parameter 0 in On详情 and sent with every operation, so the buttons act on the item
    /// that was last shown.
    /// </summary>
    public ObjectId Id;


    protected override void OnStart()
    {
        // Matches on both category and name. If no view has that pair, _view stays null and only
        // an error is logged.
        _view = Doozy.Runtime.UIManager.Containers.UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "法宝详情");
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
        // Reset and upgrade leave the view open, so a later detail event can refresh it in place
        // through On详情.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_法宝_重置, Id);
    }

    private void On卸下按钮()
    {
        // Unlike upgrade and reset, unequipping closes the page first and then sends the request
        // with the current Id.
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
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_升级, Id);
    }
    #endregion

    #region SubEvent

    private void OnEnable()
    {
        // Added here and removed in OnDisable, so a disabled view gets no detail events and
        // re-enabling does not attach the handler twice.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_法宝详情, On详情);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }

    private void On详情(ExitGames.Client.Photon.EventData response)
    {
        // Each value is read from the event parameters by its byte key, and these keys have to
        // match what the sender writes.
        GameUtils.TryReadDic(response.Parameters, 3, out string 名字);
        GameUtils.TryReadDic(response.Parameters, 2, out string 分类);
        GameUtils.TryReadDic(response.Parameters, 4, out int 等级);
        GameUtils.TryReadDic(response.Parameters, 13, out bool 是否已装备);
        GameUtils.TryReadDic(response.Parameters, 7, out QualityTypeCode 品质);
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId id);
        GameUtils.TryReadDic(response.Parameters, 19, out int 升级消耗);
        GameUtils.TryReadDic(response.Parameters, 23, out int 银币);
        GameUtils.TryReadDic(response.Parameters, 22, out int 元宝);
        GameUtils.TryReadDic(response.Parameters, 24, out int 灵石);
        GameUtils.TryReadDic(response.Parameters, 39, out int 中品灵石);
        GameUtils.TryReadDic(response.Parameters, 40, out int 上品灵石);

        // 消耗 keeps the raw upgrade cost from key 19. 消耗详情 lists each currency with a positive
        // amount on its own line and skips zero or negative amounts. For example, 银币 = 500 and 灵石
        // = 20 give "升级消耗\n500银币\n20灵石".
        this.消耗 = 升级消耗;
        this.消耗详情 = "升级消耗";
        if (银币 > 0)
            this.消耗详情 += string.Format("\n{0}银币", 银币);
        if (元宝 > 0)
            this.消耗详情 += string.Format("\n{0}元宝", 元宝);
        if (灵石 > 0)
            this.消耗详情 += string.Format("\n{0}灵石", 灵石);
        if (中品灵石 > 0)
            this.消耗详情 += string.Format("\n{0}中品灵石", 中品灵石);
        if (上品灵石 > 0)
            this.消耗详情 += string.Format("\n{0}上品灵石", 上品灵石);
        // If no currency line was added, the text is still the bare heading, so it falls back to
        // the single cost from key 19: 消耗 = 30 gives "需要30灵石".
        if (this.消耗详情 == "升级消耗")
            this.消耗详情 = "需要" + this.消耗.ToString() + "灵石";

        Debug.LogFormat("isUsed=" + 是否已装备.ToString());
        // Id is replaced only here, so the buttons target whichever item this event described.
        Id = id;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.是否已装备 = 是否已装备;
        this.颜色 = GameUtils.ToQualityColor(品质);
        // Cleared before refilling so that attributes of a previously shown item do not remain. If
        // TryReadDic finds no list under key 9, the list stays empty.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 9, out System.Collections.IList attributeList))
        {
            // Each element must be a Dictionary<byte, object>, because the foreach cast throws for
            // any other type. Key 1 holds the attribute name and key 2 its value text.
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

        // Shown last, after every bound property is set, so the page opens with this item's data.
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
    public int 消耗
    {
        get => _消耗;
        set => SetProperty(ref _消耗, value);
    }
    public string 消耗详情
    {
        get => _消耗详情;
        set => SetProperty(ref _消耗详情, value);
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
    private int _消耗;
    private string _消耗详情;
    private Peppermint.DataBinding.ICommand _装备按钮;
    private Peppermint.DataBinding.ICommand _卸下按钮;
    /// <summary>
    /// A read-only reference, so bindings keep the same list. On详情 changes its contents instead of
    /// replacing it.
    /// </summary>
    public Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel>();
    #endregion

}
