/*
 * Holds the bindable list of 功法 entries and the current filter, fills the list from server events
 * and sends list, filter and upgrade requests. A full list event clears and rebuilds 功法物品列表, while
 * an add-or-update event patches one entry matched by ItemId or inserts it at the top. Each entry
 * carries its own 按钮 command that sends an upgrade request for that entry's ItemId. The filter
 * buttons set 当前功法 and ask the server for a filtered list, so filtering happens by request and
 * never on the client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 功法
/// </summary>
public class 修真_功法视图 : BaseViewModel<修真_功法视图>
{
    #region //视图--绑定属性

    /// <summary>
    /// Both event handlers write to this list. Entries are matched by ItemId when patching, and if
    /// an ItemId appears twice only the first match is updated.
    /// </summary>
    public ObservableList<功法物品视图> 功法物品列表 { get; } = new ObservableList<功法物品视图>();

    private 功法筛选条件 _当前功法;

    /// <summary>
    /// Set only by OnStart and 点击功法切换. It records which filter was last requested and does not
    /// filter 功法物品列表 itself.
    /// </summary>
    public 功法筛选条件 当前功法
    {
        get => _当前功法;
        set => SetProperty(ref _当前功法, value);
    }

    private ICommand _剑法按钮;

    public ICommand 剑法按钮
    {
        get => _剑法按钮;
        set => SetProperty(ref _剑法按钮, value);
    }

    private ICommand _盾法按钮;

    public ICommand 盾法按钮
    {
        get => _盾法按钮;
        set => SetProperty(ref _盾法按钮, value);
    }

    private ICommand _速法按钮;

    public ICommand 速法按钮
    {
        get => _速法按钮;
        set => SetProperty(ref _速法按钮, value);
    }

    private ICommand _血法按钮;

    public ICommand 血法按钮
    {
        get => _血法按钮;
        set => SetProperty(ref _血法按钮, value);
    }

    private ICommand _稀有按钮;

    public ICommand 稀有按钮
    {
        get => _稀有按钮;
        set => SetProperty(ref _稀有按钮, value);
    }

    private ICommand _全部功法按钮;

    public ICommand 全部功法按钮
    {
        get => _全部功法按钮;
        set => SetProperty(ref _全部功法按钮, value);
    }

    /// <summary>
    /// The numeric values are what 点击功法切换 sends as the filter byte, so changing them changes what
    /// the server is asked for; for example, 血法 goes out as 4.
    /// </summary>
    public enum 功法筛选条件 : byte
    {
        全部功法 = 0,
        剑法 = 1,
        盾法 = 2,
        速法 = 3,
        血法 = 4,
        稀有 = 5
    }

    /// <summary>
    /// One row of the list, filled from the same parameter keys 1 to 9 in both handlers. ItemId is
    /// a plain field with no change notification; it is used for matching and for the upgrade
    /// request.
    /// </summary>
    public class 功法物品视图 : BindableObject
    {
        public int ItemId;

        private string _品质名称;

        public string 品质名称
        {
            get => _品质名称;
            set => SetProperty(ref _品质名称, value);
        }

        private Color _品质颜色;

        public Color 品质颜色
        {
            get => _品质颜色;
            set => SetProperty(ref _品质颜色, value);
        }

        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private bool _是否满级;

        /// <summary>
        /// The handlers set this to true when an entry arrives with 升级所需灵气 equal to 0.
        /// </summary>
        public bool 是否满级
        {
            get => _是否满级;
            set => SetProperty(ref _是否满级, value);
        }

        private string _功法名字;

        public string 功法名字
        {
            get => _功法名字;
            set => SetProperty(ref _功法名字, value);
        }

        private int _功法等级;

        public int 功法等级
        {
            get => _功法等级;
            set => SetProperty(ref _功法等级, value);
        }

        private string _功法加成;

        public string 功法加成
        {
            get => _功法加成;
            set => SetProperty(ref _功法加成, value);
        }

        private string _灵根加成;

        public string 灵根加成
        {
            get => _灵根加成;
            set => SetProperty(ref _灵根加成, value);
        }

        private int _升级所需灵气;

        public int 升级所需灵气
        {
            get => _升级所需灵气;
            set => SetProperty(ref _升级所需灵气, value);
        }

        private 五行属性 _五行属性;

        public 五行属性 五行属性
        {
            get => _五行属性;
            set => SetProperty(ref _五行属性, value);
        }
    }

    #endregion

    #region //事件

    /// <summary>
    /// Registers both handlers. OnDisable removes the same two delegates, so the two methods must
    /// stay in step or a disabled view would keep receiving events.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.修真_功法_列表, On修真_功法_列表);
        NetworkFactory.AddSubEventListener(SubEventCode.修真_功法_添加或更新项目, On修真_功法_添加或更新项目);
    }

    /// <summary>
    /// 收到功法增加或更新信息事件
    /// </summary>
    /// <param name="response"></param>
    private void On修真_功法_添加或更新项目(ExitGames.Client.Photon.EventData response)
    {
        // Parameter keys 1 to 9 match the ones read per entry in On修真_功法_列表, so a change to the
        // server layout must be mirrored in both places.
        response.Parameters.TryReadDic(1, out int ItemId);
        response.Parameters.TryReadDic(2, out 五行属性 五行属性);
        response.Parameters.TryReadDic(3, out string 功法名字);
        response.Parameters.TryReadDic(4, out int 功法等级);
        response.Parameters.TryReadDic(5, out string 功法加成);
        response.Parameters.TryReadDic(6, out int 升级所需灵气);
        response.Parameters.TryReadDic(7, out string 灵根加成);
        response.Parameters.TryReadDic(8, out QualityTypeCode QualityTypeCode);
        response.Parameters.TryReadDic(9, out string 品质名称);

        // Finds the existing row by ItemId. A match is patched in place so bound widgets update
        // without rebuilding the list; otherwise a new row is created.
        功法物品视图 vmitem = 功法物品列表.FirstOrDefault((p) => p.ItemId == ItemId);

        if (vmitem != null)
        {
            vmitem.ItemId = ItemId;
            vmitem.五行属性 = 五行属性;
            vmitem.功法名字 = 功法名字;
            vmitem.功法等级 = 功法等级;
            vmitem.功法加成 = 功法加成;
            vmitem.灵根加成 = 灵根加成;
            vmitem.升级所需灵气 = 升级所需灵气;
            // Quality arrives as a QualityTypeCode and is turned into a color here, while 品质名称
            // arrives separately as text.
            vmitem.品质颜色 = QualityTypeCode.ToQualityColor();
            vmitem.品质名称 = 品质名称;
            if (升级所需灵气 == 0)
            {
                vmitem.是否满级 = true;
            }
        }
        else
        {
            vmitem = new 功法物品视图();
            vmitem.ItemId = ItemId;
            vmitem.五行属性 = 五行属性;
            vmitem.功法名字 = 功法名字;
            vmitem.功法等级 = 功法等级;
            vmitem.功法加成 = 功法加成;
            vmitem.灵根加成 = 灵根加成;
            vmitem.升级所需灵气 = 升级所需灵气;
            vmitem.品质颜色 = QualityTypeCode.ToQualityColor();
            vmitem.品质名称 = 品质名称;
            if (升级所需灵气 == 0)
            {
                vmitem.是否满级 = true;
            }

            // Only newly created rows get a command here. An updated row keeps the command it was
            // given when first created, which still points at the same object.
            vmitem.按钮 = new DelegateCommand(() =>
            {
                升级功法(vmitem);
            });
            // New entries go to index 0, so an item added after the list load shows at the top,
            // while the full list keeps server order.
            功法物品列表.Insert(0,vmitem);
        }
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_功法_列表, On修真_功法_列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_功法_添加或更新项目, On修真_功法_添加或更新项目);
    }

    /// <summary>
    /// 收到功法列表信息事件
    /// </summary>
    /// <param name="response"></param>
    private void On修真_功法_列表(ExitGames.Client.Photon.EventData response)
    {
        // Clearing first makes the response replace the whole list. Rows are rebuilt rather than
        // matched, and their old commands are dropped with them.
        功法物品列表.Clear();
        response.Parameters.TryReadDic(1, out IList list);
        Debug.LogFormat("On修真_功法_列表=" + list.Count);
        // Each element is cast to Dictionary<byte, object> by the foreach, so an element of
        // another type throws InvalidCastException.
        foreach (Dictionary<byte, object> dic in list)
        {
            dic.TryReadDic(1, out int ItemId);
            dic.TryReadDic(2, out 五行属性 五行属性);
            dic.TryReadDic(3, out string 功法名字);
            dic.TryReadDic(4, out int 功法等级);
            dic.TryReadDic(5, out string 功法加成);
            dic.TryReadDic(6, out int 升级所需灵气);
            dic.TryReadDic(7, out string 灵根加成);
            dic.TryReadDic(8, out QualityTypeCode QualityTypeCode);
            dic.TryReadDic(9, out string 品质名称);
            // vmitem is declared inside the loop, so each DelegateCommand closure captures its own
            // row; with three entries, each button upgrades its own ItemId.
            功法物品视图 vmitem = new 功法物品视图();
            vmitem.ItemId = ItemId;
            vmitem.五行属性 = 五行属性;
            vmitem.功法名字 = 功法名字;
            vmitem.功法等级 = 功法等级;
            vmitem.功法加成 = 功法加成;
            vmitem.灵根加成 = 灵根加成;
            vmitem.升级所需灵气 = 升级所需灵气;
            vmitem.品质颜色 = QualityTypeCode.ToQualityColor();
            vmitem.品质名称 = 品质名称;
            if (升级所需灵气 == 0)
            {
                vmitem.是否满级 = true;
            }

            vmitem.按钮 = new DelegateCommand(() =>
            {
                升级功法(vmitem);
            });
            功法物品列表.Add(vmitem);
        }
    }

    /// <summary>
    /// Sends only the ItemId and leaves the row unchanged, so any new level or cost has to come
    /// back through an event handler.
    /// </summary>
    private void 升级功法(功法物品视图 vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_升级, vm.ItemId);
    }

    #endregion

    #region //网络请求

    //按钮操作--------------------
    protected override void OnStart()
    {
        // Starts on 全部功法, which matches the unfiltered request OnShowStart sends.
        当前功法 = 功法筛选条件.全部功法;
        剑法按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.剑法); });
        盾法按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.盾法); });
        速法按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.速法); });
        血法按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.血法); });
        稀有按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.稀有); });
        全部功法按钮 = new DelegateCommand(() => { 点击功法切换(功法筛选条件.全部功法); });
    }

    /// <summary>
    /// Updates 当前功法 before sending, so the selected filter shows at once while the list waits for
    /// the server. Each case sends the enum's own numeric value as a byte (速法 sends 3), and the
    /// final else sends 0 for any value outside the six named ones.
    /// </summary>
    private void 点击功法切换(功法筛选条件 t)
    {
        当前功法 = t;
        if (t == 功法筛选条件.全部功法)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)0);
        }
        else if (t == 功法筛选条件.剑法)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)1);
        }
        else if (t == 功法筛选条件.盾法)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)2);
        }
        else if (t == 功法筛选条件.速法)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)3);
        }
        else if (t == 功法筛选条件.血法)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)4);
        }
        else if (t == 功法筛选条件.稀有)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)5);
        }
        else
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表, (byte)0);
        }
    }

    #endregion

    #region //生命周期

    /// <summary>
    /// Requests the list with no filter byte, unlike 点击功法切换, and leaves 当前功法 as it was.
    /// </summary>
    public override void OnShowStart()
    {
        //请求功法列表
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_功法_列表);
    }

    public void OnHide()
    {
    }
    #endregion
}
