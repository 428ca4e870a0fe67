/*
 * Drives the 洪荒 skill, treasure, training, 心魔, 神魂 and furnace views with scripted server traffic.
 * Each test connects and creates a view model at its scene path. It expects the request the view
 * sends, pushes a sub-event reply built from byte-keyed dictionaries, and then asserts on the
 * bound fields and on the operation each button sends. List rows share one shape from Row, so the
 * list tests differ only in the view they open and the flags they pass. Open builds a GameManager
 * with three quality colours before the view, and the treasure colour assertions depend on those
 * colours.
 */
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using Xunit;

/// <summary>洪荒 screens, part 2: skills, treasures, training, inner demon, souls, alchemy.</summary>
public class HongHuangSkillTests : GameTest
{
    /// <summary>
    /// Generated once per run. The tests only compare them for equality against what buttons send
    /// back, so their actual values never matter.
    /// </summary>
    static readonly ObjectId A = ObjectId.GenerateNewId(), B = ObjectId.GenerateNewId();

    /// <summary>
    /// Creates the GameManager before the view so its colour fields are already set when rows
    /// arrive, then shows the view's UIView. The list tests that use this helper expect the page's
    /// list request right after it returns.
    /// </summary>
    static T Open<T>(string viewId) where T : Component
    {
        var gm = Create<GameManager>();
        // 金色颜色 gets red rather than a colour close to white, so the treasure test can tell a
        // quality 5 row (red) from a quality 9 row (white).
        gm.绿色颜色 = Color.green; gm.金色颜色 = Color.red; gm.白色颜色 = Color.white;
        var vm = Create<T>(viewId);
        vm.GetComponent<UIView>().Show();
        return vm;
    }

    /// <summary>
    /// One list row as the server sends it: key 0 the id, 2 a fixed type string, 3 the name, 4 and
    /// 5 small numbers, 13 the flag the list views split on, and 7 the quality byte. For example,
    /// Row(A, "火球", true, 5) ends up in 已激活列表.
    /// </summary>
    static Dictionary<byte, object> Row(ObjectId id, string name, bool used, byte quality) =>
        D((0, id), (2, "攻击"), (3, name), (4, 2), (5, 3), (13, used), (7, quality));

