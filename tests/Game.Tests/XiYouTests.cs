/*
 * Opens each view, pushes list or detail events whose fields sit on small integer keys, then
 * checks the view model and the ids its buttons send. List pages are opened shown and are expected
 * to send their list request first. Detail pages are opened hidden and are visible after their
 * detail event. Several detail actions are expected to close the page.
 */
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using Xunit;

/// <summary>西游, 篮球 and 球星 screens: lists, gear and details.</summary>
public class XiYouTests : GameTest
{
    /// <summary>
    /// Two fixed ObjectIds, so that the ids sent back can be compared exactly with the ones pushed.
    /// </summary>
    static readonly ObjectId A = ObjectId.Parse("65a000000000000000000001"), B = ObjectId.Parse("65a000000000000000000002");

    [Fact]
    public void 西游法宝视图_SplitsTreasuresByActivatedAndARowEquips()
    {
        var vm = Open<西游法宝视图>("页面/法宝", show: true);
        Sent(OperationEventCode.洪荒_法宝列表);
        Push(SubEventCode.洪荒_法宝列表, (1, new object[]
        {
            D((0, A), (3, "金箍棒"), (4, 3), (13, true), (7, (byte)QualityTypeCode.红色)),
            D((0, B), (3, "紫金铃"), (4, 1)),
        }));
        // Only the row with key 13 set to true counts as activated, and its quality comes from key
        // 7.
        Assert.Equal((1, "金箍棒", QualityTypeCode.红色), (vm.已激活数量, vm.已激活列表[0].名字, vm.已激活列表[0].品质));
        Assert.Equal("紫金铃", vm.未激活列表[0].名字);
        vm.未激活列表[0].按钮.Execute();
        // An inactive row's button activates that treasure by its id.
        Assert.Equal(B, Sent(OperationEventCode.洪荒_法宝_激活)[1]);
    }

