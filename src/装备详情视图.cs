/*
 * Drives an equipment detail panel that shows up to two pieces of equipment, slot A and slot B,
 * and turns button presses into server operations. OnStart finds the Doozy view and builds every
 * command. While the component is enabled it listens for three NetworkFactory sub-events. A detail
 * event fills the A and B fields and attribute lists from the reply and then shows the view, so
 * IdA and IdB hold whatever the last detail event carried, and each later button sends one of
 * them. The upgrade flow runs alongside: a material-list event stores mainId, fills 升级选择列表 and
 * raises 显示装备材料, and picking a material sends it together with mainId.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;

/// <summary>
/// View model bound to the equipment detail page; every bindable property goes through SetProperty
/// so the bound UI is notified of each change.
/// </summary>
public class 装备详情视图 : BaseViewModel<装备详情视图>
{
    UIView _view;

    /// <summary>
    /// Backing fields for the button commands; they stay null until OnStart assigns them, so
    /// bindings see no command before then.
    /// </summary>
    Peppermint.DataBinding.ICommand _出售按钮;
    Peppermint.DataBinding.ICommand _锁定按钮;
    Peppermint.DataBinding.ICommand _解锁按钮;
    Peppermint.DataBinding.ICommand _装备按钮;
    Peppermint.DataBinding.ICommand _卸下按钮;
    Peppermint.DataBinding.ICommand _替换按钮;
    Peppermint.DataBinding.ICommand _炼化按钮;
    Peppermint.DataBinding.ICommand _重铸按钮;
    Peppermint.DataBinding.ICommand _交换炼化按钮;

    public Peppermint.DataBinding.ICommand 出售按钮 { get => _出售按钮; set => SetProperty(ref _出售按钮, value); }
    public Peppermint.DataBinding.ICommand 锁定按钮 { get => _锁定按钮; set => SetProperty(ref _锁定按钮, value); }
    public Peppermint.DataBinding.ICommand 解锁按钮 { get => _解锁按钮; set => SetProperty(ref _解锁按钮, value); }
    public Peppermint.DataBinding.ICommand 装备按钮 { get => _装备按钮; set => SetProperty(ref _装备按钮, value); }
    public Peppermint.DataBinding.ICommand 卸下按钮 { get => _卸下按钮; set => SetProperty(ref _卸下按钮, value); }
    public Peppermint.DataBinding.ICommand 替换按钮 { get => _替换按钮; set => SetProperty(ref _替换按钮, value); }
    public Peppermint.DataBinding.ICommand 炼化按钮 { get => _炼化按钮; set => SetProperty(ref _炼化按钮, value); }
    public Peppermint.DataBinding.ICommand 重铸按钮 { get => _重铸按钮; set => SetProperty(ref _重铸按钮, value); }

    public Peppermint.DataBinding.ICommand 交换炼化按钮 { get => _交换炼化按钮; set => SetProperty(ref _交换炼化按钮, value); }

    protected override void OnStart()
    {
        // Looks the panel up by category and name in the Doozy UIView database; when nothing
        // matches, an error is logged and startup carries on with _view null.
        _view = UIView.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "装备详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        出售按钮 = new Peppermint.DataBinding.DelegateCommand(On出售按钮);
        锁定按钮 = new Peppermint.DataBinding.DelegateCommand(On锁定按钮);
        解锁按钮 = new Peppermint.DataBinding.DelegateCommand(On解锁按钮);
        装备按钮 = new Peppermint.DataBinding.DelegateCommand(On装备按钮);
        关闭按钮 = new Peppermint.DataBinding.DelegateCommand(On关闭按钮);
        卸下按钮 = new Peppermint.DataBinding.DelegateCommand(On卸下按钮);
        替换按钮 = new Peppermint.DataBinding.DelegateCommand(On替换按钮);
        炼化按钮 = new Peppermint.DataBinding.DelegateCommand(On炼化按钮);
        重铸按钮 = new Peppermint.DataBinding.DelegateCommand(On重铸按钮);
        交换炼化按钮 = new Peppermint.DataBinding.DelegateCommand(On交换炼化按钮);

        // The material picker starts hidden; only the material-list event turns it on, while the
        // close-picker button and the upgrade-complete event turn it off.
        显示装备材料 = false;
        升级按钮 = new Peppermint.DataBinding.DelegateCommand(On升级按钮);
        关闭升级界面按钮 = new Peppermint.DataBinding.DelegateCommand(On关闭升级界面按钮);

    }

    private void On关闭升级界面按钮()
    {
        显示装备材料 = false;
    }

    private void On升级按钮()
    {
        // Requests upgrade materials for slot A; the reply comes back as the material-list
        // sub-event handled below, which opens the picker.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_点击升级, IdA);
    }

    private void On交换炼化按钮()
    {
        // Sends both ids, A first and B second, so the server receives the pair in that order.
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_交换炼化, IdA,IdB);
    }

    /// <summary>
    /// Refine, reforge and save-refine all act on slot A only and do not hide the panel, unlike
    /// unequip, equip, lock, unlock and sell.
    /// </summary>
    private void On炼化按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.炼化装备属性, IdA);
    }

    private void On重铸按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_重铸, IdA);
    }

    private void On替换按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_保存炼化, IdA);
    }

    private void On卸下按钮()
    {
        // Unequipping hides the panel before sending and targets slot A, while equip, lock, unlock
        // and sell below target slot B.
        _view.Hide();
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_脱下, IdA);
    }

    private void On装备按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, IdB);
    }

    private void On锁定按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_锁定, IdB);
    }
    private void On解锁按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_解锁, IdB);
    }
    private void On出售按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_出售, IdB);
    }


    /// <summary>
    /// mainId is written only by the material-list event and becomes the main piece in the upgrade
    /// confirmation; IdA and IdB are overwritten by each detail event whose matching slot is
    /// non-empty.
    /// </summary>
    ObjectId mainId;
    public ObjectId IdA;
    public ObjectId IdB;
    Color _颜色A;
    Color _颜色B;
    HHItemEquipmentType _分类A;
    HHItemEquipmentType _分类B;
    string _名字A;
    string _名字B;
    int _等级A;
    int _等级B;

    /// <summary>
    /// Tell the view which slots the last detail event filled; both are reset to false at the start
    /// of every detail event.
    /// </summary>
    bool _就绪A;
    bool _就绪B;

    public Color 颜色A { get => _颜色A; set => SetProperty(ref _颜色A, value); }
    public Color 颜色B { get => _颜色B; set => SetProperty(ref _颜色B, value); }
    public HHItemEquipmentType 分类A { get => _分类A; set => SetProperty(ref _分类A, value); }
    public HHItemEquipmentType 分类B { get => _分类B; set => SetProperty(ref _分类B, value); }
    public string 名字A { get => _名字A; set => SetProperty(ref _名字A, value); }
    public string 名字B { get => _名字B; set => SetProperty(ref _名字B, value); }
    public int 等级A { get => _等级A; set => SetProperty(ref _等级A, value); }
    public int 等级B { get => _等级B; set => SetProperty(ref _等级B, value); }
    public bool 就绪A { get => _就绪A; set => SetProperty(ref _就绪A, value); }
    public bool 就绪B { get => _就绪B; set => SetProperty(ref _就绪B, value); }
    /// <summary>
    /// Lock state is kept for slot B only and is read from the B payload.
    /// </summary>
    private bool isLockB;
    public bool IsLockB { get => isLockB; set => SetProperty(ref isLockB, value); }

    /// <summary>
    /// Holds slot A's normal and extra attributes; the entries carry rich-text colour tags rather
    /// than plain strings.
    /// </summary>
    public Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel> 属性列表A { get; } = new();

    /// <summary>
    /// Refined attributes for slot A that have not been saved yet, shown until the save button
    /// sends 保存炼化.
    /// </summary>
    public Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel> 未保存列表A { get; } = new();

    public Peppermint.DataBinding.ObservableList<人物界面视图.GainItemViewModel> 属性列表B { get; } = new();



    /// <summary>
    /// Listeners follow the component's enabled lifetime, so detail and upgrade events arriving
    /// while it is disabled are not handled; OnDisable removes the same handler delegates.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备详情, On详情);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_升级材料装备列表, On洪荒_装备_升级材料装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_升级完成, On洪荒_装备_升级完成);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备详情, On详情);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_升级材料装备列表, On洪荒_装备_升级材料装备列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_升级完成, On洪荒_装备_升级完成);
    }

    /// <summary>
    /// Upgrade completion only closes the picker; the detail fields are refreshed only by a detail
    /// event.
    /// </summary>
    private void On洪荒_装备_升级完成(EventData response)
    {
        显示装备材料 = false;
    }
    private void On洪荒_装备_升级材料装备列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)E_Pack.主Id, out mainId);
        // The picker list is cleared before reading, so a reply without an equipment list still
        // opens the picker, but empty.
        升级选择列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)E_Pack.装备列表, out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> value in list)
            {
                装备视图.ItemViewModel vm = new();
                vm.Update(value);
                // vm is declared inside the loop, so each lambda captures its own item and each
                // button sends that item's id.
                vm.按钮 = new Peppermint.DataBinding.DelegateCommand(() => 点击消耗装备按钮(vm));
                升级选择列表.Add(vm);
            }
        }
        显示装备材料 = true;
    }

    private void 点击消耗装备按钮(装备视图.ItemViewModel vm)
    {
        // Confirms the upgrade with mainId from the latest material-list event, not IdA, and the
        // chosen item's id as the material.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_确认升级, mainId, vm.Id);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }

    /// <summary>
    /// Fills each slot only when its dictionary is present and non-empty, and shows the view at the
    /// end in every case, even when both slots are missing.
    /// </summary>
    void On详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)E_Pack.装备信息A, out Dictionary<byte, object> valueA);
        GameUtils.TryReadDic(response.Parameters, (byte)E_Pack.装备信息B, out Dictionary<byte, object> valueB);

        就绪A = false;
        就绪B = false;
        // A null dictionary makes valueA?.Count null, and comparing null with 0 gives false, so a
        // missing or empty slot A skips the block and leaves the earlier A fields as they were,
        // apart from 就绪A.
        if (valueA?.Count > 0)
        {
            就绪A = true;
            GameUtils.TryReadDic(valueA, (byte)E_Equipment.Name, out string equipName);
            GameUtils.TryReadDic(valueA, (byte)E_Equipment.分类, out HHItemEquipmentType type);
            GameUtils.TryReadDic(valueA, (byte)E_Equipment.等级, out int level);
            GameUtils.TryReadDic(valueA, (byte)E_装备.品质, out QualityTypeCode quality);


            GameUtils.TryReadDic(valueA, (byte)E_Pack.Id, out ObjectId idA);

            IdA = idA;
            名字A = equipName;
            分类A = type;
            等级A = level;
            颜色A = quality.ToQualityColor();

            // Cleared only inside this branch, so the list keeps its old rows when slot A is
            // absent.
            属性列表A.Clear();
            if (GameUtils.TryReadDic(valueA, (byte)E_Equipment.属性列表, out System.Collections.IList list))
            {//普通属性
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);

                    // Wraps the text in a rich-text colour tag built from a GameManager colour;
                    // ToHtmlStringRGBA yields eight hex digits, for example opaque white gives
                    // <color=#FFFFFFFF>name</color>.
                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue
                    };
                    // Normal attributes get 品质 0; the other lists take the Quality value read from
                    // each entry.
                    add.品质 = 0;
                    属性列表A.Add(add);
                }
            }

            // Reuses list from above; extra attributes are appended after the normal ones in the
            // same list, using the reforge colour.
            if (GameUtils.TryReadDic(valueA, (byte)E_Equipment.额外属性, out list))
            {
                Debug.LogFormat("发现了额外属性");
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Quality, out float q);

                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备重铸属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备重铸属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue
                    };
                    add.品质 = q;
                    属性列表A.Add(add);
                }
            }


            // Unsaved refine results go into their own list in the refine colour, so the panel can
            // show them next to the current attributes.
            未保存列表A.Clear();

            if (GameUtils.TryReadDic(valueA, (byte)E_Equipment.属性列表未保存, out list))
            {
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Quality, out float q);

                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue,
                    };

                    add.品质 = q;
                    未保存列表A.Add(add);

                }
            }
            // 额外属性

            if (GameUtils.TryReadDic(valueA, (byte)E_Equipment.额外属性未保存, out list))
            {
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Quality, out float q);

                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue,
                    };

                    add.品质 = q;
                    属性列表A.Add(add);

                }
            }
        }

        // Slot B is filled the same way, but it also reads the lock flag and logs its category.
        if (valueB?.Count > 0)
        {
            就绪B = true;
            GameUtils.TryReadDic(valueB, (byte)E_Equipment.Name, out string equipName);
            GameUtils.TryReadDic(valueB, (byte)E_Equipment.分类, out HHItemEquipmentType type);
            GameUtils.TryReadDic(valueB, (byte)E_Equipment.等级, out int level);
            GameUtils.TryReadDic(valueB, (byte)E_装备.品质, out QualityTypeCode quality);


            GameUtils.TryReadDic(valueB, (byte)E_Pack.Id, out ObjectId idB);
            GameUtils.TryReadDic(valueB, (byte)E_装备.是否锁定, out bool IsLock);
            Debug.LogFormat("equipmentTypeB=" + type.ToString());
            IdB = idB;
            名字B = equipName;
            分类B = type;
            等级B = level;
            颜色B = quality.ToQualityColor();
            IsLockB = IsLock;

            属性列表B.Clear();
            if (GameUtils.TryReadDic(valueB, (byte)E_Equipment.属性列表, out System.Collections.IList list))
            {//普通属性
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);

                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue
                    };
                    add.品质 = 0;
                    属性列表B.Add(add);
                }
            }
            // Rows under 额外属性未保存 are appended to 属性列表B after the normal ones, in the refine
            // colour.
            if (GameUtils.TryReadDic(valueB, (byte)E_Equipment.额外属性未保存, out list))
            {
                foreach (Dictionary<byte, object> value in list)
                {
                    GameUtils.TryReadDic(value, (byte)E_GainData.Name, out string Name);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Value, out string GainValue);
                    GameUtils.TryReadDic(value, (byte)E_GainData.Quality, out float q);

                    Name = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + Name + "</color>";
                    GainValue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + GainValue + "</color>";

                    人物界面视图.GainItemViewModel add = new()
                    {
                        Name = Name,
                        GainValue = GainValue,
                    };

                    add.品质 = q;
                    属性列表B.Add(add);

                }
            }
        }
        // Show runs after all bound properties are set, so the panel opens with the new data
        // already in place.
        _view.Show();
    }

    bool _显示装备材料;
    Peppermint.DataBinding.ICommand _升级按钮;
    Peppermint.DataBinding.ICommand _关闭升级界面按钮;

    /// <summary>
    /// Bound flag that shows or hides the upgrade material picker.
    /// </summary>
    public bool 显示装备材料 { get => _显示装备材料; set => SetProperty(ref _显示装备材料, value); }

    public Peppermint.DataBinding.ICommand 升级按钮 { get => _升级按钮; set => SetProperty(ref _升级按钮, value); }
    public Peppermint.DataBinding.ICommand 关闭升级界面按钮 { get => _关闭升级界面按钮; set => SetProperty(ref _关闭升级界面按钮, value); }

    /// <summary>
    /// Material choices from the latest material-list event; each item's button confirms the
    /// upgrade with that item.
    /// </summary>
    public Peppermint.DataBinding.ObservableList<装备视图.ItemViewModel> 升级选择列表 { get; } = new();
}
