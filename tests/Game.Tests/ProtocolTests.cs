using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Model;
using Hope.Common.Protocol;
using MongoDB.Bson;
using Xunit;

public class ProtocolTests : GameTest
{
    static T RoundTrip<T>(T value) => (T)WireSerializer.Deserialize(WireSerializer.Serialize(value));

    [Fact]
    public void CustomTypesRegisteredByNetworkFactoryCrossTheWire()
    {
        Create<NetworkFactory>();
        var unit = new BattleUnitId(BattleCamp.红方, BattleRow.后排, BattleUnitOrder.Order3);
        Assert.True(RoundTrip(unit) == BattleUnitId.R_B_3);
        var v = RoundTrip(new Vector(1.5f, -2f, 3f));
        Assert.Equal((1.5f, -2f, 3f), (v.X, v.Y, v.Z));
        var ii = RoundTrip(new IntIntItem { Id = 70000, V = -5 });
        Assert.Equal((70000, -5), (ii.Id, ii.V));
    }

    [Fact]
    public void MmoClientItemCrossesTheWireThroughFastSerializer()
    {
        Create<NetworkFactory>();
        var id = ObjectId.GenerateNewId();
        var items = RoundTrip(new[] { new MmoManager.MmoClientItem(id, default, 7, 2, "名字", "", true, false, 3) });
        var item = Assert.Single(items);
        Assert.Equal((id, (short)7, (byte)2, "名字", "", true, false, (byte)3),
            (item.Id, item.ModelTypeId, item.Stage, item.Name, item.Title, item.IsTeamLeader, item.IsInBattle, item.Star));
    }
}
