/*
 * Equipment screen view model that keeps ten fixed slot models for the equipped set and a paged,
 * filterable list of unequipped items, and keeps both in step with server events. Buttons and
 * filter changes send operation requests, and the server answers with events whose parameter
 * dictionaries are read by numeric key and applied through ItemViewModel.Update. OnStart must fill
 * the slot list before equipped-item events arrive, because those handlers search that list and
 * quietly skip when nothing matches. Each change to a level, quality or part filter, to the page,
 * or to the warehouse toggle re-sends the unequipped-list query with the current state.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using DamageNumbersPro;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.ContextMenu;
using Doozy.Runtime.UIManager.Input;
using Doozy.Runtime.UIManager.Models;
using Doozy.Runtime.UIManager.Modules;
using Doozy.Samples;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using System.Collections;
using System.Collections.Generic;
using ThinkingData.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static NetworkFactory;
using DG.Tweening;
using TMPro;
using Peppermint.DataBinding;
using Unity.VisualScripting;
using MongoDB.Bson;


public class 装备视图 : BaseViewModel<装备视图>
{
    /// <summary>
    /// Five equipment sets. The byte value (0 to 4) is sent with the equipped-list request and read
    /// back from key 2 of the response into ActiveSlotId.
    /// </summary>
    public enum SlotTypeId : byte
    {
        背包1,
        背包2,
        背包3,
        背包4,
        背包5
    }
    /// <summary>
    /// Filled with the ten slot properties in OnStart. Handlers find a slot by 分类 with
    /// FirstOrDefault, so each category must appear once. Slots are reset or updated in place,
    /// never replaced, so bindings to 武器 and the others stay valid.
    /// </summary>
    readonly List<ItemViewModel> 已装备列表 = new List<ItemViewModel>();
    /// <summary>
    /// Each slot starts as an empty placeholder with a fixed 分类. Reset leaves 分类 alone, and Update
    /// writes back the key-14 category that the lookup already matched, so a slot keeps its
    /// category.
    /// </summary>
    public ItemViewModel 武器 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.武器 };
    public ItemViewModel 项链 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.项链 };
    public ItemViewModel 头盔 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.头盔 };
    public ItemViewModel 护甲 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.护甲 };
    public ItemViewModel 护肩 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.护肩 };
    public ItemViewModel 护手 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.护手 };
    public ItemViewModel 戒指 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.戒指 };
    public ItemViewModel 腰带 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.腰带 };
    public ItemViewModel 护腿 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.护腿 };
    public ItemViewModel 鞋子 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = HHItemEquipmentType.鞋子 };

    /// <summary>
    /// Holds the current page of unequipped items. A list response replaces it wholesale, and add
    /// and delete events patch it one item at a time.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();
    /// <summary>
    /// Subscribes seven handlers, and OnDisable removes the same seven. Events that arrive while
    /// the component is disabled are dropped, so the lists may be stale until the next query.
    /// </summary>
    private void OnEnable()
    {
        AddSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
        AddSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
        AddSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
        AddSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
        AddSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
        AddSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
        AddSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);


    }
    private void OnDisable()
    {
        RemoveSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
        RemoveSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
        RemoveSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
        RemoveSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
        RemoveSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
        RemoveSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
        RemoveSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);
    }

    /// <summary>
    /// After a bulk sale the old page may no longer exist, so paging restarts at 1 and the list is
    /// queried again. 总页数 stays 1 until the response sets it.
    /// </summary>
    private void On洪荒_装备_一键出售完成(ExitGames.Client.Photon.EventData response)
    {
        当前页 = 1;
        总页数 = 1;
        查询数据();
    }

    /// <summary>
    /// Key 0 is read only for the log, and Update reads the id from the same key. The item is
    /// appended whatever the current page, filters or page size.
    /// </summary>
    private void On洪荒_装备_添加_未激活(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_添加_未激活{0}", id);
        ItemViewModel viewModel = new ItemViewModel();
        viewModel.Update(response.Parameters.ToDic());
        ItemList.Add(viewModel);
    }

    /// <summary>
    /// Routed by the category at key 14 to the slot with the same 分类. If no slot matches, for
    /// example before OnStart has filled the list, the event is ignored.
    /// </summary>
    private void On洪荒_装备_添加_已激活(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 14, out HHItemEquipmentType itemEquipmentType);
        Debug.LogFormat("On洪荒_装备_添加_已激活{0}", itemEquipmentType);
        已装备列表.FirstOrDefault(p => p.分类 == itemEquipmentType)?.Update(response.Parameters.ToDic());
    }

    /// <summary>
    /// Delete events carry the id at key 1, while add events and Update use key 0. If the id isn't
    /// on the current page, nothing changes.
    /// </summary>
    private void On洪荒_装备_删除_未激活(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_删除_未激活{0}", id);
        var item = ItemList.FirstOrDefault(p => p.Id == id);
        if (item != null)
        {
            ItemList.Remove(item);
        }
    }
    /// <summary>
    /// The matching slot goes back to its placeholder and keeps its 分类, so a later add for that
    /// category still finds it.
    /// </summary>
    private void On洪荒_装备_删除_已激活(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_删除_已激活{0}", id);
        已装备列表.FirstOrDefault(p => p.Id == id)?.Reset();
    }
    /// <summary>
    /// The indices are already 0, so these setters see no change and send no query here. The first
    /// query comes from OnShowStart.
    /// </summary>
    protected override void OnStart()
    {
        已装备列表.Add(武器);
        已装备列表.Add(项链);
        已装备列表.Add(头盔);
        已装备列表.Add(护甲);
        已装备列表.Add(护肩);
        已装备列表.Add(护手);
        已装备列表.Add(戒指);
        已装备列表.Add(腰带);
        已装备列表.Add(护腿);
        已装备列表.Add(鞋子);

        LevelIndex = 0;
        QualityIndex = 0;
        PartIndex = 0;
        // Index 0 means all levels. Index n labels level n×10, so index 3 shows "30级". The query
        // sends the index as a byte, not the level.
        LevelOptions = new string[]
        {
            "筛选等级--全部--",
            "10级",
            "20级",
            "30级",
            "40级",
            "50级",
            "60级",
            "70级",
            "80级",
            "90级",
            "100级"
            ,"110级"
            ,"120级"
            ,"130级"
            ,"140级"
            ,"150级"
            ,"160级"
            ,"170级"
            ,"180级"
            ,"190级"
            ,"200级"
            ,"210级"
            ,"220级"
            ,"230级"
            ,"240级"
            ,"250级"
            ,"260级"
            ,"270级"
            ,"280级"
            ,"290级"
            ,"300级"
        };
        // Index 0 means all qualities, and 1 to 4 follow this order: white, green, blue, red. The
        // query sends the position in this array, not the enum value.
        QualityOptions = new string[]
        {
            "筛选品质--全部--"
            ,QualityTypeCode.白色.ToString()
            ,QualityTypeCode.绿色.ToString()
            ,QualityTypeCode.蓝色.ToString()
            ,QualityTypeCode.红色.ToString()
        };
        // Index 0 means all parts, and 1 to 10 follow the slot order. As with the other filters,
        // the query sends only the position.
        PartOptions = new string[]
       {
            "筛选部位--全部--"
            ,HHItemEquipmentType.武器.ToString()
            ,HHItemEquipmentType.项链.ToString()
            ,HHItemEquipmentType.头盔.ToString()
            ,HHItemEquipmentType.护甲.ToString()
            ,HHItemEquipmentType.护肩.ToString()
            ,HHItemEquipmentType.护手.ToString()
            ,HHItemEquipmentType.戒指.ToString()
            ,HHItemEquipmentType.腰带.ToString()
            ,HHItemEquipmentType.护腿.ToString()
            ,HHItemEquipmentType.鞋子.ToString()
       };
        // Pages count from 1. The list response later replaces both values with the server's
        // figures.
        总页数 = 1;
        当前页 = 1;

        上一页按钮 = new DelegateCommand(点击上一页, null);
        下一页按钮 = new DelegateCommand(点击下一页, null);
        仓库按钮 = new DelegateCommand(点击仓库按钮, null);
        一键出售白色按钮 = new DelegateCommand(点击一键出售白色按钮, null);
        一键出售绿色按钮 = new DelegateCommand(点击一键出售绿色按钮, null);
        一键出售蓝色按钮 = new DelegateCommand(点击一键出售蓝色按钮, null);
        一键出售红色按钮 = new DelegateCommand(点击一键出售红色按钮, null);

        // Each lambda captures a fixed set id. ActiveSlotId changes only when the server's
        // equipped-list response arrives, not when the button is clicked.
        切换装备1 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包1); }, null);
        切换装备2 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包2); }, null);
        切换装备3 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包3); }, null);
        切换装备4 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包4); }, null);
        切换装备5 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包5); }, null);
    }

    /// <summary>
    /// Asks for the equipped list of the given set. The reply is handled by On洪荒_装备_已装备列表.
    /// </summary>
    private void 切换装备组(SlotTypeId slotTypeId)
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表, (byte)slotTypeId);
    }

    /// <summary>
    /// Bulk sale sends the quality enum value itself as a byte, unlike the filter query, which
    /// sends an array index. The view refreshes only when the sale-complete event arrives.
    /// </summary>
    private void 点击一键出售白色按钮()
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.白色);
    }
    private void 点击一键出售绿色按钮()
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.绿色);
    }
    private void 点击一键出售蓝色按钮()
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.蓝色);
    }
    private void 点击一键出售红色按钮()
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.红色);
    }
    /// <summary>
    /// Flips the flag that 查询数据 sends with every query, then restarts paging at 1 for the toggled
    /// list.
    /// </summary>
    private void 点击仓库按钮()
    {
        IsLock = !IsLock;
        总页数 = 1;
        当前页 = 1;
        查询数据();
    }

    /// <summary>
    /// Stops at the last known page. On page 3 of 3 this shows a message and sends nothing.
    /// Otherwise the page moves ahead locally, and the response's page number overwrites it.
    /// </summary>
    private void 点击下一页()
    {
        if (当前页 >= 总页数)
        {
            冒泡消息视图.ShowMessage("后面没有数据了");
            return;
        }
        当前页++;
        查询数据();
    }
    /// <summary>
    /// Mirrors 点击下一页: on page 1 it only shows a message, and otherwise it moves back one page and
    /// queries.
    /// </summary>
    private void 点击上一页()
    {
        if (当前页 <= 1)
        {
            冒泡消息视图.ShowMessage("前面没有数据了");
            return;
        }
        当前页--;
        查询数据();
    }
    /// <summary>
    /// Every slot is reset first, so slots that the newly reported set leaves empty show as empty
    /// instead of keeping items from the previous set.
    /// </summary>
    private void On洪荒_装备_已装备列表(ExitGames.Client.Photon.EventData response)
    {
        foreach (var item in 已装备列表)
        {
            item.Reset();
        }

        if (GameUtils.TryReadDic(response.Parameters, 1, out IList items))
        {
            // Each element is cast to Dictionary<byte, object>. An element of another type throws
            // InvalidCastException and stops the loop.
            foreach (Dictionary<byte, object> array in items)
            {
                GameUtils.TryReadDic(array, 14, out HHItemEquipmentType itemEquipmentType);
                已装备列表.FirstOrDefault(p => p.分类 == itemEquipmentType)?.Update(array);
            }
        }
        // The active set is stored after the slots are filled. The log count falls back to 0 when
        // key 1 held no list.
        GameUtils.TryReadDic(response.Parameters, 2, out SlotTypeId slotTypeId);
        ActiveSlotId = slotTypeId;
        Debug.LogFormat("On洪荒_装备_已装备列表:" + (items?.Count ?? 0) + "," + ActiveSlotId);
    }


    /// <summary>
    /// 接收到自己的未装备列表
    /// </summary>
    private void On洪荒_装备_未装备列表(ExitGames.Client.Photon.EventData response)
    {


        // The list is cleared before reading, so a response with no list at key 1 shows an empty
        // page.
        ItemList.Clear();

        if (GameUtils.TryReadDic(response.Parameters, 1, out IList items))
        {

            foreach (Dictionary<byte, object> array in items)
            {
                GameUtils.TryReadDic(array, 0, out ObjectId id);
                GameUtils.TryReadDic(array, 13, out bool isActive);

                GameUtils.TryReadDic(array, 14, out HHItemEquipmentType itemEquipmentType);
                ItemViewModel viewModel = new ItemViewModel();
                viewModel.Update(array);
                ItemList.Add(viewModel);
            }
        }

        // The server's page and page count replace the local values, which corrects the increment
        // or decrement made by the paging buttons.
        GameUtils.TryReadDic(response.Parameters, 2, out int page);
        GameUtils.TryReadDic(response.Parameters, 3, out int pageCount);
        当前页 = page;
        总页数 = pageCount;
    }

    /// <summary>
    /// The change is checked before SetProperty so that a query goes out only when the value really
    /// changes. 当前页 is not reset, so the new filter is queried at the current page number.
    /// </summary>
    private int _levelIndex;
    public int LevelIndex
    {
        get => _levelIndex;
        set
        {
            bool change = value != _levelIndex;
            SetProperty(ref _levelIndex, value, nameof(LevelIndex));
            if (change)
            {
                查询数据();
            }
        }
    }
    /// <summary>
    /// Same pattern as LevelIndex: a real change triggers 查询数据.
    /// </summary>
    private int _qualityIndex;
    public int QualityIndex
    {
        get => _qualityIndex;
        set
        {
            bool change = value != _qualityIndex;
            SetProperty(ref _qualityIndex, value, nameof(QualityIndex));
            if (change)
            {
                查询数据();
            }
        }
    }
    /// <summary>
    /// Same pattern as LevelIndex: a real change triggers 查询数据.
    /// </summary>
    private int _partIndex;
    public int PartIndex
    {
        get => _partIndex;
        set
        {
            bool change = value != _partIndex;
            SetProperty(ref _partIndex, value, nameof(PartIndex));
            if (change)
            {
                查询数据();
            }
        }
    }

    /// <summary>
    /// Set only from the equipped-list response, so it shows the set the server confirmed.
    /// </summary>
    private SlotTypeId _activeSlotId;
    public SlotTypeId ActiveSlotId
    {
        get => _activeSlotId;
        set
        {
            SetProperty(ref _activeSlotId, value, nameof(ActiveSlotId));
        }
    }

    private string[] _levelOptions;
    public string[] LevelOptions
    {
        get => _levelOptions;
        set => SetProperty(ref _levelOptions, value, nameof(LevelOptions));
    }
    private string[] _qualityOptions;
    public string[] QualityOptions
    {
        get => _qualityOptions;
        set => SetProperty(ref _qualityOptions, value, nameof(QualityOptions));
    }
    private string[] _partOptions;
    public string[] PartOptions
    {
        get => _partOptions;
        set => SetProperty(ref _partOptions, value, nameof(PartOptions));
    }
    /// <summary>
    /// Sent as the fourth query parameter. It is changed only by 点击仓库按钮.
    /// </summary>
    private bool _isLock;
    public bool IsLock
    {
        get => _isLock;
        set => SetProperty(ref _isLock, value, nameof(IsLock));
    }
    private int _总页数;
    public int 总页数
    {
        get => _总页数;
        set => SetProperty(ref _总页数, value, nameof(总页数));
    }
    private int _当前页;
    public int 当前页
    {
        get => _当前页;
        set => SetProperty(ref _当前页, value, nameof(当前页));
    }

    private ICommand _上一页按钮;
    public ICommand 上一页按钮
    {
        get => _上一页按钮;
        set => SetProperty(ref _上一页按钮, value, nameof(上一页按钮));
    }
    private ICommand _下一页按钮;
    public ICommand 下一页按钮
    {
        get => _下一页按钮;
        set => SetProperty(ref _下一页按钮, value, nameof(下一页按钮));
    }


    private ICommand _仓库按钮;
    public ICommand 仓库按钮
    {
        get => _仓库按钮;
        set => SetProperty(ref _仓库按钮, value, nameof(仓库按钮));
    }

    private ICommand _切换装备1;
    public ICommand 切换装备1
    {
        get => _切换装备1;
        set => SetProperty(ref _切换装备1, value, nameof(切换装备1));
    }
    private ICommand _切换装备2;
    public ICommand 切换装备2
    {
        get => _切换装备2;
        set => SetProperty(ref _切换装备2, value, nameof(切换装备2));
    }
    private ICommand _切换装备3;
    public ICommand 切换装备3
    {
        get => _切换装备3;
        set => SetProperty(ref _切换装备3, value, nameof(切换装备3));
    }
    private ICommand _切换装备4;
    public ICommand 切换装备4
    {
        get => _切换装备4;
        set => SetProperty(ref _切换装备4, value, nameof(切换装备4));
    }
    private ICommand _切换装备5;
    public ICommand 切换装备5
    {
        get => _切换装备5;
        set => SetProperty(ref _切换装备5, value, nameof(切换装备5));
    }

    private ICommand _一键出售白色按钮;
    public ICommand 一键出售白色按钮
    {
        get => _一键出售白色按钮;
        set => SetProperty(ref _一键出售白色按钮, value, nameof(一键出售白色按钮));
    }
    private ICommand _一键出售绿色按钮;
    public ICommand 一键出售绿色按钮
    {
        get => _一键出售绿色按钮;
        set => SetProperty(ref _一键出售绿色按钮, value, nameof(一键出售绿色按钮));
    }
    private ICommand _一键出售蓝色按钮;
    public ICommand 一键出售蓝色按钮
    {
        get => _一键出售蓝色按钮;
        set => SetProperty(ref _一键出售蓝色按钮, value, nameof(一键出售蓝色按钮));
    }
    private ICommand _一键出售红色按钮;
    public ICommand 一键出售红色按钮
    {
        get => _一键出售红色按钮;
        set => SetProperty(ref _一键出售红色按钮, value, nameof(一键出售红色按钮));
    }

    /// <summary>
    /// Runs each time the view is shown. It requests the equipped list with no set argument, then
    /// re-queries unequipped items, so the filters and page carry over between showings.
    /// </summary>
    public override void OnShowStart()
    {
        SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表);
        查询数据();
    }

    /// <summary>
    /// The parameter order is level, quality and part indices as bytes (up to 30, so they fit),
    /// then IsLock, then the page as an int. The reply arrives as the 未装备列表 event.
    /// </summary>
    private void 查询数据()
    {
        Debug.LogFormat("查询数据:{0},{1},{2},{3},{4}"
            , LevelIndex
            , QualityIndex
            , PartIndex
            , IsLock
            , 当前页);
        SendOperationEvent(OperationEventCode.洪荒_装备_未装备列表, (byte)LevelIndex
            , (byte)QualityIndex
            , (byte)PartIndex
            , IsLock
            , 当前页);
    }

    /// <summary>
    /// Bindable item model shared by the equipment slots and the unequipped list. Id is a plain
    /// field, so changes to it raise no property notification.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;
        private Color _颜色;
        public Color 颜色
        {
            get => _颜色; set
            {
                SetProperty(ref _颜色, value, nameof(颜色));
            }
        }

        private HHItemEquipmentType _分类;
        public HHItemEquipmentType 分类
        {
            get => _分类; set
            {
                SetProperty(ref _分类, value, nameof(分类));
            }
        }
        private string _名字;

        public string 名字
        {
            get => _名字; set
            {
                SetProperty(ref _名字, value, nameof(名字));
            }
        }
        private int _等级;
        public int 等级
        {
            get => _等级; set
            {
                SetProperty(ref _等级, value, nameof(等级));
            }
        }
        private int _拥有数量;
        public int 拥有数量
        {
            get => _拥有数量; set
            {
                SetProperty(ref _拥有数量, value, nameof(拥有数量));
            }
        }
        private int _升级需要数量;
        public int 升级需要数量
        {
            get => _升级需要数量; set
            {
                SetProperty(ref _升级需要数量, value, nameof(升级需要数量));
            }
        }
        private QualityTypeCode _品质;
        public QualityTypeCode 品质
        {
            get => _品质; set
            {
                SetProperty(ref _品质, value, nameof(品质));
            }
        }


        private ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value, nameof(按钮));
        }

        /// <summary>
        /// Each instance gets its own command bound to 点击按钮, so the click always uses this item's
        /// Id.
        /// </summary>
        public ItemViewModel()
        {
            按钮 = new DelegateCommand(点击按钮, null);
        }
        /// <summary>
        /// Restores the placeholder look of an empty slot. 分类, 拥有数量 and 升级需要数量 are left unchanged.
        /// </summary>
        public void Reset()
        {
            Id = ObjectId.Empty;
            名字 = "无";
            等级 = 0;
            颜色 = Color.white;
            品质 = QualityTypeCode.白色;
        }
        /// <summary>
        /// Reads key 0 as id, 3 as name, 14 as category, 4 as level and 7 as quality. The color
        /// comes from the quality through GameUtils.ToQualityColor rather than from the dictionary.
        /// </summary>
        public void Update(Dictionary<byte, object> dic)
        {
            GameUtils.TryReadDic(dic, 0, out ObjectId id);
            GameUtils.TryReadDic(dic, 3, out string name);
            GameUtils.TryReadDic(dic, 14, out HHItemEquipmentType subType);
            GameUtils.TryReadDic(dic, 4, out int level);
            GameUtils.TryReadDic(dic, 7, out QualityTypeCode qualityType);

            Id = id;
            名字 = name;
            品质 = qualityType;
            等级 = level;
            颜色 = GameUtils.ToQualityColor(qualityType);
            分类 = subType;
        }
        /// <summary>
        /// Checks the connection state first, then refuses empty slots. It sends the activation
        /// request with this item's Id and changes no local state itself.
        /// </summary>
        private void 点击按钮()
        {
            if (NetworkFactory.StatusCode != ExitGames.Client.Photon.StatusCode.Connect)
            {
                小提示视图.ShowMessage($"网络状态异常：{NetworkFactory.StatusCode},{网络重连视图.AutoConnectAmount}");
                return;
            }
            if (Id == ObjectId.Empty)
            {
                小提示视图.ShowMessage("该部位还未装备");
                return;
            }

            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, Id);
        }
    }
}
