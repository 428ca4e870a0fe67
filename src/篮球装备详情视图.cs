/*
 * Shows a detail panel for two equipment records, labelled A and B, that arrive together in one
 * server event. OnEnable subscribes On详情 to the equipment-detail sub-event and OnDisable removes
 * it, so the panel reacts only while enabled. On详情 copies each record's name, category, level,
 * quality colour and attribute rows into bindable properties, then shows the UIView found in
 * OnStart. The sell, lock, unlock and equip commands each hide that view and send one operation
 * carrying IdB, so every action targets record B.
 */
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Linq;
using UnityEngine;

public class 篮球装备详情视图 : BaseViewModel<篮球装备详情视图>
{
    /// <summary>
    /// Looked up once in OnStart; the command handlers and On详情 call Hide or Show on it, so they
    /// depend on OnStart having run first.
    /// </summary>
    UIView _view;
    public ICommand 出售按钮
    {
        get { return this._出售按钮; }
        set { this.SetProperty<ICommand>(ref this._出售按钮, value, "出售按钮"); }
    }
    private ICommand _出售按钮;
    public ICommand 锁定按钮
    {
        get { return this._锁定按钮; }
        set { this.SetProperty<ICommand>(ref this._锁定按钮, value, "锁定按钮"); }
    }
    private ICommand _锁定按钮;
    public ICommand 解锁按钮
    {
        get { return this._解锁按钮; }
        set { this.SetProperty<ICommand>(ref this._解锁按钮, value, "解锁按钮"); }
    }
    private ICommand _解锁按钮;

    public ICommand 装备按钮
    {
        get { return this._装备按钮; }
        set { this.SetProperty<ICommand>(ref this._装备按钮, value, "装备按钮"); }
    }
    private ICommand _装备按钮;
    /// <summary>
    /// Plain fields, not bindable properties, so assigning them raises no change notification; On详情
    /// overwrites each with key 0 of its record.
    /// </summary>
    public ObjectId IdA;
    public ObjectId IdB;

    public Color 颜色A
    {
        get { return this._颜色A; }
        set { this.SetProperty<Color>(ref this._颜色A, value, "颜色A"); }
    }
    private Color _颜色A;
    public Color 颜色B
    {
        get { return this._颜色B; }
        set { this.SetProperty<Color>(ref this._颜色B, value, "颜色B"); }
    }
    private Color _颜色B;

