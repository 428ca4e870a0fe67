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
        Assert.Equal(new object[] { "row" }, got);
    }
}
