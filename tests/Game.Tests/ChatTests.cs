/*
 * Drives 聊天视图 against the loopback server end. Pushed broadcast sub-events must land in their
 * channel list and in HomeMessageList in arrival order. Icon clicks and sends must go out as
 * operation events. Each list keeps at most fifty entries, dropping the oldest.
 */
using System;
using System.Linq;
using Hope.Common.Code;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static 聊天视图;

public class ChatTests : GameTest
{
    /// <summary>
    /// Builds one broadcast row's parameters: the text argument in key 4 surfaces as Content and
    /// the 9:05 time of day as TimeStr, as the first test asserts.
    /// </summary>
    static (byte, object)[] Line(int id, string name, string text) =>
        new (byte, object)[] { (1, id), (2, name), (3, (byte)6), (4, text), (5, new DateTime(2026, 1, 1, 9, 5, 0)), (6, false) };

    [Fact]
    public void MessagesGoToTheirChannelAndHomeListsAndALineIsSent()
    {
        Connect();
        var chat = Create<聊天视图>();
        Engine.RunFrames(2);
        Push(SubEventCode.频道_广播世界消息, Line(7, "甲", "你好"));
        Push(SubEventCode.频道_广播跨服消息, Line(8, "乙", "全服好"));
        Push(SubEventCode.频道_广播系统消息, Line(0, "系统", "维护"));
        Assert.Equal(("你好", ChatChannelTypeCode.世界, "09:05", "洪荒图标"), (chat.世界消息列表.Single().Content, chat.世界消息列表[0].ChannelType, chat.世界消息列表[0].TimeStr, chat.世界消息列表[0].Sprite));
        Assert.Equal(ChatChannelTypeCode.跨服, chat.跨服消息列表.Single().ChannelType);
        Assert.Equal(ChatChannelTypeCode.系统, chat.系统消息列表.Single().ChannelType);
        Assert.Equal(new[] { "你好", "全服好", "维护" }, chat.HomeMessageList.Select(m => m.Content));

        // The second home entry came from the row with id 8, so its icon click must send that id
        // in key 1 of 玩家详情.
        chat.HomeMessageList[1].ClickIconCommand.Execute();
        Assert.Equal(8, Sent(OperationEventCode.玩家详情)[1]);

        chat.InputField.text = "大家好";
        chat.SendMessageCommand.Execute();
        var sent = Sent(OperationEventCode.频道_发送消息);
        // A successful send carries the 世界 channel as a byte in key 1 and the text in key 2, and
        // empties the input field.
        Assert.Equal(((byte)ChatChannelTypeCode.世界, "大家好", ""), (sent[1], sent[2], chat.InputField.text));

        chat.OnEnterGame();   // history is asked only while nothing has come yet
        chat.HomeMessageList.Clear();
        chat.OnEnterGame();
        // Sent skips earlier operation events, so this picks up the history request made by the
        // second OnEnterGame once HomeMessageList was emptied.
        Assert.Equal(OperationEventCode.频道_请求缓存, (OperationEventCode)(short)Sent(OperationCode.OperationEvent).Parameters[255]);
    }

    [Fact]
    public void AnEmptyLineIsNotSentAndEachListKeepsFifty()
    {
        Connect();
        var bubble = Create<冒泡消息视图>("功能页面/冒泡消息");
        var chat = Create<聊天视图>();
        Engine.RunFrames(2);
        chat.SendMessageCommand.Execute();
        // An empty input is refused with a bubble message rather than a request, so the bubble
        // view must exist before the send.
        Assert.Equal("不能发送空消息", bubble.ItemViewModel.Last().Content);
        for (int i = 0; i < 51; i++) Push(SubEventCode.频道_广播世界消息, Line(i, "甲", "第" + i));
        // Fifty-one pushes numbered 0 to 50 evict 第0, leaving 第1 first; HomeMessageList stops at
        // 50 as well.
        Assert.Equal(("第1", 50), (chat.世界消息列表[0].Content, chat.HomeMessageList.Count));
    }
}