    public LQItemEquipmentType 分类A
    {
        get { return this._分类A; }
        set { this.SetProperty<LQItemEquipmentType>(ref this._分类A, value, "分类A"); }
    }
    private LQItemEquipmentType _分类A;
    public LQItemEquipmentType 分类B
    {
        get { return this._分类B; }
        set { this.SetProperty<LQItemEquipmentType>(ref this._分类B, value, "分类B"); }
    }
    private LQItemEquipmentType _分类B;
    public string 名字A
    {
        get { return this._名字A; }
        set { this.SetProperty<string>(ref this._名字A, value, "名字A"); }
    }
    private string _名字A;
    public string 名字B
    {
        get { return this._名字B; }
        set { this.SetProperty<string>(ref this._名字B, value, "名字B"); }
    }
    private string _名字B;
    public int 等级A
    {
        get { return this._等级A; }
        set { this.SetProperty<int>(ref this._等级A, value, "等级A"); }
    }
    private int _等级A;
    public int 等级B
    {
        get { return this._等级B; }
        set { this.SetProperty<int>(ref this._等级B, value, "等级B"); }
    }
    private int _等级B;
    /// <summary>
    /// Tells bindings whether the last detail event carried a non-empty record for this side.
    /// </summary>
    public bool 就绪A
    {
        get { return this._就绪A; }
        set { this.SetProperty<bool>(ref this._就绪A, value, "就绪A"); }
    }
    private bool _就绪A;
    public bool 就绪B
    {
        get { return this._就绪B; }
        set { this.SetProperty<bool>(ref this._就绪B, value, "就绪B"); }
    }
    private bool _就绪B;

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表A { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表B { get; } = new ObservableList<人物界面视图.GainItemViewModel>();

    protected override void OnStart()
    {
        // FirstOrDefault returns null when no view with this category and name is registered; an
        // error is logged, but the commands are still created.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database
             .FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "装备详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        出售按钮 = new DelegateCommand(On出售按钮);
        锁定按钮 = new DelegateCommand(On锁定按钮);
        解锁按钮 = new DelegateCommand(On解锁按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }
    void On装备按钮()
    {
        _view.Hide();
        // IdB comes from the last detail event; before any event arrives it is the default
        // ObjectId.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活,IdB);
    }
    void On锁定按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_锁定, IdB);
    }
    void On解锁按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_解锁, IdB);
    }
    void On出售按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_出售, IdB);
    }
    /// <summary>
    /// Read from key 15 of record B; no lock flag is read for record A.
    /// </summary>
    public bool IsLockB
    {
        get => isLockB;
        set => SetProperty(ref isLockB, value, "IsLockB");
    }

    bool isLockB;

    protected void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备详情, On详情);
    }
    protected void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备详情, On详情);
    }

    void On关闭按钮() {
        _view.Hide();
    }

    void On详情(ExitGames.Client.Photon.EventData response)
    {

        // Parameter key 1 holds record A and key 2 record B, each a byte-keyed dictionary; either
        // may be missing or empty.
        GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.Generic.Dictionary<byte, object> dataA);

        GameUtils.TryReadDic(response.Parameters, 2, out System.Collections.Generic.Dictionary<byte, object> dataB);

        // Both flags are cleared first, so a missing side shows as not ready while its other
        // properties and attribute list keep their previous values.
        就绪A = false;
        就绪B = false;

        // The check is false both for a null dictionary, because a lifted comparison with null
        // yields false, and for one with zero entries.
        if (dataA?.Count > 0)
        {
            就绪A = true;
            // Record keys: 0 id, 3 name, 4 level, 7 quality, 9 attribute list, 14 category; record
            // B also uses 15 for the lock flag.
            GameUtils.TryReadDic(dataA, 3, out string 名字);

            GameUtils.TryReadDic(dataA, 14, out LQItemEquipmentType 分类);
            GameUtils.TryReadDic(dataA, 4, out int 等级);
            GameUtils.TryReadDic(dataA, 7, out QualityTypeCode 品质);
            GameUtils.TryReadDic(dataA, 0, out ObjectId id);
            IdA = id;
            名字A = 名字;
            分类A = 分类;
            等级A = 等级;
            颜色A = GameUtils.ToQualityColor(品质);
            // Clearing before the optional key 9 is read means a record without key 9 ends with no
            // rows, not the previous record's rows.
            属性列表A.Clear();
            if (GameUtils.TryReadDic(dataA, 9, out System.Collections.IList list))
            {
                // The foreach casts each element to Dictionary<byte, object>, and any other type
                // throws InvalidCastException; a row's name is key 1 and its value text key 2.
                foreach (System.Collections.Generic.Dictionary<byte, object> item in list)
                {

                    GameUtils.TryReadDic(item, 1, out string name);

                    GameUtils.TryReadDic(item, 2, out string value);

                    属性列表A.Add(new 人物界面视图.GainItemViewModel
                    {
                        Name = name,
                        GainValue = value
                    });
                }
            }
        }
        if (dataB?.Count > 0)
        {
            就绪B = true;
            GameUtils.TryReadDic(dataB, 3, out string 名字);

            GameUtils.TryReadDic(dataB, 14, out LQItemEquipmentType 分类);

            Debug.LogFormat("equipmentTypeB=" + 分类.ToString());
            GameUtils.TryReadDic(dataB, 4, out int 等级);
            GameUtils.TryReadDic(dataB, 7, out QualityTypeCode 品质);
            GameUtils.TryReadDic(dataB, 0, out ObjectId id);
            GameUtils.TryReadDic(dataB, 15, out bool isLock);
            IdB = id;

            名字B = 名字;
            分类B = 分类;
            等级B = 等级;
            颜色B = GameUtils.ToQualityColor(品质);
            IsLockB = isLock;
            属性列表B.Clear();
            if (GameUtils.TryReadDic(dataB, 9, out System.Collections.IList list))
            {
                foreach (System.Collections.Generic.Dictionary<byte, object> item in list)
                {
                    GameUtils.TryReadDic(item, 1, out string name);

                    GameUtils.TryReadDic(item, 2, out string value);

                    属性列表B.Add(new 人物界面视图.GainItemViewModel
                    {
                        Name = name,
                        GainValue = value
                    });
                }
            }
        }

        // Runs after every detail event, even when both records were empty.
        _view.Show();
    }
}
