/*
 * Shows one shop at a time and one layer of it, filled from server events. The list event sets the
 * shop type, layer, paging flags and all rows, and a separate event updates one row's purchase
 * limit by Id. Page buttons pick the shop (页面1, 页面2 and 页面3 map to 元宝商店, 灵石商店 and 师门商店) and
 * request layer 1. The previous and next buttons resend the current shop type and layer, and each
 * row's button sends a buy request for its Id.
 */
using System.Linq;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class 修真_商店视图 : BaseViewModel<修真_商店视图>
{
    //商店类型
    public enum ShopType : byte
    {
        元宝商店,
        灵石商店,
        师门商店,
    }

    public ObservableList<商店物品视图> 商店物品列表 { get; } = new ObservableList<商店物品视图>();
    /// <summary>
    /// A plain field with no notification. It is set from every list response and read by the layer
    /// buttons, so they page within the shop last returned.
    /// </summary>
    public ShopType 当前商店类型;
    private ICommand _下一层按钮;

    public ICommand 下一层按钮
    {
        get => _下一层按钮;
        set => SetProperty(ref _下一层按钮, value);
    }

    private ICommand _上一层按钮;

    public ICommand 上一层按钮
    {
        get => _上一层按钮;
        set => SetProperty(ref _上一层按钮, value);
    }

    private byte _当前层数;

    /// <summary>
    /// Holds the layer from the last list response. The layer buttons send it unchanged and take
    /// the new value from the server's reply.
    /// </summary>
    public byte 当前层数
    {
        get => _当前层数;
        set => SetProperty(ref _当前层数, value);
    }

    private PageTab _当前页面;

    public PageTab 当前页面
    {
        get => _当前页面;
        set => SetProperty(ref _当前页面, value);
    }

    private bool _有上一层;

    public bool 有上一层
    {
        get => _有上一层;
        set => SetProperty(ref _有上一层, value);
    }

    private bool _有下一层;

    public bool 有下一层
    {
        get => _有下一层;
        set => SetProperty(ref _有下一层, value);
    }

    private ICommand _页面1按钮;

    public ICommand 页面1按钮
    {
        get => _页面1按钮;
        set => SetProperty(ref _页面1按钮, value);
    }

    private ICommand _页面2按钮;

    public ICommand 页面2按钮
    {
        get => _页面2按钮;
        set => SetProperty(ref _页面2按钮, value);
    }

    private ICommand _页面3按钮;

    public ICommand 页面3按钮
    {
        get => _页面3按钮;
        set => SetProperty(ref _页面3按钮, value);
    }
    
    private int _师门贡献;

    public int 师门贡献
    {
        get => _师门贡献;
        set => SetProperty(ref _师门贡献, value);
    }
    
    private string _师门职位;

    public string 师门职位
    {
        get => _师门职位;
        set => SetProperty(ref _师门职位, value);
    }

    public class 商店物品视图 : BindableObject
    {
        public int Id;
        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private string _图片名;

        public string 图片名
        {
            get => _图片名;
            set => SetProperty(ref _图片名, value);
        }

        private string _物品名;

        public string 物品名
        {
            get => _物品名;
            set => SetProperty(ref _物品名, value);
        }

        private string _限购量;

        public string 限购量
        {
            get => _限购量;
            set => SetProperty(ref _限购量, value);
        }

        private int _价值;

        public int 价值
        {
            get => _价值;
            set => SetProperty(ref _价值, value);
        }

        private string _货币;

        public string 货币
        {
            get => _货币;
            set => SetProperty(ref _货币, value);
        }

        private Color _外框颜色;

        public Color 外框颜色
        {
            get => _外框颜色;
            set => SetProperty(ref _外框颜色, value);
        }

        private bool _是否支持广告;

        public bool 是否支持广告
        {
            get => _是否支持广告;
            set => SetProperty(ref _是否支持广告, value);
        }

        private 五行属性 _所属五行;

        public 五行属性 所属五行
        {
            get => _所属五行;
            set => SetProperty(ref _所属五行, value);
        }
    }

    #region //视图--生命周期

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_商店商品列表, On洪荒_商店商品列表);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_商品_更新限购信息, On洪荒_商品_更新限购信息);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_商店商品列表, On洪荒_商店商品列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_商品_更新限购信息, On洪荒_商品_更新限购信息);
    }

    /// <summary>
    /// Matches by Id, and an Id not in the current list is ignored, such as an update for a row of
    /// another shop after switching pages.
    /// </summary>
    private void On洪荒_商品_更新限购信息(ExitGames.Client.Photon.EventData response)
    {
        response.Parameters.TryReadDic(1, out int id);
        response.Parameters.TryReadDic(2, out string 限购量);
        var vm = 商店物品列表.FirstOrDefault((p) => p.Id == id);
        if (vm != null)
        {
            vm.限购量 = 限购量;
        }
    }

    /// <summary>
    /// Header keys 2 to 5 set shop type, layer and paging flags before the rows are rebuilt. 商店物品列表
    /// is cleared so the response replaces the page entirely.
    /// </summary>
    private void On洪荒_商店商品列表(ExitGames.Client.Photon.EventData response)
    {
        response.Parameters.TryReadDic(1, out IList 商品列表);
        response.Parameters.TryReadDic(2, out ShopType shop);
        response.Parameters.TryReadDic(3, out byte 层数);
        response.Parameters.TryReadDic(4, out bool isup);
        response.Parameters.TryReadDic(5, out bool isnext);
        当前商店类型 = shop;
        当前层数 = 层数;
        有下一层 = isnext;
        有上一层 = isup;
        商店物品列表.Clear();
        // The currency label depends only on shop type: 元宝 by default, 灵石 for 灵石商店 and 师贡 for
        // 师门商店. Every row in one response gets the same label.
        string 货币 = "元宝";
        if (shop == ShopType.灵石商店)
        {
            货币 = "灵石";
        }
        else if (shop == ShopType.师门商店)
        {
            货币 = "师贡";
        }
        foreach (Dictionary<byte, object> dic in 商品列表)
        {
            var vm = new 商店物品视图();
            // Row keys are not consecutive and differ from the header keys, so keep them matched
            // to the server's item layout.
            dic.TryReadDic(0, out int itemId);
            dic.TryReadDic(3, out string itemName);
            dic.TryReadDic(8, out int val);
            dic.TryReadDic(7, out QualityTypeCode qc);
            dic.TryReadDic(41,out string 图片名);
            dic.TryReadDic(42,out string 限购量);
            dic.TryReadDic(52,out bool 是否支持广告);
            dic.TryReadDic(54,out 五行属性 五行属性);   
            vm.Id = itemId;
            vm.图片名 = 图片名;
            vm.物品名 = itemName;
            vm.货币 = 货币;
            vm.价值 = val;
            vm.限购量 = 限购量;
            vm.外框颜色 = qc.ToQualityColor();
            vm.是否支持广告 = 是否支持广告;
            vm.所属五行 = 五行属性;
            // vm is declared per iteration, so each command buys its own item.
            vm.按钮 = new DelegateCommand(() => { 点击购买按钮(vm); });
            商店物品列表.Add(vm);
        }
    }
    #endregion

    #region //视图--点击按钮

    private void 点击购买按钮(商店物品视图 vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商品购买, vm.Id);
    }
    #endregion

    #region //网络请求

    protected override void OnStart()
    {
        页面1按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面1); });
        页面2按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面2); });
        页面3按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面3); });
        当前页面 = PageTab.页面1;
        上一层按钮 = new DelegateCommand(点击上一层按钮);
        下一层按钮 = new DelegateCommand(点击下一层按钮);
    }

    private void 点击下一层按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商店商品列表_下一层, (byte)当前商店类型, 当前层数);
    }

    private void 点击上一层按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商店商品列表_上一层, (byte)当前商店类型, 当前层数);
    }

    /// <summary>
    /// 当前页面 is stored even for a PageTab value not handled below, in which case no request is sent.
    /// Each handled case asks for layer 1, so switching shops starts at the first layer. 修真_师门视图
    /// also calls this to open the 师门商店.
    /// </summary>
    public void 点击页面切换(PageTab t)
    {
        当前页面 = t;
        if (t == PageTab.页面1)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商店商品列表, (byte)ShopType.元宝商店, (byte)1);
        }
        else if (t == PageTab.页面2)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商店商品列表, (byte)ShopType.灵石商店, (byte)1);
        }
        else if (t == PageTab.页面3)
        {
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商店商品列表, (byte)ShopType.师门商店, (byte)1);
        }
    }

    #endregion

    #region //生命周期

    /// <summary>
    /// Re-requests the shop of the page last selected, starting again at layer 1 rather than at the
    /// layer last shown.
    /// </summary>
    public override void OnShowStart()
    {
        点击页面切换(当前页面);
    }

    public void OnHide()
    {
    }

    #endregion
}
