/*
 * A data-bound equipment screen that keeps two collections in sync with server events: ItemList, a
 * filtered and paged list that is rebuilt from each reply, and 已装备列表, ten fixed slot items that
 * are updated in place by matching 分类. User actions never change the lists directly. Filter index
 * changes, paging, the IsLock toggle, slot switching and the bulk-sale buttons each send an
 * operation through NetworkFactory. The replies arrive through the handlers registered in
 * OnEnable, and those handlers rewrite the lists, 当前页, 总页数 and ActiveSlotId. OnStart must fill
 * 已装备列表 and create the commands before any slot lookup or button binding can do anything.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 篮球装备视图 : BaseViewModel<篮球装备视图>
{
    /// <summary>
    /// Each value is cast to byte and sent by 切换装备组 as the slot argument, so 背包1 through 背包5 go out
    /// as 0 through 4.
    /// </summary>
    public enum SlotTypeId : byte
    {
        背包1 = 0,
        背包2 = 1,
        背包3 = 2,
        背包4 = 3,
        背包5 = 4
    }

    private int _levelIndex;

    private int _qualityIndex;

    private int _partIndex;

    /// <summary>
    /// Set only from the server's equipped-list reply, never when a switch is requested, so the
    /// bound UI shows the slot the server confirmed.
    /// </summary>
    private SlotTypeId _activeSlotId;

    private string[] _levelOptions;

    private string[] _qualityOptions;

    private string[] _partOptions;

    /// <summary>
    /// Toggled by 点击仓库按钮 and sent as the fourth argument of every query; on its own it causes no
    /// request.
    /// </summary>
    private bool _isLock;

    /// <summary>
    /// Total page count as last reported by the server. 点击下一页 compares against it before allowing
    /// 当前页 to grow.
    /// </summary>
    private int _总页数;

    /// <summary>
    /// Page number starting at 1, sent with every query. Paging buttons change it locally, and the
    /// next list reply overwrites it with the server's page.
    /// </summary>
    private int _当前页;

    private Peppermint.DataBinding.ICommand _上一页按钮;

    private Peppermint.DataBinding.ICommand _下一页按钮;

    private Peppermint.DataBinding.ICommand _仓库按钮;

    private Peppermint.DataBinding.ICommand _切换装备1;

    private Peppermint.DataBinding.ICommand _切换装备2;

    private Peppermint.DataBinding.ICommand _切换装备3;

    private Peppermint.DataBinding.ICommand _切换装备4;

    private Peppermint.DataBinding.ICommand _切换装备5;

    private Peppermint.DataBinding.ICommand _一键出售白色按钮;

    private Peppermint.DataBinding.ICommand _一键出售绿色按钮;

    private Peppermint.DataBinding.ICommand _一键出售蓝色按钮;

    private Peppermint.DataBinding.ICommand _一键出售红色按钮;

    /// <summary>
    /// Handlers are registered per enable and removed in OnDisable with the same method groups, so
    /// a disabled view receives no replies and re-enabling does not stack duplicate registrations.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);
    }

    /// <summary>
    /// After a bulk sale the current page may no longer exist, so paging restarts at page 1 of 1
    /// and the list is re-queried; the reply then supplies the real 总页数.
    /// </summary>
    private void On洪荒_装备_一键出售完成(EventData response)
    {
        当前页 = 1;
        总页数 = 1;
        查询数据();
    }

    /// <summary>
    /// The new item is appended to ItemList as it is, without checking the active filters or the
    /// page size. Key 0 is read only so it can be logged; Update reads the full item itself.
    /// </summary>
    private void On洪荒_装备_添加_未激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_添加_未激活{0}", id);
        ItemViewModel item = new ItemViewModel();
        item.Update(GameUtils.ToDic(response.Parameters));
        ItemList.Add(item);
    }

    /// <summary>
    /// The item is matched to a slot by its 分类 from key 14, and that slot is updated in place. If
    /// no slot has that 分类, for example before OnStart has filled 已装备列表, nothing happens.
    /// </summary>
    private void On洪荒_装备_添加_已激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 14, out LQItemEquipmentType equipmentType);
        Debug.LogFormat("On洪荒_装备_添加_已激活{0}", equipmentType);
        已装备列表.FirstOrDefault((p) => p.分类 == equipmentType)?.Update(GameUtils.ToDic(response.Parameters));
    }

    /// <summary>
    /// The id here is read from key 1, unlike the add event, which carries the item itself. An id
    /// that is not in ItemList is ignored.
    /// </summary>
    private void On洪荒_装备_删除_未激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId equipmentId);
        Debug.LogFormat("On洪荒_装备_删除_未激活{0}", equipmentId);
        ItemViewModel itemViewModel = ItemList.FirstOrDefault((p) => p.Id == equipmentId);
        if (itemViewModel != null)
        {
            ItemList.Remove(itemViewModel);
        }
    }

    /// <summary>
    /// Reset clears the matching slot's Id, name, level, colour and quality but keeps its 分类, so a
    /// later add event for the same part still finds this slot.
    /// </summary>
    private void On洪荒_装备_删除_已激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId equipmentId);
        Debug.LogFormat("On洪荒_装备_删除_已激活{0}", equipmentId);
        已装备列表.FirstOrDefault((p) => p.Id == equipmentId)?.Reset();
    }

    /// <summary>
    /// The order in 已装备列表 fixes which slot a 分类 lookup hits first, and the ten 分类 values below are
    /// distinct, so each lookup matches at most one slot.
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
        // The backing fields already hold 0, so these setters find no change and send no query.
        // The first query comes from OnShowStart instead.
        LevelIndex = 0;
        QualityIndex = 0;
        PartIndex = 0;
        // Index 0 is the catch-all entry. Any other index selects a level entry, for example
        // LevelIndex 3 selects "30级". 查询数据 sends the index as a byte, not the level number, and
        // the largest index, 20, fits in a byte.
        LevelOptions = new string[21]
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
            "100级",
            "110级",
            "120级",
            "130级",
            "140级",
            "150级",
            "160级",
            "170级",
            "180级",
            "190级",
            "200级"
        };
        // Entries 1 to 4 are the quality enum names in the order listed, after the catch-all entry
        // at 0. The selected QualityIndex, not the enum value, is what gets sent.
        QualityOptions = new string[5]
        {
            "筛选品质--全部--",
            QualityTypeCode.白色.ToString(),
            QualityTypeCode.绿色.ToString(),
            QualityTypeCode.蓝色.ToString(),
            QualityTypeCode.红色.ToString()
        };
        // Part filter entries follow the LQItemEquipmentType names in the same order as the ten
        // slot properties' 分类, with the catch-all entry at index 0.
        PartOptions = new string[11]
        {
            "筛选部位--全部--",
            LQItemEquipmentType.球衣.ToString(),
            LQItemEquipmentType.牙套.ToString(),
            LQItemEquipmentType.球裤.ToString(),
            LQItemEquipmentType.球袜.ToString(),
            LQItemEquipmentType.护踝.ToString(),
            LQItemEquipmentType.护肘.ToString(),
            LQItemEquipmentType.护指.ToString(),
            LQItemEquipmentType.护腕.ToString(),
            LQItemEquipmentType.篮球.ToString(),
            LQItemEquipmentType.球鞋.ToString()
        };
        总页数 = 1;
        当前页 = 1;
        // Commands exist only from here on. Before OnStart every command property is null.
        上一页按钮 = new DelegateCommand(点击上一页);
        下一页按钮 = new DelegateCommand(点击下一页);
        仓库按钮 = new DelegateCommand(点击仓库按钮);
        一键出售白色按钮 = new DelegateCommand(点击一键出售白色按钮);
        一键出售绿色按钮 = new DelegateCommand(点击一键出售绿色按钮);
        一键出售蓝色按钮 = new DelegateCommand(点击一键出售蓝色按钮);
        一键出售红色按钮 = new DelegateCommand(点击一键出售红色按钮);
        // Each slot command captures its own constant SlotTypeId, so all five share the single
        // 切换装备组 path.
        切换装备1 = new DelegateCommand(delegate
        {
            切换装备组(SlotTypeId.背包1);
        });
        切换装备2 = new DelegateCommand(delegate
        {
            切换装备组(SlotTypeId.背包2);
        });
        切换装备3 = new DelegateCommand(delegate
        {
            切换装备组(SlotTypeId.背包3);
        });
        切换装备4 = new DelegateCommand(delegate
        {
            切换装备组(SlotTypeId.背包4);
        });
        切换装备5 = new DelegateCommand(delegate
        {
            切换装备组(SlotTypeId.背包5);
        });
    }

    /// <summary>
    /// Only the request is sent here. The slot contents and ActiveSlotId change when the
    /// equipped-list reply arrives.
    /// </summary>
    private void 切换装备组(SlotTypeId slotTypeId)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表, (byte)slotTypeId);
    }

    /// <summary>
    /// The four sale handlers differ only in the quality byte they send. Their completion event
    /// resets paging and re-queries.
    /// </summary>
    private void 点击一键出售白色按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.白色);
    }

    private void 点击一键出售绿色按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.绿色);
    }

    private void 点击一键出售蓝色按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.蓝色);
    }

    private void 点击一键出售红色按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)QualityTypeCode.红色);
    }

    /// <summary>
    /// Switching IsLock changes which items the query returns, so paging goes back to page 1 of 1
    /// before the new query is sent.
    /// </summary>
    private void 点击仓库按钮()
    {
        IsLock = !IsLock;
        总页数 = 1;
        当前页 = 1;
        查询数据();
    }

    /// <summary>
    /// The check uses the last server-reported 总页数. With 当前页 3 and 总页数 3 only the message is shown;
    /// with 当前页 2 the page becomes 3 and a query is sent.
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
    /// Pages start at 1, so at page 1 only the message is shown and no request is made.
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

    private void On洪荒_装备_已装备列表(EventData response)
    {
        // Every slot is cleared first so that slots missing from the reply show as empty rather
        // than keeping items from the previous slot group.
        foreach (ItemViewModel item in 已装备列表)
        {
            item.Reset();
        }
        // Each entry of the list under key 1 is used as a dictionary, and it fills the first slot
        // whose 分类 equals the entry's key 14.
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> dic in list)
            {
                GameUtils.TryReadDic(dic, 14, out LQItemEquipmentType equipmentType);
                已装备列表.FirstOrDefault((p) => p.分类 == equipmentType)?.Update(dic);
            }
        }

        // The server's slot id from key 2 becomes ActiveSlotId. Both 切换装备组 and OnShowStart's
        // request without a slot argument end up here.
        GameUtils.TryReadDic(response.Parameters, 2, out SlotTypeId slotTypeId);
        ActiveSlotId = slotTypeId;
        Debug.LogFormat("On洪荒_装备_已装备列表:{0},{1}", list?.Count, ActiveSlotId);
    }

    private void On洪荒_装备_未装备列表(EventData response)
    {
        // The list is cleared before the new items are added, so each reply replaces the whole
        // page rather than adding to it.
        ItemList.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, 0, out ObjectId id);
                GameUtils.TryReadDic(item, 13, out bool unlockState);
                GameUtils.TryReadDic(item, 14, out LQItemEquipmentType equipmentType);
                ItemViewModel viewModel = new ItemViewModel();
                viewModel.Update(item);
                ItemList.Add(viewModel);
            }
        }

        // Paging state always comes from the reply's keys 2 and 3 and overrides whatever the
        // paging buttons set locally.
        GameUtils.TryReadDic(response.Parameters, 2, out int page);
        GameUtils.TryReadDic(response.Parameters, 3, out int pageCount);
        当前页 = page;
        总页数 = pageCount;
    }

    public int LevelIndex
    {
        get
        {
            return _levelIndex;
        }
        set
        {
            // The comparison has to happen before SetProperty because the field already holds the
            // new value afterwards. Re-selecting the same filter therefore sends no query. A
            // changed filter re-queries at the current 当前页 without resetting it.
            var need = value != _levelIndex;
            SetProperty(ref _levelIndex, value, "LevelIndex");
            if (need)
            {
                查询数据();
            }
        }
    }

    public int QualityIndex
    {
        get
        {
            return _qualityIndex;
        }
        set
        {
            var need = value != _qualityIndex;
            SetProperty(ref _qualityIndex, value, "QualityIndex");
            if (need)
            {
                查询数据();
            }
        }
    }

    public int PartIndex
    {
        get
        {
            return _partIndex;
        }
        set
        {
            var need = value != _partIndex;
            SetProperty(ref _partIndex, value, "PartIndex");
            if (need)
            {
                查询数据();
            }
        }
    }

    /// <summary>
    /// The setter is public for binding, but within this class it is only assigned from the
    /// equipped-list reply.
    /// </summary>
    public SlotTypeId ActiveSlotId
    {
        get
        {
            return _activeSlotId;
        }
        set
        {
            SetProperty(ref _activeSlotId, value, "ActiveSlotId");
        }
    }

    public string[] LevelOptions
    {
        get
        {
            return _levelOptions;
        }
        set
        {
            SetProperty(ref _levelOptions, value, "LevelOptions");
        }
    }

    public string[] QualityOptions
    {
        get
        {
            return _qualityOptions;
        }
        set
        {
            SetProperty(ref _qualityOptions, value, "QualityOptions");
        }
    }

    public string[] PartOptions
    {
        get
        {
            return _partOptions;
        }
        set
        {
            SetProperty(ref _partOptions, value, "PartOptions");
        }
    }

    public bool IsLock
    {
        get
        {
            return _isLock;
        }
        set
        {
            SetProperty(ref _isLock, value, "IsLock");
        }
    }

    public int 总页数
    {
        get
        {
            return _总页数;
        }
        set
        {
            SetProperty(ref _总页数, value, "总页数");
        }
    }

    public int 当前页
    {
        get
        {
            return _当前页;
        }
        set
        {
            SetProperty(ref _当前页, value, "当前页");
        }
    }

    public Peppermint.DataBinding.ICommand 上一页按钮
    {
        get
        {
            return _上一页按钮;
        }
        set
        {
            SetProperty(ref _上一页按钮, value, "上一页按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 下一页按钮
    {
        get
        {
            return _下一页按钮;
        }
        set
        {
            SetProperty(ref _下一页按钮, value, "下一页按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 仓库按钮
    {
        get
        {
            return _仓库按钮;
        }
        set
        {
            SetProperty(ref _仓库按钮, value, "仓库按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 切换装备1
    {
        get
        {
            return _切换装备1;
        }
        set
        {
            SetProperty(ref _切换装备1, value, "切换装备1");
        }
    }

    public Peppermint.DataBinding.ICommand 切换装备2
    {
        get
        {
            return _切换装备2;
        }
        set
        {
            SetProperty(ref _切换装备2, value, "切换装备2");
        }
    }

    public Peppermint.DataBinding.ICommand 切换装备3
    {
        get
        {
            return _切换装备3;
        }
        set
        {
            SetProperty(ref _切换装备3, value, "切换装备3");
        }
    }

    public Peppermint.DataBinding.ICommand 切换装备4
    {
        get
        {
            return _切换装备4;
        }
        set
        {
            SetProperty(ref _切换装备4, value, "切换装备4");
        }
    }

    public Peppermint.DataBinding.ICommand 切换装备5
    {
        get
        {
            return _切换装备5;
        }
        set
        {
            SetProperty(ref _切换装备5, value, "切换装备5");
        }
    }

    public Peppermint.DataBinding.ICommand 一键出售白色按钮
    {
        get
        {
            return _一键出售白色按钮;
        }
        set
        {
            SetProperty(ref _一键出售白色按钮, value, "一键出售白色按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 一键出售绿色按钮
    {
        get
        {
            return _一键出售绿色按钮;
        }
        set
        {
            SetProperty(ref _一键出售绿色按钮, value, "一键出售绿色按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 一键出售蓝色按钮
    {
        get
        {
            return _一键出售蓝色按钮;
        }
        set
        {
            SetProperty(ref _一键出售蓝色按钮, value, "一键出售蓝色按钮");
        }
    }

    public Peppermint.DataBinding.ICommand 一键出售红色按钮
    {
        get
        {
            return _一键出售红色按钮;
        }
        set
        {
            SetProperty(ref _一键出售红色按钮, value, "一键出售红色按钮");
        }
    }

    /// <summary>
    /// Used both as a row in ItemList and as a fixed slot. Update fills it from a server
    /// dictionary, Reset empties a slot, and its 按钮 asks the server to activate the item by Id.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// This is a plain field, so changing it raises no change notification. 点击按钮 reads it to
        /// decide whether anything is equipped.
        /// </summary>
        public ObjectId Id;

        private Color _颜色;

        private LQItemEquipmentType _分类;

        private string _名字;

        private int _等级;

        private int _拥有数量;

        private int _升级需要数量;

        private QualityTypeCode _品质;

        private Peppermint.DataBinding.ICommand _按钮;

        public ItemViewModel()
        {
            按钮 = new DelegateCommand(点击按钮);
        }

        /// <summary>
        /// 分类, 拥有数量, 升级需要数量 and 按钮 are left unchanged, so the slot keeps its part type and its
        /// command.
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
        /// Keys used: 0 for the id, 3 for the name, 14 for the part, 4 for the level and 7 for the
        /// quality. 拥有数量 and 升级需要数量 are not read.
        /// </summary>
        public void Update(Dictionary<byte, object> dic)
        {
            GameUtils.TryReadDic(dic, 0, out ObjectId id);
            GameUtils.TryReadDic(dic, 3, out string name);
            GameUtils.TryReadDic(dic, 14, out LQItemEquipmentType equipmentType);
            GameUtils.TryReadDic(dic, 4, out int level);
            GameUtils.TryReadDic(dic, 7, out QualityTypeCode quality);
            Id = id;
            名字 = name;
            品质 = quality;
            等级 = level;
            // The colour is always derived from the quality just read, so the two cannot disagree
            // after an update.
            颜色 = GameUtils.ToQualityColor(quality);
            分类 = equipmentType;
        }

        /// <summary>
        /// Checks run in order: first the connection state, which shows the status and the
        /// reconnect count, then an empty Id, such as a slot after Reset. Only when both pass is
        /// the activation request sent with this item's Id.
        /// </summary>
        private void 点击按钮()
        {
            if (NetworkFactory.StatusCode != ExitGames.Client.Photon.StatusCode.Connected)
            {
                小提示视图.ShowMessage(string.Format("网络状态异常：{0},{1}", NetworkFactory.StatusCode, 网络重连视图.AutoConnectAmount));
            }
            else if (Id == ObjectId.Empty)
            {
                小提示视图.ShowMessage("该部位还未装备");
            }
            else
            {
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, Id);
            }
        }

        public Color 颜色
        {
            get
            {
                return _颜色;
            }
            set
            {
                SetProperty(ref _颜色, value, "颜色");
            }
        }

        public LQItemEquipmentType 分类
        {
            get
            {
                return _分类;
            }
            set
            {
                SetProperty(ref _分类, value, "分类");
            }
        }

        public string 名字
        {
            get
            {
                return _名字;
            }
            set
            {
                SetProperty(ref _名字, value, "名字");
            }
        }

        public int 等级
        {
            get
            {
                return _等级;
            }
            set
            {
                SetProperty(ref _等级, value, "等级");
            }
        }

        public int 拥有数量
        {
            get
            {
                return _拥有数量;
            }
            set
            {
                SetProperty(ref _拥有数量, value, "拥有数量");
            }
        }

        public int 升级需要数量
        {
            get
            {
                return _升级需要数量;
            }
            set
            {
                SetProperty(ref _升级需要数量, value, "升级需要数量");
            }
        }

        public QualityTypeCode 品质
        {
            get
            {
                return _品质;
            }
            set
            {
                SetProperty(ref _品质, value, "品质");
            }
        }

        public Peppermint.DataBinding.ICommand 按钮
        {
            get
            {
                return _按钮;
            }
            set
            {
                SetProperty(ref _按钮, value, "按钮");
            }
        }
    }

    /// <summary>
    /// Holds the ten slot properties in a fixed order and stays empty until OnStart fills it. All
    /// slot handlers look items up here by 分类 or Id.
    /// </summary>
    private List<ItemViewModel> 已装备列表 = new List<ItemViewModel>();

    /// <summary>
    /// Each slot starts with the same placeholder values as Reset except 品质, and its 分类 decides
    /// which server items it receives.
    /// </summary>
    public ItemViewModel 武器 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.球衣
    };


    public ItemViewModel 项链 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.牙套
    };


    public ItemViewModel 头盔 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.球裤
    };


    public ItemViewModel 护甲 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.球袜
    };


    public ItemViewModel 护肩 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.护踝
    };


    public ItemViewModel 护手 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.护肘
    };


    public ItemViewModel 戒指 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.护指
    };


    public ItemViewModel 腰带 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.护腕
    };


    public ItemViewModel 护腿 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.篮球
    };


    public ItemViewModel 鞋子 { get; set; } = new ItemViewModel
    {
        名字 = "无",
        等级 = 0,
        颜色 = Color.white,
        分类 = LQItemEquipmentType.球鞋
    };


    /// <summary>
    /// The view binds to this observable list. Only the unequipped-list, add and delete handlers
    /// change it.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    /// <summary>
    /// First the equipped list is requested without a slot argument, and the server's reply reports
    /// which slot is active. Then the filtered list is queried with the current filters and page.
    /// </summary>
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表);
        查询数据();
    }

    private void 查询数据()
    {
        Debug.LogFormat("查询数据:{0},{1},{2},{3},{4}", LevelIndex, QualityIndex, PartIndex, IsLock, 当前页);
        // Arguments are sent in a fixed order: the level, quality and part indexes as bytes, then
        // IsLock, then 当前页.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_未装备列表, (byte)LevelIndex, (byte)QualityIndex, (byte)PartIndex, IsLock, 当前页);
    }
}
