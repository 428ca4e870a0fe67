/*
 * Drives an equipment screen with two parts: ten fixed slot entries for equipped items, and a
 * paged, filterable list of unequipped items. Both parts are filled from server sub-events.
 * OnEnable registers the handlers and OnDisable removes them. OnStart builds the slot list, filter
 * options and commands, and OnShowStart sends the first requests. Each change of a filter index,
 * the lock toggle, a page step or a finished bulk sale calls 查询数据, which sends the filters, lock
 * flag and page; the reply replaces ItemList and sets the page counters. Add and delete events
 * patch entries in place, matching slots by 分类 and list rows by Id.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class 西游装备视图 : BaseViewModel<西游装备视图>
{
    /// <summary>
    /// Each registration here has a matching removal in OnDisable, so a new event code needs a line
    /// in both methods.
    /// </summary>
    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);

        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);

        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);

    }
    void OnDisable()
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
    /// A bulk sale changes what the list holds, so paging restarts at page 1 of 1; the reply to
    /// 查询数据 then sets the real page count.
    /// </summary>
    private void On洪荒_装备_一键出售完成(EventData response)
    {
        当前页 = 1;
        总页数 = 1;
        查询数据();
    }

    /// <summary>
    /// Appends the new item to the end of the current page and leaves 当前页 and 总页数 as they are. The
    /// id read from key 0 is only logged, because Update reads key 0 again itself.
    /// </summary>
    private void On洪荒_装备_添加_未激活(EventData response)
    {
        GameUtils.TryReadDic<ObjectId>(response.Parameters, 0, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_添加_未激活{0}", id);
        var item = new ItemViewModel();
        item.Update(GameUtils.ToDic(response.Parameters));
        ItemList.Add(item);
    }

    /// <summary>
    /// Key 14 holds the category, and the slot entry with the same 分类 is overwritten. If no slot
    /// has that category, v is null and the event changes nothing.
    /// </summary>
    private void On洪荒_装备_添加_已激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 14, out XYItemEquipmentType equipmentType);
        Debug.LogFormat("On洪荒_装备_添加_已激活{0}", equipmentType);
        var v = 已装备列表.FirstOrDefault(p => p.分类 == equipmentType);
        v?.Update(GameUtils.ToDic(response.Parameters));
    }

    /// <summary>
    /// Delete events carry the id at key 1, while item dictionaries carry it at key 0. Only the
    /// first row with that Id is removed, and an unknown id is a no-op.
    /// </summary>
    private void On洪荒_装备_删除_未激活(EventData response)
    {
        GameUtils.TryReadDic<ObjectId>(response.Parameters, 1, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_删除_未激活{0}", id);
        var v = ItemList.FirstOrDefault(p => p.Id == id);
        if (v != null)
        {
            ItemList.Remove(v);
        }
    }

    /// <summary>
    /// The slot entry stays in 已装备列表 and is only reset to its placeholder, so all ten bound slots
    /// remain in place.
    /// </summary>
    private void On洪荒_装备_删除_已激活(EventData response)
    {
        GameUtils.TryReadDic<ObjectId>(response.Parameters, 1, out ObjectId id);
        Debug.LogFormat("On洪荒_装备_删除_已激活{0}", id);
        var v = 已装备列表.FirstOrDefault(p => p.Id == id);
        v?.Reset();
    }
    /// <summary>
    /// 已装备列表 holds the same instances as the slot properties, so updates made through the list show
    /// up in the bound properties. Assigning a new object to a slot property after this point would
    /// leave the list pointing at the old one.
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

        // The backing fields already hold 0, so the setters see no change and send no query here.
        LevelIndex = 0;
        QualityIndex = 0;
        PartIndex = 0;

        // Index 0 means all levels. The selected index itself is sent as a byte, so picking "30级"
        // sends 3, which makes the order of the entries part of the request.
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
        // Follows the same index scheme: 0 is all, and 1 to 4 are the four qualities in this
        // order. The index is sent, not the enum value.
        QualityOptions = new string[] {
            ("筛选品质--全部--"),
            QualityTypeCode.白色.ToString(),
            QualityTypeCode.绿色.ToString(),
            QualityTypeCode.蓝色.ToString(),
            QualityTypeCode.红色.ToString(),
       };
        // Index 0 is all, and 1 to 10 list the parts in the same order as the slot properties.
        PartOptions = new string[] {
            ("筛选部位--全部--") ,
            XYItemEquipmentType.武器.ToString(),
            XYItemEquipmentType.项链.ToString(),
            XYItemEquipmentType.头盔.ToString(),
            XYItemEquipmentType.护甲.ToString(),
            XYItemEquipmentType.护肩.ToString(),
            XYItemEquipmentType.护手.ToString(),
            XYItemEquipmentType.戒指.ToString(),
            XYItemEquipmentType.腰带.ToString(),
            XYItemEquipmentType.护腿.ToString(),
            XYItemEquipmentType.鞋子.ToString(),
            };

        总页数 = 1;
        当前页 = 1;
        上一页按钮 = new DelegateCommand(点击上一页);
        下一页按钮 = new DelegateCommand(点击下一页);
        仓库按钮 = new DelegateCommand(点击仓库按钮);
        一键出售白色按钮 = new DelegateCommand(点击一键出售白色按钮);
        一键出售绿色按钮 = new DelegateCommand(点击一键出售绿色按钮);
        一键出售蓝色按钮 = new DelegateCommand(点击一键出售蓝色按钮);
        一键出售红色按钮 = new DelegateCommand(点击一键出售红色按钮);
        // Each lambda captures a fixed group, sending bytes 0 to 4 through 切换装备组.
        切换装备1 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包1); });
        切换装备2 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包2); });
        切换装备3 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包3); });
        切换装备4 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包4); });
        切换装备5 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包5); });
    }

    /// <summary>
    /// The active group changes only when the reply arrives; On洪荒_装备_已装备列表 then reads it from key 2
    /// into ActiveSlotId.
    /// </summary>
    private void 切换装备组(SlotTypeId slotTypeId)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表, (byte)slotTypeId);
    }

    /// <summary>
    /// Sends the quality enum as a byte with no confirmation step. The finished sale comes back as
    /// 一键出售完成, which re-queries the list.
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
    /// IsLock is sent as the fourth query parameter. Flipping it changes the result set, so paging
    /// restarts at page 1.
    /// </summary>
    private void 点击仓库按钮()
    {
        IsLock = !IsLock;
        总页数 = 1;
        当前页 = 1;
        查询数据();
    }
    /// <summary>
    /// Checks against 总页数 from the last reply, so page 3 of 3 shows a message and sends nothing.
    /// The increment happens before the reply, and the reply then overwrites 当前页 with the server's
    /// value.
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
    /// Page 1 is the lower bound; from page 2 the method sends a request for page 1.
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
    /// Every slot is reset first, so a slot missing from the reply shows its placeholder instead of
    /// stale data. Reply items are matched to slots by key 14, and an item whose category no slot
    /// has is dropped. If key 1 is missing, list is null and the log prints an empty count.
    /// </summary>
    private void On洪荒_装备_已装备列表(EventData response)
    {
        foreach (var i in 已装备列表)
        {
            i.Reset();
        }
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, 14, out XYItemEquipmentType equipmentType);
                var v = 已装备列表.FirstOrDefault(p => p.分类 == equipmentType);
                v?.Update(item);
            }
        }
        GameUtils.TryReadDic(response.Parameters, 2, out SlotTypeId slotTypeId);
        ActiveSlotId = slotTypeId;
        Debug.LogFormat("On洪荒_装备_已装备列表:" + list?.Count + "," + ActiveSlotId);
    }

    /// <summary>
    /// These values are sent as bytes by 切换装备组 and read back from key 2 of the equipped-list reply.
    /// </summary>
    public enum SlotTypeId : byte
    {
        背包1 = 0,
        背包2 = 1,
        背包3 = 2,
        背包4 = 3,
        背包5 = 4
    }

    private List<ItemViewModel> 已装备列表 = new List<ItemViewModel>();
    /// <summary>
    /// The placeholder matches what Reset produces. 分类 is fixed per slot, and Reset keeps it, so
    /// lookups by category still find the slot after a reset.
    /// </summary>
    public ItemViewModel 武器 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.武器 };
    public ItemViewModel 项链 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.项链 };
    public ItemViewModel 头盔 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.头盔 };
    public ItemViewModel 护甲 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.护甲 };
    public ItemViewModel 护肩 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.护肩 };
    public ItemViewModel 护手 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.护手 };
    public ItemViewModel 戒指 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.戒指 };
    public ItemViewModel 腰带 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.腰带 };
    public ItemViewModel 护腿 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.护腿 };
    public ItemViewModel 鞋子 { get; set; } = new ItemViewModel() { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = XYItemEquipmentType.鞋子 };

    /// <summary>
    /// The whole page is replaced rather than merged. The page numbers from keys 2 and 3 go into
    /// locals that shadow the properties, which is why the assignments below use this.
    /// </summary>
    private void On洪荒_装备_未装备列表(EventData response)
    {
        ItemList.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic<ObjectId>(item, 0, out ObjectId Id);
                GameUtils.TryReadDic<bool>(item, 13, out bool isLock);
                GameUtils.TryReadDic<XYItemEquipmentType>(item, 14, out XYItemEquipmentType 分类);

                var itemViewModel = new ItemViewModel();
                itemViewModel.Update(item);
                ItemList.Add(itemViewModel);
            }
        }
        GameUtils.TryReadDic(response.Parameters, 2, out int 当前页);
        GameUtils.TryReadDic(response.Parameters, 3, out int 总页数);
        this.当前页 = 当前页;
        this.总页数 = 总页数;
    }


    /// <summary>
    /// A bindable entry used both for the ten equipment slots and for the rows of ItemList. Every
    /// member raises change notifications through SetProperty except Id.
    /// </summary>
    public class ItemViewModel : BindableObject
    {

        /// <summary>
        /// A plain field, so changing it notifies no binding. ObjectId.Empty marks an empty slot
        /// for 点击按钮.
        /// </summary>
        public ObjectId Id;
        public Color 颜色
        {
            get => _颜色;
            set => SetProperty(ref _颜色, value);
        }
        private Color _颜色;

        public XYItemEquipmentType 分类
        {
            get => _分类;
            set => SetProperty(ref _分类, value);
        }
        private XYItemEquipmentType _分类;
        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }
        private string _名字;

        public int 等级
        {
            get => _等级;
            set => SetProperty(ref _等级, value);
        }
        private int _等级;

        public int 拥有数量
        {
            get => _拥有数量;
            set => SetProperty(ref _拥有数量, value);
        }
        private int _拥有数量;

        public int 升级需要数量
        {
            get => _升级需要数量;
            set => SetProperty(ref _升级需要数量, value);
        }
        private int _升级需要数量;
        public QualityTypeCode 品质
        {
            get => _品质;
            set => SetProperty(ref _品质, value);
        }
        private QualityTypeCode _品质;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }
        private ICommand _按钮;

        public ItemViewModel()
        {
            按钮 = new DelegateCommand(点击按钮);
        }
        /// <summary>
        /// Clears the display fields and Id but keeps 分类, so the slot still matches its category.
        /// 拥有数量 and 升级需要数量 are left unchanged.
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
        /// Reads id from key 0, name from 3, category from 14, level from 4 and quality from 7, and
        /// 颜色 is derived from the quality. The return values of the reads are ignored, so every
        /// field is assigned whatever each out variable holds.
        /// </summary>
        public void Update(Dictionary<byte, object> dic)
        {
            GameUtils.TryReadDic(dic, 0, out ObjectId Id);
            GameUtils.TryReadDic(dic, 3, out string 名字);
            GameUtils.TryReadDic(dic, 14, out XYItemEquipmentType 分类);
            GameUtils.TryReadDic(dic, 4, out int 等级);
            GameUtils.TryReadDic(dic, 7, out QualityTypeCode 品质);
            this.Id = Id;
            this.名字 = 名字;
            this.品质 = 品质;
            this.等级 = 等级;
            this.颜色 = 品质.ToQualityColor();
            this.分类 = 分类;
        }

        /// <summary>
        /// Checks the connection state first and the empty slot second, and only then sends the
        /// activate request with Id.
        /// </summary>
        private void 点击按钮()
        {
            if (NetworkFactory.StatusCode != StatusCode.Connect)
            {
                小提示视图.ShowMessage($"网络状态异常：{NetworkFactory.StatusCode},{网络重连视图.AutoConnectAmount}");
                return;
            }
            if (Id == ObjectId.Empty)
            {
                小提示视图.ShowMessage($"该部位还未装备");
                return;
            }
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, Id);
        }
    }


    private int _levelIndex;
    private int _qualityIndex;

    private int _partIndex;

    private SlotTypeId _activeSlotId;

    private string[] _levelOptions;

    private string[] _qualityOptions;

    private string[] _partOptions;


    private bool _isLock;

    private int _总页数;
    private int _当前页;



    private ICommand _上一页按钮;
    private ICommand _下一页按钮;

    private ICommand _仓库按钮;

    private ICommand _切换装备1;
    private ICommand _切换装备2;
    private ICommand _切换装备3;
    private ICommand _切换装备4;
    private ICommand _切换装备5;

    private ICommand _一键出售白色按钮;
    private ICommand _一键出售绿色按钮;
    private ICommand _一键出售蓝色按钮;
    private ICommand _一键出售红色按钮;


    /// <summary>
    /// changed is computed before SetProperty, because afterwards the field already equals value.
    /// 当前页 is kept, so switching the filter while on page 4 requests page 4 of the new results.
    /// </summary>
    public int LevelIndex
    {
        get => _levelIndex;
        set
        {
            var changed = value != _levelIndex;
            SetProperty(ref _levelIndex, value);
            if (changed)
            {
                查询数据();
            }
        }
    }
    public int QualityIndex
    {
        get => _qualityIndex;
        set
        {
            var changed = value != _qualityIndex;
            SetProperty(ref _qualityIndex, value);
            if (changed)
            {
                查询数据();
            }
        }
    }
    public int PartIndex
    {
        get => _partIndex;
        set
        {
            var changed = value != _partIndex;
            SetProperty(ref _partIndex, value);
            if (changed)
            {
                查询数据();
            }
        }
    }

    /// <summary>
    /// Set only from equipped-list replies, never directly by the switch commands.
    /// </summary>
    public SlotTypeId ActiveSlotId
    {
        get => _activeSlotId;
        set => SetProperty(ref _activeSlotId, value);
    }

    public string[] LevelOptions
    {
        get => _levelOptions;
        set => SetProperty(ref _levelOptions, value);
    }

    public string[] QualityOptions
    {
        get => _qualityOptions;
        set => SetProperty(ref _qualityOptions, value);
    }

    public string[] PartOptions
    {
        get => _partOptions;
        set => SetProperty(ref _partOptions, value);
    }

    public bool IsLock
    {
        get => _isLock;
        set => SetProperty(ref _isLock, value);
    }

    /// <summary>
    /// Unlike the filter indexes, setting a page counter sends no query; only the handlers and
    /// buttons call 查询数据.
    /// </summary>
    public int 总页数
    {
        get => _总页数;
        set => SetProperty(ref _总页数, value);
    }

    public int 当前页
    {
        get => _当前页;
        set => SetProperty(ref _当前页, value);
    }

    public ICommand 上一页按钮
    {
        get => _上一页按钮;
        set => SetProperty(ref _上一页按钮, value);
    }

    public ICommand 下一页按钮
    {
        get => _下一页按钮;
        set => SetProperty(ref _下一页按钮, value);
    }

    public ICommand 仓库按钮
    {
        get => _仓库按钮;
        set => SetProperty(ref _仓库按钮, value);
    }

    public ICommand 切换装备1
    {
        get => _切换装备1;
        set => SetProperty(ref _切换装备1, value);
    }

    public ICommand 切换装备2
    {
        get => _切换装备2;
        set => SetProperty(ref _切换装备2, value);
    }

    public ICommand 切换装备3
    {
        get => _切换装备3;
        set => SetProperty(ref _切换装备3, value);
    }

    public ICommand 切换装备4
    {
        get => _切换装备4;
        set => SetProperty(ref _切换装备4, value);
    }

    public ICommand 切换装备5
    {
        get => _切换装备5;
        set => SetProperty(ref _切换装备5, value);
    }

    public ICommand 一键出售白色按钮
    {
        get => _一键出售白色按钮;
        set => SetProperty(ref _一键出售白色按钮, value);
    }

    public ICommand 一键出售绿色按钮
    {
        get => _一键出售绿色按钮;
        set => SetProperty(ref _一键出售绿色按钮, value);
    }

    public ICommand 一键出售蓝色按钮
    {
        get => _一键出售蓝色按钮;
        set => SetProperty(ref _一键出售蓝色按钮, value);
    }

    public ICommand 一键出售红色按钮
    {
        get => _一键出售红色按钮;
        set => SetProperty(ref _一键出售红色按钮, value);
    }

    /// <summary>
    /// A getter-only list that handlers clear and fill in place, so the binding always sees the
    /// same instance.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    /// <summary>
    /// The equipped-list request carries no group argument, and it is followed by the first
    /// unequipped-list query with the current filters and page.
    /// </summary>
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表);
        查询数据();
    }

    /// <summary>
    /// Parameter order is level, quality and part index as bytes, then the lock flag, then the page
    /// as an int. The replies arrive through On洪荒_装备_未装备列表.
    /// </summary>
    private void 查询数据()
    {
        Debug.LogFormat("查询数据:{0},{1},{2},{3},{4}", LevelIndex, QualityIndex, PartIndex, IsLock, 当前页);
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_未装备列表, (byte)LevelIndex, (byte)QualityIndex, (byte)PartIndex, IsLock, 当前页);
    }
}
