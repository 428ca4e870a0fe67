/*
 * Runs a Doozy UIView that shows up to two equipment slots, A and B, side by side. The slots are
 * filled from server sub-events and acted on through bound commands that send operation events.
 * OnStart looks up the view and creates every command, and OnEnable and OnDisable add and remove
 * the three sub-event listeners as a pair. On详情 rewrites both slots' bindable properties and
 * attribute lists from one response, then shows the view. The upgrade flow fills 升级选择列表 and stores
 * mainId from one event, then sends mainId back with the tapped item's Id; commands send whichever
 * IdA or IdB is held at tap time.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 洪荒装备详情视图 : BaseViewModel<洪荒装备详情视图>
{
    /// <summary>
    /// Resolved once in OnStart and stays null if no matching container is found; every Hide and
    /// Show call below uses it directly, so they rely on that lookup having succeeded.
    /// </summary>
    private UIView _view;

    protected override void OnStart()
    {
        // FirstOrDefault returns the first registered UIView whose Id matches both category and
        // name, or null if none has registered by the time OnStart runs.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database
            .FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "装备详情");
        // A missing view is only logged; OnStart still goes on to build the commands, so the bound
        // properties are never left unset.
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        // Each assignment goes through the property setter and SetProperty, so bindings that are
        // already attached see the new command.
        出售按钮 = new DelegateCommand(On出售按钮);
        锁定按钮 = new DelegateCommand(On锁定按钮);
        解锁按钮 = new DelegateCommand(On解锁按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        卸下按钮 = new DelegateCommand(On卸下按钮);
        替换按钮 = new DelegateCommand(On替换按钮);
        炼化按钮 = new DelegateCommand(On炼化按钮);
        重铸按钮 = new DelegateCommand(On重铸按钮);
        交换炼化按钮 = new DelegateCommand(On交换炼化按钮);
        // The material panel starts hidden; only the material list event sets it to true.
        显示装备材料 = false;
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭升级界面按钮 = new DelegateCommand(On关闭升级界面按钮);
    }

    /// <summary>
    /// Closes the material panel locally and sends nothing to the server.
    /// </summary>
    void On关闭升级界面按钮()
    {
        显示装备材料 = false;
    }

    /// <summary>
    /// Sends only IdA; nothing changes on this side until the material list sub-event arrives.
    /// </summary>
    void On升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_点击升级, new object[] { IdA });
    }

    void On交换炼化按钮()
    {
        // Sends both slot Ids, IdA first, then IdB; a slot never filled keeps whatever was last
        // assigned, the default ObjectId if nothing was.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_交换炼化, new object[] { IdA, IdB });
    }

    /// <summary>
    /// The 炼化, 重铸 and 替换 commands send only IdA and, unlike the others, leave the view open.
    /// </summary>
    void On炼化按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_保存炼化, new object[] { IdA });
    }

    void On重铸按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_保存重铸, new object[] { IdA });
    }

    void On替换按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_替换炼化, new object[] { IdA });
    }

    void On卸下按钮()
    {
        // Hides before sending, and nothing waits on the server, so the view closes even if the
        // operation later fails.
        _view.Hide();
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_脱下, new object[] { IdA });
    }

    void On装备按钮()
    {
        // Equip, lock, unlock and sell all act on IdB, not IdA, and each hides the view first.
        _view.Hide();

        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活,
            new object[] { IdB });
    }

    void On锁定按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(
            OperationEventCode.洪荒_装备_锁定,
            new object[] { IdB }
        );
    }

    void On解锁按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(
            OperationEventCode.洪荒_装备_解锁,
            new object[] { IdB }
        );
    }

    void On出售按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(
            OperationEventCode.洪荒_装备_出售,
            new object[] { IdB }
        );
    }

    /// <summary>
    /// Command properties are assigned once in OnStart; the setters go through SetProperty so
    /// bindings are notified of the assignment.
    /// </summary>
    public ICommand 出售按钮
    {
        get => _出售按钮;
        set => SetProperty(ref _出售按钮, value);
    }

    public ICommand 锁定按钮
    {
        get => _锁定按钮;
        set => SetProperty(ref _锁定按钮, value);
    }

    public ICommand 解锁按钮
    {
        get => _解锁按钮;
        set => SetProperty(ref _解锁按钮, value);
    }

    public ICommand 装备按钮
    {
        get => _装备按钮;
        set => SetProperty(ref _装备按钮, value);
    }

    public ICommand 卸下按钮
    {
        get => _卸下按钮;
        set => SetProperty(ref _卸下按钮, value);
    }

    public ICommand 替换按钮
    {
        get => _替换按钮;
        set => SetProperty(ref _替换按钮, value);
    }

    public ICommand 炼化按钮
    {
        get => _炼化按钮;
        set => SetProperty(ref _炼化按钮, value);
    }

    public ICommand 重铸按钮
    {
        get => _重铸按钮;
        set => SetProperty(ref _重铸按钮, value);
    }

    public ICommand 交换炼化按钮
    {
        get => _交换炼化按钮;
        set => SetProperty(ref _交换炼化按钮, value);
    }

    /// <summary>
    /// Backing fields for the command properties above; only those setters write them.
    /// </summary>
    private ICommand _出售按钮;
    private ICommand _锁定按钮;
    private ICommand _解锁按钮;
    private ICommand _装备按钮;
    private ICommand _卸下按钮;
    private ICommand _替换按钮;
    private ICommand _炼化按钮;
    private ICommand _重铸按钮;
    private ICommand _交换炼化按钮;

    void OnEnable()
    {
        // Each listener is added on enable and removed on disable with the same method group, so
        // enabling again after a disable does not leave a second registration.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备详情, On详情);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_升级材料装备列表,
            On洪荒_装备_升级材料装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_升级完成, On洪荒_装备_升级完成);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备详情, On详情);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_升级材料装备列表,
            On洪荒_装备_升级材料装备列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_升级完成,
            On洪荒_装备_升级完成);
    }

    /// <summary>
    /// Any upgrade-complete event closes the material panel, whichever item it was for.
    /// </summary>
    private void On洪荒_装备_升级完成(EventData response)
    {
        显示装备材料 = false;
    }

    /// <summary>
    /// Held from the material list event so a later tap on a material item can send it together
    /// with that item's Id.
    /// </summary>
    private ObjectId mainId;

    private void On洪荒_装备_升级材料装备列表(EventData response)
    {
        // The read result is ignored: if key 1 is missing, mainId takes whatever TryReadDic
        // assigns to its out parameter.
        GameUtils.TryReadDic(response.Parameters, 1, out mainId);
        // Cleared before the key 2 check, so an event with no list opens an empty panel instead of
        // the previous materials.
        升级选择列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 2, out System.Collections.IList data))
        {
            foreach (var dic in data)
            {
                var vm = new 装备视图.ItemViewModel();
                // Each entry is cast to Dictionary<byte, object>; another element type throws
                // here, leaving the items added so far and the panel flag unchanged.
                vm.Update((System.Collections.Generic.Dictionary<byte, object>)dic);
                // The lambda captures this pass's vm, a new local on each iteration, so each
                // button sends its own item.
                vm.按钮 = new DelegateCommand(() => { 点击消耗装备按钮(vm); });
                升级选择列表.Add(vm);
            }
        }

        // Opens the panel even when the list came back empty.
        显示装备材料 = true;
    }

    /// <summary>
    /// Public, and also written by On详情; commands read them at tap time, not when they were
    /// created.
    /// </summary>
    public ObjectId IdA;
    public ObjectId IdB;
    /// <summary>
    /// Backing fields for the bindable properties; the A fields come from key 1 of the 详情 response
    /// and the B fields from key 2.
    /// </summary>
    private int _售价A;
    private int _售价B;
    private Color _颜色A;
    private Color _颜色B;
    private HHItemEquipmentType _分类A;
    private HHItemEquipmentType _分类B;
    private string _名字A;
    private string _名字B;
    private string _图片A;
    private string _图片B;
    private int _等级A;
    private int _等级B;
    private bool _就绪A;
    private bool _就绪B;
    private bool isLockB;
    private bool _显示装备材料;
    private ICommand _升级按钮;
    private ICommand _关闭升级界面按钮;


    void 点击消耗装备按钮(装备视图.ItemViewModel vm)
    {
        // Sends the stored mainId with the tapped item's Id; the panel stays open until the
        // upgrade-complete event or the close-panel command hides it.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_确认升级, new object[]
        {
            mainId,
            vm.Id,
        });
    }

    void On关闭按钮()
    {
        // Only hides the view; slot data stays until the next 详情 event overwrites it.
        _view.Hide();
    }

    void On详情(EventData response)
    {
        // A missing key leaves its dictionary null, and that slot shows as not ready.
        GameUtils.TryReadDic(response.Parameters, 1, out Dictionary<byte, object> dataA);
        GameUtils.TryReadDic(response.Parameters, 2, out Dictionary<byte, object> dataB);

        // Both flags are reset first, so a response carrying only one slot marks the other not
        // ready; that slot's old fields and lists are left as they were.
        就绪A = false;
        就绪B = false;

        // With ?. a null dictionary makes the comparison false, so a null or empty slot A is
        // skipped.
        if (dataA?.Count > 0)
        {
            就绪A = true;
            // Each read ignores TryReadDic's result; a missing key stores whatever TryReadDic
            // assigns to the out variable.
            GameUtils.TryReadDic(dataA, 3, out string name);
            GameUtils.TryReadDic(dataA, 14, out HHItemEquipmentType equipmentType);
            GameUtils.TryReadDic(dataA, 4, out int level);
            GameUtils.TryReadDic(dataA, 7, out QualityTypeCode qualityTypeCode);
            GameUtils.TryReadDic(dataA, 0, out ObjectId id);
            GameUtils.TryReadDic(dataA, 41, out string image);
            GameUtils.TryReadDic(dataA, 8, out int salePrice);
            IdA = id;
            名字A = name;
            分类A = equipmentType;
            等级A = level;
            // The quality code is turned into a Color here, so the view binds a Color and not the
            // code.
            颜色A = GameUtils.ToQualityColor(qualityTypeCode);
            图片A = image;
            售价A = salePrice;

            // Cleared once, then filled from key 9, key 38 and key 33 in that order, using
            // 装备普通属性颜色, 装备重铸属性颜色 and 装备炼化属性颜色 respectively.
            属性列表A.Clear();
            if (GameUtils.TryReadDic(dataA, 9, out System.Collections.IList dataList))
            {
                foreach (var dic in dataList)
                {
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        1,
                        out string type
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        2,
                        out string value
                    );
                    // Wraps the text in a rich-text color tag; ToHtmlStringRGBA gives eight hex
                    // digits, so opaque white becomes <color=#FFFFFFFF>.
                    type = "<color=#"
                        + UnityEngine.ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备普通属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色)
                        + ">"
                        + value
                        + "</color>";
                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    // Key 9 lines carry 品质 0; the other lists read 品质 from key 3 of each entry.
                    vm.品质 = 0;
                    属性列表A.Add(vm);
                }
            }

            if (
                GameUtils.TryReadDic(
                    dataA,
                    38,
                    out System.Collections.IList 额外属性
                )
            )
            {
                // Logs every time a key 38 list is present, including when it is empty.
                Debug.LogFormat("发现了额外属性");
                // The foreach casts each element to Dictionary<byte, object>; an element of
                // another type throws here.
                foreach (System.Collections.Generic.Dictionary<byte, object> dic in 额外属性)
                {
                    GameUtils.TryReadDic(dic, 1, out string type);
                    GameUtils.TryReadDic(dic, 2, out string value);
                    GameUtils.TryReadDic(dic, 3, out float quality);
                    type = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备重铸属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备重铸属性颜色
                        )
                        + ">"
                        + value
                        + "</color>";
                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    vm.品质 = quality;
                    属性列表A.Add(vm);
                }
            }

            // Holds only the key 32 entries and is cleared just before reading them; it is left
            // untouched when slot A is skipped.
            未保存列表A.Clear();
            if (GameUtils.TryReadDic(dataA, 32, out System.Collections.IList unsavedDataList))
            {
                foreach (var dic in unsavedDataList)
                {
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        1,
                        out string type
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        2,
                        out string value
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        3,
                        out float quality
                    );
                    type = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + value
                        + "</color>";
                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    vm.品质 = quality;
                    未保存列表A.Add(vm);
                }
            }

            // Key 33 entries are not cleared separately; they append to 属性列表A after the key 9 and
            // key 38 lines.
            if (GameUtils.TryReadDic(dataA, 33, out System.Collections.IList savedDataList))
            {
                foreach (var dic in savedDataList)
                {
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        1,
                        out string type
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        2,
                        out string value
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        3,
                        out float quality
                    );
                    type = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + value
                        + "</color>";
                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    vm.品质 = quality;
                    属性列表A.Add(vm);
                }
            }
        }


        // Slot B reads the same keys as slot A plus key 15 into IsLockB, but no key 38 or key 32
        // list; 属性列表B gets key 9 entries, then key 33 entries.
        if (dataB?.Count > 0)
        {
            就绪B = true;
            GameUtils.TryReadDic(dataB, 3, out string name);
            GameUtils.TryReadDic(dataB, 14, out HHItemEquipmentType equipmentType);
            GameUtils.TryReadDic(dataB, 4, out int level);
            GameUtils.TryReadDic(dataB, 7, out QualityTypeCode qualityTypeCode);
            GameUtils.TryReadDic(dataB, 0, out ObjectId id);
            GameUtils.TryReadDic(dataB, 15, out bool isLock);
            GameUtils.TryReadDic(dataB, 41, out string image);
            GameUtils.TryReadDic(dataB, 8, out int salePrice);

            // Logs the category enum name for every slot B parsed.
            Debug.LogFormat("equipmentTypeB=" + equipmentType.ToString());

            IdB = id;
            名字B = name;
            分类B = equipmentType;
            等级B = level;
            颜色B = GameUtils.ToQualityColor(qualityTypeCode);
            IsLockB = isLock;
            图片B = image;
            售价B = salePrice;
            属性列表B.Clear();
            if (GameUtils.TryReadDic(dataB, 9, out System.Collections.IList dataList))
            {
                foreach (var dic in dataList)
                {
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        1,
                        out string type
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        2,
                        out string value
                    );
                    type = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备普通属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备普通属性颜色
                        )
                        + ">"
                        + value
                        + "</color>";

                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    vm.品质 = 0;
                    属性列表B.Add(vm);
                }
            }

            if (GameUtils.TryReadDic(dataB, 33, out System.Collections.IList savedDataList))
            {
                foreach (var dic in savedDataList)
                {
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        1,
                        out string type
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        2,
                        out string value
                    );
                    GameUtils.TryReadDic(
                        (System.Collections.Generic.Dictionary<byte, object>)dic,
                        3,
                        out float quality
                    );
                    type = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + type
                        + "</color>";
                    value = "<color=#"
                        + ColorUtility.ToHtmlStringRGBA(
                            GameManager.Instance.装备炼化属性颜色
                        )
                        + ">"
                        + value
                        + "</color>";
                    var vm = new 人物界面视图.GainItemViewModel { Name = type, GainValue = value };
                    vm.品质 = quality;
                    属性列表B.Add(vm);
                }
            }
        }


        // Shown after both slots are parsed, even when neither was ready.
        _view.Show();
    }

    /// <summary>
    /// In this class, the slot properties below are set only by On详情.
    /// </summary>
    public int 售价A
    {
        get => _售价A;
        set => SetProperty(ref _售价A, value);
    }

    public int 售价B
    {
        get => _售价B;
        set => SetProperty(ref _售价B, value);
    }

    public Color 颜色A
    {
        get => _颜色A;
        set => SetProperty(ref _颜色A, value);
    }

    public Color 颜色B
    {
        get => _颜色B;
        set => SetProperty(ref _颜色B, value);
    }

    public HHItemEquipmentType 分类A
    {
        get => _分类A;
        set => SetProperty(ref _分类A, value);
    }

    public HHItemEquipmentType 分类B
    {
        get => _分类B;
        set => SetProperty(ref _分类B, value);
    }

    public string 名字A
    {
        get => _名字A;
        set => SetProperty(ref _名字A, value);
    }

    public string 名字B
    {
        get => _名字B;
        set => SetProperty(ref _名字B, value);
    }

    public string 图片A
    {
        get => _图片A;
        set => SetProperty(ref _图片A, value);
    }

    public string 图片B
    {
        get => _图片B;
        set => SetProperty(ref _图片B, value);
    }

    public int 等级A
    {
        get => _等级A;
        set => SetProperty(ref _等级A, value);
    }

    public int 等级B
    {
        get => _等级B;
        set => SetProperty(ref _等级B, value);
    }

    /// <summary>
    /// Created once and never replaced; handlers clear and refill them in place, so bindings keep
    /// pointing at the same lists.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表A { get; } = new();
    public ObservableList<人物界面视图.GainItemViewModel> 未保存列表A { get; } = new();

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表B { get; } = new();

    public bool 就绪A
    {
        get => _就绪A;
        set => SetProperty(ref _就绪A, value);
    }

    public bool 就绪B
    {
        get => _就绪B;
        set => SetProperty(ref _就绪B, value);
    }

    /// <summary>
    /// Only slot B carries a lock state; it is read from key 15.
    /// </summary>
    public bool IsLockB
    {
        get => isLockB;
        set => SetProperty(ref isLockB, value);
    }

    /// <summary>
    /// Set true only by the material list event; set false by OnStart, the close-panel command and
    /// the upgrade-complete event.
    /// </summary>
    public bool 显示装备材料
    {
        get => _显示装备材料;
        set => SetProperty(ref _显示装备材料, value);
    }

    /// <summary>
    /// Refilled in place from key 2 of each material list event.
    /// </summary>
    public ObservableList<装备视图.ItemViewModel> 升级选择列表 { get; } = new();

    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    public ICommand 关闭升级界面按钮
    {
        get => _关闭升级界面按钮;
        set => SetProperty(ref _关闭升级界面按钮, value);
    }
}
