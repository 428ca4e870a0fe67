/*
 * Exercises the 修真 screens by creating each view, pushing server events into it and checking both
 * its bound fields and the requests it sends. Screens that poll are attached to a 修真 flow
 * controller and activated by node name, because they only send while their node is active.
 * Screens that load on show are opened through Open, which shows their UIView. Each test follows
 * the same order: connect, create or open the view, expect the first request, push the reply,
 * assert fields, then press buttons and expect their requests.
 */
using System.Collections.Generic;
using Doozy.Runtime.Nody;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using Xunit;

/// <summary>修真 screens: home, header, character, bag, techniques, spirit roots, site, travel, sect, alchemy, tabs, settings.</summary>
public class XiuZhenTests : GameTest
{
    /// <summary>
    /// Two fresh ids that stand for bag item ids, so removals and equip requests can be matched by
    /// identity.
    /// </summary>
    static readonly ObjectId A = ObjectId.GenerateNewId(), B = ObjectId.GenerateNewId();

    /// <summary>The 修真 scene's flow controller, which the polling screens look up by name in Awake.</summary>
    static FlowController Flow()
    {
        // The scene must be named 修真 and carry a FlowController, because the polling screens find
        // it by that name.
        var f = Scene.Create("修真", null, typeof(FlowController)).GetComponent<FlowController>();
        // Registering the controller in the manager's list lets the views resolve it; without this
        // step they find no flow to watch.
        Create<FlowControllerManager>().ControllerList = new List<FlowController> { f };
        return f;
    }

    static T Open<T>(string name) where T : Component
    {
        // Views live under the 修真/ path, so the name passed in is only the last segment.
        var vm = Create<T>("修真/" + name);
        // Showing the UIView is what makes on-show screens send their first request.
        vm.GetComponent<UIView>().Show();
        return vm;
    }

