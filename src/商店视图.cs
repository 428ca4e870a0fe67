/*
 * Keeps the bindable lists, flags and commands for a multi-page shop screen and keeps them in sync
 * with the server through sub-events and operation requests. OnEnable registers nine sub-event
 * handlers and OnDisable removes the same nine. Each handler reads numbered keys from the event's
 * parameter dictionary, then either sets properties or clears one list and rebuilds it with new
 * item view models whose commands capture that item. OnStart must run before the bound commands
 * are used. OnShowStart requests currency and panel data, then re-requests the data for the
 * current page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Dto;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic base takes this class as its own type argument; properties raise change notifications
/// through SetProperty so bound UI refreshes.
/// </summary>
public class 商店视图 : BaseViewModel<商店视图>
{
    /// <summary>
    /// Rebuilt by On洪荒_商店商品列表; each entry's command sends a buy request with that entry's int Id.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; set; } = new ObservableList<ItemViewModel>() { };

    /// <summary>
    /// Filled by the 特惠充值列表 event; every entry's 可领取 is forced to false and its command goes
    /// through BuyItem.
    /// </summary>
    public ObservableList<PayItemViewModel> 特惠商品列表 { get; set; } = new ObservableList<PayItemViewModel>() { };
    /// <summary>
    /// Filled by the 超值礼包列表 event; per-item red dots can be cleared later by On红点_启用.
    /// </summary>
    public ObservableList<PayItemViewModel> 超值商品列表 { get; set; } = new ObservableList<PayItemViewModel>() { };

    /// <summary>
    /// Rows of the level pass: each row carries two reward tracks, with 已领取/可领取 for the first and
    /// 已领取2/可领取2 for the second.
    /// </summary>
    public ObservableList<PayItemViewModel> 等级战令列表 { get; set; } = new ObservableList<PayItemViewModel>() { };
    /// <summary>
    /// Filled by the 每日累积列表 event; 名字 holds the cost divided by 100 as text.
    /// </summary>
    public ObservableList<PayItemViewModel> 每日累积列表 { get; set; } = new ObservableList<PayItemViewModel>() { };

    /// <summary>
    /// Set from key 1 of the 红点_启用 event; independent of the per-item 红点 flags in 超值商品列表.
    /// </summary>
    bool _超值礼包按钮红点;
    public bool 超值礼包按钮红点
    {
        get => _超值礼包按钮红点;
        set
        {
            this.SetProperty(ref _超值礼包按钮红点, value, nameof(超值礼包按钮红点));
        }
    }

    /// <summary>
    /// These three ids come from the card detail and pass list events and are what the purchase
    /// commands send; until the matching event arrives they hold the byte default 0.
    /// </summary>
    byte MonthCardId;
    byte PermanentCardId;
    byte LevelCardId;
    string _大月卡到期时间;
    public string 大月卡到期时间
    {
        get => _大月卡到期时间;
        set
        {
            this.SetProperty(ref _大月卡到期时间, value, nameof(大月卡到期时间));
        }
    }

    string _大月卡介绍;
    public string 大月卡介绍
    {
        get => _大月卡介绍;
        set
        {
            this.SetProperty(ref _大月卡介绍, value, nameof(大月卡介绍));
        }
    }
    string _永久卡介绍;
    public string 永久卡介绍
    {
        get => _永久卡介绍;
        set
        {
            this.SetProperty(ref _永久卡介绍, value, nameof(永久卡介绍));
        }
    }

    bool _永久卡已激活;
    public bool 永久卡已激活
    {
        get => _永久卡已激活;
        set
        {
            this.SetProperty(ref _永久卡已激活, value, nameof(永久卡已激活));
        }
    }

    bool _等级战令已激活;
    public bool 等级战令已激活
    {
        get => _等级战令已激活;
        set
        {
            this.SetProperty(ref _等级战令已激活, value, nameof(等级战令已激活));
        }
    }

    ICommand _购买大月卡;
    public ICommand 购买大月卡
    {
        get => _购买大月卡;
        set
        {
            this.SetProperty(ref _购买大月卡, value, nameof(购买大月卡));
        }
    }

    ICommand _购买永久卡;
    public ICommand 购买永久卡
    {
        get => _购买永久卡;
        set
        {
            this.SetProperty(ref _购买永久卡, value, nameof(购买永久卡));
        }
    }
    ICommand _购买等级战令;
    public ICommand 购买等级战令
    {
        get => _购买等级战令;
        set
        {
            this.SetProperty(ref _购买等级战令, value, nameof(购买等级战令));
        }
    }

    ICommand _大月卡领奖;
    public ICommand 大月卡领奖
    {
        get => _大月卡领奖;
        set
        {
            this.SetProperty(ref _大月卡领奖, value, nameof(大月卡领奖));
        }
    }

    /// <summary>
    /// Reads key 1 into MonthCardId, key 2 as description and key 3 as expiry; the status text
    /// stays the inactive message unless the expiry is later than the local clock's DateTime.Now.
    /// </summary>
    private void On奇珍异宝_大月卡详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out MonthCardId);
        GameUtils.TryReadDic(response.Parameters, (byte)2, out string 描述);
        GameUtils.TryReadDic(response.Parameters, (byte)3, out DateTime 到期时间);

        大月卡介绍 = 描述;
        大月卡到期时间 = "月卡未激活";
        if (到期时间 > DateTime.Now)
        {
            // The backslashes escape the colons so they print as literal ':' instead of the
            // culture's time separator, giving for example 2 digits each for hour, minute and
            // second joined by ':'.
            大月卡到期时间 = "月卡有效期至：" + 到期时间.ToString("yyyy年MM月dd日HH\\:mm\\:ss");
        }
    }

    /// <summary>
    /// Key 1 becomes PermanentCardId, used later by On购买永久卡; key 2 is the description and key 3 the
    /// activated flag.
    /// </summary>
    private void On奇珍异宝_永久卡详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out PermanentCardId);
        GameUtils.TryReadDic(response.Parameters, (byte)2, out string 描述);
        GameUtils.TryReadDic(response.Parameters, (byte)3, out bool 已激活);

        永久卡介绍 = 描述;
        永久卡已激活 = 已激活;
    }

    /// <summary>
    /// Of the currency update, key 3 is what feeds the bound 元宝 property.
    /// </summary>
    private void On货币_更新(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out long 瑶池余额);
        GameUtils.TryReadDic(response.Parameters, (byte)3, out long 元宝);
        this.元宝 = 元宝;
    }
    long _元宝;
    public long 元宝
    {
        get => _元宝;
        set
        {
            this.SetProperty(ref _元宝, value, nameof(元宝));
        }
    }


    /// <summary>
    /// Key 1 holds a list whose entries are byte-keyed dictionaries with id, name and two tag
    /// strings at keys 1 to 4; the list is cleared first so each event fully replaces the previous
    /// contents.
    /// </summary>
    private void On奇珍异宝_特惠充值列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out IList 列表);
        特惠商品列表.Clear();
        foreach (var 商品 in 列表)
        {
            PayItemViewModel vm = new PayItemViewModel();
            Dictionary<byte, object> 数据 = 商品 as Dictionary<byte, object>;
            GameUtils.TryReadDic(数据, (byte)1, out byte id);
            GameUtils.TryReadDic(数据, (byte)2, out string 名字);
            GameUtils.TryReadDic(数据, (byte)3, out string Tag1);
            GameUtils.TryReadDic(数据, (byte)4, out string Tag2);

            vm.Id = id;
            vm.名字 = 名字;
            vm.Tag1 = Tag1;
            vm.Tag2 = Tag2;
            vm.可领取 = false;
            // HasTag2 lets the view hide the second tag; null and empty strings both count as no
            // tag.
            if (string.IsNullOrEmpty(vm.Tag2))
            {
                vm.HasTag2 = false;
            }
            else
            {
                vm.HasTag2 = true;
            }
            // vm is declared inside the loop, so each lambda captures its own item and clicking a
            // row buys that row's Id, not the last one added.
            vm.按钮 = new DelegateCommand(() => 购买奇珍异宝(vm));

            特惠商品列表.Add(vm);
        }

        // Key 2 of the outer parameters, not of an entry, carries the first top-up hint for this
        // page.
        GameUtils.TryReadDic(response.Parameters, (byte)2, out string 首次充值提示);
        this.首次充值提示 = 首次充值提示;
        // Claimed state is derived from the hint: a null or empty hint marks the first top-up
        // reward as already taken.
        this.首充奖励已领取 = string.IsNullOrEmpty(首次充值提示);
    }

    /// <summary>
    /// Same shape as the special-offer list plus key 5, a per-item red dot flag; 可领取 is not set, so
    /// new items keep false.
    /// </summary>
    private void On奇珍异宝_超值礼包列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out IList 列表);
        超值商品列表.Clear();
        foreach (var 商品 in 列表)
        {
            PayItemViewModel vm = new PayItemViewModel();
            Dictionary<byte, object> 数据 = 商品 as Dictionary<byte, object>;
            GameUtils.TryReadDic(数据, (byte)1, out byte id);
            GameUtils.TryReadDic(数据, (byte)2, out string 名字);
            GameUtils.TryReadDic(数据, (byte)3, out string Tag1);
            GameUtils.TryReadDic(数据, (byte)4, out string Tag2);
            GameUtils.TryReadDic(数据, (byte)5, out bool 红点);

            vm.Id = id;
            vm.名字 = 名字;
            vm.Tag1 = Tag1;
            vm.Tag2 = Tag2;
            vm.红点 = 红点;
            if (string.IsNullOrEmpty(vm.Tag2))
            {
                vm.HasTag2 = false;
            }
            else
            {
                vm.HasTag2 = true;
            }
            vm.按钮 = new DelegateCommand(() => 购买奇珍异宝(vm));

            超值商品列表.Add(vm);
        }
    }

    /// <summary>
    /// Key 1 is the pass id used by On购买等级战令, key 2 the activated flag and key 3 the row list; the
    /// flag is set before the list is rebuilt.
    /// </summary>
    private void On奇珍异宝_等级战令列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out LevelCardId);
        GameUtils.TryReadDic(response.Parameters, (byte)2, out bool 已激活);
        等级战令已激活 = 已激活;
        GameUtils.TryReadDic(response.Parameters, (byte)3, out IList 列表);
        等级战令列表.Clear();
        foreach (var 商品 in 列表)
        {
            PayItemViewModel vm = new PayItemViewModel();
            Dictionary<byte, object> 数据 = 商品 as Dictionary<byte, object>;
            GameUtils.TryReadDic(数据, (byte)1, out byte id);
            GameUtils.TryReadDic(数据, (byte)2, out int 等级);
            GameUtils.TryReadDic(数据, (byte)3, out int 需要经验);
            GameUtils.TryReadDic(数据, (byte)4, out int 经验上限);
            GameUtils.TryReadDic(数据, (byte)5, out bool 已领取);
            GameUtils.TryReadDic(数据, (byte)6, out bool 已领取2);
            GameUtils.TryReadDic(数据, (byte)7, out bool 可领取);
            GameUtils.TryReadDic(数据, (byte)8, out bool 可领取2);

            vm.Id = id;
            // Text fields are reused for numbers: 名字 holds the level, Tag1 the required experience
            // and Tag2 the experience cap, each as decimal text.
            vm.名字 = 等级.ToString();
            vm.Tag1 = 需要经验.ToString();
            vm.Tag2 = 经验上限.ToString();
            vm.已领取 = 已领取;
            vm.已领取2 = 已领取2;
            vm.可领取 = 可领取;
            vm.可领取2 = 可领取2;
            // Two commands per row send the same row Id under different operation codes, one per
            // reward track.
            vm.按钮 = new DelegateCommand(() => 领取战令基础奖励(vm));
            vm.按钮2 = new DelegateCommand(() => 领取战令高级奖励(vm));

            等级战令列表.Add(vm);
        }
    }

    /// <summary>
    /// Entries carry id, cost, description, claimed and claimable flags at keys 1 to 5; the list is
    /// cleared first.
    /// </summary>
    private void On奇珍异宝_每日累积列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out IList 列表);
        每日累积列表.Clear();
        foreach (var 商品 in 列表)
        {
            PayItemViewModel vm = new PayItemViewModel();
            Dictionary<byte, object> 数据 = 商品 as Dictionary<byte, object>;
            GameUtils.TryReadDic(数据, (byte)1, out byte id);
            GameUtils.TryReadDic(数据, (byte)2, out int 成本);
            GameUtils.TryReadDic(数据, (byte)3, out string 描述);
            GameUtils.TryReadDic(数据, (byte)4, out bool 已领取);
            GameUtils.TryReadDic(数据, (byte)5, out bool 可领取);

            vm.Id = id;
            // Cost is divided by 100 as a float and formatted with the invariant culture so the
            // separator is always '.', e.g. 648 becomes "6.48" and 1000 becomes "10".
            vm.名字 = (成本 / 100f).ToString(System.Globalization.CultureInfo.InvariantCulture);
            vm.Tag1 = 描述;
            vm.已领取 = 已领取;
            vm.可领取 = 可领取;

            vm.按钮 = new DelegateCommand(() => 领取每日累积奖励(vm));
            每日累积列表.Add(vm);
        }
    }
    /// <summary>
    /// These three claim methods send the row's byte Id with their own operation code and change no
    /// local state; the lists change when the server sends a new list event.
    /// </summary>
    void 领取每日累积奖励(PayItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.领取每日累积奖励85360, vm.Id);
    }
    void 领取战令基础奖励(PayItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.领取战令基础奖励85360, vm.Id);
    }
    void 领取战令高级奖励(PayItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.领取战令高级奖励85360, vm.Id);
    }

    /// <summary>
    /// Shared click path for special-offer and value-pack rows; logs the id and name, then hands
    /// the id to BuyItem.
    /// </summary>
    void 购买奇珍异宝(PayItemViewModel vm)
    {
        Debug.LogFormat("你点击了{0},{1}", vm.Id, vm.名字);
        BuyItem(vm.Id);
    }
    /// <summary>
    /// The ChannelType string chooses the operation: exactly "YouLong" (ordinal, case-sensitive)
    /// sends the 奇珍异宝 purchase code, any other value sends the recharge request code, both with the
    /// same id.
    /// </summary>
    void BuyItem(byte id)
    {
        if (JavaManager.ChannelType == "YouLong")
        {
            NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.购买奇珍异宝085360, id);
        }
        else
        {
            NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求充值088010, id);
        }
    }

    /// <summary>
    /// Entries use keys 0, 3, 8 and 7 for id, name, price and quality; the quality code is turned
    /// into a display color with ToQualityColor.
    /// </summary>
    private void On洪荒_商店商品列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out IList 商品列表);
        ItemList.Clear();
        foreach (var 商品 in 商品列表)
        {
            ItemViewModel vm = new ItemViewModel();
            Dictionary<byte, object> 角色数据 = 商品 as Dictionary<byte, object>;
            GameUtils.TryReadDic(角色数据, (byte)0, out int 角色Id);
            GameUtils.TryReadDic(角色数据, (byte)3, out string 名字);
            GameUtils.TryReadDic(角色数据, (byte)8, out int 价格);
            GameUtils.TryReadDic(角色数据, (byte)7, out QualityTypeCode 品质);
            vm.Id = 角色Id;
            vm.名字 = 名字;
            vm.价格 = 价格;
            vm.颜色 = 品质.ToQualityColor();
            vm.按钮 = new DelegateCommand(() => 点击按钮(vm));
            ItemList.Add(vm);
        }
    }

    /// <summary>
    /// Sends the item's int Id with the shop purchase code; protected so a subclass can reuse it.
    /// </summary>
    protected void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.购买商品086170, vm.Id);
    }
    /// <summary>
    /// Every command is created here, so bound buttons stay null until OnStart has run; each page
    /// button passes its own tab to 点击页面切换.
    /// </summary>
    protected override void OnStart()
    {
        页面1按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面1));
        页面2按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面2));
        页面3按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面3));
        页面4按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面4));
        页面5按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面5));
        页面6按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面6));
        页面7按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面7));

        大月卡领奖 = new DelegateCommand(On大月卡领奖);
        购买大月卡 = new DelegateCommand(On购买大月卡);
        购买永久卡 = new DelegateCommand(On购买永久卡);
        购买等级战令 = new DelegateCommand(On购买等级战令);
        领取首次充值奖励按钮 = new DelegateCommand(On领取首次充值奖励按钮);
    }

    private void On领取首次充值奖励按钮()
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.领取首次充值奖励085360);
    }

    /// <summary>
    /// Sends whatever LevelCardId the last pass list event set, through the same channel switch as
    /// the list purchases.
    /// </summary>
    void On购买等级战令()
    {
        Debug.LogFormat("购买等级战令:" + LevelCardId);
        BuyItem(LevelCardId);
    }

    void On购买永久卡()
    {
        Debug.LogFormat("购买永久卡:" + PermanentCardId);
        BuyItem(PermanentCardId);
    }

    /// <summary>
    /// MonthCardId comes from the last 大月卡详情 event.
    /// </summary>
    void On购买大月卡()
    {
        Debug.LogFormat("购买大月卡:" + MonthCardId);
        BuyItem(MonthCardId);
    }

    /// <summary>
    /// Sends the daily-reward claim with no parameter; the expiry text changes only when a new
    /// detail event arrives.
    /// </summary>
    void On大月卡领奖()
    {
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.领取大月卡每日礼包085360);
    }

    /// <summary>
    /// Set by the special-offer list handler from its outer key 2.
    /// </summary>
    string _首次充值提示;
    public string 首次充值提示
    {
        get => _首次充值提示;
        set
        {
            this.SetProperty(ref _首次充值提示, value, nameof(首次充值提示));
        }
    }

    ICommand _领取首次充值奖励按钮;
    public ICommand 领取首次充值奖励按钮
    {
        get => _领取首次充值奖励按钮;
        set
        {
            this.SetProperty(ref _领取首次充值奖励按钮, value, nameof(领取首次充值奖励按钮));
        }
    }

    /// <summary>
    /// True when the last special-offer event carried a null or empty hint.
    /// </summary>
    bool _首充奖励已领取;
    public bool 首充奖励已领取
    {
        get => _首充奖励已领取;
        set
        {
            this.SetProperty(ref _首充奖励已领取, value, nameof(首充奖励已领取));
        }
    }

    string _角色名;
    public string 角色名
    {
        get => _角色名;
        set
        {
            this.SetProperty(ref _角色名, value, nameof(角色名));
        }
    }

    /// <summary>
    /// Runs each time the view is shown: after the currency and panel requests, calling 点击页面切换 with
    /// the stored tab re-requests that page, so the last open tab comes back with fresh data; on
    /// first show the tab holds the enum's zero value.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat("元宝商城");
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求货币详情085500);
        NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求角色面板086180);
        点击页面切换(当前页面);
    }

    /// <summary>
    /// Set by 点击页面切换 before its request is sent, so the tab selection updates without waiting for
    /// the reply.
    /// </summary>
    PageTab _当前页面;
    public PageTab 当前页面
    {
        get => _当前页面;
        set
        {
            this.SetProperty(ref _当前页面, value, nameof(当前页面));
        }
    }
    ICommand _页面1按钮;
    public ICommand 页面1按钮
    {
        get => _页面1按钮;
        set
        {
            this.SetProperty(ref _页面1按钮, value, nameof(页面1按钮));
        }
    }
    ICommand _页面2按钮;
    public ICommand 页面2按钮
    {
        get => _页面2按钮;
        set
        {
            this.SetProperty(ref _页面2按钮, value, nameof(页面2按钮));
        }
    }

    ICommand _页面3按钮;
    public ICommand 页面3按钮
    {
        get => _页面3按钮;
        set
        {
            this.SetProperty(ref _页面3按钮, value, nameof(页面3按钮));
        }
    }
    ICommand _页面4按钮;
    public ICommand 页面4按钮
    {
        get => _页面4按钮;
        set
        {
            this.SetProperty(ref _页面4按钮, value, nameof(页面4按钮));
        }
    }
    ICommand _页面5按钮;
    public ICommand 页面5按钮
    {
        get => _页面5按钮;
        set
        {
            this.SetProperty(ref _页面5按钮, value, nameof(页面5按钮));
        }
    }

    ICommand _页面6按钮;
    public ICommand 页面6按钮
    {
        get => _页面6按钮;
        set
        {
            this.SetProperty(ref _页面6按钮, value, nameof(页面6按钮));
        }
    }
    ICommand _页面7按钮;
    public ICommand 页面7按钮
    {
        get => _页面7按钮;
        set
        {
            this.SetProperty(ref _页面7按钮, value, nameof(页面7按钮));
        }
    }

    /// <summary>
    /// One request per tab; any value outside the seven tabs falls to default and sends the same
    /// request as 页面1. 页面7 sends the same panel request that OnShowStart sends.
    /// </summary>
    private void 点击页面切换(PageTab t)
    {
        this.当前页面 = t;
        switch (t)
        {
            case PageTab.页面1:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求充值配置088010);
                break;
            case PageTab.页面2:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求月卡配置086170);
                break;
            case PageTab.页面3:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求永久卡配置086170);
                break;
            case PageTab.页面4:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求等级战令配置086170);
                break;
            case PageTab.页面5:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求每日累积列表);
                break;
            case PageTab.页面6:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求超值礼包列表086170);
                break;
            case PageTab.页面7:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求角色面板086180);
                break;
            default:
                NetworkFactory.SendOperationEvent((OperationEventCode)ActionCode.请求充值配置088010);
                break;
        }

    }

    /// <summary>
    /// The nine registrations here must match the nine removals in OnDisable; removal passes the
    /// same handler methods, so adding a handler in one place without the other leaves it
    /// registered after the object is disabled.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_商店商品列表, On洪荒_商店商品列表);
        NetworkFactory.AddSubEventListener(SubEventCode.货币_更新, On货币_更新);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_特惠充值列表, On奇珍异宝_特惠充值列表);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_超值礼包列表, On奇珍异宝_超值礼包列表);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_大月卡详情, On奇珍异宝_大月卡详情);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_永久卡详情, On奇珍异宝_永久卡详情);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_等级战令列表, On奇珍异宝_等级战令列表);
        NetworkFactory.AddSubEventListener(SubEventCode.奇珍异宝_每日累积列表, On奇珍异宝_每日累积列表);
        NetworkFactory.AddSubEventListener(SubEventCode.红点_启用, On红点_启用);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_商店商品列表, On洪荒_商店商品列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.货币_更新, On货币_更新);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_特惠充值列表, On奇珍异宝_特惠充值列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_超值礼包列表, On奇珍异宝_超值礼包列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_大月卡详情, On奇珍异宝_大月卡详情);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_永久卡详情, On奇珍异宝_永久卡详情);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_等级战令列表, On奇珍异宝_等级战令列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.奇珍异宝_每日累积列表, On奇珍异宝_每日累积列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.红点_启用, On红点_启用);
    }

    /// <summary>
    /// Key 1 drives the button's red dot; when it is false every value-pack item's dot is cleared
    /// too, while true leaves the per-item flags as the list event set them.
    /// </summary>
    private void On红点_启用(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)1, out bool 启用);
        this.超值礼包按钮红点 = 启用;
        if (!启用)
        {
            foreach (var i in this.超值商品列表)
            {
                i.红点 = false;
            }
        }
    }

    /// <summary>
    /// Row model for ItemList; Id is a plain field with no change notification, so only the other
    /// properties refresh bound views.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public int Id;
        string _名字;
        public string 名字
        {
            get => _名字;
            set
            {
                this.SetProperty(ref _名字, value, nameof(名字));
            }
        }

        int _价格;
        public int 价格
        {
            get => _价格;
            set
            {
                this.SetProperty(ref _价格, value, nameof(价格));
            }
        }

        Color _颜色;
        public Color 颜色
        {
            get => _颜色;
            set
            {
                this.SetProperty(ref _颜色, value, nameof(颜色));
            }
        }

        ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set
            {
                this.SetProperty(ref _按钮, value, nameof(按钮));
            }
        }
    }

    /// <summary>
    /// Shared by four lists, which fill 名字, Tag1 and Tag2 with different content: names and tags,
    /// level and experience numbers, or cost and description.
    /// </summary>
    public class PayItemViewModel : BindableObject
    {
        /// <summary>
        /// A byte so it can be sent as-is as the request parameter by BuyItem and the claim
        /// methods.
        /// </summary>
        public byte Id;
        string _名字;
        public string 名字
        {
            get => _名字;
            set
            {
                this.SetProperty(ref _名字, value, nameof(名字));
            }
        }
        string tag1;
        public string Tag1
        {
            get => tag1;
            set
            {
                this.SetProperty(ref tag1, value, nameof(Tag1));
            }
        }
        string tag2;
        public string Tag2
        {
            get => tag2;
            set
            {
                this.SetProperty(ref tag2, value, nameof(Tag2));
            }
        }

        bool hasTag1;
        public bool HasTag1
        {
            get => hasTag1;
            set
            {
                this.SetProperty(ref hasTag1, value, nameof(HasTag1));
            }
        }
        bool hasTag2;
        public bool HasTag2
        {
            get => hasTag2;
            set
            {
                this.SetProperty(ref hasTag2, value, nameof(HasTag2));
            }
        }

        bool _已领取;
        public bool 已领取
        {
            get => _已领取;
            set
            {
                this.SetProperty(ref _已领取, value, nameof(已领取));
            }
        }

        bool _红点;
        public bool 红点
        {
            get => _红点;
            set
            {
                this.SetProperty(ref _红点, value, nameof(红点));
            }
        }

        bool _可领取;
        public bool 可领取
        {
            get => _可领取;
            set
            {
                this.SetProperty(ref _可领取, value, nameof(可领取));
            }
        }
        bool _可领取2;
        public bool 可领取2
        {
            get => _可领取2;
            set
            {
                this.SetProperty(ref _可领取2, value, nameof(可领取2));
            }
        }

        bool _已领取2;
        public bool 已领取2
        {
            get => _已领取2;
            set
            {
                this.SetProperty(ref _已领取2, value, nameof(已领取2));
            }
        }
        ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set
            {
                this.SetProperty(ref _按钮, value, nameof(按钮));
            }
        }

        ICommand _按钮2;
        public ICommand 按钮2
        {
            get => _按钮2;
            set
            {
                this.SetProperty(ref _按钮2, value, nameof(按钮2));
            }
        }

    }
}
