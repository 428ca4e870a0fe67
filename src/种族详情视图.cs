/*
 * Backs the race detail page: it fills its bindable fields from a detail reply, shows the page,
 * and its buttons send upgrade, equip, unequip and reset requests for the stored Id. OnStart looks
 * up the page in UIView.database by category and name and creates the commands. On详情 and the
 * close, equip and unequip handlers call Show or Hide on that page, so they depend on the lookup
 * having found it. Listening for replies is tied to OnEnable and OnDisable.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Doozy.Runtime.Common;
using Doozy.Runtime.UIManager.Containers;

public class 种族详情视图 : BaseViewModel<种族详情视图>
{
    UIView _view;
    public ObjectId Id;
    private Color _颜色;
    private string _分类;
    private int _消耗元宝;
    private int _消耗银币;
    private int _消耗灵石;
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
        // FirstOrDefault gives null when no entry matches. The error is only logged, and the later
        // Show and Hide calls need _view to be non-null.
        _view = UIView.database.FirstOrDefault((UIView p) => p.Id.Category == "详情页" && p.Id.Name == "种族详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }
        // Each command is a DelegateCommand that wraps one handler below, and bound buttons reach
        // it through the property setters.
        卸下按钮 = new DelegateCommand(On卸下按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        重置按钮 = new DelegateCommand(On重置按钮);
    }

    private void On重置按钮()
    {
        // The reset request goes out as a short operation code with the current Id, and
        // the page stays open.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_种族_重置, Id);
    }

    private void On卸下按钮()
    {
        // The page is hidden before the unequip request goes out. The race list is rebuilt only by
        // its own next list reply.
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_卸下, Id);
    }

    private void On装备按钮()
    {
        _view.Hide();
        // Equip is sent as the 洪荒_种族_激活 operation. Like unequip, it hides the page first.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_激活, Id);
    }

    private void On升级按钮()
    {
        // Upgrade leaves the page open. A new detail reply would refill the fields and call Show
        // again.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族_升级, Id);
    }

    private void OnEnable()
    {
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

    /// <summary>
    /// Every field is filled before Show is called, so each detail reply opens the page even if the
    /// user had closed it.
    /// </summary>
    private void On详情(EventData response)
    {
        // Uses the same keys as the list entries. The costs come from keys 22, 23 and 24, and the
        // attributes from key 9.
        GameUtils.TryReadDic(response.Parameters, 3, out string occName);
        GameUtils.TryReadDic(response.Parameters, 2, out string category);
        GameUtils.TryReadDic(response.Parameters, 4, out int occLevel);

        GameUtils.TryReadDic(response.Parameters, 13, out bool isUsed);
        GameUtils.TryReadDic(response.Parameters, 7, out QualityTypeCode code);
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId id);
        GameUtils.TryReadDic(response.Parameters, 22, out int cost元宝);
        GameUtils.TryReadDic(response.Parameters, 23, out int cost银币);
        GameUtils.TryReadDic(response.Parameters, 24, out int cost灵石);
        消耗元宝 = cost元宝;
        消耗银币 = cost银币;
        消耗灵石 = cost灵石;
        Debug.LogFormat("isUsed=" + isUsed);
        // Id is replaced by the reply's Id, so the buttons act on the entry that was last shown.
        Id = id;
        名字 = occName;
        分类 = category;
        等级 = occLevel;
        是否已装备 = isUsed;
        颜色 = GameUtils.ToQualityColor(code);
        // The list is cleared before it is refilled. A reply without key 9 shows no attributes.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 9, out IList occupation属性列表))
        {
            // Each attribute entry must be a Dictionary<byte, object>. Key 1 holds the name and
            // key 2 the value, both as strings.
            foreach (Dictionary<byte, object> item in occupation属性列表)
            {
                GameUtils.TryReadDic(item, 1, out string attrName);
                GameUtils.TryReadDic(item, 2, out string attrValue);
                属性列表.Add(new 人物界面视图.GainItemViewModel() { Name = attrName, GainValue = attrValue });
            }
        }
        _view.Show();
    }
    public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }
    public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
    public int 消耗元宝 { get => _消耗元宝; set => SetProperty(ref _消耗元宝, value); }
    public int 消耗银币 { get => _消耗银币; set => SetProperty(ref _消耗银币, value); }
    public int 消耗灵石 { get => _消耗灵石; set => SetProperty(ref _消耗灵石, value); }
    public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
    public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }
    public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }
    public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }
    public bool 是否已装备 { get => _是否已装备; set => SetProperty(ref _是否已装备, value); }
    public ICommand 升级按钮 { get => _升级按钮; set => SetProperty(ref _升级按钮, value); }
    public ICommand 装备按钮 { get => _装备按钮; set => SetProperty(ref _装备按钮, value); }
    public ICommand 卸下按钮 { get => _卸下按钮; set => SetProperty(ref _卸下按钮, value); }
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();
}
