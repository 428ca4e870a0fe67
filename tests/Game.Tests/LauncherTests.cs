// Launcher, login and the game session: the main menu, the login views, GameManager's session, NetworkFactory's
// HTTP paths, JavaManager off a device, the game tiles, the badges, the version gate, reconnect and the admin view.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Doozy.Runtime.Nody;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Runs the launcher scene, the login views and the session with scripted answers. Web calls go to
/// a Web object that answers each path with a fixed status and body and records what was asked.
/// Game traffic goes through Connect, Respond, Push and Sent. Two tests take the game's real socket
/// connection on the own listener.
/// </summary>
public class LauncherTests : GameTest, IDisposable
{
    /// <summary>A server end at the address the game finds by itself (the user info, an inspector field).</summary>
    readonly TcpListener own = new TcpListener(IPAddress.Loopback, 0);

    /// <summary>
    /// Starts the listener and returns the port the OS picked for port 0. It is a string because
    /// tests splice it into server_id or a host:port address.
    /// </summary>
    string OwnPort()
    {
        own.Start();
        return ((IPEndPoint)own.LocalEndpoint).Port.ToString();
    }

    /// <summary>
    /// Waits up to 5 s for the game's TCP connection, then runs frames until NetworkFactory reports
    /// Connected, so both sides are connected before the test reads. The 5 s receive timeout makes
    /// a missing request end the read with an error instead of blocking.
    /// </summary>
    WireConnection Accept()
    {
        var client = own.AcceptTcpClientAsync();
        Assert.True(client.Wait(5000), "the game did not connect");
        Assert.True(Engine.RunUntil(() => NetworkFactory.StatusCode == StatusCode.Connected));
        client.Result.ReceiveTimeout = 5000;
        return new WireConnection(client.Result);
    }

