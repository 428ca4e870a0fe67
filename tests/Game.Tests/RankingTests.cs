/*
 * Shows each ranking page through its UIView and checks the request sent on showing. It then
 * pushes the ranking event and compares the view model's rows and summary fields. The two site
 * pages also check that rows are ordered by heat and which request a row's button sends.
 */
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using Xunit;

public class RankingTests : GameTest
{
    [Fact]
    public void PowerRankingShowsRowsAndMyRankAndPower()
    {
        Connect();
        var r = Create<排行榜视图>("页面/排行榜");
        r.GetComponent<UIView>().Show();
        Sent(OperationEventCode.排行榜_战力榜);
        // Each row gives rank on key 1, name on key 3 and power on key 4, and keys 2 and 3 of the
        // event itself give my rank and my power.
        Push(SubEventCode.排行榜_战力榜, (1, new object[] { D((1, 1), (2, 31), (3, "甲"), (4, 9000)), D((1, 2), (2, 32), (3, "乙"), (4, 8000)) }), (2, 5), (3, 4000));
        Assert.Equal(new[] { ("甲", 1, 9000), ("乙", 2, 8000) }, r.ItemList.Select(i => (i.名字, i.Rank, i.战力)));
        Assert.Equal((5, 4000), (r.我的排名, r.我的战力));
    }

    [Fact]
    public void TowerRankingShowsItsRows()
    {
        Connect();
        var r = Create<排行视图>("页面/排行");
        r.GetComponent<UIView>().Show();
        Sent(OperationEventCode.排行榜_通天塔排行榜);
        // The tower rows use the same layout, with key 4 read as the floor count.
        Push(SubEventCode.排行榜_通天塔排行榜, (1, new object[] { D((1, 1), (2, 31), (3, "甲"), (4, 60)), D((1, 2), (2, 32), (3, "乙"), (4, 45)) }));
        Assert.Equal(new[] { ("甲", 1, 60), ("乙", 2, 45) }, r.ItemList.Select(i => (i.名字, i.名次, i.层数)));
    }

    [Fact]
    public void VisitRowsSortByHeatAndAVisitOpensTheDojosMap()
    {
        Connect();
        var v = Create<拜访视图>("页面/拜访");
        v.GetComponent<UIView>().Show();
        Sent((OperationEventCode)(short)OperationCode.拉取化神排行);
        // Rows are keyed by a byte site id with heat as a long on key 2. The second row has no key
        // 3, so its personal score reads 0.
        Push(SubEventCode.排行榜_消费榜, (1, new object[] { D((1, (byte)5), (2, 300L), (3, 7)), D((1, (byte)2), (2, 900L)), D((1, (byte)99), (2, 5000L)) }));
        Assert.Equal(18, v.ItemList.Count);   // the unknown dojo 99 adds no row
        // Sorted by heat, highest first: 900 comes before 300.
        Assert.Equal(new[] { ("东海蓬莱仙岛", 900L, 0), ("灵鹫山圆觉洞", 300L, 7) }, v.ItemList.Take(2).Select(i => (i.名字, i.热度, i.个人分数)));
        v.ItemList[1].按钮.Execute();
        // The second row after sorting is site 5, so its button sends 5.
        Assert.Equal((byte)5, Sent((OperationEventCode)(short)OperationCode.开启神洲地图)[1]);
        Push(SubEventCode.排行榜_消费榜);   // no site ranked: no items
        // After an event with no rows, the top row's heat reads 0.
        Assert.Equal(0L, v.ItemList[0].热度);
    }

    [Fact]
    public void DojoRowsSortByHeatAndARowGivesFlowers()
    {
        Connect();
        var v = Create<洪荒道场视图>("页面/道场");
        v.GetComponent<UIView>().Show();
        Sent(OperationEventCode.排行榜_页面开启);
        Push(SubEventCode.排行榜_消费榜, (1, new object[] { D((1, (byte)18), (2, 10L), (3, 1)), D((1, (byte)3), (2, 20L), (3, 2)) }));
        Assert.Equal(new[] { ("大罗宫八景宫", 20L, 2), ("青峰山紫阳洞", 10L, 1) }, v.ItemList.Take(2).Select(i => (i.名字, i.热度, i.个人分数)));
        v.ItemList[0].按钮.Execute();
        // After sorting, the top row is site 3, so its flower button sends 3.
        Assert.Equal((byte)3, Sent(OperationEventCode.排行榜_献花)[1]);
    }
}