    [Fact]
    public void SkillListSplitsEquippedAndARowAsksForItsDetails()
    {
        Connect();
        var vm = Open<技能视图>("主页/技能");
        // The bare Sent expects the list request made when Open showed the view. The pushed array
        // has one flagged row and one unflagged row, so 已激活列表 holds only 火球 and the count is 1.
        Sent(OperationEventCode.洪荒_技能列表);
        Push(SubEventCode.洪荒_技能列表, (1, new object[] { Row(A, "火球", true, 5), Row(B, "冰锥", false, 2) }));
        Assert.Equal("火球", Assert.Single(vm.已激活列表).名字);
        Assert.Equal(1, vm.已激活数量);
        // A row in the unflagged list asks for details rather than acting: parameter 1 of 洪荒_技能详情
        // is that row's id, B here.
        vm.未激活列表[0].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_技能详情)[1]);
    }

    [Fact]
    public void SkillDetailsShowAndItsButtonsSendTheShownSkill()
    {
        Connect();
        // Created without Open. Pushing 洪荒_技能详情 is what makes this view visible, as the isVisible
        // check shows.
        var vm = Create<技能详情视图>("详情页/技能详情");
        Push(SubEventCode.洪荒_技能详情, (0, A), (3, "火球"), (4, 3), (13, true), (23, 500), (9, new object[] { D((1, "攻击"), (2, "+10")) }));
        var view = vm.GetComponent<UIView>();
        Assert.True(view.isVisible);
        // Key 4 lands in 等级, key 23 in 消耗银币, and key 2 of the one attribute row becomes GainValue.
        Assert.Equal((3, 500, "+10"), (vm.等级, vm.消耗银币, vm.属性列表[0].GainValue));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_升级)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_重置)[1]);
        // After 卸下 the view is expected to be hidden, yet the request still carries A, the id from
        // the last push.
        vm.卸下按钮.Execute();
        Assert.False(view.isVisible);
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_卸下)[1]);
    }

    [Fact]
    public void HongHuangSkillDetailsShowStrengthenAndStrengthen()
    {
        Connect();
        var vm = Create<洪荒技能详情视图>("详情页/技能详情");
        // Key 31 must be a short. A value of 3 is expected to give 强化效果 1.5f, and key 19 becomes
        // 消耗.
        Push(SubEventCode.洪荒_技能详情, (0, A), (3, "火球"), (19, 40), (31, (short)3));
        Assert.Equal((3, 1.5f, 40), ((int)vm.强化次数, vm.强化效果, vm.消耗));
        vm.强化按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能强化)[1]);
        vm.装备按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_激活)[1]);
    }

    [Fact]
    public void TreasureListSplitsByTheActivatedFlagAndARowAsksForDetails()
    {
        Connect();
        var vm = Open<法宝视图>("主页/法宝");
        Sent(OperationEventCode.洪荒_法宝列表);
        // Same split as the skill list, with both lists checked: the flagged 番天印 is activated and
        // 捆仙绳 is not.
        Push(SubEventCode.洪荒_法宝列表, (1, new object[] { Row(A, "番天印", true, 5), Row(B, "捆仙绳", false, 2) }));
        Assert.Equal("番天印", Assert.Single(vm.已激活列表).名字);
        Assert.Equal("捆仙绳", Assert.Single(vm.未激活列表).名字);
        Assert.Equal(1, vm.已激活数量);
        vm.未激活列表[0].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_法宝详情)[1]);
    }

    [Fact]
    public void HongHuangTreasureListTakesTheRawQualityAndARowActivates()
    {
        Connect();
        var vm = Open<洪荒法宝视图>("主页/法宝");
        Sent(OperationEventCode.洪荒_法宝列表);
        // 洪荒法宝视图 maps key 7 onto QualityTypeCode and the GameManager colours. Quality 5 gives 金色
        // with 金色颜色 (red), and quality 9 ends up with 白色颜色.
        Push(SubEventCode.洪荒_法宝列表, (1, new object[] { Row(A, "番天印", true, 5), Row(B, "捆仙绳", false, 9) }));
        Assert.Equal((Color.red, QualityTypeCode.金色), (Assert.Single(vm.已激活列表).颜色, vm.已激活列表[0].品质));
        Assert.Equal(Color.white, Assert.Single(vm.未激活列表).颜色);
        // Here a row button activates the treasure directly with 洪荒_法宝_激活 instead of asking for
        // details.
        vm.未激活列表[0].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_法宝_激活)[1]);
    }

    [Fact]
    public void TreasureDetailsShowAndBreakThroughOrReforge()
    {
        Connect();
        var vm = Create<法宝详情视图>("详情页/法宝详情");
        // Key 10 feeds 介绍, 13 是否已装备 and 19 消耗.
        Push(SubEventCode.洪荒_法宝详情, (0, A), (3, "番天印"), (10, "一印"), (13, true), (19, 7));
        Assert.True(vm.GetComponent<UIView>().isVisible);
        Assert.Equal(("一印", true, 7), (vm.介绍, vm.是否已装备, vm.消耗));
        vm.升级按钮.Execute();
        // These buttons send 突破法宝属性 and 发送_重铸法宝属性, codes outside the 洪荒_ group, still with the
        // shown id at parameter 1.
        Assert.Equal(A, Sent(OperationEventCode.突破法宝属性)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.发送_重铸法宝属性)[1]);
    }

    [Fact]
    public void HongHuangTreasureDetailsListCurrencyCostsOrFallBackToThePlainCost()
    {
        Connect();
        var vm = Create<洪荒法宝详情视图>("详情页/法宝详情");
        // With keys 23 and 22 present, 消耗详情 is a heading line, then 500 with 银币, then 20 with 元宝,
        // and key 19 is not shown. The second push carries only 19, so the text falls back to
        // 需要30灵石. This also shows that each push rebuilds the text rather than appending to it.
        Push(SubEventCode.洪荒_法宝详情, (0, A), (19, 30), (23, 500), (22, 20));
        Assert.Equal("升级消耗\n500银币\n20元宝", vm.消耗详情);
        Push(SubEventCode.洪荒_法宝详情, (0, A), (19, 30));
        Assert.Equal("需要30灵石", vm.消耗详情);
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_法宝_升级)[1]);
    }

    [Fact]
    public void TrainingListRenamesStatsAndARowSendsItemUse()
    {
        Connect();
        var vm = Open<修行视图>("主页/修行");
        Sent(OperationEventCode.洪荒_修行列表);
        // 修行视图 renames stat names: 法防 is shown as 血量 and 物防 as 防御. Key 22 goes to 消耗元宝 and 24 to
        // 消耗灵石. The second row carries no cost keys.
        Push(SubEventCode.洪荒_修行列表, (1, new object[] { D((0, A), (3, "法防"), (22, 5), (24, 100)), D((0, B), (3, "物防")) }));
        Assert.Equal(("血量", 5, 100), (vm.ItemList[0].名字, vm.ItemList[0].消耗元宝, vm.ItemList[0].消耗灵石));
        Assert.Equal("防御", vm.ItemList[1].名字);
        // A row sends 洪荒_物品使用 with its own id, B for the second row.
        vm.ItemList[1].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_物品使用)[1]);
    }

    [Fact]
    public void HongHuangTrainingListShowsOnlyPositiveCostsAndARowUpgrades()
    {
        Connect();
        var vm = Open<洪荒修行视图>("主页/修行");
        Sent(OperationEventCode.洪荒_修行列表);
        // Only costs above zero are listed. Row A has 200 under key 24 and 5 under key 40, giving
        // two lines after the heading. Row B has neither, so its text is the heading alone.
        Push(SubEventCode.洪荒_修行列表, (1, new object[] { D((0, A), (3, "攻击"), (24, 200), (40, 5)), D((0, B), (3, "速度")) }));
        Assert.Equal("升级消耗\n200灵石\n5上品灵石", vm.ItemList[0].消耗详情);
        Assert.Equal("升级消耗", vm.ItemList[1].消耗详情);
        vm.ItemList[0].按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_修行_升级)[1]);
    }

    [Fact]
    public void InnerDemonOpensFillsTheBarCountsDownClaimsAndCloses()
    {
        Connect();
        var vm = Open<心魔视图>("主页/心魔");
        Sent(OperationEventCode.洪荒_心魔_页面打开);
        // Init sets 最小经验值 10 and 最大经验值 50, and the heartbeat sets 累积经验值 25 and 增加经验值 5. Init's key
        // 3 (20) is not asserted.
        Push(SubEventCode.洪荒_心魔_初始化, (1, 10), (2, 50), (3, 20));
        Push(SubEventCode.洪荒_心魔_心跳表演, (1, 25), (2, 5));
        Assert.Equal((10, 50, 25, 5), (vm.最小经验值, vm.最大经验值, vm.累积经验值, vm.增加经验值));
        // After 2.5 s of game time the bar must lie between 0.4 and 0.6 and the clock must read
        // 00:03. The range leaves room for frame timing.
        Engine.RunSeconds(2.5f);
        Assert.InRange(vm.进度条, 0.4f, 0.6f);
        Assert.Equal("00:03", vm.进度条时间);
        // A 战力榜 ranking push also feeds this view: two rows, the first named 甲, and event key 2
        // sets 我的排名 to 2.
        Push(SubEventCode.排行榜_战力榜, (1, new object[] { D((1, 1), (2, 7), (3, "甲"), (4, 900)), D((1, 2), (2, 8), (3, "乙"), (4, 800)) }), (2, 2), (3, 800));
        Assert.Equal((2, "甲", 2), (vm.ItemList.Count, vm.ItemList[0].名字, vm.我的排名));
        // Claiming sends 领取经验, and hiding the UIView sends 页面关闭.
        vm.领取经验按钮.Execute();
        Sent(OperationEventCode.洪荒_心魔_领取经验);
        vm.GetComponent<UIView>().Hide();
        Sent(OperationEventCode.洪荒_心魔_页面关闭);
    }

    [Fact]
    public void SoulListRowsAskForDetailsAndTheDetailsUpgrade()
    {
        Connect();
        var list = Open<神魂视图>("主页/神魂");
        // The detail view exists before any push so that it can show itself when 洪荒_神魂详情 arrives.
        var detail = Create<神魂详情视图>("详情页/神魂详情");
        Sent(OperationEventCode.洪荒_神魂列表);
        Push(SubEventCode.洪荒_神魂列表, (1, new object[] { Row(A, "青龙", false, 3), Row(B, "白虎", false, 2) }));
        // This list does not split on the flag. Rows stay in the order the server sent them.
        Assert.Equal(new[] { "青龙", "白虎" }, new[] { list.ItemList[0].名字, list.ItemList[1].名字 });
        list.ItemList[1].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_神魂详情)[1]);
        // Key 6 becomes 升级需要数量 and 21 becomes 城池.
        Push(SubEventCode.洪荒_神魂详情, (0, B), (3, "白虎"), (6, 10), (21, "西岐"));
        Assert.True(detail.GetComponent<UIView>().isVisible);
        Assert.Equal(("白虎", 10, "西岐"), (detail.名字, detail.升级需要数量, detail.城池));
        detail.升级按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_神魂_升级)[1]);
    }

    [Fact]
    public void FurnaceRecipesCountDownEverySecondAndSendMakeAndCollect()
    {
        Connect();
        var vm = Open<洪荒炼丹炉视图>("主页/炼丹炉");
        Sent(OperationEventCode.洪荒_炼丹炉_丹方列表);
        // Recipe rows use key 1 as an int id, which make and collect send back, and key 2 as the
        // name. Row 1 has key 6 = 2 seconds left, so it is working. Row 2 has key 4 = true, so it
        // can be made. Event key 2 sets Level to 3.
        Push(SubEventCode.洪荒_炼丹炉_丹方列表, (1, new object[] { D((1, 1), (2, "回春丹"), (6, 2)), D((1, 2), (2, "筑基丹"), (4, true)) }), (2, 3));
        var (brewing, ready) = (vm.ItemList[0], vm.ItemList[1]);
        Assert.Equal((true, false, true, 3), (brewing.IsWorking, ready.IsWorking, ready.CanMake, vm.Level));
        // After 1.5 s the countdown has dropped once, 2 − 1 = 1, shown as 0天00:00:01. Two more
        // seconds take it past zero, so the row is finished and no longer working.
        Engine.RunSeconds(1.5f);
        Assert.Equal((1, "0天00:00:01"), (brewing.RemainSecond, brewing.剩余时间));
        Engine.RunSeconds(2f);
        Assert.True(brewing.IsFinished);
        Assert.False(brewing.IsWorking);
        // 制作 sends the ready recipe's key 1 value (2), and 领取 sends the finished one's (1).
        ready.制作按钮.Execute();
        Assert.Equal(2, Sent(OperationEventCode.洪荒_炼丹炉_开始制作)[1]);
        brewing.领取按钮.Execute();
        Assert.Equal(1, Sent(OperationEventCode.洪荒_炼丹炉_领取仙丹)[1]);
    }

    [Fact]
    public void TemplateSitsInASceneAsABindingSource()
    {
        // No connection is needed. The shown view only has to register with Peppermint's
        // BindingManager under the name 模板视图.
        var vm = Open<模板视图>("主页/模板");
        Assert.Same(vm, Peppermint.DataBinding.BindingManager.Instance.GetSource("模板视图"));
    }
}
