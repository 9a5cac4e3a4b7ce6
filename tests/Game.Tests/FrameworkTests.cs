/*
 * Checks the GameSeed framework under the game: a prefab creator that builds, caches and destroys
 * objects from JSON prefab files, and the network layer that posts one JSON line per command and
 * acts on the answers. The first test drives the engine directly with Engine.Reset and
 * Engine.Frame. The others boot a whole game through Play and take over a server port with their
 * own TcpListener, so they can read and write the wire format by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The GameSeed framework as the game's own scripts use it.</summary>
public class FrameworkTests
{
    [Fact]
    public void CreatorMakesCachesAndRemovesObjectsWhosePropsReachTheirScripts()
    {
        // Reset here and again at the end, because this test builds objects without Play, which
        // would otherwise do both.
        Engine.Reset();
        string dir = Directory.CreateTempSubdirectory("prefabs").FullName;
        File.WriteAllText(Path.Combine(dir, "Tabs.prefab.json"),
            "{\"Components\":{\"GamePRFCreator\":{\"Key\":\"Tab\",\"PrefabPath\":\"Tab\",\"Prefab\":null,\"Parent\":null}}}");
        File.WriteAllText(Path.Combine(dir, "Tab.prefab.json"),
            "{\"Components\":{\"TabItem_MB\":{\"BGSpriteName1\":\"Off\",\"BGSpriteName2\":\"On\"},\"BoxCollider\":{}}}");
        // Resources.Load reads prefabs from this folder, so "Tabs" loads the first file written
        // above, and the creator's PrefabPath "Tab" loads the second.
        Engine.ResourcesPath = dir;
        GameObject tabs = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tabs", typeof(GameObject)));
        GamePRFCreator creator = tabs.GetCrtr("Tab");

        // Props come in name/value pairs and reach TabItem_MB. Selected true picks BGSpriteName2,
        // so the background is "On". Objects are named after the key with a five-digit count,
        // which gives "Tab-00000".
        creator.Add("Text", "武将", "Selected", true);
        GameObject tab = creator.Get("Tab-00000");
        TabItem_MB item = tab.GetComponent<TabItem_MB>();
        Assert.Equal("武将", item.Text.text);
        Assert.Equal("On", item.BG.spriteName);

        // Cache only deactivates the object, so Get with no name then returns null. GetCache
        // brings back that same instance with new props, and Selected false gives BGSpriteName1,
        // "Off".
        creator.Cache("Tab-00000");
        Assert.False(tab.activeSelf);
        Assert.Null(creator.Get());
        creator.GetCache("Text", "装备", "Selected", false);
        Assert.Same(tab, creator.Get());
        Assert.True(tab.activeSelf);
        Assert.Equal("装备", item.Text.text);
        Assert.Equal("Off", item.BG.spriteName);

        creator.RemoveAll();
        // Destruction takes effect at the next frame, after which the destroyed object compares
        // equal to null.
        Engine.Frame(0.05f);
        Assert.True(tab == null);

        // a name freed by a cached (or removed) object that was not the last is not given twice
        creator.Add();
        creator.Add();
        creator.Cache("Tab-00000");
        creator.Add();
        Assert.Equal(2, creator.GetAll().Count);
        Engine.Reset();
    }

    [Fact]
    public void GameServicePostsInTheWireFormatAndDispatchesTheAnswerByKey()
    {
        TcpListener main = new TcpListener(IPAddress.Loopback, 17233);
        main.Start();
        try
        {
            // Moving the test server's Main port to 17299 lets this listener on 17233 receive the
            // game's connection.
            using (Play play = new Play(json => json["Ports"]["Main"] = 17299))
            {
                play.Until(() => main.Pending(), "the connection to Main");
                TcpClient client = main.AcceptTcpClient();
                // the game posts once it sees the connection, in a later frame
                play.Until(() => client.Available > 0, "the post on Main");
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                // Each post is one line of JSON whose Data is itself a JSON string, so Data is
                // parsed a second time.
                JObject post = JObject.Parse(reader.ReadLine());
                Assert.Equal("G_RD", (string)post["Command"]);
                Assert.Equal(155, (int)JObject.Parse((string)post["Data"])["InnerVersion"]);

                JObject answer = new JObject { ["Command"] = "G_RD", ["Data"] = Play.Data(JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "answers.json"))), "G_RD", "G_RD").ToString() };
                // Formatting.None keeps the answer on one line, and the newline ends it like each
                // post read above.
                byte[] line = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None) + "\n");
                client.GetStream().Write(line, 0, line.Length);

                play.Until(() => play.Find("LoginView-00000") != null, "LoginView after G_RD");
                client.Close();
            }
        }
        finally
        {
            main.Stop();
        }
    }

    [Fact]
    public void AnUnansweredPostIsSentAgainOnlyWhenTheLockRetries()
    {
        // With no G_RD answers the post stays unanswered. After the second post, twenty more
        // frames (one game second) must bring no third.
        using (Play play = new Play(json => Play.Answer(json, "G_RD").RemoveAll()))
        {
            play.Until(() => play.Received("G_RD").Count >= 2, "the lock's first retry");
            play.Wait(1);
            Assert.Equal(2, play.Received("G_RD").Count);
        }
    }

    [Fact]
    public void AfterTheGameServerDropsTheConnectionTheLoginGoesBeforeTheUnansweredCommand()
    {
        using (Play play = new Play(json => Play.Answer(json, "M_B").RemoveAll()))
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/46");
            play.Until(() => play.Received("M_B").Count == 1, "M_B");
            // Stopping the test server drops the game's connection. This listener then takes over
            // 17235, the port the game server was reached on.
            play.Server.Stop();
            TcpListener game = new TcpListener(IPAddress.Loopback, 17235);
            game.Start();
            try
            {
                play.Until(() => game.Pending(), "the lock's retry connecting again");
                TcpClient client = game.AcceptTcpClient();
                play.Until(() => client.Available > 0, "the posts on the new connection");
                // Wait(1) gives both posts time to arrive before Available sizes the single read.
                play.Wait(1);
                byte[] posts = new byte[client.Available];
                client.GetStream().Read(posts, 0, posts.Length);
                Assert.Equal(new[] { "M_R", "M_B" }, Encoding.UTF8.GetString(posts).Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => (string)JObject.Parse(l)["Command"]));
                client.Close();
            }
            finally
            {
                game.Stop();
            }
        }
    }
}
