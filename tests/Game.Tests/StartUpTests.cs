/*
 * Plays the way from start-up to the main screen, covering the first G_RD answer with its notice
 * or newer version, registration and login, and the server list. It also covers entering or
 * creating a player, the level-gated menus, a login from elsewhere, Escape and the question boxes.
 * LogIn and Enter are shared helpers; other tests call Enter first so they begin on a settled main
 * screen. Tests change the default answers through Play's constructor callback, either by editing
 * one command's answers or by overlaying a whole answers file.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The way from start-up to the main screen, as a player goes it.</summary>
public class StartUpTests
{
    /// <summary>Logs in as a player does, up to the server list.</summary>
    public static void LogIn(Play play)
    {
        play.Until(() => play.Find("LoginView-00000") != null, "LoginView");
        play.Do("type UserName tester1", "type Password secret1", "click Login");
        play.Until(() => play.Find("ServerItem-00000") != null, "ServerView");
    }

    /// <summary>Logs in and enters the first server, up to the main screen.</summary>
    public static void Enter(Play play)
    {
        // Enter ends with one game second of frames so the main screen has settled before the
        // caller goes on.
        LogIn(play);
        play.Do("click ServerItem-00000");
        play.Until(() => play.Find("MainView-00000") != null, "MainView");
        play.Wait(1);
    }

    [Fact]
    public void ANoticeShowsBeforeTheLoginView()
    {
        // Setting Notice in the G_RD answer makes the notice show first, and the login view comes
        // only after Close.
        using (Play play = new Play(json => Play.Data(json, "G_RD", "G_RD")["Notice"] = "今晚维护"))
        {
            play.Until(() => play.Find("Notice-00000") != null, "Notice");
            Assert.Null(play.Find("LoginView-00000"));
            play.Do("click Close");
            play.Until(() => play.Find("LoginView-00000") != null, "LoginView after the notice");
        }
    }

    [Fact]
    public void ANewerVersionShowsTheUpdateView()
    {
        // A VersionList entry with a newer version stops the start-up at UpdateView.
        using (Play play = new Play(json => Play.Data(json, "G_RD", "G_RD")["VersionList"] = JArray.Parse("[{\"Version\":\"1.6.0\",\"URL\":\"http://127.0.0.1/update\"}]")))
        {
            play.Until(() => play.Find("UpdateView-00000") != null, "UpdateView");
            Assert.Null(play.Find("LoginView-00000"));
        }
    }

    [Fact]
    public void ABadUserNameIsRefusedAndAGoodRegistrationLogsIn()
    {
        using (Play play = new Play())
        {
            play.Until(() => play.Find("LoginView-00000") != null, "LoginView");
            // A two-letter name fails NameHelper.CheckUserName. The toast must contain that code
            // turned into text by MsgLogin.Parse, and no R is sent.
            play.Do("type UserName ab", "type Password secret1", "click Regist");
            play.Until(() => play.Toast != null, "the message");
            Assert.Contains(ZGC.Data.Login.MsgLogin.Parse(ZGC.Business.Core.Helper.NameHelper.CheckUserName("ab")), play.Toast);
            Assert.Empty(play.Received("R"));

            play.Do("type UserName tester1", "click Regist");
            // A good registration sends R once and then logs in with a single L.
            play.Until(() => play.Find("ServerItem-00000") != null, "ServerView after R, then L a second later");
            Assert.Single(play.Received("R"));
            Assert.Single(play.Received("L"));
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void AFailedLoginShowsItsMessage()
    {
        // The first L answer becomes a failure with reason code L1010. Its parsed message must
        // appear, and the server view must not.
        using (Play play = new Play(json => Play.Answer(json, "L")[0]["Data"] = JObject.Parse("{\"IsSuccess\":false,\"FailReason\":\"L1010\"}")))
        {
            play.Until(() => play.Find("LoginView-00000") != null, "LoginView");
            play.Do("type UserName tester1", "type Password secret1", "click Login");
            play.Until(() => play.Toast != null, "the message");
            Assert.Contains(ZGC.Data.Login.MsgLogin.Parse("L1010"), play.Toast);
            Assert.Null(play.Find("ServerView-00000"));
        }
    }

    [Fact]
    public void ChoosingAServerLogsInToTheGameServerAndShowsThePlayer()
    {
        using (Play play = new Play())
        {
            Enter(play);
            // Received lines start with the port, so M_L must have gone to the game server on
            // 17235.
            Assert.StartsWith("17235 M_L ", play.Received("M_L").Single());
            play.Until(() => play.Find<UILabel>("MainPlayerInfoView-00000/Name").text == "刘备", "the player's name");
            Assert.Equal("100", play.Find<UILabel>("MainPlayerInfoView-00000/Gold").text);
            Assert.Equal("5000", play.Find<UILabel>("MainPlayerInfoView-00000/Copper").text);
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ANewPlayerIsCreatedWithAGoodName()
    {
        using (Play play = new Play(json =>
        {
            // M_L is answered by a bare success followed by M_NCP, which opens the create view
            // instead of the main screen.
            JArray answer = Play.Answer(json, "M_L");
            answer.RemoveAll();
            answer.Add(JObject.Parse("{\"Command\":\"M_L\",\"Data\":{\"IsSuccess\":true}}"));
            answer.Add(JObject.Parse("{\"Command\":\"M_NCP\",\"Data\":\"\"}"));
        }))
        {
            LogIn(play);
            play.Do("click ServerItem-00000");
            play.Until(() => play.Find("CreateView-00000") != null, "CreateView");
            // A one-character name is refused with a toast before any M_CPE is sent. The random
            // name then fills the input and is sent once.
            play.Do("type NameInput 刘", "click ConfirmButton");
            play.Until(() => play.Toast != null, "the message");
            Assert.Empty(play.Received("M_CPE"));

            play.Do("click RandomNameButton");
            Assert.False(string.IsNullOrEmpty(play.Find<UIInput>("NameInput").text));
            play.Do("click ConfirmButton");
            play.Until(() => play.Find("MainView-00000") != null, "MainView");
            Assert.Single(play.Received("M_CPE"));
        }
    }

    [Fact]
    public void TheMenuGatesAndTheHeaderPopups()
    {
        // low-level.json is laid over the answers, so the arena and explore entries answer with a
        // toast and open nothing.
        using (Play play = new Play(json => Play.Overlay(json, "low-level.json")))
        {
            Enter(play);
            play.Do("click MainMenuGrid/3", "click SubMenuGrid/31");
            play.Until(() => play.Toast != null, "the arena's level message");
            Assert.Null(play.Find("ArenaMatch-00000"));
            play.Do("click MainMenuGrid/2", "click SubMenuGrid/22");
            play.Until(() => play.Toast == "2级开放探索", "the explore's level message");
            Assert.Null(play.Find("ExploreView-00000"));

            play.Do("click AmountButton");
            play.Until(() => play.Find("InfoAmount-00000") != null, "InfoAmount");
            play.Do("click VIPButton");
            play.Until(() => play.Find("InfoVIP-00000") != null, "InfoVIP");
            play.Do("click CurrencyButton");
            play.Until(() => play.Find("InfoCurrency-00000") != null, "InfoCurrency");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void AnAccountLoggedInElsewhereGoesBackToTheStartWithoutTheLock()
    {
        // M_L is answered only with M_I. The game returns to the login view, and a second later no
        // Lock is left on screen.
        using (Play play = new Play(json => Play.Answer(json, "M_L").Replace(JArray.Parse("[{\"Command\":\"M_I\"}]"))))
        {
            LogIn(play);
            play.Do("click ServerItem-00000");
            play.Until(() => play.Toast == "您的账号在别处登录", "the message");
            play.Until(() => play.Find("LoginView-00000") != null, "LoginView");
            play.Wait(1);
            Assert.Null(play.Find("Lock-00000"));
        }
    }

    [Fact]
    public void EscapeLogsOutAndQuits()
    {
        using (Play play = new Play())
        {
            Enter(play);
            // Escape is a key line, which Do sends without waiting for an object. It asks the
            // engine to quit and sends M_LO.
            play.Do("key Escape");
            play.Until(() => Engine.QuitRequested, "quit");
            play.Until(() => play.Received("M_LO").Count == 1, "M_LO");
        }
    }

    [Fact]
    public void TheQuestionBoxesAnswerTheirCaller()
    {
        using (Play play = new Play())
        {
            Enter(play);
            bool yes = false;
            // Each box is opened directly through GameMsgMgt, and its callback sets a local that
            // the wait then reads.
            GameMsgMgt.Instance.MsgStringQuestion("确定？", () => yes = true);
            play.Until(() => play.Find("MsgStringQuestion-00000") != null, "the question");
            play.Do("click Yes");
            play.Until(() => yes, "yes");

            int number = 0;
            GameMsgMgt.Instance.MsgNumberQuestion("数量", 5, n => n + "个", n => number = n);
            play.Until(() => play.Find("MsgNumberQuestion-00000") != null, "the number question");
            // Two Ups and a Down leave the number at 2, which is passed to the callback when Yes
            // is clicked.
            play.Do("click Up", "click Up", "click Down", "click Yes");
            play.Until(() => number > 0, "the number");
            Assert.Equal(2, number);

            object card = ZGC.Business.Core.Helper.BaseDataHelper.GetItem("C101");
            bool hire = false;
            GameMsgMgt.Instance.MsgItemQuestion(card, "聘用？", () => hire = true);
            // The item box must carry the very card object as its Data prop, compared by
            // reference.
            play.Until(() => play.Find("MsgItemItem-00000")?.GetProp("Data") == card, "the card in the item question");
            play.Do("click Yes");
            play.Until(() => hire, "hire");
        }
    }
}