    [Fact]
    public void HomeTrainsEveryFiveSecondsOnItsNodeAndFillsRankingAndTheLastFiveMessages()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_首页视图>("修真/修真首页");
        // Activating the home node starts the training poll, so a training request is expected at
        // once.
        flow.SetActiveNodeByName("修真首页");
        Sent(OperationEventCode.修真_修炼_修炼);
        Push(SubEventCode.修真_修炼_初始化, (1, 10), (2, 20), (3, 500L), (4, true), (5, false), (6, (short)60), (7, 0L), (8, 0.5f));
        // The pushed initialisation must yield cultivation 500 from key 3 and both the started and
        // max-level flags true.
        Assert.Equal((500L, true, true), (vm.当前修为, vm.是否开始, vm.是否满级));
        Engine.RunSeconds(1);
        Sent(OperationEventCode.修真_修炼_修炼);
        // Key 6 gave 60 seconds; after one second of engine time the view shows 00:59, and a
        // second training request has gone out.
        Assert.Equal("00:59", vm.修炼剩余时间);
        Push(SubEventCode.排行榜_战力榜, (1, new object[] { D((1, 1), (2, 7), (3, "甲"), (4, 900)), D((1, 2), (2, 8), (3, "乙"), (4, 800)) }), (2, 3), (3, 700));
        // The second ranking entry's name comes from its key 3, and my rank comes from the
        // top-level key 2, here 3.
        Assert.Equal(("乙", 3), (vm.ItemList[1].名字, vm.我的排名));
        for (var i = 1; i <= 6; i++) 修真_首页视图.AddMessage("m" + i);
        // Six messages are added but the list keeps only the last five, so m1 is dropped and m2 is
        // first.
        Assert.Equal(("m2", 5), (vm.首页系统消息列表[0].Message, vm.首页系统消息列表.Count));
        vm.渡劫按钮.Execute();
        Sent(OperationEventCode.修真_修炼_渡劫);
    }

    [Fact]
    public void HeaderShowsCharacterAndCurrenciesAndRenames()
    {
        Connect();
        var vm = Open<修真_顶部角色信息视图>("顶部");
        Sent(OperationEventCode.货币_更新);
        Sent(OperationEventCode.洪荒_人物信息);
        Push(SubEventCode.洪荒_人物信息, (3, "道友"), (5, 12), (2, 1001), (38, "筑基"));
        Push(SubEventCode.货币_更新, (20, 300L), (21, 40L), (3, 5L));
        // Fields come from two different pushes; 等级 is static on the header type, so it is read
        // from the type, not the instance.
        Assert.Equal(("道友", 12, 1001, "筑基", 300L, 40L, 5L), (vm.名称, 修真_顶部角色信息视图.等级, vm.ID, vm.境界, vm.灵石, vm.师门贡献, vm.元宝));
        vm.改名按钮.Execute();
        vm.新名字 = "新名";
        vm.确认改名按钮.Execute();
        // The confirm request carries the typed new name at key 1.
        Assert.Equal("新名", Sent(OperationEventCode.角色_改名)[1]);
    }

    [Fact]
    public void CharacterScreenAsksForAndListsAttributes()
    {
        Connect();
        var vm = Open<修真_人物界面视图>("人物");
        Sent(OperationEventCode.洪荒_人物属性);
        Push(SubEventCode.洪荒_人物属性, (1, new object[] { D((1, "攻击"), (2, "100")), D((1, "防御"), (2, "50")) }));
        // Attributes keep push order, so index 1 is 防御 with value 50.
        Assert.Equal(("防御", "50"), (vm.人物属性列表[1].属性名称, vm.人物属性列表[1].属性数值));
    }

    [Fact]
    public void BagFillsItemsAndSlotsAndItsButtonsSendTheirRequests()
    {
        Connect();
        Create<GameManager>();
        var vm = Open<修真_背包视图>("背包");
        Sent(OperationEventCode.洪荒_道具列表);
        Sent(OperationEventCode.洪荒_装备_已装备列表);
        Push(SubEventCode.洪荒_道具列表, (1, new object[] { D((0, A), (41, "丹"), (5, 3)), D((0, B), (41, "符"), (5, 1)) }), (2, 40), (3, 2));
        Push(SubEventCode.洪荒_装备_已装备列表, (1, new object[] { D((0, B), (14, (byte)HHItemEquipmentType.武器)) }));
        // Item count, slot total from key 2 and used slots from key 3, plus the weapon slot filled
        // by B's weapon type while armour stays empty.
        Assert.Equal((2, 40, 2, true, false), (vm.背包物品列表.Count, vm.背包格子数, vm.格子占用数, vm.武器.是否有物品, vm.护甲.是否有物品));
        Push(SubEventCode.洪荒_装备_已装备列表);   // nothing worn: no key 1
        Assert.False(vm.武器.是否有物品);
        // A zero-count change for an id not in the bag must leave the list alone.
        Push(SubEventCode.洪荒_道具_数量变更, (1, ObjectId.GenerateNewId()), (2, 0));
        // Setting B to zero removes it, leaving only 丹.
        Push(SubEventCode.洪荒_道具_数量变更, (1, B), (2, 0));
        Assert.Equal("丹", Assert.Single(vm.背包物品列表).图片名);
        vm.背包物品列表[0].按钮.Execute();
        // Pressing the remaining item asks to wear or remove it by its id A.
        Assert.Equal(A, Sent(OperationEventCode.洪荒_装备穿戴或脱下)[1]);
        vm.升级背包按钮.Execute();
        Sent(OperationEventCode.修真_升级背包);
        Push(SubEventCode.修真_升级背包完成, (1, 50));
        // The upgrade-complete push replaces the slot total with key 1.
        Assert.Equal(50, vm.背包格子数);
        vm.页面2按钮.Execute();
        // The page 2 filter request carries 1 at key 5.
        Assert.Equal(1, Sent(OperationEventCode.洪荒_背包筛选请求)[5]);
    }

    [Fact]
    public void TechniquesListFilterAndUpgrade()
    {
        Connect();
        Create<GameManager>();
        var vm = Open<修真_功法视图>("功法");
        Sent(OperationEventCode.修真_功法_列表);
        Push(SubEventCode.修真_功法_列表, (1, new object[] { D((1, 1), (2, (byte)五行属性.金属性), (3, "剑诀"), (6, 100)), D((1, 2), (3, "盾诀"), (6, 0)) }));
        // The first technique takes its element from key 2, and the second, with key 6 at 0,
        // reports max level.
        Assert.Equal((五行属性.金属性, true), (vm.功法物品列表[0].五行属性, vm.功法物品列表[1].是否满级));
        vm.剑法按钮.Execute();
        // The sword filter re-requests the list with byte 1 at key 1.
        Assert.Equal((byte)1, Sent(OperationEventCode.修真_功法_列表)[1]);
        Push(SubEventCode.修真_功法_添加或更新项目, (1, 2), (3, "盾诀"), (4, 9));
        Push(SubEventCode.修真_功法_添加或更新项目, (1, 3), (3, "速诀"));
        // Id 2 already exists, so it is updated in place to level 9; id 3 is new and goes to the
        // front, moving 盾诀 to index 2.
        Assert.Equal(("速诀", 9), (vm.功法物品列表[0].功法名字, vm.功法物品列表[2].功法等级));
        vm.功法物品列表[1].按钮.Execute();
        // Index 1 is now 剑诀, so its upgrade request sends id 1.
        Assert.Equal(1, Sent(OperationEventCode.修真_功法_升级)[1]);
    }

    [Fact]
    public void SpiritRootsPollWhileTheirNodeIsOpenAndUpgrade()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_灵根视图>("修真/灵根");
        // The shortage colour is set before activation so colours computed from the first push can
        // use it.
        vm.储量不足颜色 = Color.red;
        flow.SetActiveNodeByName("灵根");
        Sent(OperationEventCode.修真_灵根_初始化);
        Push(SubEventCode.修真_灵根_初始化, (1, D((1, 3), (2, 250), (3, 90))), (2, D((1, 4))), (6, 2), (10, 5), (13, 8), (16, 0.5f));
        // Metal bonus 250 becomes 2.5, the array level comes from key 6, and wood shows the
        // shortage colour set above.
        Assert.Equal((3, 2.5f, 4, 2, Color.red), (vm.金等级, vm.金属性加成, vm.木等级, vm.聚灵阵等级, vm.木头颜色));
        Engine.RunSeconds(1);
        // While the node stays active, the screen polls again after one second.
        Sent(OperationEventCode.修真_灵根_初始化);
        vm.水升级按钮.Execute();
        Assert.Equal((byte)五行属性.水属性, Sent(OperationEventCode.修真_灵根_升级)[1]);
        vm.聚灵阵升级按钮.Execute();
        Sent(OperationEventCode.修真_灵根_升级聚灵阵);
    }

    [Fact]
    public void SitePollsAndReadsEachSitesHelpersAndOutputAndItsButtonsSend()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_道场视图>("修真/道场");
        flow.SetActiveNodeByName("道场");
        Sent(OperationEventCode.修真_道场_初始化);
        // Builds one site dictionary where only helpers (key 3) and output (key 6) vary between
        // the four sites.
        Dictionary<byte, object> Site(int helpers, int output) => D((1, 2), (2, 10), (3, helpers), (4, 5), (5, 100), (6, output), (7, 30));
        Push(SubEventCode.修真_道场_初始化, (1, 9), (2, Site(2, 0)), (3, Site(3, 12)), (4, Site(1, 4)), (5, Site(4, 16)), (6, 5), (7, 0.5f));
        // Rice yield reads +5 although the rice site's own output is 0, while the other sites take
        // helpers and output from their own dictionaries.
        Assert.Equal(("+5", 2, 3, 12, 1, 4, 4, 16), (vm.稻田产量, vm.稻田道童上场量, vm.森林道童上场量, vm.森林产量, vm.石矿道童上场量, vm.石矿产量, vm.铁矿道童上场量, vm.铁矿产量));
        Engine.RunSeconds(1);
        Sent(OperationEventCode.修真_道场_初始化);
        vm.森林道童减少按钮.Execute();
        var sent = Sent(OperationEventCode.修真_道场_分配道童);
        // Lowering forest helpers sends site 1 and a delta of -1 as a short.
        Assert.Equal(((byte)1, (short)-1), (sent[1], sent[2]));
        vm.铁矿升级按钮.Execute();
        // Iron is site 3 in the upgrade request.
        Assert.Equal((byte)3, Sent(OperationEventCode.修真_道场_资源升级)[1]);
        vm.闲置道童增加按钮.Execute();
        // The idle-helper increase button sends the take-all-costs request.
        Sent(OperationEventCode.修真_道场_取走所有花费);
    }

    [Fact]
    public void TravelUnlocksByLevelAndATravelButtonOpensTheDungeonNode()
    {
        Connect();
        var flow = Flow();
        Scene.Create("副本活动", "修真/副本活动");
        // Level is static on the header, so setting it before opening drives which travel entries
        // unlock.
        修真_顶部角色信息视图.等级 = 45;
        var vm = Open<修真_游历视图>("游历");
        // At level 45 entries 1, 2 and 4 show, while 3 and 6 stay hidden.
        Assert.Equal((true, true, false, true, false), (vm.是否显示1, vm.是否显示2, vm.是否显示3, vm.是否显示4, vm.是否显示6));
        vm.世外桃源按钮.Execute();
        // The travel button moves the flow's active node to the dungeon scene created above and
        // sends teleport point 101.
        Assert.Equal("副本活动", flow.flow.activeNode.nodeName);
        Assert.Equal((short)101, Sent(OperationEventCode.I点击传送点按钮)[1]);
        vm.一念成仙按钮.Execute();
        Sent(OperationEventCode.修真_一念成仙);
    }

    [Fact]
    public void SectOpensTheSectShopAndItsContributionShowsTheRank()
    {
        Connect();
        Flow();
        var shop = Create<修真_商店视图>("修真/商店");
        var sect = Open<修真_师门视图>("师门");
        var rank = Open<修真_师门贡献视图>("师门贡献");
        // Opening the sect view makes it the static Instance the other sect screens use.
        Assert.Same(sect, 修真_师门视图.Instance);
        Sent(OperationEventCode.修真_师门_获取师门次数请求);
        Push(SubEventCode.修真_师门_职位信息, (1, "内门弟子"), (2, 120L));
        Assert.Equal(("内门弟子", 120L), (rank.师门职位, rank.师门贡献));
        sect.打开师门商店.Execute();
        // Opening the sect shop shows the shop view on its third page.
        Assert.Equal((true, PageTab.页面3), (shop.GetComponent<UIView>().isVisible, shop.当前页面));
    }

    [Fact]
    public void OfficeShowsThePositionRowAndPromotes()
    {
        Connect();
        var vm = Open<修真_任职处视图>("任职处");
        Sent(OperationEventCode.师门_请求任务);
        Sent(OperationEventCode.修真_师门_任职处信息);
        Push(SubEventCode.修真_师门_任职处信息, (1, "外门弟子"), (2, 100));
        // One push gives one position row; a required contribution of 100 is not max level.
        Assert.Equal(("外门弟子", 100, false), (vm.任职内容列表[0].职位, vm.任职内容列表[0].所需贡献, vm.任职内容列表[0].是否满级));
        Push(SubEventCode.修真_师门_任职处信息, (1, "掌门"), (2, 0));
        // A second push replaces the list rather than appending, and a zero requirement marks max
        // level.
        Assert.True(Assert.Single(vm.任职内容列表).是否满级);
        vm.任职内容列表[0].按钮.Execute();
        Sent(OperationEventCode.修真_师门_提升职位);
    }

    [Fact]
    public void TaskHallCountsDownActiveTasksAndReloadsWhenOneEnds()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_任务厅视图>("修真/师门任务厅");
        flow.SetActiveNodeByName("师门任务厅");
        Sent(OperationEventCode.师门_请求任务);
        Sent(OperationEventCode.修真_师门_师门任务列表);
        Push(SubEventCode.修真_师门_师门任务列表, (1, new object[] { D((1, (byte)1), (2, "巡山"), (6, true), (7, 0.5f)), D((1, (byte)2), (2, "采药"), (6, false)) }));
        Engine.RunFrames(2);
        // After two frames the active task's 0.5 seconds displays as 00:01, and the inactive task
        // shows an empty string.
        Assert.Equal(("00:01", ""), (vm.任务内容列表[0].剩余时间, vm.任务内容列表[1].剩余时间));
        Engine.RunSeconds(1);
        // Once the active countdown ends, the list is requested again.
        Sent(OperationEventCode.修真_师门_师门任务列表);
        vm.任务内容列表[1].按钮.Execute();
        Assert.Equal((byte)2, Sent(OperationEventCode.修真_师门_开始师门任务)[1]);
    }

    [Fact]
    public void TrainingRoomsCountDownAndReloadWhenARoomEnds()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_练功房视图>("修真/师门练功房");
        flow.SetActiveNodeByName("师门练功房");
        Sent(OperationEventCode.修真_师门_练功房列表);
        Push(SubEventCode.修真_师门_练功房列表, (1, new object[] { D((1, (byte)1), (3, "初级练功房"), (4, 200), (6, true), (7, 0.5f), (8, 100)), D((1, (byte)2), (3, "中级练功房")) }));
        // A room with key 4 at 200 and key 8 at 100 shows a speed-up value of 2.
        Assert.Equal(2, vm.练功房内容列表[0].修炼加速值);
        Engine.RunSeconds(1);
        // After one second the 0.5-second room is no longer active and the list is reloaded.
        Assert.False(vm.练功房内容列表[0].已激活);
        Sent(OperationEventCode.修真_师门_练功房列表);
        vm.练功房内容列表[1].按钮.Execute();
        Assert.Equal((byte)2, Sent(OperationEventCode.修真_师门_开始师门练功)[1]);
    }

    [Fact]
    public void AlchemistListsRecipesByTabTakesStateUpdatesAndCompletesOnCountdown()
    {
        Connect();
        var flow = Flow();
        var vm = Create<修真_炼丹师视图>("修真/炼丹师");
        flow.SetActiveNodeByName("炼丹师");
        // Activating the node asks for recipes on the default tab, byte 11.
        Assert.Equal((byte)11, Sent(OperationEventCode.洪荒_炼丹炉_丹方列表)[1]);
        Push(SubEventCode.洪荒_炼丹炉_丹方列表, (1, new object[] { D((1, 7), (2, (byte)1), (4, "筑基丹")), D((1, 8), (2, (byte)0), (4, "聚气丹")) }), (2, 3));
        Assert.Equal(("聚气丹", 3), (vm.丹药物品列表[1].丹药名, vm.炼丹炉等级));
        vm.页面3按钮.Execute();
        // Page 3 asks again with byte 13.
        Assert.Equal((byte)13, Sent(OperationEventCode.洪荒_炼丹炉_丹方列表)[1]);
        // State updates are matched by recipe id, so id 99 changes nothing and id 8 becomes 炼制中.
        Push(SubEventCode.修真_炼丹炉_刷新丹方状态, (1, 99), (2, (byte)2), (3, 0.5f));
        Push(SubEventCode.修真_炼丹炉_刷新丹方状态, (1, 8), (2, (byte)2), (3, 0.5f));
        Assert.Equal(修真_炼丹师视图.丹药状态.炼制中, vm.丹药物品列表[1].状态);
        Engine.RunSeconds(1);
        // The 0.5-second countdown ends within one second and sends completion for recipe 8.
        Assert.Equal(8, Sent(OperationEventCode.修真_炼丹炉_完成炼制)[1]);
        vm.丹药物品列表[1].领取按钮.Execute();
        Assert.Equal(8, Sent(OperationEventCode.洪荒_炼丹炉_领取仙丹)[1]);
        vm.丹药物品列表[0].炼制按钮.Execute();
        Assert.Equal(7, Sent(OperationEventCode.洪荒_炼丹炉_开始制作)[1]);
        vm.升级按钮.Execute();
        Sent(OperationEventCode.洪荒_炼丹炉_升级);
        vm.已服丹药按钮.Execute();
        Sent(OperationEventCode.修真_已服丹药);
        vm.GetComponent<UIView>().Hide();
        vm.GetComponent<UIView>().Show();
        // Hiding and showing again resets to page 1 and re-requests tab 11.
        Assert.Equal(((byte)11, PageTab.页面1), (Sent(OperationEventCode.洪荒_炼丹炉_丹方列表)[1], vm.当前页面));
    }

    [Fact]
    public void BottomTabsSwitchThePage()
    {
        var vm = Create<修真_底部按钮组视图>();
        vm.按钮4.Execute();
        Assert.Equal(修真_底部按钮组视图.PageType.页面4, vm.CurrentPage);
    }

    [Fact]
    public void SettingsKeepMuteAndVolumeInPlayerPrefs()
    {
        var vm = Create<修真_系统设置视图>();
        // With nothing stored, music starts on at volume 0.5.
        Assert.Equal((true, 0.5f), (vm.音乐是否开启, vm.音量大小));
        vm.静音按钮.Execute();
        vm.音量大小 = 0.8f;
        var again = Create<修真_系统设置视图>();
        // A fresh instance reads the mute and volume values written by the first one.
        Assert.Equal((false, 0.8f), (again.音乐是否开启, again.音量大小));
    }

    [Fact]
    public void EmptyScreensSitInAScene()
    {
        foreach (var t in new[] { typeof(修真_血脉进化视图), typeof(修真_潜修视图), typeof(修真_称谓视图), typeof(修真_炼器师视图) })
            Scene.Create(t.Name, "修真/" + t.Name, t).GetComponent<UIView>().Show();
        Engine.RunFrames(1);
        // One frame after showing the four empty screens, the forge screen's static Instance is
        // set.
        Assert.NotNull(修真_炼器师视图.Instance);
    }
}
