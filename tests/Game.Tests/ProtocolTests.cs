/*
 * Round-trips values through WireSerializer, HopeProtocol, NetworkDataContract and
 * FastSerializerV2, and checks that custom and built-in types read back with their values. The
 * WireSerializer tests first create a NetworkFactory and expect the custom types to be registered
 * by it. The HopeProtocol test registers Vector itself before writing.
 */
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Model;
using Hope.Common.Protocol;
using MongoDB.Bson;
using Xunit;

public class ProtocolTests : GameTest
{
    /// <summary>
    /// Serializes and then deserializes, casting the object result back to T, so a value that reads
    /// back as another type makes the cast throw.
    /// </summary>
    static T RoundTrip<T>(T value) => (T)WireSerializer.Deserialize(WireSerializer.Serialize(value));

    [Fact]
    public void CustomTypesRegisteredByNetworkFactoryCrossTheWire()
    {
        Create<NetworkFactory>();
        var unit = new BattleUnitId(BattleCamp.红方, BattleRow.后排, BattleUnitOrder.Order3);
        // BattleUnitId is compared with its == operator against the predefined R_B_3 value.
        Assert.True(RoundTrip(unit) == BattleUnitId.R_B_3);
        var v = RoundTrip(new Vector(1.5f, -2f, 3f));
        Assert.Equal((1.5f, -2f, 3f), (v.X, v.Y, v.Z));
        // 70000 is above the 65535 limit of a 16-bit value and V is negative, so narrowing or an
        // unsigned encoding of these ints would change them.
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

    [Fact]
    public void HopeProtocolReadsBackAZeroCodedCustomArrayAStringListWithANullAndABoxedFloat()
    {
        HopeProtocol.registType(typeof(Vector), (byte)HopeProtocol.CustomTypeCodes.Vector, CustomProtocol.SerializeVector, CustomProtocol.DeserializeVector);
        var ms = new MemoryStream();
        HopeProtocol.SerializeListCustom(new List<Vector> { new Vector(1, 2, 3), new Vector(4, 5, 6) }, 1, ms);
        HopeProtocol.Serialize(new List<string> { "a", null, "b" }, 2, ms);
        HopeProtocol.Serialize((object)1.5f, 3, ms);
        7.Serialize(4, ms);
        var dic = new Dictionary<byte, object>();
        // Four values were written to one stream under keys 1 to 4, and Deserialize reads them all
        // back into dic by key.
        HopeProtocol.Deserialize(ms.ToArray(), dic);
        Assert.Equal(4f, ((Vector)((object[])dic[1])[1]).X);
        // The null string reads back as an empty string.
        Assert.Equal(new[] { "a", "", "b" }, dic[2]);
        Assert.Equal((1.5f, 7), (dic[3], dic[4]));
    }

    public class Row { [NetworkDataMember(Code = 1)] public int[] Ids { get; set; } }

    [Fact]
    public void ATypeWithAnArrayMemberIsRead()
    {
        // The NetworkDataMember code 1 on Ids makes the value under key 1 fill that property.
        Assert.Equal(new[] { 4, 5 }, NetworkDataContract<Row>.Deserialize(D((1, new[] { 4, 5 })), new Row()).Ids);
        // A Row whose Ids is left null still round-trips to a Row instance.
        Assert.IsType<Row>(FastSerializerV2<Row>.Deserialize(FastSerializerV2<Row>.Serialize(new Row())));
    }
}
