/*
 * Exercises the 主神 screens the same way as the other screen tests: build a view, press buttons,
 * expect requests and push replies into bound fields. The bottom bar test covers switching to the
 * battle page and the vault's list, add, remove, claim, upgrade and clear flow. The remaining
 * tests open one view each through Open with a second argument and check its first request, how
 * the pushed reply fills the view, and the requests its buttons send.
 */
using System;
using System.Linq;
using Doozy.Runtime.Nody;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using Xunit;

/// <summary>主神 screens: bottom bar and vault, stealing, bases, festival.</summary>
public class ZhuShenTests : GameTest
{
    /// <summary>
    /// Fixed ids, so the vault claim can be matched against a known value.
    /// </summary>
    static readonly ObjectId A = ObjectId.Parse("65a000000000000000000001"), B = ObjectId.Parse("65a000000000000000000002");

    [Fact]
    public void 底部按钮组视图_TabsLoadTheirNodesAndTheVaultListsClaimsUpgradesClears()
    {
        Connect();
        Create<FlowController>();
        var battle = Create<主神基地详情视图>("主页/战斗");
        var vm = Create<主神_底部按钮组视图>();
        vm.页面3按钮.Execute();
        // The page 3 button shows the battle view and sets the battle page with the heroine shown.
        Assert.True(battle.GetComponent<UIView>().isVisible);
        Assert.Equal((主神底部按钮类型.战斗, true), (vm.页面, vm.显示美女));
        // Showing the battle view requests the base details.
        Sent(OperationEventCode.主神基地详情视图);

        vm.详情按钮.Execute();
        Sent(OperationEventCode.主神宝库_请求列表);
        Push(SubEventCode.主神宝库_请求列表, (1, new object[] { D((1, A), (2, (byte)SmartAdTypeCode.元宝), (3, (byte)QualityTypeCode.蓝色)), D((1, B), (2, (byte)SmartAdTypeCode.银币)) }), (2, 3));
        Push(SubEventCode.主神宝库_添加物资, (1, ObjectId.Parse("65a000000000000000000003")), (2, (byte)SmartAdTypeCode.晶核));
        Push(SubEventCode.主神宝库_删除物资, (1, A));
        Assert.Equal(3, vm.空间等级);
        // Level comes from key 2; removing A and adding 晶核 leaves 银币 first and the new item
        // appended.
        Assert.Equal(new[] { "银币", "晶核" }, vm.物品列表.Select(i => i.名字));
        JavaManager.LastEcpmValue = 37;
        vm.物品列表[0].按钮.Execute();
        var claim = Sent(OperationEventCode.主神宝库_领取奖励);
        // The claim sends the item id and the last ECPM value set just before, 37.
        Assert.Equal((B, 37), (claim[1], claim[2]));
        vm.升级按钮.Execute();
        Sent(OperationEventCode.主神宝库_升级空间);
        vm.清空按钮.Execute();
        Sent(OperationEventCode.主神宝库_清空空间);
    }

    [Fact]
    public void 偷菜视图_PagesPlayersAndViewsOne()
    {
        var vm = Open<主神偷菜视图>("主页/偷菜", true);
        var ask = Sent(OperationEventCode.主神基地_刷新玩家列表);
        // The first player-list request sends type 0 and page 1.
        Assert.Equal(((byte)0, 1), (ask[1], ask[2]));
        Push(SubEventCode.主神偷菜视图_玩家列表, (1, new object[] { D((1, 101), (2, "张三")), D((1, 102), (2, "李四"), (3, (byte)QualityTypeCode.红色)) }), (2, 1), (3, 2));
        Assert.Equal((2, 1, "李四", QualityTypeCode.红色), (vm.总页数, vm.当前页, vm.ItemList[1].名字, vm.ItemList[1].品质));
        vm.下一页按钮.Execute();
        // The next-page button asks for page 2.
        Assert.Equal(2, Sent(OperationEventCode.主神基地_刷新玩家列表)[2]);
        vm.ItemList[1].按钮.Execute();
        // Pressing a player sends that player's id from key 1.
        Assert.Equal(102, Sent(OperationEventCode.主神偷菜视图_点击玩家)[1]);
        vm.刷新按钮.Execute();
        Assert.Equal((byte)0, Sent(OperationEventCode.主神偷菜视图)[1]);
    }

    [Fact]
    public void 基地首页视图_ClaimsTheOutputOnShow()
    {
        Open<主神基地首页视图>("主页/首页", true);
        // Showing the home screen claims output with a request whose only key is 255.
        Assert.Equal(new byte[] { 255 }, Sent(OperationEventCode.基地领取产物).Keys);
    }

    [Fact]
    public void 基地详情视图_ShowsTheBaseAndUpgradesProduces()
    {
        var vm = Open<主神基地详情视图>("主页/基地详情", true);
        Assert.Equal((byte)主神基地首页视图.BaseTypeId, Sent(OperationEventCode.主神基地详情视图)[1]);
        Push(SubEventCode.主神基地详情视图, (1, "末世基地"), (2, 3), (3, "每小时10"), (11, 100), (21, 40), (13, 60), (23, 10), (31, "净水"));
        // Each pushed key maps to one field, such as required water at 11 and current water at 21.
        Assert.Equal(("末世基地", 3, "每小时10", 100, 40, 60, 10, "净水"), (vm.基地名字, vm.基地等级, vm.当前产量, vm.升级所需净水量, vm.当前净水量, vm.升级所需蔬菜量, vm.当前蔬菜量, vm.名字A));
        vm.升级按钮.Execute();
        Sent(OperationEventCode.主神基地_升级);
        vm.生产按钮.Execute();
        Sent(OperationEventCode.主神基地_生产);
    }

    [Fact]
    public void 节日活动视图_AsksThePanelPerTabAndClaimsAGift()
    {
        var vm = Open<主神节日活动视图>("主页/节日活动", true);
        // Opening the festival view asks for tab 1.
        Assert.Equal((byte)1, Sent(OperationEventCode.节日活动_请求面板详情)[1]);
        Push(SubEventCode.节日活动_面板详情, (1, (byte)7), (2, "中秋"), (4, new DateTime(2026, 9, 20)), (6, 500), (10, new object[]
        {
            D((1, (byte)1), (2, "月饼礼包"), (4, "100"), (5, "领取")),
            D((1, (byte)2), (2, "玉兔礼包"), (6, true)),
        }));
        // The start date is shown as year 年 month 月 day 日, and points come from key 6.
        Assert.Equal(("中秋", "2026年09月20日", 500), (vm.活动标题, vm.开始时间, vm.节日积分));
        // A gift without key 6 is unclaimed, and a gift with key 6 true is claimed.
        Assert.Equal(("月饼礼包", "100", false, true), (vm.主神活动列表[0].礼包名字, vm.主神活动列表[0].礼包积分, vm.主神活动列表[0].已领取, vm.主神活动列表[1].已领取));
        vm.页面4按钮.Execute();
        Assert.Equal((byte)4, Sent(OperationEventCode.节日活动_请求面板详情)[1]);
        vm.主神活动列表[1].按钮.Execute();
        // Claiming sends the gift id from key 1 as a byte.
        Assert.Equal((byte)2, Sent(OperationEventCode.节日活动_领取物品)[1]);
    }
}
