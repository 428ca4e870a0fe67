/*
 * Exercises the shop-style pages. Each page is created, usually shown, and then fed pushed events.
 * The test then checks the view model's lists and fields and the requests its buttons send.
 * Showing a page is expected to send its opening requests, which the tests confirm with Sent
 * before pushing data. The currency update event sets 元宝 from its key 3 on more than one page.
 */
using System;
using System.IO;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using Hope.Common.Dto;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Casts an ActionCode to OperationEventCode so that Sent can find requests named by action
    /// codes.
    /// </summary>
    static OperationEventCode A(ActionCode c) => (OperationEventCode)c;

    [Fact]
    public void PremiumShopAsksForItsTabsFillsThemAndBuysByTheRowsId()
    {
        Connect();
        var shop = Create<商店视图>("页面/商店");
        shop.GetComponent<UIView>().Show();
        Sent(A(ActionCode.请求货币详情085500));
        Sent(A(ActionCode.请求角色面板086180));
        Sent(A(ActionCode.请求充值配置088010));

        Push(SubEventCode.奇珍异宝_特惠充值列表, (1, new object[] { D((1, (byte)3), (2, "六元"), (3, "首充")), D((1, (byte)4), (2, "三十元"), (4, "双倍")) }), (2, "首充送礼"));
        Push(SubEventCode.货币_更新, (1, 5L), (3, 880L));
        Assert.Equal(new[] { "六元", "三十元" }, shop.特惠商品列表.Select(i => i.名字));
        // HasTag2 is true only for the row that carries key 4.
        Assert.Equal(new[] { false, true }, shop.特惠商品列表.Select(i => i.HasTag2));
        Assert.False(shop.首充奖励已领取);
        Assert.Equal(880L, shop.元宝);

        shop.特惠商品列表[1].按钮.Execute();   // the TapTap channel orders through Alipay, not YouLong
        Assert.Equal((byte)4, Sent(OperationEventCode.奇珍异宝_支付宝下单)[1]);

        shop.页面4按钮.Execute();
        Sent(A(ActionCode.请求等级战令配置086170));
        // Key 1 of this event is kept, and 购买等级战令 later sends the same 9 with the recharge
        // request.
        Push(SubEventCode.奇珍异宝_等级战令列表, (1, (byte)9), (2, false), (3, new object[] { D((1, (byte)1), (2, 1), (7, true)), D((1, (byte)2), (2, 2)) }));
        Assert.Equal(PageTab.页面4, shop.当前页面);
        // Key 7 set to true makes a row claimable, and the row without key 7 is not claimable.
        Assert.Equal(new[] { true, false }, shop.等级战令列表.Select(i => i.可领取));
        shop.等级战令列表[0].按钮2.Execute();
        // The claim button sends the row's id from key 1.
        Assert.Equal((byte)1, Sent(A(ActionCode.领取战令高级奖励85360))[1]);
        shop.购买等级战令.Execute();
        Assert.Equal((byte)9, Sent(A(ActionCode.请求充值088010))[1]);
    }

    [Fact]
    public void RedDotOffClearsTheBundleRowsDots()
    {
        Connect();
        var shop = Create<商店视图>();
        Push(SubEventCode.奇珍异宝_超值礼包列表, (1, new object[] { D((1, (byte)1), (5, true)), D((1, (byte)2), (5, true)) }));
        // Turning the red dot off clears the bundle button's dot and every row's dot, although
        // each row arrived with key 5 set.
        Push(SubEventCode.红点_启用, (1, false));
        Assert.False(shop.超值礼包按钮红点);
        Assert.All(shop.超值商品列表, i => Assert.False(i.红点));
    }

    [Fact]
    public void TokenShopListsItemsWithTheirLimitAndBuysOne()
    {
        Connect();
        var shop = Create<代币商城视图>("页面/代币商城");
        shop.GetComponent<UIView>().Show();
        Sent(OperationEventCode.交易_商品列表);
        // Rows give the id on key 1, the bought count on key 5 and the limit on key 6. Key 2 of
        // the event is the token balance.
        Push(SubEventCode.交易_商品列表, (1, new object[] { D((1, 1), (2, "月卡"), (4, 300), (5, 0), (6, 1)), D((1, 7), (2, "体力"), (4, 20), (5, 2), (6, 5)) }), (2, 1000L));
        Assert.Equal(1000L, shop.代币);
        // Each text reads bought/limit, 0/1 and 2/5, after a lifetime or daily prefix that differs
        // between the two rows.
        Assert.Equal(new[] { "终身限购:0/1", "今日限购:2/5" }, shop.ItemList.Select(i => i.限购说明));
        shop.ItemList[1].按钮.Execute();
        // A row's button buys by its id from key 1.
        Assert.Equal(7, Sent(OperationEventCode.交易_购买物品)[1]);
    }

    [Fact]
    public void ShopDetailOpensOnTheDetailEventAndBuysItsItem()
    {
        Connect();
        Create<GameManager>();   // the quality colours are the GameManager's
        var detail = Create<商店详情视图>("详情页/商店详情");
        // The detail event on its own makes the view visible. Key 0 is the item id used by the buy
        // buttons, and key 49 drives 是否显示按钮1.
        Push(SubEventCode.洪荒_商品详情, (0, 42), (3, "仙桃"), (8, 50), (49, true), (53, "灵石"),
            (9, new object[] { D((1, "攻击"), (2, "+5")), D((1, "防御"), (2, "+3")) }));
        Assert.True(detail.GetComponent<UIView>().isVisible);
        Assert.Equal(("仙桃", 50, "灵石", true), (detail.名字, detail.价格, detail.货币名字, detail.是否显示按钮1));
        Assert.Equal(new[] { "攻击", "防御" }, detail.属性列表.Select(p => p.Name));
        detail.购买按钮2.Execute();
        var buy = Sent(OperationEventCode.洪荒_商品购买);
        // 购买按钮2 buys 10 of item 42.
        Assert.Equal((42, 10), (buy[1], buy[2]));
        detail.购买按钮4.Execute();
        buy = Sent(OperationEventCode.洪荒_商品购买);
        // 购买按钮4 buys 1 and adds true on key 3.
        Assert.Equal((42, 1, true), (buy[1], buy[2], buy[3]));
    }

    [Fact]
    public void HongHuangShopDetailShowsItemAndYuanbaoAndBuysAHundred()
    {
        Connect();
        Create<GameManager>();
        var detail = Create<洪荒商店详情视图>("详情页/商店详情");
        // The currency update arrives before the detail, and 元宝 still holds 777 after the detail
        // opens.
        Push(SubEventCode.货币_更新, (1, 3L), (3, 777L));
        Push(SubEventCode.洪荒_商品详情, (0, 8), (3, "金丹"), (10, "增加修为"), (8, 30), (9, new object[] { D((1, "修为"), (2, "+100")) }));
        Assert.True(detail.GetComponent<UIView>().isVisible);
        Assert.Equal((777L, "金丹", "增加修为", 30), (detail.元宝, detail.名字, detail.描述, detail.价格));
        Assert.Equal("+100", detail.属性列表.Single().GainValue);
        detail.购买按钮3.Execute();
        var buy = Sent(OperationEventCode.洪荒_商品购买);
        // 购买按钮3 buys 100 of item 8.
        Assert.Equal((8, 100), (buy[1], buy[2]));
    }

    [Fact]
    public void XiuZhenShopPagesByLayerAndTabAndUpdatesLimits()
    {
        Connect();
        Create<GameManager>();
        var shop = Create<修真_商店视图>("页面/商店");
        shop.GetComponent<UIView>().Show();
        var open = Sent(OperationEventCode.洪荒_商店商品列表);
        // Showing the page asks for the list with 0 on key 1 and 1 on key 2.
        Assert.Equal(((byte)0, (byte)1), (open[1], open[2]));

        Push(SubEventCode.洪荒_商店商品列表, (1, new object[] { D((0, 11), (3, "灵草"), (8, 5), (42, "0/3")), D((0, 12), (3, "灵石袋"), (8, 9), (52, true)) }),
            (2, (byte)1), (3, (byte)2), (4, true), (5, false));
        // 当前层数 comes from key 3 of the event, and the two flags come from keys 4 and 5.
        Assert.Equal((2, true, false), (shop.当前层数, shop.有上一层, shop.有下一层));
        // Both rows read 灵石 as their currency, whether or not they carry key 52.
        Assert.Equal(new[] { "灵石", "灵石" }, shop.商店物品列表.Select(i => i.货币));
        Push(SubEventCode.洪荒_商品_更新限购信息, (1, 99), (2, "9/9"));   // an id not on this layer is ignored
        Push(SubEventCode.洪荒_商品_更新限购信息, (1, 11), (2, "1/3"));
        // Only id 11 changes. The second row never had key 42, so its limit stays null.
        Assert.Equal(new[] { "1/3", null }, shop.商店物品列表.Select(i => i.限购量));

        shop.上一层按钮.Execute();
        var up = Sent(OperationEventCode.洪荒_商店商品列表_上一层);
        // The previous-layer request sends back the event's bytes from keys 2 and 3.
        Assert.Equal(((byte)1, (byte)2), (up[1], up[2]));
        shop.商店物品列表[1].按钮.Execute();
        Assert.Equal(12, Sent(OperationEventCode.洪荒_商品购买)[1]);
        shop.页面3按钮.Execute();
        // 页面3按钮 asks for the list again with 2 on key 1.
        Assert.Equal((byte)2, Sent(OperationEventCode.洪荒_商店商品列表)[1]);
    }

    [Fact]
    public void AdPageShowsPrivilegeAndAdsReportsAWatchedAdAndPollsWhileShown()
    {
        Connect();
        var ads = Create<广告界面视图>("页面/广告");
        ads.GetComponent<UIView>().Show();
        Sent(OperationEventCode.广告获取是否有免广告特权);
        Sent(OperationEventCode.每轮广告次数查询);
        Push(SubEventCode.广告特权信息, (1, new object[] { D((1, 1), (2, "元宝")), D((1, 2), (2, "体力")) }), (3, false), (4, 2), (5, 8));
        // Key 3 set to false selects the no-privilege text, and progress is key 4 divided by key
        // 5: 2 / 8 = 0.25.
        Assert.Equal(("未获得免广告特权(月卡)", 0.25f), (ads.免广告特权说明, ads.本轮进度));
        Assert.Equal(new[] { "元宝", "体力" }, ads.ItemList.Select(i => i.Name));
        ads.ItemList[1].按钮.Execute();
        // Watching an ad on a row reports that row's id from key 1.
        Assert.Equal(2, Sent(OperationEventCode.福利_观看完广告)[1]);
        Engine.RunSeconds(1.1f);
        Sent(OperationEventCode.每轮广告次数查询);   // CountDown polls once a second while shown
    }

    [Fact]
    public void MilestonesShowEachBarsProgress()
    {
        Connect();
        var m = Create<预约里程碑视图>();
        Push(SubEventCode.洪荒_预约_请求列表, (1, new object[] { D((1, 1), (2, "一万预约"), (3, 30), (4, 120)), D((1, 2), (2, "十万预约"), (3, 30), (4, 300)) }));
        // Bar is key 3 divided by key 4: 30 / 120 = 0.25 and 30 / 300 = 0.1.
        Assert.Equal(new[] { 0.25f, 0.1f }, m.ItemList.Select(i => i.Bar));
    }
}
