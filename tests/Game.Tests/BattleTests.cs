/*
 * Tests that drive the battle, dungeon, home and secret-realm views by pushing server-style
 * events, then check what the views show and which operations their buttons send. Each test
 * creates the components it needs, calls Connect, and pushes byte-keyed dictionaries built with D.
 * Sent(code) gives the parameters of a sent operation, read by byte key. Called twice for one
 * code, it gives the first send and then the second (see 585). Engine.RunSeconds advances game
 * time so that delayed work runs.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using UnityEngine;
using Xunit;
using OEC = Hope.Common.Code.OperationEventCode;

public class BattleTests : GameTest
{
    static readonly BattleUnitId Red = BattleUnitId.R_B_3, Blue = BattleUnitId.B_F_1;

    /// <summary>
    /// Keys 4 and 5 are both 100, so a unit later hit down to 60 shows 60 hp and a bar of 60/100 =
    /// 0.6, as 526 asserts.
    /// </summary>
    static Dictionary<byte, object> Unit(BattleUnitId id, string name) => D((1, id), (2, name), (4, 100), (5, 100), (24, 2));

    /// <summary>
    /// The fight code goes under key 0 and a single payload under key (default 1);
    /// StartWithBothCampsThenHitBlue needs two payload keys, so it calls Push directly.
    /// </summary>
    static void Fight(FightEventCode code, byte key = 1, object value = null) =>
        Push(EventCode.FightChanelEvent, (0, (byte)code), (key, value));

    /// <summary>The red unit strikes the blue one, which falls to 60 hp; then the step ends.</summary>
    static void FightOneRound(string blueName)
    {
        Fight(FightEventCode.BattleStart, 6, new object[] { Unit(Red, "道友") });
        Fight(FightEventCode.BattleUnits, 1, new object[] { Unit(Red, "道友"), Unit(Blue, blueName) });
        // Round stage 1 is what yields the "【第1回合】" line in the message list.
        Fight(FightEventCode.RoundStage, 1, (short)1);
        // Three behaviours in order: Red makes a melee attack on Blue (key 13), Blue is hit down
        // to 60 hp (key 4), then a reset with no unit.
        Fight(FightEventCode.BattleVideo, 1, new object[]
        {
            D((0, (byte)BattleClientBehaviorTypeCode.近战攻击), (1, Red), (13, Blue)),
            D((0, (byte)BattleClientBehaviorTypeCode.被攻击动作), (1, Blue), (4, 60)),
            D((0, (byte)BattleClientBehaviorTypeCode.复位动作)),
        });
    }

    /// <summary>A battle start carrying both camps, then the blue unit is hit to 70 hp.</summary>
    static void StartWithBothCampsThenHitBlue()
    {
        Push(EventCode.FightChanelEvent, (0, (byte)FightEventCode.BattleStart), (6, new object[] { Unit(Red, "道友") }), (7, new object[] { Unit(Blue, "黄巾") }));
        Fight(FightEventCode.BattleVideo, 1, new object[] { D((0, (byte)BattleClientBehaviorTypeCode.被攻击动作), (1, Blue), (4, 70)) });
    }

    static void Show(Component c) => c.GetComponent<UIView>().Show();

    [Fact]
    public void HongHuangBattleViewFillsFromItsManagerAndItsButtonsSendTheMasterId()
    {
        Create<首页视图>("主页面/首页");
        var view = Create<战斗视图>();
        Create<HHBattleManager>();
        Connect();
        // Key 0 carries the id 7 that every button must send back. Keys 16, 17 and 4 map to name,
        // dungeon and level, and keys 18 and 20 map to 连续战斗中 and 挑战, as the next assert checks.
        Push(SubEventCode.洪荒_战斗准备, (0, (short)7), (16, "山魈"), (17, "妖兽谷"), (4, 12), (18, true), (20, true));
        Assert.Equal(("山魈", "妖兽谷", 12, true, true), (view.怪物名字, view.副本名字, view.怪物等级, view.连续战斗中, view.挑战));

        // Each button is pressed once. The next loop expects one send per code, each with 7 under
        // key 1.
        foreach (var button in new[] { view.开始战斗按钮, view.停止战斗按钮, view.广告按钮, view.签到按钮, view.扫荡按钮 }) button.Execute();
        foreach (var code in new[] { OEC.洪荒_开始战斗, OEC.洪荒_停止战斗, OEC.洪荒_怪物广告, OEC.洪荒_怪物签到, OEC.洪荒_挑战_扫荡 })
            Assert.Equal((short)7, Sent(code)[1]);

        FightOneRound("山魈");
        Fight(FightEventCode.BattleEnd);
        Assert.Equal(("道友", 100), (view.RedList.Single().UnitName, view.RedList.Single().Hp));
        Assert.Equal(("山魈", 60, 0.6f), (view.BlueList.Single().UnitName, view.BlueList.Single().Hp, view.BlueList.Single().HpBar));
        // The -40 is the drop from 100 to the 60 set under key 4 in FightOneRound.
        Assert.Equal(new[] { "  ", "【第1回合】", "<color=#00000000>道友</color>使用普通攻击，<color=#00000000>山魈</color>被击中，血量<color=red>-40</color>", "   ", "战斗结束" },
            view.MessageList.Select(m => m.Message));
        // SetBattleVideoDone is only expected after 1.1 seconds of game time have passed since the
        // battle end.
        Engine.RunSeconds(1.1f);
        Sent(OperationCode.SetBattleVideoDone);
        // A fresh start that carries both camps must replace the lists. Blue is still a single
        // unit, now at 70.
        StartWithBothCampsThenHitBlue();
        Assert.Equal(70, view.BlueList.Single().Hp);
    }

    [Fact]
    public void XiYouBattleManagerFillsTheBattleViewAndShowsOnlyTheKnownBuffsOnce()
    {
        Create<首页视图>("主页面/首页");
        var view = Create<战斗视图>();
        Create<BattleManager>();
        Connect();
        FightOneRound("黄巾");
        // Three buff keys go in, but 549 expects only two names, each once and in that order.
        Fight(FightEventCode.BattleVideo, 1, new object[]
        {
            D((0, (byte)BattleClientBehaviorTypeCode.被攻击动作), (1, Red), (4, 90), (15, new Dictionary<byte, byte> { [13] = 1, [8] = 2, [5] = 1 })),
        });
        Assert.Equal(("黄巾", 60), (view.BlueList.Single().UnitName, view.BlueList.Single().Hp));
        Assert.Equal(90, view.RedList.Single().Hp);
        Assert.Equal(new[] { "晕眩", "破防" }, view.RedList.Single().Buffs.Select(b => b.BuffName));

        StartWithBothCampsThenHitBlue();
        Assert.Equal(70, view.BlueList.Single().Hp);
    }

    [Fact]
    public void BattleLogViewsShowTheirBattleViewsCache()
    {
        void Check<TLog>(System.Action<string> add, List<string> cache) where TLog : Component
        {
            // The cache is static, so it is cleared first to keep messages from other tests out of
            // the count.
            cache.Clear();
            add("战斗开始");
            add("道友使用普攻");
            dynamic log = Create<TLog>("详情页/战报");
            Show(log);
            // The first message comes back wrapped as an orange header, and the count is 2, one
            // for each added line.
            Assert.Equal(("<color=orange>【战斗开始】</color>道友使用普攻\n", 2), ((string)log.战报内容, (int)log.战报数量));
        }
        Check<战报详情视图>(Create<战斗视图>().AddMessage, 战斗视图.MessageCache);
        Check<修真_战报详情视图>(Create<修真_战斗视图>().AddMessage, 修真_战斗视图.MessageCache);
        Check<主神战报详情视图>(m => Create<赏金三国战斗视图>().AddMessage(m), 赏金三国战斗视图.MessageCache);
    }

    [Fact]
    public void XiuZhenTowerShowsFloorsCountsAndLogAndItsButtonsSendTheMasterId()
    {
        var view = Create<修真_战斗视图>();
        Create<XiuZhenBattleManager>();
        Connect();
        // The asserted values come out of these keys. Key 43 = 12 shows as floor 13, and key 4 = 2
        // shows the level as 筑基. Key 48 gives the highest floor, 20, and key 47 gives the limit,
        // 5. The remaining count of 3 matches 5 minus the 2 under key 46.
        Push(SubEventCode.洪荒_战斗准备, (0, (short)3), (16, "妖狼"), (17, "锁妖塔"), (4, 2), (20, true), (43, (byte)12), (46, 2), (47, 5), (48, (byte)20));
        Assert.Equal(("妖狼", "筑基", 13, 20, 3, 5), (view.怪物名字, view.怪物等级, view.当前层数, view.最高层数, view.剩余次数, view.次数上限));
        // Floor 13 is shown in 第三层 with its continue button, and 第四层 stays hidden.
        Assert.Equal((true, 13, true), (view.第三层.是否显示该层, view.第三层.层数, view.第三层.是否显示继续按钮));
        Assert.False(view.第四层.是否显示该层);

        // Buttons and codes pair up in order. In this view the sweep button sends 模拟战斗 and the ad
        // button sends 双倍签到.
        foreach (var button in new[] { view.开始战斗按钮, view.第三层.继续战斗按钮, view.停止战斗按钮, view.扫荡按钮, view.签到按钮, view.广告按钮, view.查看掉落按钮 }) button.Execute();
        var start = Sent(OEC.洪荒_开始战斗);
        // The start button sends (3, false) under keys 1 and 2. The continue button, pressed
        // second, sends the same code with key 2 true.
        Assert.Equal(new object[] { (short)3, false, true }, new[] { start[1], start[2], Sent(OEC.洪荒_开始战斗)[2] });
        foreach (var code in new[] { OEC.洪荒_停止战斗, OEC.模拟战斗, OEC.洪荒_怪物签到, OEC.双倍签到, OEC.修真_战斗_查看掉落 })
            Assert.Equal((short)3, Sent(code)[1]);

        FightOneRound("妖狼");
        Assert.True(view.战斗中 && view.第三层.是否显示战斗图标);
        Assert.Equal(("妖狼", 60, "筑基"), (view.BlueList.Single().UnitName, view.BlueList.Single().Hp, view.BlueList.Single().境界));
        // This view words the attack as 使用普攻, while 战斗视图 at 527 uses 使用普通攻击.
        Assert.Equal("<color=#00000000>道友</color>使用普攻，<color=#00000000>妖狼</color>被击中，血量<color=red>-40</color>", view.MessageList.Last().Message);
        Fight(FightEventCode.BattleEnd);
        // BattleEnd must clear both the fighting flag and the floor's fight icon.
        Assert.False(view.战斗中 || view.第三层.是否显示战斗图标);
        StartWithBothCampsThenHitBlue();
        Assert.Equal(70, view.BlueList.Single().Hp);
    }

    [Fact]
    public void ShangJinReplaysIntoItsSlotsAndItsButtonsSendTheMasterId()
    {
        var view = Create<赏金三国战斗视图>("主页面/战斗");
        // Every slot gets a transform for both of its fields before any unit is replayed into it.
        foreach (var slot in view.VmList) slot.RectTransform = slot.CenterRectTransform = (RectTransform)new GameObject("slot").transform;
        Connect();
        Show(view);
        // Showing the view is expected to send 洪荒_战斗准备 by itself.
        Sent(OEC.洪荒_战斗准备);
        Push(SubEventCode.洪荒_战斗准备, (0, (short)5), (16, "黄巾"), (17, "赏金"), (4, 3));
        foreach (var button in new[] { view.开始战斗按钮, view.停止战斗按钮, view.签到按钮, view.广告按钮, view.扫荡按钮 }) button.Execute();
        foreach (var code in new[] { OEC.洪荒_开始战斗, OEC.洪荒_停止战斗, OEC.洪荒_怪物签到, OEC.洪荒_怪物广告, OEC.洪荒_挑战_扫荡 })
            Assert.Equal((short)5, Sent(code)[1]);
        // One press of 切换静音按钮 is expected to leave 静音 false.
        view.切换静音按钮.Execute();
        Assert.False(view.静音);

        // This red front-row unit is called slotless. After BattleInit, 小怪1 must stay not ready
        // even though this unit was sent.
        var slotless = new BattleUnitId(BattleCamp.红方, BattleRow.前排, BattleUnitOrder.Order1);
        Fight(FightEventCode.BattleInit, 6, new object[] { Unit(Red, "道友"), Unit(Blue, "黄巾"), Unit(slotless, "张飞") });
        Assert.True(view.玩家.IsReady && view.主怪.IsReady && !view.小怪1.IsReady);
        // Blue is hit to 0 and then leaves. After a second, 主怪 has 0 hp and is no longer ready,
        // and the log marks the hit of -100 as a defeat.
        Fight(FightEventCode.BattleVideo, 1, new object[]
        {
            D((0, (byte)BattleClientBehaviorTypeCode.近战攻击), (1, Red), (13, Blue)),
            D((0, (byte)BattleClientBehaviorTypeCode.被攻击动作), (1, Blue), (4, 0)),
            D((0, (byte)BattleClientBehaviorTypeCode.离场动作), (1, Blue)),
        });
        Engine.RunSeconds(1);
        Assert.Equal(0, view.主怪.Hp);
        Assert.False(view.主怪.IsReady);
        Assert.Equal(new[] { "战斗开始", "<color=#00000000>道友</color>使用普攻，<color=#00000000>黄巾</color>被击中，血量<color=red>-100</color>(<color=red>被击败</color>)" },
            view.MessageList.Select(m => m.Message));

        // A group effect from the slotless unit comes first; the hit on Red that follows must
        // still land, leaving 80 hp.
        Fight(FightEventCode.BattleVideo, 1, new object[] { D((0, (byte)BattleClientBehaviorTypeCode.群体特效), (1, slotless), (11, (byte)1)), D((0, (byte)BattleClientBehaviorTypeCode.被攻击动作), (1, Red), (4, 80)) });
        Engine.RunSeconds(1);
        Assert.Equal(80, view.玩家.Hp);
    }

    [Fact]
    public void HomeListsActivitiesAndARowAsksForItsDungeon()
    {
        var home = Create<首页视图>("主页面/首页");
        Connect();
        Show(home);
        // The two requests checked next are only expected after 0.6 seconds of game time.
        Engine.RunSeconds(0.6f);
        Sent(OEC.洪荒_活动列表);
        Sent(OEC.战斗状态检测);
        // In each row, key 0 is the id, 3 the name, 1 the type, and 11 and 12 the level range. Key
        // 2 true sets 节日活动已开启.
        Push(SubEventCode.洪荒_活动列表, (1, new object[] { D((0, (short)1), (3, "妖兽谷"), (1, "副本"), (11, 1), (12, 20)), D((0, (short)2), (3, "锁妖塔"), (1, "爬塔"), (11, 10), (12, 50)) }), (2, true));
        Assert.Equal(new[] { "妖兽谷:1-20", "锁妖塔:10-50" }, home.活动列表.Select(i => $"{i.名字}:{i.最低等级}-{i.最高等级}"));
        Assert.True(home.节日活动已开启);
        // The second row sends its own id, 2, to ask for its monster list.
        home.活动列表[1].按钮.Execute();
        Assert.Equal((short)2, Sent(OEC.洪荒_怪物列表)[1]);
    }

    [Fact]
    public void HongHuangDungeonRowChallengesItsMonster()
    {
        var view = Create<副本活动视图>();
        Connect();
        Push(SubEventCode.洪荒_怪物列表, (1, new object[] { D((0, (short)11), (3, "山魈"), (1, "妖兽"), (4, 12)), D((0, (short)12), (3, "狐妖"), (1, "妖兽"), (4, 15)) }));
        Assert.Equal(new[] { "山魈:12", "狐妖:15" }, view.ItemList.Select(i => $"{i.名字}:{i.等级}"));
        view.ItemList[1].按钮.Execute();
        Assert.Equal((short)12, Sent(OEC.洪荒_挑战)[1]);
    }

    [Fact]
    public void XiuZhenDungeonRowChallengesItsMonster()
    {
        var view = Create<修真_副本活动视图>();
        Connect();
        // The first row has key 44 true and shows as cleared; the second omits it and shows False.
        // Level 2 becomes 筑基 and level 3 becomes 金丹, and key 45 becomes the title.
        Push(SubEventCode.洪荒_怪物列表, (1, new object[] { D((0, (short)21), (3, "青牛"), (4, 2), (44, true)), D((0, (short)22), (3, "白鹿"), (4, 3)) }), (45, "灵山"));
        Assert.Equal(new[] { "青牛:筑基:True", "白鹿:金丹:False" }, view.副本活动列表.Select(i => $"{i.名字}:{i.所需境界}:{i.是否通关}"));
        Assert.Equal("灵山", view.副本标题);
        view.副本活动列表[0].按钮.Execute();
        Assert.Equal((short)21, Sent(OEC.洪荒_挑战)[1]);
    }

    [Fact]
    public void SecretRealmShowsLogCountdownAndBarAndSendsItsRequests()
    {
        var view = Create<秘境视图>("主页面/秘境");
        Connect();
        Show(view);
        Sent(OEC.秘境_初始化);
        Push(SubEventCode.秘境_初始化, (1, new object[] { "进入秘境", "遇到灵兽" }), (2, 65));
        // The log lines arrive oldest first but show newest first. Key 2 = 65 seconds shows as
        // 01:05.
        Assert.Equal(new[] { "00:20 遇到灵兽", "00:10 进入秘境" }, view.ItemList.Select(i => i.内容));
        Assert.Equal(("01:05", true), (view.剩余时间文本, view.进行中));
        Push(SubEventCode.秘境_探索心跳, (1, "获得灵石"), (2, 30));
        // After 5 seconds the 30 seconds sent in the heartbeat read 00:25. The bar is checked
        // within a range rather than exactly.
        Engine.RunSeconds(5);
        Assert.Equal("00:30 获得灵石", view.ItemList[0].内容);
        Assert.Equal("00:25", view.剩余时间文本);
        Assert.InRange(view.进度条, 0.45f, 0.55f);

        foreach (var button in new[] { view.探索初级秘境按钮, view.探索高级秘境按钮, view.重置秘境按钮 }) button.Execute();
        // The primary button sends 1 and the advanced button sends 3, in the order they were
        // pressed.
        Assert.Equal((byte)1, Sent(OEC.秘境_开始探索)[1]);
        Assert.Equal((byte)3, Sent(OEC.秘境_开始探索)[1]);
        Sent(OEC.秘境_重置);
        // Hiding the view is expected to send 秘境_离开页面.
        view.GetComponent<UIView>().Hide();
        Sent(OEC.秘境_离开页面);
    }
}
