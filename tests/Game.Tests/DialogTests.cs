/*
 * Exercises dialogs, bubbles, the header, bottom tabs, red dots and small buttons, mostly by
 * pushing events into NetworkFactory. It then reads back view-model fields, UIView visibility and
 * the requests the loopback server received. Make builds a component whose fields are set while
 * its object is inactive, then activates it and runs a frame. View finds a registered UIView by
 * its "Category/Name" id. Timed behaviour is checked by stepping Engine with RunFrames, RunSeconds
 * or RunUntil instead of waiting in real time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DamageNumbersPro;
using Doozy.Runtime.Nody;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using NetGameClient.UI;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : GameTest
{
    /// <summary>A scene object whose inspector references are set before it wakes, as a loaded scene has them.</summary>
    internal static T Make<T>(Action<T> inspector) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Keeping the object inactive while adding the component holds back its Awake until the
        // callback has set its fields; SetActive(true) then wakes it with them in place.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        inspector(c);
        go.SetActive(true);
        // One frame lets start-time code run before the caller inspects the component.
        Engine.RunFrames(1);
        return c;
    }

    /// <summary>
    /// First throws InvalidOperationException when no view in the database has that id, so the view
    /// must be created before it is looked up.
    /// </summary>
    internal static UIView View(string id) => UIView.database.First(v => v.Id.Category + "/" + v.Id.Name == id);

    [Fact]
    public void TipShowsTheServersTextWithItsWordsReplaced()
    {
        Create<NetworkFactory>();
        var tips = Create<小提示视图>("功能页面/小提示");
        // Key 1 carries the text; the assertion expects 偷取 to be replaced by 搜刮 before it reaches
        // Message.
        Push(EventCode.OpenTipsEvent, (1, "他偷取了你的灵石"));
        Assert.Equal("他搜刮了你的灵石", tips.Message);
        Assert.True(View("功能页面/小提示").isVisible);
    }

    [Fact]
    public void AlertShowsTheServersTitleAndMessageUntilAccepted()
    {
        Create<NetworkFactory>();
        var alert = Create<提示框视图>("功能页面/提示框");
        // Keys 1, 2 and 3 end up in Message, Title and ShowQQ, as the tuple assertion pairs them.
        Push(EventCode.OpenAlertPanelEvent, (1, "维护中"), (2, "公告"), (3, true));
        Assert.Equal(("维护中", "公告", true), (alert.Message, alert.Title, alert.ShowQQ));
        Assert.True(View("功能页面/提示框").isVisible);
        alert.AcceptCommand.Execute();
        Assert.False(View("功能页面/提示框").isVisible);
    }

    [Fact]
    public void ConfirmAnswersTheServerOrRunsTheLocalCallback()
    {
        Connect();
        var confirm = Create<确认框视图>("功能页面/确认框");
        Push(EventCode.OpenConfirmPanelEvent, (1, "确定进入副本吗"), (2, "副本"));
        Assert.Equal(("确定进入副本吗", "副本"), (confirm.Message, confirm.Title));
        confirm.AcceptCommand.Execute();
        // Accepting a server-opened confirm answers with ConfirmOperation carrying true in key 1;
        // refusing the next one sends false and hides the view.
        Assert.Equal(true, Sent(OperationCode.ConfirmOperation).Parameters[1]);
        Push(EventCode.OpenConfirmPanelEvent, (1, "确定离开吗"), (2, "副本"));
        confirm.RefuseCommand.Execute();
        Assert.Equal(false, Sent(OperationCode.ConfirmOperation).Parameters[1]);
        Assert.False(View("功能页面/确认框").isVisible);

        var accepted = false;
        // A locally opened confirm runs the callback passed to OpenConfirm when it is accepted.
        confirm.OpenConfirm("出售", "确定出售吗", () => accepted = true);
        confirm.AcceptCommand.Execute();
        Assert.True(accepted);
    }

    [Fact]
    public void BubblesShowAndGoWhenTheirFadeCompletes()
    {
        Create<NetworkFactory>();
        var bubbles = Create<冒泡消息视图>("功能页面/冒泡消息");
        Push(EventCode.OpenMessagePop, (1, "获得灵石"));
        Push(EventCode.OpenMessagePop, (1, "获得元宝"));
        Assert.Equal(new[] { "获得灵石", "获得元宝" }, bubbles.ItemViewModel.Select(m => m.Content));
        Assert.True(View("功能页面/冒泡消息").isVisible);
        // The list's item template, one per message, as the binding instantiates it.
        foreach (var m in bubbles.ItemViewModel.ToList())
            Make<AutoDestroy>(a => { a.gameObject.AddComponent<DataContext>().Source = m; a.gameObject.AddComponent<CanvasGroup>(); });
        // Each AutoDestroy is bound to one message through its DataContext; RunUntil steps the
        // engine, with a limit of 3, until all messages are gone, after which the view must be
        // hidden.
        Assert.True(Engine.RunUntil(() => bubbles.ItemViewModel.Count == 0, 3));
        Assert.False(View("功能页面/冒泡消息").isVisible);
    }

    [Fact]
    public void TopBubbleBarShowsItsMessageAndHidesWhenItGoes()
    {
        Create<NetworkFactory>();
        var bar = Create<顶部冒泡消息视图>("功能页面/顶部冒泡消息");
        Push(EventCode.OpenTopMessagePop, (1, "世界BOSS出现了"));
        Assert.Equal("世界BOSS出现了", bar.ItemViewModel.Single().Content);
        Assert.True(View("功能页面/顶部冒泡消息").isVisible);
        // The top bar follows the same pattern with one TopAutoDestroy bound to its only item.
        Make<TopAutoDestroy>(a => { a.gameObject.AddComponent<DataContext>().Source = bar.ItemViewModel[0]; a.gameObject.AddComponent<CanvasGroup>(); });
        Assert.True(Engine.RunUntil(() => bar.ItemViewModel.Count == 0, 3));
        Assert.False(View("功能页面/顶部冒泡消息").isVisible);
    }

    [Fact]
    public void PushedMessagesPassThroughBothBubbleControllers()
    {
        Create<NetworkFactory>();
        Create<GameManager>();
        var prefab = new GameObject("消息");
        prefab.SetActive(false);
        var gui = prefab.AddComponent<DamageNumberGUI>();
        // The prefab's object name "消息" matches the PrefabName given to 冒泡消息控制器 below.
        Make<DamageNumberManager>(m => m.PrefabList = new List<DamageNumberGUI> { gui });
        var target = new GameObject("消息位置").transform;
        Make<冒泡消息控制器>(c => { c.PrefabName = "消息"; c.TargetTransform = target; });
        var template = new GameObject("消息模板");
        template.SetActive(false);
        var item = template.AddComponent<MessagePopItem>();
        // With Duration 1 and Speed 100, the first item must rise above y 10 within half a second,
        // and all items must be gone 1.2 s later.
        item.Duration = 1;
        item.Speed = 100;
        item.MyText = new GameObject("Text").AddComponent<Text>();
        item.MyText.transform.SetParent(template.transform, false);
        var pop = Make<新版冒泡消息控制器>(c => { c.PrefabItem = item; c.速率 = 0.1f; });

        // One OpenMessagePop event feeds both controllers; the two assertions after RunSeconds
        // compare their outputs.
        Push(EventCode.OpenMessagePop, (1, "获得灵石"));
        Push(EventCode.OpenMessagePop, (1, "获得元宝"));
        Engine.RunSeconds(0.5f);
        // The damage-number controller spawns its copies under the target transform, one per
        // message in order.
        Assert.Equal(new[] { "获得灵石", "获得元宝" }, target.GetComponentsInChildren<DamageNumberGUI>().Select(n => n.leftText));
        var rising = pop.GetComponentsInChildren<MessagePopItem>();
        Assert.Equal(new[] { "获得灵石", "获得元宝" }, rising.Select(i => i.MyText.text));
        Assert.True(rising[0].transform.localPosition.y > 10);
        Engine.RunSeconds(1.2f);
        Assert.Empty(pop.GetComponentsInChildren<MessagePopItem>());
    }

    [Fact]
    public void HeaderFollowsTheServerAndSendsRenameAndRating()
    {
        Connect();
        var head = Create<顶部角色信息视图>("功能页面/顶部角色信息");
        // Showing the view makes it ask for game data and character info; each Sent throws after
        // five seconds if its request never arrives.
        View("功能页面/顶部角色信息").Show();
        Sent(OperationEventCode.请求游戏数据);
        Sent(OperationEventCode.洪荒_人物信息);
        // 450 in key 6 over 1000 in key 7 gives the 0.45 bar; 新名字 comes out prefilled with the
        // character name.
        Push(SubEventCode.洪荒_人物信息, (3, "李四"), (5, 12), (6, 450L), (7, 1000L), (38, "筑基"), (37, "一区"), (35, (short)5));
        Assert.Equal(("李四", 12, 0.45f, "筑基", "一区", "修仙者", "李四"), (head.角色名, head.等级, head.经验条, head.境界, head.服务器名, head.Sprite, head.新名字));
        // 900 over 1000 sets the bar to 0.9.
        Push(SubEventCode.角色_经验值, (1, 900L), (2, 1000L));
        Assert.Equal(0.9f, head.经验条);
        // Keys 1 and 3 set 银币 and 元宝.
        Push(SubEventCode.货币_更新, (1, 5000L), (3, 30L));
        Assert.Equal((5000L, 30L), (head.银币, head.元宝));

        // 改名按钮 opens the rename panel; the request goes out from 确认改名按钮 with the edited name in
        // key 1.
        head.改名按钮.Execute();
        Assert.True(head.显示改名界面);
        head.新名字 = "王五";
        head.确认改名按钮.Execute();
        Assert.Equal("王五", Sent(OperationEventCode.角色_改名)[1]);
        head.游戏打分按钮.Execute();
        // Sent serves as the assertion here: it throws if no 洪荒_领取打分奖励 request arrives.
        Sent(OperationEventCode.洪荒_领取打分奖励);
    }

    [Fact]
    public void BottomTabsLoadTheirNodesAndTheShopDotFollowsTheServer()
    {
        Create<NetworkFactory>();
        Create<FlowController>();
        // Each page needs a view under 主页面 so that View can find it and the tabs can show it.
        foreach (var n in new[] { "首页", "战斗", "人物界面" }) Scene.Create(n, "主页面/" + n);
        var tabs = Create<底部按钮组视图>();
        tabs.页面2按钮.Execute();
        Assert.True(View("主页面/战斗").isVisible);
        tabs.页面3按钮.Execute();
        // Moving to tab 3 hides 战斗, shows 人物界面 and records the tab in 页面.
        Assert.Equal((false, true, PageTab.页面3), (View("主页面/战斗").isVisible, View("主页面/人物界面").isVisible, tabs.页面));
        // True in key 1 of 红点_启用 lights the shop tab's dot.
        Push(SubEventCode.红点_启用, (1, true));
        Assert.True(tabs.商店按钮红点);
    }

    [Fact]
    public void RedDotsStayClearedOnceClicked()
    {
        Game0.AddressableLevelName = "洪荒";
        var dot = Make<红点控制器>(c => c.RedItem = new GameObject("商店红点"));
        var global = Make<全局红点控制器>(c => c.RedItem = new GameObject("活动红点"));
        // Both dots start lit because the GameTest constructor points PlayerPrefs at a fresh temp
        // file.
        Assert.True(dot.RedItem.activeSelf && global.RedItem.activeSelf);
        dot.GetComponent<UIButton>().Click();
        global.GetComponent<UIButton>().Click();
        Assert.False(dot.RedItem.activeSelf || global.RedItem.activeSelf);

        // Engine.Reset clears the scene but the PlayerPrefs file stays, so the recreated
        // controllers must read back the cleared state.
        Engine.Reset();
        PlayerPrefs.Path = PlayerPrefs.Path; // a restart reads the saved file again
        dot = Make<红点控制器>(c => c.RedItem = new GameObject("商店红点"));
        global = Make<全局红点控制器>(c => c.RedItem = new GameObject("活动红点"));
        // A third controller whose dot was never clicked stays lit, so clearing one dot leaves the
        // others untouched.
        var other = Make<红点控制器>(c => c.RedItem = new GameObject("背包红点"));
        Assert.Equal((false, false, true), (dot.RedItem.activeSelf, global.RedItem.activeSelf, other.RedItem.activeSelf));
    }

    [Fact]
    public void GiftCodeBuyAndSubOperationButtonsSendTheirRequests()
    {
        Connect();
        // Only the InputField is wired; 兑换礼包 sends its text in key 1 of 礼包码_兑换.
        var gift = Make<礼包码兑换>(g => g._Input = new GameObject("Input").AddComponent<InputField>());
        gift._Input.text = "VIP888";
        gift.兑换礼包();
        Assert.Equal("VIP888", Sent(OperationEventCode.礼包码_兑换)[1]);
        Make<购买商品>(b => b.GoodId = 17).GetComponent<UIButton>().Click();
        var buy = Sent(OperationEventCode.洪荒_商品购买);
        // Key 1 carries GoodId 17; keys 2 and 3 carry 1 and byte 0 on a plain click.
        Assert.Equal(new object[] { 17, 1, (byte)0 }, new[] { buy[1], buy[2], buy[3] });
        // The Code string names the operation event to send, here 洪荒_道具列表.
        Make<SubOperationSender>(s => s.Code = "洪荒_道具列表").GetComponent<UIButton>().Click();
        Sent(OperationEventCode.洪荒_道具列表);
    }

    [Fact]
    public void ConfigButtonShowsTheConfigReadOverHttpInTheAlert()
    {
        // Web matches the exact path and query before the bare path, so id 7 gets the notice JSON
        // and any other id falls back to the body "null".
        using var web = new Web(("/api/config/read?id=7", 200, "{\"title\":\"公告\",\"content\":\"今晚维护\"}"), ("/api/config/read", 200, "null"));
        var alert = Create<提示框视图>("功能页面/提示框");
        Make<读取配置>(r => r.Id = 7).GetComponent<UIButton>().Click();
        // The HTTP reply arrives off the main loop, so RunUntil steps frames until the alert's
        // Title changes.
        Assert.True(Engine.RunUntil(() => alert.Title == "公告"));
        Assert.Equal("今晚维护", alert.Message);
        Make<读取配置>(r => r.Id = 8).GetComponent<UIButton>().Click();
        // A "null" body opens the alert titled 读取配置, with the id in parentheses in its message.
        Assert.True(Engine.RunUntil(() => alert.Title == "读取配置"));
        Assert.Equal("配置错误(8)", alert.Message);
    }

    [Fact]
    public void SignalButtonIsGatedByLevelAndNodeButtonOpensItsNode()
    {
        var flows = Create<FlowControllerManager>();
        // The order of ControllerList matters: index 0 is 主视图控制器 and index 1 is 二级视图控制器, which the
        // node assertions read back.
        flows.ControllerList = new[] { "主视图控制器", "二级视图控制器" }.Select(n => Scene.Create(n, null, typeof(FlowController)).GetComponent<FlowController>()).ToList();
        foreach (var n in new[] { "背包", "空节点", "商店" }) Scene.Create(n, "二级页面/" + n);
        var tips = Create<小提示视图>("功能页面/小提示");
        var head = Create<顶部角色信息视图>();
        // Level 5 is below 最低等级 10, so the first click only shows the level tip and leaves the
        // first flow with no active node.
        head.等级 = 5;
        var button = Make<发送信号>(s => { s.信号分类 = "加载节点"; s.信号名字 = "背包"; s.最低等级 = 10; }).GetComponent<UIButton>();
        button.Click();
        Assert.Equal("10级后开启", tips.Message);
        Assert.Null(flows.ControllerList[0].flow.activeNode);
        head.等级 = 10;
        button.Click();
        // At level 10 the same signal loads 背包 in the first controller, while the second sits on
        // 空节点.
        Assert.Equal(("背包", "空节点"), (flows.ControllerList[0].flow.activeNode.nodeName, flows.ControllerList[1].flow.activeNode.nodeName));

        // GraphNodeLoader picks the controller by 分类 and opens node 名字 there, which must also show
        // the 二级页面 view.
        Make<GraphNodeLoader>(g => { g.分类 = "二级视图控制器"; g.名字 = "商店"; }).GetComponent<UIButton>().Click();
        Assert.Equal("商店", flows.ControllerList[1].flow.activeNode.nodeName);
        Assert.True(View("二级页面/商店").isVisible);
    }

    [Fact]
    public void SelectorsShowTheirTargetsByChannelAndMode()
    {
        GameObject tap = new GameObject("TapTap登录"), quick = new GameObject("Quick登录"), cluster = new GameObject("集群"), single = new GameObject("单服");
        Make<ChannelSelector>(s => s.configs = new[]
        {
            new ChannelSelector.Config { value = "TapTap", targets = new[] { tap } },
            new ChannelSelector.Config { value = "Quick", targets = new[] { quick } }
        });
        // With 启用集群 false the selector applies the inverse list, hiding 集群 and showing 单服.
        Game0.启用集群 = false;
        Make<GameModeSelector>(s => { s.Targets = new List<GameObject> { cluster }; s.InverseTargets = new List<GameObject> { single }; });
        // tap stays active and quick does not, so the current channel matches the TapTap config.
        Assert.Equal((true, false, false, true), (tap.activeSelf, quick.activeSelf, cluster.activeSelf, single.activeSelf));
    }
}
