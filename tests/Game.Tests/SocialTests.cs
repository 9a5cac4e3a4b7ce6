/*
 * Plays the friend, chat, check-in, mission, gift code, settings and contact screens as a player,
 * entering through StartUpTests.Enter in each test. Pushes from the test server such as F_MI or
 * F_BOI show up as system lines in the main screen's chat, so several waits read that label
 * through ChatLine. Refusals made on the client are checked twice: by their toast, and by the
 * command never being received.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Friends, chat, rewards, missions, gift code, settings and contact, as a player uses them.</summary>
public class SocialTests
{
    /// <summary>
    /// The chat text on the main screen, where pushed system lines land.
    /// </summary>
    private static string ChatLine(Play play)
    {
        return play.Find<UILabel>("ChatView-00000/Text").text;
    }

    [Fact]
    public void FriendsAreListedAddedDeletedHelpedAndTheirPresentsTaken()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click 41");
            play.Until(() => play.Find("FriendItem-00001") != null, "the friends (F_L)");
            Assert.Equal("关羽", play.Find<UILabel>("FriendItem-00000/NameContain/Name").text);

            play.Do("click Make", "click Next");
            play.Until(() => play.Toast == "请输入好友名称", "the empty name's message");
            Assert.Empty(play.Received("F_M"));
            play.Do("type FriendName 张飞", "click Next");
            play.Until(() => ChatLine(play).Contains("张飞"), "the F_MI push as a system line");
            // The F_M line ends with the typed name, since Received lines are "port Command Data".
            Assert.EndsWith("张飞", play.Received("F_M").Single());

            play.Do("click FriendItem-00001/Delete", "click Yes");
            play.Until(() => ChatLine(play).Contains("诸葛亮"), "the F_BOI push as a system line");
            Assert.Single(play.Received("F_BO"));

            // SendPresent and ReceivePresent each send their command once. The presents to receive
            // are listed under the Present tab.
            play.Do("click SendPresent", "click Yes");
            play.Until(() => play.Received("F_SP").Count == 1, "F_SP");
            play.Do("click FriendMainButtonCreator/Present", "click FriendPresentItem-00000");
            play.Do("click ReceivePresent");
            play.Until(() => play.Received("F_RP").Count == 1, "F_RP");

            play.Do("click FriendPresentButtonCreator/Main", "click FriendItem-00000/BossIcon");
            play.Until(() => play.Find("BossInfoLarge-00000") != null, "the friend's boss");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ChatSendsToItsChannelAndShowsWhatComesBack()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click ChatBar", "click Send");
            Assert.Empty(play.Received("MS_S"));
            // Sixty characters are typed, but the chat input keeps only 50.
            play.Do("type ChatInput " + new string('好', 60));
            Assert.Equal(50, play.Find<UIInput>("ChatInput").text.Length);

            play.Do("type ChatInput 大家好", "click Send");
            // LargeChatItem-00002 means three lines have come back as MS_R pushes.
            play.Until(() => play.Find("LargeChatItem-00002") != null, "the MS_R pushes");
            play.Do("click Personal");
            // In the personal channel, exactly one visible Content1 label has text (the private
            // line), and its message is in Content2.
            play.Until(() => Engine.Objects.Count(o => o.activeInHierarchy && o.name == "Content1" && o.GetComponent<UILabel>().text != "") == 1, "the private line alone");
            Assert.Contains(Engine.Objects, o => o.activeInHierarchy && o.name == "Content2" && o.GetComponent<UILabel>().text == "一起打斗神吧");

            // The empty Send sent nothing, so the broadcast was the first MS_S. The reply started
            // from the line's sender is the second MS_S and is addressed through Receiver.
            play.Do("click LargeChatItem-00000/Content1", "click PrivateChat", "type ChatInput 好啊", "click Send");
            play.Until(() => play.Received("MS_S").Count == 2, "the private MS_S");
            Assert.Contains("\"Receiver\":\"张飞\"", play.Received("MS_S")[1]);
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void TodaysCheckInIsTakenOnceAndItsMissionsPopUpInTurn()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainSButtonCreator/Bonus");
            // The check-in list must be shown with today's button still untaken before it is
            // clicked.
            play.Until(() => play.Find("DayCheckItem-00003") != null && play.Find<UILabel>("DayGet").text == "马上领取", "today's reward (M_GDCI)");
            play.Do("click DayGet");
            play.Until(() => play.Find<UILabel>("DayGet").text == "今天已领取", "taken today");
            play.Until(() => play.Find<UILabel>("MissionComplete-00000/Main/Title")?.text == "每日签到", "the first completion (M_MC)");
            // Completed missions pop up one at a time, and Next on the first brings the second.
            play.Wait(1);
            play.Do("click Next");
            play.Until(() => play.Find<UILabel>("MissionComplete-00000/Main/Title")?.text == "连续签到", "the second completion");

            play.Do("click Next", "click Other", "click OtherGet");
            play.Until(() => play.Received("M_RC").Count == 1, "M_RC");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void MissionsShowTheirTabs()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainSButtonCreator/Mission");
            play.Until(() => play.Find("MissionItem-00001") != null, "the daily missions (M_MI)");
            play.Do("click Once");
            // The normal-mission tab shows a single item, so MissionItem-00001 disappearing marks
            // the switch.
            play.Until(() => play.Find("MissionItem-00001") == null && play.Find("MissionItem-00000") != null, "the normal missions");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void AGiftCodeGivesTheGiftsContents()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/6", "click 63", "click Next");
            play.Until(() => play.Toast == "请输入礼包序列号", "the empty code's message");
            Assert.Empty(play.Received("M_G"));
            // An empty code is refused on the client without M_G. A typed code brings three result
            // items.
            play.Do("type GiftCode XSLB2024", "click Next");
            play.Until(() => play.Find("GiftResultItem-00002") != null, "the gift's contents (M_G)");
        }
    }

    [Fact]
    public void SettingsAreSavedForThePlayerAndLoadedAtTheNextLogin()
    {
        string saved;
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/6", "click 61");
            play.Until(() => play.Find<UILabel>("Music")?.text == "开", "the music switch");
            play.Do("click Music");
            play.Until(() => play.Find<UILabel>("Music").text == "关", "music off");
            Assert.False(GameAudio.Instance.AllowPlayMusic);
            // Each Play gives the game a new temp folder for persistent data, so the first game's
            // folder is kept here.
            saved = Engine.PersistentDataPath;
        }
        using (Play play = new Play())
        {
            // The folder is put back after Play's constructor and before logging in, so the second
            // game loads the settings the first one saved.
            Engine.PersistentDataPath = saved;
            StartUpTests.Enter(play);
            Assert.False(GameAudio.Instance.AllowPlayMusic);
            play.Do("click MainMenuGrid/6", "click 61");
            play.Until(() => play.Find<UILabel>("Music")?.text == "关", "music still off");
        }
    }

    [Fact]
    public void ContactShowsTheContactData()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/6", "click 62");
            // The label must match the contact text exactly, line break included.
            play.Until(() => play.Find<UILabel>("ContactView-00000/Text")?.text == "客服QQ：10000\n客服邮箱：kefu@example.com", "the contact data");
        }
    }
}