    [Fact]
    public void 西游装备视图_FillsSlotsByPartPagesTheBagAndSellsByQuality()
    {
        var vm = Open<西游装备视图>("页面/装备", show: true);
        Sent(OperationEventCode.洪荒_装备_已装备列表);
        // Key 5 of the unworn-list request is the bag page, which is 1 on opening.
        Assert.Equal(1, Sent(OperationEventCode.洪荒_装备_未装备列表)[5]);
        Push(SubEventCode.洪荒_装备_已装备列表, (1, new object[] { D((0, A), (3, "紫金冠"), (4, 8), (14, (byte)XYItemEquipmentType.头盔)) }), (2, (byte)1));
        // Key 14 puts an item in its part's slot, an empty slot shows 无, and set 1 on key 2 makes
        // 背包2 the active slot.
        Assert.Equal(("紫金冠", "无", 西游装备视图.SlotTypeId.背包2), (vm.头盔.名字, vm.武器.名字, vm.ActiveSlotId));
        Push(SubEventCode.洪荒_装备_已装备列表, (2, (byte)2));   // an empty set: no key 1
        // Without key 1 the helmet slot is emptied again, and set 2 selects 背包3.
        Assert.Equal(("无", 西游装备视图.SlotTypeId.背包3), (vm.头盔.名字, vm.ActiveSlotId));
        Push(SubEventCode.洪荒_装备_未装备列表, (1, new object[] { D((0, B), (3, "铁靴"), (14, (byte)XYItemEquipmentType.鞋子)), D((3, "玉戒")) }), (2, 1), (3, 2));
        // A row without key 14 is still listed, so both rows count. Key 3 of the event is the page
        // total, here 2.
        Assert.Equal((2, XYItemEquipmentType.鞋子), (vm.ItemList.Count, vm.ItemList[0].分类));
        vm.下一页按钮.Execute();
        // On page 1 of 2, the next-page button asks for page 2.
        Assert.Equal(2, Sent(OperationEventCode.洪荒_装备_未装备列表)[5]);
        vm.一键出售红色按钮.Execute();
        Assert.Equal((byte)QualityTypeCode.红色, Sent(OperationEventCode.洪荒_装备_一键出售)[1]);
        Push(SubEventCode.洪荒_装备_一键出售完成);
        // Finishing a bulk sale reloads the bag from page 1.
        Assert.Equal(1, Sent(OperationEventCode.洪荒_装备_未装备列表)[5]);
        vm.ItemList[0].按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_激活)[1]);
    }

    [Fact]
    public void 西游装备详情视图_ShowsBothSidesAndSellsTheBagItemAlone()
    {
        var vm = Open<西游装备详情视图>("详情页/装备详情");
        var gain = new object[] { D((1, "攻击"), (2, "+100")) };
        Push(SubEventCode.洪荒_装备详情,
            (1, D((0, A), (3, "如意棒"), (4, 10), (14, (byte)XYItemEquipmentType.武器), (9, gain), (32, new object[] { D((1, "暴击"), (2, "+2%"), (3, 2f)) }), (33, gain))),
            (2, D((0, B), (3, "铁靴"), (14, (byte)XYItemEquipmentType.鞋子), (15, true), (9, gain))));
        // Key 1 fills the worn side A and key 2 the bag side B, and B's key 15 sets its lock.
        Assert.True(Shown(vm));
        Assert.Equal(("如意棒", "铁靴", XYItemEquipmentType.鞋子, true), (vm.名字A, vm.名字B, vm.分类B, vm.IsLockB));
        // The unsaved list comes from key 32, with each row's quality from its key 3. 属性列表A is
        // expected to hold two entries, while key 9 and key 33 each carry one row.
        Assert.Equal((2, 1, 2f, 1), (vm.属性列表A.Count, vm.未保存列表A.Count, vm.未保存列表A[0].品质, vm.属性列表B.Count));
        vm.交换炼化按钮.Execute();
        var swap = Sent(OperationEventCode.洪荒_装备_交换炼化);
        // The swap sends the worn id first and then the bag id.
        Assert.Equal((A, B), (swap[1], swap[2]));
        vm.卸下按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_装备_脱下)[1]);
        vm.出售按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_出售)[1]);
        // Selling the bag item hides the view.
        Assert.False(Shown(vm));
        Push(SubEventCode.洪荒_装备详情, (2, D((0, B), (3, "草鞋"))));   // nothing worn in that slot: no key 1
        // A later event with only key 2 shows the view again, marks side A as not ready and
        // replaces side B.
        Assert.Equal((true, false, "草鞋"), (Shown(vm), vm.就绪A, vm.名字B));
    }

    [Fact]
    public void 西游修行视图_ListsTrainingAndARowStartsIt()
    {
        var vm = Open<西游修行视图>("页面/修行", show: true);
        Sent(OperationEventCode.洪荒_修行列表);
        Push(SubEventCode.洪荒_修行列表, (1, new object[] { D((0, A), (3, "法防"), (10, "提升血量"), (4, 2), (22, 100)), D((0, B), (3, "悟性"), (4, 1)) }));
        // 描述 comes from key 10 and 消耗 from key 22.
        Assert.Equal(("血量", "提升血量", 100, "悟性"), (vm.ItemList[0].名字, vm.ItemList[0].描述, vm.ItemList[0].消耗, vm.ItemList[1].名字));
        vm.ItemList[1].按钮.Execute();
        // The second row's button starts training for that row's id.
        Assert.Equal(B, Sent(OperationEventCode.修行开始)[1]);
    }

    [Fact]
    public void 西游技能详情视图_ShowsTheSkillAndSendsItsActions()
    {
        var vm = Open<西游技能详情视图>("详情页/技能详情");
        Push(SubEventCode.洪荒_技能详情, (0, A), (3, "七十二变"), (10, "变化无穷"), (4, 7), (13, true), (19, 300), (9, new object[] { D((1, "闪避"), (2, "+7%")) }));
        Assert.True(Shown(vm));
        // 是否已装备 comes from key 13 and 消耗 from key 19, and the property rows come from key 9.
        Assert.Equal(("七十二变", "变化无穷", 7, true, 300, 1), (vm.名字, vm.描述, vm.等级, vm.是否已装备, vm.消耗, vm.属性列表.Count));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_升级)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_重置)[1]);
        vm.卸下按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_技能_卸下)[1]);
        // Unequipping closes the detail view.
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 西游种族详情视图_ShowsTheRaceAndSendsItsActions()
    {
        var vm = Open<西游种族详情视图>("详情页/种族详情");
        Push(SubEventCode.洪荒_种族详情, (0, A), (3, "石猴"), (2, "妖"), (4, 4), (19, 120), (9, new object[] { D((1, "力量"), (2, "+40")) }));
        Assert.True(Shown(vm));
        // With no key 13, 是否已装备 reads false. 分类 comes from key 2.
        Assert.Equal(("石猴", "妖", 4, false, 120, "+40"), (vm.名字, vm.分类, vm.等级, vm.是否已装备, vm.消耗, vm.属性列表[0].GainValue));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_升级)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_重置)[1]);
        vm.装备按钮.Execute();
        // The equip button sends the activate request, and the view is hidden afterwards.
        Assert.Equal(A, Sent(OperationEventCode.洪荒_种族_激活)[1]);
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 西游阵法详情视图_ShowsTheFormationAndSelectsCancelsUpgrades()
    {
        var vm = Open<西游阵法详情视图>("详情页/阵法详情");
        Push(SubEventCode.洪荒_阵法详情, (0, A), (3, "天罡阵"), (10, "三十六天罡"), (4, 2), (13, true), (19, 80));
        Assert.True(Shown(vm));
        // 介绍 comes from key 10. No property rows are pushed for the formation.
        Assert.Equal(("天罡阵", "三十六天罡", 2, true, 80), (vm.名字, vm.介绍, vm.等级, vm.是否已装备, vm.消耗));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法_升级)[1]);
        vm.装备按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法_激活)[1]);
        vm.卸下按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_阵法_卸下)[1]);
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 西游法宝详情视图_ShowsTheTreasureAndSendsItsActions()
    {
        var vm = Open<西游法宝详情视图>("详情页/法宝详情");
        Push(SubEventCode.洪荒_法宝详情, (0, A), (3, "金箍棒"), (4, 3), (13, true), (22, 60), (25, 2), (9, new object[] { D((1, "攻击"), (2, "+300")) }));
        Assert.True(Shown(vm));
        // The two costs come from key 22 and key 25.
        Assert.Equal(("金箍棒", 3, true, 60, 2, 1), (vm.名字, vm.等级, vm.是否已装备, vm.消耗元宝, vm.消耗补天, vm.属性列表.Count));
        vm.升级按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_法宝_升级)[1]);
        vm.重置按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_法宝_重置)[1]);
        vm.卸下按钮.Execute();
        Assert.Equal(A, Sent(OperationEventCode.洪荒_法宝_卸下)[1]);
        // Unequipping the treasure hides the view, as it does for skills and formations.
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 篮球装备视图_FillsSlotsByBasketballPartAndSellsByQuality()
    {
        var vm = Open<篮球装备视图>("页面/装备", show: true);
        Sent(OperationEventCode.洪荒_装备_已装备列表);
        Sent(OperationEventCode.洪荒_装备_未装备列表);
        Push(SubEventCode.洪荒_装备_已装备列表, (1, new object[] { D((0, A), (3, "飞人球鞋"), (14, (byte)LQItemEquipmentType.球鞋)) }), (2, (byte)4));
        // The 球鞋 part fills the 鞋子 slot, and set 4 selects 背包5, one above the set number as in the
        // 西游 test.
        Assert.Equal(("飞人球鞋", 篮球装备视图.SlotTypeId.背包5), (vm.鞋子.名字, vm.ActiveSlotId));
        Push(SubEventCode.洪荒_装备_未装备列表, (1, new object[] { D((0, B), (3, "白护腕"), (14, (byte)LQItemEquipmentType.护腕)), D((3, "蓝篮球")) }), (2, 1), (3, 3));
        // Key 3 of the event gives 总页数 3, and a row without key 14 is still listed.
        Assert.Equal((2, LQItemEquipmentType.护腕, 3), (vm.ItemList.Count, vm.ItemList[0].分类, vm.总页数));
        vm.切换装备3.Execute();
        // 切换装备3 asks for worn set 2.
        Assert.Equal((byte)2, Sent(OperationEventCode.洪荒_装备_已装备列表)[1]);
        vm.一键出售白色按钮.Execute();
        // The white bulk sale sends quality 1.
        Assert.Equal((byte)1, Sent(OperationEventCode.洪荒_装备_一键出售)[1]);
        Push(SubEventCode.洪荒_装备_删除_未激活, (1, B));
        // Removing id B leaves only the row that had no id.
        Assert.Equal("蓝篮球", Assert.Single(vm.ItemList).名字);
    }

    [Fact]
    public void 篮球装备详情视图_ShowsTheBagSideAloneAndActsOnIt()
    {
        var vm = Open<篮球装备详情视图>("详情页/装备详情");
        Push(SubEventCode.洪荒_装备详情, (2, D((0, B), (3, "白护腕"), (4, 2), (14, (byte)LQItemEquipmentType.护腕), (15, true), (9, new object[] { D((1, "防守"), (2, "+2")) }))));
        Assert.True(Shown(vm));
        // With only key 2 pushed, side A is not ready and side B carries the lock and one property
        // row.
        Assert.Equal((false, true, "白护腕", LQItemEquipmentType.护腕, true, 1), (vm.就绪A, vm.就绪B, vm.名字B, vm.分类B, vm.IsLockB, vm.属性列表B.Count));
        vm.解锁按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_解锁)[1]);
        vm.出售按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_装备_出售)[1]);
        // Selling the bag item hides the view, as on the 西游 detail page.
        Assert.False(Shown(vm));
    }

    [Fact]
    public void 球星视图_ListsStarsAndARowAsksItsDetail()
    {
        var vm = Open<球星视图>("页面/球星", show: true);
        Sent(OperationEventCode.洪荒_球星列表);
        Push(SubEventCode.洪荒_球星列表, (1, new object[] { D((0, A), (3, "乔丹"), (4, 5), (5, 3), (6, 10), (37, true)), D((0, B), (3, "皮蓬"), (2, "精英")) }));
        // The counts come from keys 5 and 6, and key 37 marks a star as playing. 皮蓬's row has no
        // key 37 and reads false.
        Assert.Equal(("乔丹", 3, 10, true), (vm.ItemList[0].名字, vm.ItemList[0].拥有数量, vm.ItemList[0].升级需要数量, vm.ItemList[0].已上场));
        Assert.Equal(("皮蓬", false), (vm.ItemList[1].名字, vm.ItemList[1].已上场));
        vm.ItemList[1].按钮.Execute();
        // A row's button asks for that star's detail by its id.
        Assert.Equal(B, Sent(OperationEventCode.洪荒_球星详情)[1]);
    }

    [Fact]
    public void 球星详情视图_ShowsTheStarAndUpgradesPlaysBenches()
    {
        var vm = Open<球星详情视图>("详情页/球星详情");
        Push(SubEventCode.洪荒_球星详情, (0, B), (3, "皮蓬"), (4, 2), (21, "芝加哥"), (37, true), (9, new object[] { D((1, "抢断"), (2, "+8")) }));
        Assert.True(Shown(vm));
        // 城池 comes from key 21 and 已上场 from key 37.
        Assert.Equal(("皮蓬", 2, "芝加哥", true, "抢断"), (vm.名字, vm.等级, vm.城池, vm.已上场, vm.属性列表[0].Name));
        // Each action below sends the star's id from key 0 on key 1.
        vm.升级按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_球星_升级)[1]);
        vm.上场按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_球星_上场)[1]);
        vm.下场按钮.Execute();
        Assert.Equal(B, Sent(OperationEventCode.洪荒_球星_下场)[1]);
    }
}
