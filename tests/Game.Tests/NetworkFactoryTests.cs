/*
 * Checks both directions of NetworkFactory. SendOperationEvent puts its extra arguments on
 * consecutive keys starting at 1. A sub-event listener fires only for the code it was added under
 * and stops after it is removed.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Xunit;

public class NetworkFactoryTests : GameTest
{
    [Fact]
    public void SendsOperationEventsThroughThePeerAndDispatchesSubEventsByKey255()
    {
        Connect();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具列表, 3, "x");
        var sent = Sent(OperationEventCode.洪荒_道具列表);
        Assert.Equal(3, sent[1]);
        Assert.Equal("x", sent[2]);

        var got = new List<object>();
        NetworkFactory.EventDelegate handler = e => got.Add(e.Parameters[1]);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_道具列表, handler);
        Push(SubEventCode.洪荒_道具列表, (1, "row"));
        Push(SubEventCode.洪荒_人物信息, (1, "other"));
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_道具列表, handler);
        Push(SubEventCode.洪荒_道具列表, (1, "after removal"));
        // Only the first push reaches the handler: the second is another code and the third comes
        // after removal.
        Assert.Equal(new object[] { "row" }, got);
    }

    [Fact]
    public void CodesOfDifferentRequestsAndEventsAreToldApart()
    {
        Connect();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_心魔_页面打开);
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_看广告兑换, 1);
        // Key 1 of the second request holds its argument, so that request is recorded under its
        // own code even though an argument-less request went just before it.
        Assert.Equal(1, Sent(OperationEventCode.洪荒_炼丹炉_看广告兑换)[1]);

        var got = new List<object>();
        NetworkFactory.EventDelegate handler = e => got.Add(e.Parameters[255]);
        // None of these codes is pushed below, so any call to the handler would mean a pushed code
        // reached a listener added for a different code.
        var mine = new[] { SubEventCode.在线领奖_列表, SubEventCode.在线领奖_领取, SubEventCode.官职信息, SubEventCode.VIP_捐献返还, SubEventCode.新联赛_挑战赛_参战武将列表 };
        foreach (var c in mine) NetworkFactory.AddSubEventListener(c, handler);
        foreach (var c in new[] { SubEventCode.支票礼包_列表, SubEventCode.支票礼包_领取, SubEventCode.副本战斗结束, SubEventCode.VIP_领取元宝俸禄, SubEventCode.新联赛_巅峰赛_对战列表 }) Push(c);
        foreach (var c in mine) NetworkFactory.RemoveSubEventListener(c, handler);
        Assert.Empty(got);
    }
}
