/*
 * Drives an inventory and equipment screen from server events, keeping an observable list of bag
 * items, ten fixed equipment slots and the bag's capacity and occupancy counts. While the
 * component is enabled it listens for sub-events, and each handler reads numbered keys from the
 * event's parameter dictionary to add, update, reset or remove item views. OnStart must fill 已装备列表
 * and give each slot its equipment type before any equipped-item event can match a slot. Clicking
 * an item, switching pages or upgrading the bag sends an operation request, and the server's reply
 * comes back through these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 修真_背包视图 : BaseViewModel<修真_背包视图>
{
    /// <summary>
    /// Backing field for 当前页面. OnStart sets it to 页面1, and OnShowStart re-sends the request for
    /// whichever page it holds.
    /// </summary>
    PageTab _当前页面;
    private ICommand _页面1按钮;
    private ICommand _页面2按钮;
    private ICommand _升级背包按钮;

    /// <summary>
    /// Every listener added here is removed in OnDisable with the same code and handler, so keep
    /// the two methods in step when an event is added.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_装备_已装备列表,
            On洪荒_装备_已装备列表
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_道具列表,
            On洪荒_道具列表
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_装备_删除_未激活,
            On洪荒_装备_删除_未激活
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_装备_删除_已激活,
            On洪荒_装备_删除_已激活
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_装备_添加_已激活,
            On洪荒_装备_添加_已激活
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_装备_添加_未激活,
            On洪荒_装备_添加_未激活
        );
        
        NetworkFactory.AddSubEventListener(
            SubEventCode.修真_升级背包完成,
            On修真_升级背包完成
        );
        NetworkFactory.AddSubEventListener(
            SubEventCode.修真_背包占用数量变更,
            On修真_背包占用数量变更
        );
        
        
        NetworkFactory.AddSubEventListener(
            SubEventCode.洪荒_道具_数量变更,
            On洪荒_道具_数量变更
        );
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_装备_已装备列表,
            On洪荒_装备_已装备列表
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_道具列表,
            On洪荒_道具列表
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_装备_删除_未激活,
            On洪荒_装备_删除_未激活
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_装备_删除_已激活,
            On洪荒_装备_删除_已激活
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_装备_添加_已激活,
            On洪荒_装备_添加_已激活
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_装备_添加_未激活,
            On洪荒_装备_添加_未激活
        );
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.修真_升级背包完成,
            On修真_升级背包完成
        );
        
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.修真_背包占用数量变更,
            On修真_背包占用数量变更
        );
       
        
       
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.洪荒_道具_数量变更,
            On洪荒_道具_数量变更
        );
    }

    /// <summary>
    /// Key 1 is the item id and key 2 the new count; a count of 0 or less drops the entry, and an
    /// id not in the bag is ignored.
    /// </summary>
    private void On洪荒_道具_数量变更(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId _itemId);
        GameUtils.TryReadDic(response.Parameters, 2, out int _num);
        var _vm = 背包物品列表.FirstOrDefault(p => p.Id == _itemId);
        if (_vm != null)
        {
            _vm.数量 = _num;
            if (_vm.数量 <= 0)
            {
                背包物品列表.Remove(_vm);
            }
        }
    }
    
    /// <summary>
    /// Key 1 carries the new occupied-cell count.
    /// </summary>
    void On修真_背包占用数量变更(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out int Count);
        格子占用数 = Count;
    }
    
    /// <summary>
    /// Key 1 carries the bag's new cell count after the upgrade.
    /// </summary>
    private void On修真_升级背包完成(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out int Count);
        背包格子数 = Count;
    }
    
    
    
    
    /// <summary>
    /// The whole parameter dictionary is passed to Update, which reads keys 0, 41, 5 and 7; key 0
    /// is read here only for the log line.
    /// </summary>
    void On洪荒_装备_添加_未激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 0, out ObjectId _id);
        Debug.LogFormat("On洪荒_装备_添加_未激活{0}", _id);
        背包物品视图 _vm = new 背包物品视图();
        _vm.Update(response.Parameters.ToDic());
        _vm.按钮 = new DelegateCommand(
            () =>
            {
                点击道具按钮(_vm);
            }
        );
        背包物品列表.Add(_vm);
    }

    /// <summary>
    /// The slot is chosen by equipment type at key 14, not by id, so a new item simply overwrites
    /// what the slot showed; with no matching slot only the log line runs.
    /// </summary>
    void On洪荒_装备_添加_已激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 14, out HHItemEquipmentType _equipmentType);
        Debug.LogFormat("On洪荒_装备_添加_已激活{0}", _equipmentType);
        var _vm = 已装备列表.FirstOrDefault(p => p.装备类型 == _equipmentType);
        if (_vm == null)
        {
            Debug.LogFormat("not found vm");
        }
        else
        {
            Debug.LogFormat("found vm");
        }
        _vm?.Update(response.Parameters.ToDic());
    }

    /// <summary>
    /// The id is read from key 1 here, while added items carry their id at key 0.
    /// </summary>
    void On洪荒_装备_删除_未激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId _id);
        Debug.LogFormat("On洪荒_装备_删除_未激活{0}", _id);
        var _vm = 背包物品列表.FirstOrDefault(p => p.Id == _id);
        if (_vm != null)
        {
            背包物品列表.Remove(_vm);
        }
    }

    /// <summary>
    /// The slot is found by id, and Reset only clears Id and 是否有物品, so the picture name and count
    /// keep their old values.
    /// </summary>
    void On洪荒_装备_删除_已激活(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out ObjectId _id);
        Debug.LogFormat("On洪荒_装备_删除_已激活{0}", _id);
        var _vm = 已装备列表.FirstOrDefault(p => p.Id == _id);
        _vm?.Reset();
    }

    void On洪荒_道具列表(EventData response)
    {
        // Clearing first makes the list reflect only this response; if key 1 is missing, the bag
        // stays empty.
        背包物品列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList _list))
        {
            // Each element is cast to Dictionary<byte, object>, so an element of another type
            // throws InvalidCastException.
            foreach (Dictionary<byte, object> _subDic in _list)
            {
                GameUtils.TryReadDic(_subDic, 7, out QualityTypeCode _quality);
                背包物品视图 _vm = new 背包物品视图();
                _vm.Update(_subDic);
                _vm.外框颜色 = GameUtils.ToQualityColor(_quality);
                _vm.按钮 = new DelegateCommand(
                    () =>
                    {
                        点击道具按钮(_vm);
                    }
                );
                背包物品列表.Add(_vm);
            }
        }

        // Keys 2 and 3 carry the cell count and the occupied count that the bag header binds to.
        GameUtils.TryReadDic(response.Parameters, 2, out int 背包格子数量);
        GameUtils.TryReadDic(response.Parameters, 3, out int 格子已占用数量);
        this.背包格子数 = 背包格子数量;
        this.格子占用数 = 格子已占用数量;
        UnityEngine.Debug.LogFormat("收到了道具列表:" + this.背包物品列表.Count);
    }

    /// <summary>
    /// Bag items and equipment slots share this command: the server receives only the item id and
    /// answers with the add or remove events above.
    /// </summary>
    void 点击道具按钮(背包物品视图 _vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备穿戴或脱下, _vm.Id);
    }
    
    void On洪荒_装备_已装备列表(EventData response)
    {
        // Resetting every slot first means a slot type absent from the response shows as empty.
        已装备列表.ForEach(p => p.Reset());
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList _list))
        {
            foreach (Dictionary<byte,object> _subDic in _list)
            {
                GameUtils.TryReadDic(_subDic, 14, out HHItemEquipmentType 装备类型);
                // Entries are matched to slots by the type at key 14; an entry whose type has no
                // slot is skipped.
                已装备列表.FirstOrDefault(p => p.装备类型 == 装备类型)?.Update(_subDic);
            }
        }
        UnityEngine.Debug.LogFormat("On洪荒_装备_已装备列表 = " + _list?.Count);
    }
    
    
    protected override void OnStart()
    {
        // These types are what the type-based lookups in the handlers match against; the order of
        // the Add calls below affects only the list's order.
        武器.装备类型 = HHItemEquipmentType.武器;
        护甲.装备类型 = HHItemEquipmentType.护甲;
        护手.装备类型 = HHItemEquipmentType.护手;
        鞋子.装备类型 = HHItemEquipmentType.鞋子;
        头盔.装备类型 = HHItemEquipmentType.头盔;
        护肩.装备类型 = HHItemEquipmentType.护肩;
        护腿.装备类型 = HHItemEquipmentType.护腿;
        腰带.装备类型 = HHItemEquipmentType.腰带;
        戒指.装备类型 = HHItemEquipmentType.戒指;
        项链.装备类型 = HHItemEquipmentType.项链;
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
        // The foreach variable is a fresh variable on each pass, so each lambda captures its own
        // slot and each slot's button sends that slot's current Id.
        foreach (背包物品视图 _vm in 已装备列表)
        {
            _vm.按钮 = new DelegateCommand(
                () =>
                {
                    点击道具按钮(_vm);
                }
            );
        }

        页面1按钮 = new DelegateCommand(
            () =>
            {
                点击页面切换(PageTab.页面1);
            }
        );
        页面2按钮 = new DelegateCommand(
            () =>
            {
                点击页面切换(PageTab.页面2);
            }
        );
        // Set before OnShowStart runs, so the first showing requests page 1.
        当前页面 = PageTab.页面1;
        升级背包按钮 = new DelegateCommand(
            () =>
            {
                点击升级背包按钮();
            }
        );
    }
    
    void 点击升级背包按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_升级背包);
    }
    /// <summary>
    /// Page 1 asks for the full item list, answered by On洪荒_道具列表. Page 2 sends a filter request
    /// with page 0, quality 0, equipment type 0, ascending false and item type 1, with page and
    /// type cast to byte.
    /// </summary>
    void 点击页面切换(PageTab t)
    {
        this.当前页面 = t;
        if (t == PageTab.页面1)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具列表);
            return;
        }
        else if (t == PageTab.页面2)
        {
            int 页码 = 0;
            byte 品质筛选 = 0;
            int 装备类型筛选 = 0;
            bool 是否升序 = false;
            int 物品类型 = 1;
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_背包筛选请求
                , (byte)页码, 品质筛选, (byte)装备类型筛选, 是否升序, 物品类型);
        }
    }

    /// <summary>
    /// Each setter goes through SetProperty so bound views are notified of changes.
    /// </summary>
    public PageTab 当前页面 { get => _当前页面; set => SetProperty(ref _当前页面, value); }
    public ICommand 页面1按钮 { get => _页面1按钮; set => SetProperty(ref _页面1按钮, value); }
    public ICommand 页面2按钮 { get => _页面2按钮; set => SetProperty(ref _页面2按钮, value); }
    public ICommand 升级背包按钮 { get => _升级背包按钮; set => SetProperty(ref _升级背包按钮, value); }
    /// <summary>
    /// These ten instances are the same objects put into 已装備列表 in OnStart, so handler updates
    /// through the list show up through these bound properties.
    /// </summary>
    public 背包物品视图 武器 { get; set; } = new 背包物品视图();
    public 背包物品视图 护甲 { get; set; } = new 背包物品视图();
    public 背包物品视图 护手 { get; set; } = new 背包物品视图();
    public 背包物品视图 鞋子 { get; set; } = new 背包物品视图();
    public 背包物品视图 头盔 { get; set; } = new 背包物品视图();
    public 背包物品视图 护肩 { get; set; } = new 背包物品视图();
    public 背包物品视图 护腿 { get; set; } = new 背包物品视图();
    public 背包物品视图 腰带 { get; set; } = new 背包物品视图();
    public 背包物品视图 项链 { get; set; } = new 背包物品视图();
    public 背包物品视图 戒指 { get; set; } = new 背包物品视图();
    private int _背包格子数;
    public int 背包格子数 { get => _背包格子数; set => SetProperty(ref _背包格子数, value); }

    /// <summary>
    /// A plain List, not observable; views reach the slots through the named properties above.
    /// </summary>
    List<背包物品视图> 已装备列表 = new List<背包物品视图>();

    /// <summary>
    /// Get-only, so bindings keep one instance and handlers change its contents in place.
    /// </summary>
    public ObservableList<背包物品视图> 背包物品列表 { get; } = new ObservableList<背包物品视图>();

    private int _格子占用数;
    public int 格子占用数
    {
        get => _格子占用数;
        set => SetProperty(ref _格子占用数, value);
    }

    /// <summary>
    /// Backs one bag entry or one equipment slot. Id is a plain field, so changing it raises no
    /// change notification.
    /// </summary>
    public class 背包物品视图 : BindableObject
    {
        public ObjectId Id;
        private Color _外框颜色;
        private ICommand _按钮;
        private string _标签;
        private string _图片名;
        private int _数量;
        private bool _是否选中;
        private bool _是否有物品;
        private string _物品名;
        private string _物品描述;
        private HHItemEquipmentType _装备类型;
        public Color 外框颜色 { get => _外框颜色; set => SetProperty(ref _外框颜色, value); }
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
        public string 标签 { get => _标签; set => SetProperty(ref _标签, value); }
        public string 图片名 { get => _图片名; set => SetProperty(ref _图片名, value); }
        public int 数量 { get => _数量; set => SetProperty(ref _数量, value); }
        public bool 是否选中 { get => _是否选中; set => SetProperty(ref _是否选中, value); }
        public bool 是否有物品 { get => _是否有物品; set => SetProperty(ref _是否有物品, value); }
        public string 物品名 { get => _物品名; set => SetProperty(ref _物品名, value); }
        public string 物品描述 { get => _物品描述; set => SetProperty(ref _物品描述, value); }
        public HHItemEquipmentType 装备类型 { get => _装备类型; set => SetProperty(ref _装备类型, value); }

        /// <summary>
        /// Marks the view empty without clearing its picture, count or colour.
        /// </summary>
        public void Reset()
        {
            Id = ObjectId.Empty;
            this.是否有物品 = false;
        }
        /// <summary>
        /// Reads id at key 0, picture name at 41, count at 5 and quality at 7, which becomes the
        /// frame colour. 是否有物品 is set to true whether or not the reads found their keys; 标签, 物品名
        /// and 物品描述 are left unchanged.
        /// </summary>
        public void Update(Dictionary<byte, object> dic)
        {
            GameUtils.TryReadDic(dic, 0, out ObjectId _id);
            GameUtils.TryReadDic(dic, 41, out string _name);
            GameUtils.TryReadDic(dic, 5, out int _num);
            GameUtils.TryReadDic(dic, 7, out QualityTypeCode quality);
            this.外框颜色 = GameUtils.ToQualityColor(quality);
            this.Id = _id;
            this.是否有物品 = true;
            this.图片名 = _name;
            this.数量 = _num;
        }
    }

    /// <summary>
    /// Each showing re-requests the current page's data and the equipped list, so the screen
    /// refreshes from the server every time it opens.
    /// </summary>
    public override void OnShowStart()
    {
        点击页面切换(this.当前页面);
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表);
    }
    public void OnHide()
    {
        
    }
}
