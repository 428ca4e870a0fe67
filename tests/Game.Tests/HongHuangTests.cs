/*
 * Covers the 洪荒 character sheet, race, bond, equipment, item and formation views. Each test opens
 * a view at its scene path, expects its opening requests and pushes replies keyed by bytes. It
 * then asserts on bound fields, on what each button sends and, for detail views, on whether the
 * view shows or hides. List views split rows on key 13 or use them as they come, while detail
 * views show themselves on their detail event. Args, at the end, reads the first n parameters of a
 * sent request so a whole argument list can be compared at once.
 */
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using Xunit;

/// <summary>洪荒 screens, part 1: character, races, bonds, equipment, items, formations.</summary>
public class HongHuangTests : GameTest
{
    /// <summary>
    /// Fixed ids, so sent parameters compare against known values; only their equality is used.
    /// </summary>
    static readonly ObjectId A = ObjectId.Parse("65a000000000000000000001"), B = ObjectId.Parse("65a000000000000000000002"), C = ObjectId.Parse("65a000000000000000000003");

    [Fact]
    public void 人物界面视图_FillsTheSheetAndRenames()
    {
        // With show: true the page is shown on open and sends two requests, 人物信息 and 人物属性, which
        // the bare Sent calls expect.
        var vm = Open<人物界面视图>("主页/人物界面", show: true);
        Sent(OperationEventCode.洪荒_人物信息);
        Sent(OperationEventCode.洪荒_人物属性);
        // Keys 3, 5, 6 and 7 fill the name, 等级, 经验 and 经验上限, with the 经验 values as longs. The
        // 货币_更新 push then fills 银币 from key 1 and 元宝 from key 3, so the sheet also follows
        // currency events.
        Push(SubEventCode.洪荒_人物信息, (3, "道友"), (5, 12), (6, 300L), (7, 1000L));
        Push(SubEventCode.洪荒_人物属性, (1, new object[] { D((1, "攻击"), (2, "+10")), D((1, "防御"), (2, "+5")) }));
        Push(SubEventCode.货币_更新, (1, 500L), (3, 20L));
        Assert.Equal(("道友", 12, 300L, 1000L, 500L, 20L), (vm.角色名, vm.等级, vm.经验, vm.经验上限, vm.银币, vm.元宝));
        Assert.Equal(new[] { "攻击", "防御" }, System.Linq.Enumerable.Select(vm.人物属性列表, a => a.Name));

        // 改名 only opens the rename panel. The request goes out on 确认改名, with 新名字 at parameter 1.
        vm.改名按钮.Execute();
        Assert.True(vm.显示改名界面);
        vm.新名字 = "新名";
        vm.确认改名按钮.Execute();
        Assert.Equal("新名", Sent(OperationEventCode.角色_改名)[1]);
    }

