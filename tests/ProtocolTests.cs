/*
 * Round-trips protocol.v2 messages through ProtocolV2Serializer and checks that nested lists,
 * 64-bit values and enums come back intact, while a type the serializer does not know is refused.
 */
using System;
using System.IO;
using protocol.v2;
using Xunit;

public class ProtocolTests
{
    static T RoundTrip<T>(T message)
    {
        var serializer = new ProtocolV2Serializer();
        using (var stream = new MemoryStream())
        {
            serializer.Serialize(stream, message);
            // Serialize leaves the stream at its end, so without rewinding Deserialize would find
            // nothing to read.
            stream.Position = 0;
            return (T)serializer.Deserialize(stream, null, typeof(T));
        }
    }

    [Fact]
    public void MessagesWithNestedListsAndEnumsRoundTrip()
    {
        // upTime is beyond the int range, so this checks that the full long survives.
        var answer = new GetRankByPageAnswer { id = "season", page = 2, upTime = 1700000000000, self = new SelfRankInfo { selfRank = 7 } };
        var player = new RemotePlayerInfo { uid = 42, name = "小明", vipLevel = 3, equips = new EquipInfo() };
        player.equips.equipMap.Add(new IntStrME { key = 60, value = "hair_f1" });
        answer.players.Add(player);
        answer.players.Add(new RemotePlayerInfo { uid = 43, name = "b" });

        var back = RoundTrip(answer);
        Assert.Equal("season", back.id);
        Assert.Equal(1700000000000, back.upTime);
        Assert.Equal(7, back.self.selfRank);
        Assert.Equal(2, back.players.Count);
        Assert.Equal("小明", back.players[0].name);
        Assert.Equal("hair_f1", back.players[0].equips.equipMap[0].value);
        Assert.Equal(43, back.players[1].uid);

        var notify = RoundTrip(new NewMsgTypeCountNotify { type = MsgType.ACTIVITY, count = 5 });
        Assert.Equal(MsgType.ACTIVITY, notify.type);
        Assert.Equal(5, notify.count);
    }

    class NotInTable { }

    [Fact]
    public void TypeOutsideTheTableIsRefused()
    {
        // ThrowsAny also accepts subclasses of InvalidOperationException.
        Assert.ThrowsAny<InvalidOperationException>(() => new ProtocolV2Serializer().Serialize(new MemoryStream(), new NotInTable()));
    }
}