    /// <summary>
    /// Declared with new, and IDisposable is listed again on the class, so disposal through the
    /// interface reaches this method. It stops the listener and then runs the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        own.Stop();
        base.Dispose();
    }

    /// <summary>Runs frames until the condition holds; long enough in game time for a first web request to be answered.</summary>
    static bool Until(Func<bool> condition) => Engine.RunUntil(condition, 100);

    /// <summary>
    /// Creates a bare UIView at category/name for a flow node or signal to show, and returns it for
    /// visibility checks.
    /// </summary>
    static UIView View(string category, string name) => Scene.Create(name, category + "/" + name, typeof(UIView)).GetComponent<UIView>();

    /// <summary>
    /// The tip view's singleton. Tests read Message to see the latest error or notice text.
    /// </summary>
    static 小提示视图 Tips => BaseViewModel<小提示视图>.Instance;

    [Fact]
    public void MainMenuRestoresItsPageShowsTheNoticeAndOpensLoginOnlyAfterConsent()
    {
        // The stored 3 is expected to come back as the page at index 2 of the five, with every
        // other page inactive.
        PlayerPrefs.SetInt("ActivePage", 3);
        // announcementLoaded is static and lives across tests in the same process. Resetting it by
        // reflection makes the launcher fetch the notice again.
        typeof(Game0).GetField("announcementLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        using var web = new Web(("/api/config/read", 200, """{"title":"公告","content":"今日开服"}"""));
        Scene.Launcher(null);
        Assert.True(Until(() => Game0.Instance.公告面板.activeSelf));
        Assert.Equal("今日开服", Game0.Instance.公告内容.text);
        Assert.Contains("GET /api/config/read?id=470 ", web.Asked);
        Assert.Equal(new[] { false, false, true, false, false }, SliderControl.Instance.Pages.Select(p => p.activeSelf));

        var login = BaseViewModel<游戏登录视图>.Instance;
        // Without privacy consent the login panel stays hidden and the tip asks for consent. After
        // 同意隐私政策 is set, the same call shows the panel.
        Game0.Instance.打开登录面板();
        Assert.Equal("需要阅读并接受隐私政策", Tips.Message);
        Assert.False(Game0.Instance.LoginView.isVisible);
        login.同意隐私政策 = true;
        Game0.Instance.打开登录面板();
        Assert.True(Game0.Instance.LoginView.isVisible);
    }

    [Fact]
    public void AccountLoginSavesTheSessionAndItsServerThenStartConnectsThere()
    {
        // The listener's port comes back from /api/user as server_id. The saved address joins
        // server_url and that port, and 开始游戏 connects to this listener through it.
        var port = OwnPort();
        using var web = new Web(
            ("/api/loginV2", 200, """{"data":{"id":"31","attributes":{"access_token":"tok-31","refresh_token":"ref-31"}}}"""),
            ("/api/user", 200, """{"data":{"attributes":{"server_url":"127.0.0.1","server_id":"PORT","username":"道友","china_ok":1}}}""".Replace("PORT", port)),
            ("/api/user/update/channel", 200, "{}"));
        Scene.Launcher(gm => gm.ProdServerApi = "user");
        Engine.RunFrames(2);
        var login = BaseViewModel<游戏登录视图>.Instance;
        login.账号 = "dao";
        login.密码 = "pw";
        login.立即登录按钮.Execute();
        Assert.True(web.Got("""POST /api/loginV2 {"data":{"attributes":{"username":"dao","password":"pw"}}}"""));
        // Until waits for the /api/user answer, since the Nickname pref is written from its
        // username.
        Assert.True(Until(() => PlayerPrefs.GetString("Nickname") == "道友"));
        // The id string "31" becomes int 31. The access token goes to GameManager.Token and the
        // refresh token to prefs.
        Assert.Equal((31, "tok-31", "ref-31"), (GameManager.UserId, GameManager.Token, PlayerPrefs.GetString("RefreshToken")));
        // The saved address lives under a key prefixed with Game0.AddressableLevelName.
        Assert.Equal("127.0.0.1:" + port, PlayerPrefs.GetString(Game0.AddressableLevelName + "_server_url"));
        Assert.True(login.IsLogin);

        login.开始游戏按钮.Execute();
        var server = Accept();
        // The first request on the socket is Auth, with the user id at parameter 1 and the token
        // at 2.
        var auth = (OperationRequest)server.Read();
        Assert.Equal((byte)OperationCode.Auth, auth.OperationCode);
        Assert.Equal(31, auth.Parameters[1]);
        Assert.Equal("tok-31", auth.Parameters[2]);
        Assert.Equal("成功建立连接", login.网络状态);
        server.Close();
    }

    [Fact]
    public void SmsCodeCountsDownAndTheServersErrorsShowInTheTip()
    {
        using var web = new Web(
            ("/api/sms/send", 422, """{"errors":[{"status":422,"code":"invalid","detail":["手机号格式不正确"]}]}"""),
            ("/api/sms/verify", 400, """{"errors":[{"status":400,"code":"验证码错误"},{"status":400,"code":"请重新获取"}]}"""));
        Create<小提示视图>("功能页面/小提示");
        var login = Create<游戏登录视图>("功能页面/登录");
        login.手机号码 = "1380000";
        login.发送验证码按钮.Execute();
        // The countdown starts at once, before the server answers. The 422 body's detail text then
        // becomes the tip.
        Assert.Equal("59秒后重发", login.验证码按钮文字);
        Assert.True(web.Got("""POST /api/sms/send?from=taptap {"data":{"attributes":{"mobile":"1380000","type":"login"}}}"""));
        Assert.True(Until(() => Tips.Message == "手机号格式不正确"));
        // A second press during the countdown is refused locally with a wait tip.
        login.发送验证码按钮.Execute();
        Assert.StartsWith("请耐心等待", Tips.Message);

        login.验证码 = "1234";
        login.确认验证码按钮.Execute();
        // The two error codes of the 400 body are joined by a newline, and the user stays logged
        // out with UserId 0.
        Assert.True(Until(() => Tips.Message == "验证码错误\n请重新获取"));
        Assert.Equal(0, GameManager.UserId);
        // Frame sleeping is off for the long wait and restored afterwards, so 55 game seconds pass
        // quickly. The label is still counting after 55 s and returns to 获取验证码 soon after, which
        // fits the 59 s shown at the start.
        var sleep = Engine.FrameSleepMs;
        Engine.FrameSleepMs = 0;
        Engine.RunSeconds(55);
        var counting = login.验证码按钮文字;
        var done = Engine.RunUntil(() => login.验证码按钮文字 == "获取验证码");
        Engine.FrameSleepMs = sleep;
        Assert.EndsWith("秒后重发", counting);
        Assert.True(done);
    }

    [Fact]
    public void SecondLoginViewLogsInThenOpensTheHomeNode()
    {
        using var web = new Web(
            ("/api/loginV2", 200, """{"data":{"id":"32","attributes":{"access_token":"tok-32"}}}"""),
            ("/api/user", 200, """{"data":{"attributes":{"server_url":"127.0.0.1","server_id":"5055","username":"散修","china_ok":1}}}"""));
        // No launcher scene here; the parts this view uses are created by hand, and the login is
        // expected to show the 首页 view under 主视图.
        Create<JavaManager>();
        Create<GameManager>().ProdServerApi = "user";
        Create<小提示视图>("功能页面/小提示");
        Create<FlowController>();
        var home = View("主视图", "首页");
        var login = Create<Game2游戏登录视图>("功能页面/登录");
        login.GetComponent<UIView>().Show();
        login.账号 = "san";
        login.密码 = "pw";
        login.立即登录按钮.Execute();
        Assert.True(Until(() => home.isVisible));
        // This view saves server_url and server_id as separate prefs without the level prefix,
        // unlike 游戏登录视图.
        Assert.Equal((32, "散修", "127.0.0.1", "5055"), (GameManager.UserId, PlayerPrefs.GetString("Nickname"), PlayerPrefs.GetString("server_url"), PlayerPrefs.GetString("server_id")));
    }

    [Fact]
    public void AuthThenEnterGameSavesThePlayerAndOpensTheHomeNode()
    {
        // The saved UserId and Token are what the Auth request sent on Connect carries.
        PlayerPrefs.SetInt("UserId", 31);
        PlayerPrefs.SetString("Token", "tok-31");
        var login = Create<游戏登录视图>("功能页面/登录");
        Create<GameManager>().GameId = 1;
        Create<FlowController>();
        var home = View("主视图", "首页");
        Connect();
        var auth = Sent(OperationCode.Auth);
        Assert.Equal(31, auth.Parameters[1]);
        Assert.Equal("tok-31", auth.Parameters[2]);
        Assert.Equal((1, true), (auth.Parameters[12], login.Version.EndsWith("（1）")));   // the shipped "version" asset
        // A code 0 Auth reply leads to EnterGame with 0 at parameter 1. Key 7 of the reply later
        // shows up as GameManager.ServerName.
        Respond(OperationCode.Auth, 0, "", (6, 2), (7, "二区"));
        Assert.Equal(0, Sent(OperationCode.EnterGame).Parameters[1]);
        Respond(OperationCode.EnterGame, 0, "", (1, ObjectId.GenerateNewId()), (3, "道友"), (4, 1001), (5, 2), (7, false), (8, 10));
        // After EnterGame succeeds the client sends 上报游戏加速 with byte 1 and then 角色进入游戏, and the
        // home view is shown.
        Assert.Equal((byte)1, Sent(OperationEventCode.上报游戏加速)[1]);
        Sent(OperationEventCode.角色进入游戏);
        Assert.True(home.isVisible);
        Assert.Equal(("道友", 1001, "二区", "成功进入游戏"), (GameManager.PlayerName, GameManager.PlayerId, GameManager.ServerName, login.网络状态));
    }

    [Fact]
    public void AuthAndEnterGameFailuresStopTheSession()
    {
        using var web = new Web(("/api/refresh-token", 200, """{"data":{"attributes":{"access_token":"tok-2","refresh_token":"ref-2"}}}"""));
        PlayerPrefs.SetString("RefreshToken", "ref-1");
        Create<小提示视图>("功能页面/小提示");
        var login = Create<游戏登录视图>("功能页面/登录");
        Create<GameManager>();
        Connect();
        // Code 105 with an expiry message posts the saved refresh token and disconnects. Both new
        // tokens are then stored, and the tip asks the user to retry.
        Respond(OperationCode.Auth, 105, "用户身份信息过期");
        Assert.True(web.Got("""POST /api/refresh-token {"data":{"attributes":{"refresh_token":"ref-1"}}}"""));
        Assert.True(Until(() => NetworkFactory.StatusCode == StatusCode.Disconnect));
        Assert.Equal(("tok-2", "ref-2", "请重试"), (GameManager.Token, PlayerPrefs.GetString("RefreshToken"), Tips.Message));

        // Code 105 with ban_user instead reports a disabled account and sets the status to 认证失败.
        Respond(OperationCode.Auth, 105, "ban_user");
        Assert.Equal(("账号被禁用", "认证失败"), (Tips.Message, login.网络状态));
        // Code 108 shows the outdated-version tip and clears VersionValid.
        Respond(OperationCode.Auth, 108, "");
        Assert.StartsWith("客户端版本过低", Tips.Message);
        Assert.False(GameManager.VersionValid);
        // EnterGame code 109 records the cross-server reason and keeps the original server id and
        // name from keys 1 and 2.
        Respond(OperationCode.EnterGame, 109, "", (1, 3), (2, "三区"));
        Assert.Equal((GameManager.ClientDisconnectReason.进入跨服, 3, "三区"), (GameManager.DisconnectReason, GameManager.OriginalServerId, GameManager.OriginalServerName));
    }

    [Fact]
    public void ServerRoutesOpenTheNamedNodes()
    {
        Create<GameManager>();
        Create<NetworkFactory>();
        // The manager gets the controller named in the events. One frame lets the components start
        // before routing.
        Create<FlowControllerManager>().ControllerList = new List<FlowController> { Scene.Create("二级视图控制器", null, typeof(FlowController)).GetComponent<FlowController>() };
        var (bag, mail, rank) = (View("二级", "背包"), View("二级", "邮件"), View("二级", "排行"));
        Engine.RunFrames(1);
        // Three routes reach the controller: the OpenUiNode event, the Ui_打开视图 sub-event and a
        // SendSignal to 加载节点. Each shows the named view and hides the one shown before it.
        Push(EventCode.OpenUiNode, (1, "二级视图控制器"), (2, "背包"));
        Assert.True(bag.isVisible);
        Push(SubEventCode.Ui_打开视图, (1, "二级视图控制器"), (2, "邮件"));
        Assert.True(mail.isVisible && !bag.isVisible);
        Push(EventCode.SendSignal, (1, "加载节点"), (2, "排行"));
        Assert.True(rank.isVisible && !mail.isVisible);
    }

    [Fact]
    public void DeviceLoginReplyLogsInThroughTheWebApi()
    {
        using var web = new Web(
            ("/api/oauth/taptap/user", 200, """{"data":{"id":"77","attributes":{"access_token":"tok-77","refresh_token":"r"}}}"""),
            ("/api/user", 200, """{"data":{"attributes":{"server_url":"127.0.0.1","server_id":"5055","username":"塔塔"}}}"""),
            ("/api/user/update/channel", 200, "{}"), ("/api/userwechat/chinaok", 200, "{}"));
        Scene.Launcher(gm => gm.ProdServerApi = "user");
        // The channel callback's JSON picks the web call. A TapTap login with Code, Key and
        // ClientId becomes a GET on the taptap oauth path, and its UserId is kept as
        // 游戏登录视图.Unionid.
        JavaManager.Instance.OnChannelLoginSuccess("""{"LoginType":"TapTap","UserId":"tap-9","Code":"c1","Key":"k1","ClientId":"cid"}""");
        Assert.True(web.Got("GET /api/oauth/taptap/user?code=c1&key=k1&client_id=cid "));
        Assert.True(Until(() => PlayerPrefs.GetString("Nickname") == "塔塔"));
        Assert.Equal((77, "tap-9"), (GameManager.UserId, 游戏登录视图.Unionid));

        Assert.Equal(0, PlayerPrefs.GetInt("china_ok", -1));   // no china_ok: not verified yet
        // Passing the check sets IsChinaVerify and reports it to the server for user 77.
        JavaManager.Instance.OnFCMSuccess();
        Assert.True(游戏登录视图.IsChinaVerify);
        Assert.True(web.Got("GET /api/userwechat/chinaok?user_id=77 "));
        Assert.Equal("防沉迷验证通过", Tips.Message);
    }

    [Fact]
    public void PasswordChangePostsTheFormInTheBody()
    {
        using var web = new Web(("/api/account/update", 200, "{}"));
        Create<小提示视图>("功能页面/小提示");
        var login = Create<游戏登录视图>("功能页面/登录");
        (login.Username, login.Password, login.Password1, login.Password2) = ("道友", "旧", "新", "新");
        // The four fields are posted as username, password, password1 and password2 inside
        // data.attributes.
        login.确认修改密码按钮.Execute();
        Assert.True(web.Got("""POST /api/account/update {"data":{"attributes":{"username":"道友","password":"旧","password1":"新","password2":"新"}}}"""));
        Assert.True(Until(() => Tips.Message == "恭喜您修改成功"));
    }

    [Fact]
    public void GameTileAsksForLoginAndConsentBeforeLoadingAndDetailTileOpensItsPage()
    {
        Scene.Launcher(null);
        Engine.RunFrames(2);
        var login = BaseViewModel<游戏登录视图>.Instance;
        var detail = Create<游戏详情页>();
        // Two tiles: one with a description and AppId opens the detail page, the other with 场景名字
        // and 开启游戏 loads a scene.
        var info = Scene.Create("篮球", null, typeof(加载场景)).GetComponent<加载场景>();
        (info.说明, info.按钮名字, info.显示跳转按钮, info.AppId) = ("篮球经理", "下载", true, "app-9");
        var tile = Scene.Create("西游", null, typeof(加载场景)).GetComponent<加载场景>();
        (tile.场景名字, tile.开启游戏) = ("Level2", true);

        info.GetComponent<UIButton>().Click();
        Assert.True(detail.Panel.activeSelf && detail.DownloadButton.activeSelf);
        Assert.Equal(("篮球经理", "下载", "app-9"), (detail.ContentText.text, detail.DownloadLabelText.text, detail.AppId));

        login.同意隐私政策 = true;
        // Login is checked first: with consent but no UserId the login view opens. With a UserId
        // but no consent the tile refuses, and two frames later the scene is unchanged.
        tile.GetComponent<UIButton>().Click();
        Assert.Equal("还未登录", Tips.Message);
        Assert.True(Game0.Instance.LoginView.isVisible);
        PlayerPrefs.SetInt("UserId", 31);
        login.同意隐私政策 = false;
        tile.GetComponent<UIButton>().Click();
        Assert.Equal("需要阅读并接受隐私政策", Tips.Message);
        Engine.RunFrames(2);
        Assert.NotEqual("Level2", SceneManager.GetActiveScene().name);
        login.同意隐私政策 = true;
        tile.GetComponent<UIButton>().Click();
        // Loading also records the scene name in Game0.AddressableLevelName, the prefix of the
        // saved server key.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Level2"));
        Assert.Equal("Level2", Game0.AddressableLevelName);
    }

    [Fact]
    public void GameBadgesComeFromTheGamesList()
    {
        // Statuses are matched by game id: 10000 becomes 新 and 30000 becomes 荐. 20000 is not in
        // the list, so it stays 空, and 99999 matches none of the asserted tiles.
        using var web = new Web(("/api/games", 200, """{"data":[{"attributes":{"id":10000,"status":"新"}},{"attributes":{"id":99999,"status":"约"}},{"attributes":{"id":30000,"status":"荐"}}]}"""));
        var stars = Create<星座数据视图>();
        Assert.True(Until(() => stars.Game30000.Status == 星座数据视图.StarStatus.荐));
        Assert.Equal(new[] { 星座数据视图.StarStatus.新, 星座数据视图.StarStatus.空 }, new[] { stars.Game10000.Status, stars.Game20000.Status });
    }

    [Fact]
    public void VersionGateShowsItsTargetBelowTheMinimum()
    {
        Create<JavaManager>();
        var below = Scene.Create("低", null, typeof(最低版本控制器)).GetComponent<最低版本控制器>();
        var met = Scene.Create("够", null, typeof(最低版本控制器)).GetComponent<最低版本控制器>();
        (below.MinVersionCode, met.MinVersionCode) = (JavaManager.VersionCode + 1, JavaManager.VersionCode);
        met.Target.SetActive(true);
        Engine.RunFrames(1);
        Assert.True(below.Target.activeSelf);
        Assert.False(met.Target.activeSelf);
    }

    [Fact]
    public void ReconnectViewShowsAndReconnectsUntilTheQuitSignal()
    {
        var nf = Connect();
        var view = Create<网络重连视图>("功能页面/网络重连").GetComponent<UIView>();
        // With GameStarted set, a disconnect brings up the reconnect view, which hides again once
        // the connection is back.
        GameManager.GameStarted = true;
        nf.Disconnect();
        Assert.True(Engine.RunUntil(() => view.isVisible));
        Assert.True(Engine.RunUntil(() => NetworkFactory.StatusCode == StatusCode.Connected && !view.isVisible));

        // The quit signal clears GameStarted. Three seconds later the client is still disconnected
        // and the view hidden, so no reconnect follows.
        Signal.Send("功能", "退出游戏");
        Assert.False(GameManager.GameStarted);
        Engine.RunSeconds(3);
        Assert.Equal(StatusCode.Disconnect, NetworkFactory.StatusCode);
        Assert.False(view.isVisible);
    }

    [Fact]
    public void AdminViewConnectsAuthsEntersAndAsksForTheMap()
    {
        Create<HeroManager>();
        Create<NetworkFactory>();
        var admin = Scene.Create("管理员", null, typeof(管理员视图)).GetComponent<管理员视图>();
        (admin.ServerUrl, admin.UserId, admin.Token) = ("127.0.0.1:" + OwnPort(), 31, "tok-31");
        Engine.RunFrames(1);
        admin.进入游戏按钮.Execute();
        var server = Accept();
        var auth = (OperationRequest)server.Read();
        Assert.Equal((byte)OperationCode.Auth, auth.OperationCode);
        Assert.Equal(31, auth.Parameters[1]);
        Assert.Equal("tok-31", auth.Parameters[2]);
        Respond(OperationCode.Auth, 0, "");
        Assert.Equal((byte)OperationCode.EnterGame, ((OperationRequest)server.Read()).OperationCode);
        // This local shadows the listener field. It is the player ObjectId later compared with
        // HeroManager.Id.
        var own = MongoDB.Bson.ObjectId.GenerateNewId();
        Respond(OperationCode.EnterGame, 0, "", (1, own), (3, "管理员"), (4, 7));
        Assert.Equal((7, "管理员", own), (HeroManager.Instance.PlayerId, HeroManager.Instance.PlayerName, HeroManager.Id));
        // After EnterGame the view asks for 地图实例初始化. Event codes go as shorts under parameter 255.
        Assert.Equal((short)OperationEventCode.地图实例初始化, ((OperationRequest)server.Read()).Parameters[255]);

        // 模拟战斗 sends 管理员_模拟战斗 with the short 3000 at parameter 1.
        admin.模拟战斗按钮.Execute();
        var battle = ((OperationRequest)server.Read()).Parameters;
        Assert.Equal((short)OperationEventCode.管理员_模拟战斗, battle[255]);
        Assert.Equal((short)3000, battle[1]);
        server.Close();
    }
}