    [Fact]
    public void 种族视图_SplitsRacesByEquippedAndARowAsksItsDetail()
    {
        var vm = Open<种族视图>("页面/种族", show: true);
        Sent(OperationEventCode.洪荒_种族列表);
        // Only the first row carries key 7, cast to byte from QualityTypeCode so the view can turn
        // it back into 蓝色. The second row has no quality.
        Push(SubEventCode.洪荒_种族列表, (1, new object[]
        {
            D((0, A), (3, "进化王者"), (4, 3), (13, true), (7, (byte)QualityTypeCode.蓝色)),
            D((0, B), (3, "无名"), (4, 1), (13, false)),
        }));
        Assert.Equal(1, vm.已激活数量);
        Assert.Equal(("进化王者", 3, QualityTypeCode.蓝色), (vm.已激活列表[0].名字, vm.已激活列表[0].等级, vm.已激活列表[0].品质));
        Assert.Equal("无名", vm.未激活列表[0].名字);
        vm.未激活列表[0].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_种族详情)[1]);
    }

    [Fact]
    public void 种族详情视图_ShowsTheRaceAndSendsItsActions()
    {
        // Opened without show: true; pushing 洪荒_种族详情 is what shows it.
        var vm = Open<种族详情视图>("详情页/种族详情");
        // Keys 22, 23 and 24 map to the 元宝, 银币 and 灵石 costs 10, 20 and 30. The one-row array under
        // key 9 gives 属性列表.Count 1.
        Push(SubEventCode.洪荒_种族详情, (0, A), (3, "丧尸帝王"), (4, 2), (13, false), (22, 10), (23, 20), (24, 30), (9, new object[] { D((1, "血量"), (2, "+100")) }));
        Assert.True(Shown(vm));
        Assert.Equal(("丧尸帝王", 2, 10, 20, 30, 1), (vm.名字, vm.等级, vm.消耗元宝, vm.消耗银币, vm.消耗灵石, vm.属性列表.Count));
        // Each action sends A, the id from the last push. The view is expected to be hidden once
        // all three have run.
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_升级)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_重置)[1]);
        vm.装备按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_激活)[1]);
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 洪荒种族详情视图_ShowsTheRaceAndSendsItsActions()
    {
        var vm = Open<洪荒种族详情视图>("详情页/种族详情");
        // Here key 19 is the single cost 消耗, and 卸下 both sends 洪荒_种族_卸下 and hides the view.
        Push(SubEventCode.洪荒_种族详情, (0, A), (3, "虫族统领"), (4, 5), (13, true), (19, 88));
        Assert.True(Shown(vm));
        Assert.Equal(("虫族统领", 5, true, 88), (vm.名字, vm.等级, vm.是否已装备, vm.消耗));
        vm.卸下按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_卸下)[1]);
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 羁绊视图_ListsBondsAndARowUpgradesIt()
    {
        var vm = Open<羁绊视图>("页面/羁绊", show: true);
        Sent(OperationEventCode.洪荒_羁绊列表);
        // Bond rows use key 1 as an int id rather than an ObjectId, and key 5 as IsActive. A row's
        // button sends that int (9) with 洪荒_羁绊升级, even for the inactive row.
        Push(SubEventCode.洪荒_羁绊列表, (1, new object[] { D((1, 7), (2, "兄弟"), (3, 2), (5, true)), D((1, 9), (2, "师徒"), (3, 0), (5, false)) }));
        Assert.Equal(("师徒", false), (vm.ItemList[1].名字, vm.ItemList[1].IsActive));
        vm.ItemList[1].按钮.Execute();
        Assert.Equal(9, Sent(OperationEventCode.洪荒_羁绊升级)[1]);
    }

    [Fact]
    public void 装备视图_FillsSlotsUnderTheir洪荒PartsPagesTheBagAndSells()
    {
        var vm = Open<装备视图>("页面/装备", show: true);
        Sent(OperationEventCode.洪荒_装备_已装备列表);
        // On open, the bag request carries five parameters: three zero bytes, false and page 1,
        // read in key order by Args.
        Assert.Equal(new object[] { (byte)0, (byte)0, (byte)0, false, 1 }, Args(Sent(OperationEventCode.洪荒_装备_未装备列表), 5));
        // Key 14 of a row is its HHItemEquipmentType, which picks the slot field, so 项链 lands in
        // vm.项链. Event key 2 = 1 is expected to make 背包2 the active slot.
        Push(SubEventCode.洪荒_装备_已装备列表, (1, new object[] { D((0, A), (3, "玉佩"), (4, 10), (14, (byte)HHItemEquipmentType.项链)) }), (2, (byte)1));
        Assert.Equal(("玉佩", "项链", "项链"), (vm.项链.名字, vm.项链.分类.ToString(), vm.PartOptions[2]));
        Assert.Equal(装备视图.SlotTypeId.背包2, vm.ActiveSlotId);
        // With event keys 2 = 1 and 3 = 2, 下一页 asks for page 2 in parameter 5 of the next bag
        // request.
        Push(SubEventCode.洪荒_装备_未装备列表, (1, new object[] { D((0, B), (3, "铁剑"), (14, (byte)1)), D((0, C), (3, "布鞋"), (14, (byte)10)) }), (2, 1), (3, 2));
        Assert.Equal(2, vm.ItemList.Count);
        vm.下一页按钮.Execute();
        Assert.Equal(2, Sent(OperationEventCode.洪荒_装备_未装备列表)[5]);
        // The one-click sell sends the byte 4 at parameter 1.
        vm.一键出售红色按钮.Execute();
        Assert.Equal((byte)4, Sent(OperationEventCode.洪荒_装备_一键出售)[1]);
        // A bag row sends 洪荒_装备_激活 with its own id, C for the second row.
        vm.ItemList[1].按钮.Execute();
        Assert.Equal(C, Sent(OperationEventCode.洪荒_装备_激活)[1]);
    }

    [Fact]
    public void 洪荒装备视图_FillsSlotsAndTheBagAndSwitchesGearSet()
    {
        var vm = Open<洪荒装备视图>("页面/装备", show: true);
        Sent(OperationEventCode.洪荒_装备_已装备列表);
        Sent(OperationEventCode.洪荒_装备_未装备列表);
        // The 护甲 row fills vm.护甲. Event key 2 is 0 here, and the bag reply fills ItemList with two
        // rows.
        Push(SubEventCode.洪荒_装备_已装备列表, (1, new object[] { D((0, A), (3, "金甲"), (14, (byte)HHItemEquipmentType.护甲)) }), (2, (byte)0));
        Push(SubEventCode.洪荒_装备_未装备列表, (1, new object[] { D((0, B), (3, "铁剑")), D((0, C), (3, "布鞋")) }), (2, 1), (3, 1));
        Assert.Equal(("金甲", 2), (vm.护甲.名字, vm.ItemList.Count));
        // 切换装备3 asks for the worn list again with byte 2 at parameter 1.
        vm.切换装备3.Execute();
        Assert.Equal((byte)2, Sent(OperationEventCode.洪荒_装备_已装备列表)[1]);
    }

    [Fact]
    public void 装备详情视图_ComparesWornAndBagItemsAndUpgradesWithAMaterial()
    {
        var vm = Open<装备详情视图>("详情页/装备详情");
        // Key 1 holds the worn item and key 2 the bag item. Fields ending in A read the first and
        // fields ending in B the second, and key 15 on the bag item sets IsLockB.
        Push(SubEventCode.洪荒_装备详情,
            (1, D((0, A), (3, "玉佩"), (4, 10), (14, (byte)HHItemEquipmentType.项链), (9, new object[] { D((1, "攻击"), (2, "+1")) }))),
            (2, D((0, B), (3, "金链"), (4, 20), (14, (byte)HHItemEquipmentType.项链), (15, true))));
        Assert.True(Shown(vm));
        Assert.Equal(("玉佩", "项链", "金链", true, 1), (vm.名字A, vm.分类A.ToString(), vm.名字B, vm.IsLockB, vm.属性列表A.Count));

        // 升级 only asks for candidate materials. The reply, tagged with A at key 1, opens the
        // material list. Picking a row sends 确认升级 with the target A first and the material C
        // second.
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_装备_点击升级)[1]);
        Push(SubEventCode.洪荒_装备_升级材料装备列表, (1, A), (2, new object[] { D((0, C), (3, "废链")) }));
        Assert.True(vm.显示装备材料);
        vm.升级选择列表[0].按钮.Execute();
        var sent = Sent(OperationEventCode.洪荒_装备_确认升级);
        Assert.Equal((A, C), (sent[1], sent[2]));
        // 升级完成 closes the material list.
        Push(SubEventCode.洪荒_装备_升级完成);
        Assert.False(vm.显示装备材料);

        // 锁定 acts on the bag item B and hides the view. The next detail push shows it again.
        vm.锁定按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_锁定)[1]);
        Assert.False(Shown(vm));
        Push(SubEventCode.洪荒_装备详情, (2, D((0, C), (3, "废链"))));   // nothing worn in that slot: no key 1
        Assert.Equal((true, false, "废链"), (Shown(vm), vm.就绪A, vm.名字B));
    }

    [Fact]
    public void 洪荒装备详情视图_ComparesWornAndBagItemsAndSendsActions()
    {
        var vm = Open<洪荒装备详情视图>("详情页/装备详情");
        // Key 8 of the worn item becomes 售价A. 交换炼化 sends both ids, worn then bag, while 出售 sends
        // only the bag id.
        Push(SubEventCode.洪荒_装备详情, (1, D((0, A), (3, "玉佩"), (8, 50))), (2, D((0, B), (3, "金链"), (15, false))));
        Assert.True(Shown(vm));
        Assert.Equal(("玉佩", 50, "金链"), (vm.名字A, vm.售价A, vm.名字B));
        vm.交换炼化按钮.Execute();
        var sent = Sent(OperationEventCode.洪荒_装备_交换炼化);
        Assert.Equal((A, B), (sent[1], sent[2]));
        vm.出售按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_出售)[1]);
        Push(SubEventCode.洪荒_装备详情, (2, D((0, C), (3, "废链"))));   // nothing worn in that slot: no key 1
        Assert.Equal((false, "废链"), (vm.就绪A, vm.名字B));
    }

    [Fact]
    public void 道具视图_ListsItemsAndARowUsesIt()
    {
        var vm = Open<道具视图>("页面/道具", show: true);
        Sent(OperationEventCode.洪荒_道具列表);
        // Key 5 is 拥有数量. A row's button uses the item directly with 洪荒_道具_使用 rather than opening
        // details.
        Push(SubEventCode.洪荒_道具列表, (1, new object[] { D((0, A), (3, "仙丹"), (5, 3)), D((0, B), (3, "灵草"), (5, 9)) }));
        Assert.Equal(("灵草", 9), (vm.ItemList[1].名字, vm.ItemList[1].拥有数量));
        vm.ItemList[1].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_道具_使用)[1]);
    }

    [Fact]
    public void 道具详情视图_ShowsTheItemAndSells()
    {
        var vm = Open<道具详情视图>("详情页/道具详情");
        Push(SubEventCode.洪荒_道具详情, (0, A), (3, "仙丹"), (10, "增加经验"), (5, 3), (8, 100));
        Assert.True(Shown(vm));
        Assert.Equal(("仙丹", "增加经验", 3, 100), (vm.名字, vm.描述, vm.拥有数量, vm.售价));
        // 出售全部 sends A and closes the view.
        vm.出售全部按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_道具_出售全部)[1]);
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 阵法视图_SplitsFormationsAndARowAsksItsDetail()
    {
        var vm = Open<阵法视图>("页面/阵法", show: true);
        Sent(OperationEventCode.洪荒_阵法列表);
        Push(SubEventCode.洪荒_阵法列表, (1, new object[] { D((0, A), (3, "八卦阵"), (4, 2), (13, true)), D((0, B), (3, "一字阵"), (13, false)) }));
        Assert.Equal((1, "八卦阵", "一字阵"), (vm.已激活数量, vm.已激活列表[0].名字, vm.未激活列表[0].名字));
        // Here an activated row is clicked, and it too asks for details with its id.
        vm.已激活列表[0].按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法详情)[1]);
    }

    [Fact]
    public void 阵法详情视图_ShowsTheFormationAndEquips()
    {
        var vm = Open<阵法详情视图>("详情页/阵法详情");
        // Key 10 feeds 介绍, and keys 22 to 24 give the three costs 1, 2 and 3, as on race details.
        Push(SubEventCode.洪荒_阵法详情, (0, A), (3, "八卦阵"), (10, "守"), (22, 1), (23, 2), (24, 3));
        Assert.True(Shown(vm));
        Assert.Equal(("八卦阵", "守", 1, 2, 3), (vm.名字, vm.介绍, vm.消耗元宝, vm.消耗银币, vm.消耗灵石));
        vm.装备按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法_激活)[1]);
    }

    [Fact]
    public void 洪荒阵法详情视图_ShowsTheFormationAndUpgrades()
    {
        var vm = Open<洪荒阵法详情视图>("详情页/阵法详情");
        Push(SubEventCode.洪荒_阵法详情, (0, A), (3, "一字阵"), (4, 4), (19, 60));
        Assert.True(Shown(vm));
        Assert.Equal(("一字阵", 4, 60), (vm.名字, vm.等级, vm.消耗));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法_升级)[1]);
        // After 升级 the view is still expected to be shown, unlike 卸下 or 出售全部 on the other detail
        // views.
        Assert.True(Shown(vm));
    }

    /// <summary>
    /// Copies parameters 1 to n of a sent request into an array in key order, so one Assert.Equal
    /// checks the whole argument list. A missing key makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    static object[] Args(System.Collections.Generic.Dictionary<byte, object> sent, int n)
    {
        var a = new object[n];
        for (var i = 0; i < n; i++) a[i] = sent[(byte)(i + 1)];
        return a;
    }
}
