/*
 * UI tests that play the client through a Play session. Each logs in with StartUpTests.Enter,
 * sends click and drag commands addressed by object paths, and waits with play.Until for a toast
 * or a view before going on. Checks then look at the messages counted by code through
 * play.Received, and at play.Errors, which must be empty where checked. Tests that need other
 * server answers build the Play with a function that applies Play.Overlay with match.json or
 * refused.json to the JSON it is given.
 */
using System.Linq;
using Xunit;

/// <summary>The arena: match and battle, rank, log, awards, card exchange and honour shop.</summary>
public class ArenaTests
{
    /// <summary>Logs in, takes the steps given, then enters the arena's first category.</summary>
    private static void ToArena(Play play, params string[] before)
    {
        // The extra steps run after login and before the arena menu (MainMenuGrid/3, entry 31) is
        // opened, so a test can change a setting elsewhere first.
        StartUpTests.Enter(play);
        play.Do(before);
        play.Do("click MainMenuGrid/3", "click 31", "click Commit");
        play.Until(() => play.Toast == "请选择分场", "the category's message");
        play.Do("click ArenaMatchItem-00001", "click Commit");
        play.Until(() => play.Find("ArenaView-00000") != null, "ArenaView");
    }

    [Fact]
    public void AMatchLeadsThroughAFullFormationToTheServersBattle()
    {
        using (Play play = new Play(json => Play.Overlay(json, "match.json")))
        {
            ToArena(play);
            play.Do("click Match");
            play.Until(() => play.Find("FormationView-00000") != null, "the formation after the match (A_M_N)");
            // Only five of the six cards are placed at first: i = 0 drags FormationPCardBox-00000
            // to FCardBoxes/1, up to 00004 to FCardBoxes/5. Start must then be refused with the
            // six-cards toast before the sixth card is added.
            for (int i = 0; i < 5; i++)
            {
                play.Do("drag FormationPCardBox-0000" + i + " FCardBoxes/" + (i + 1));
            }
            play.Do("click Buttons/Start");
            play.Until(() => play.Toast == "竞技场必须上阵6个武将", "the six cards' message");
            play.Do("drag FormationPCardBox-00005 FCardBoxes/6", "click Buttons/Start");
            play.Until(() => CampaignTests.YourTurn(play, "SkillButtons/1"), "the arena battle's first turn (B_WA)");
            play.Do("click SkillButtons/1", "click OCardBoxes/1");
            play.Until(() => play.Find("BattleWinView-00000") != null, "the server's result (A_BR)");
            // Exactly one B_AT message is expected over the whole battle.
            Assert.Single(play.Received("B_AT"));
            play.Do("click Next");
            play.Until(() => play.Find("ArenaView-00000") != null, "back to the arena");
            Assert.Equal("", play.Errors);
        }
    }

    private static int OppTiles(Play play)
    {
        // GetComponentsInChildren with no argument skips inactive objects, so only tiles that are
        // showing are counted.
        return play.Find("ArenaOppInfo-00000/TileBoxes").GetComponentsInChildren<Tile_MB>().Length;
    }

    [Fact]
    public void TheOpponentsInfoShowsOnlyTheChosenBattlesEquipment()
    {
        using (Play play = new Play(json => Play.Overlay(json, "match.json")))
        {
            // OppInfo is switched on from menu 6 (entry 61) before the arena is entered; after a
            // match, history tab 1 must show one tile and tab 3 none.
            ToArena(play, "click MainMenuGrid/6", "click 61", "click OppInfo");
            play.Do("click Match");
            play.Do("click HistroyTabs/1");
            Assert.Equal(1, OppTiles(play));
            play.Do("click HistroyTabs/3");
            Assert.Equal(0, OppTiles(play));
        }
    }

    [Fact]
    public void QueueingIsCancelled()
    {
        using (Play play = new Play())
        {
            ToArena(play);
            play.Do("click Match");
            play.Until(() => play.Received("A_Q_N").Count == 1, "A_Q_N");
            // A second click of Match while queued is expected to send exactly one A_CQ.
            play.Do("click Match");
            play.Until(() => play.Received("A_CQ").Count == 1, "A_CQ");
        }
    }

    [Fact]
    public void TheLogAndItsDetailAndTheAwards()
    {
        using (Play play = new Play())
        {
            ToArena(play);
            play.Do("click ArenaMainSButtonCreator/Main", "click ArenaLogInfo-00000");
            play.Until(() => play.Find("ArenaLogDetail-00000") != null, "the log's detail");
            play.Do("click ArenaLogDetailButtonCreator/Close", "click ArenaMainSButtonCreator/Award");
            play.Until(() => play.Find("ArenaAwardItem-00001") != null, "the awards (A_GA)");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ArenaRewardsAreTaken()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // Arena rewards are taken from the bonus menu, not from the arena views.
            play.Do("click MainSButtonCreator/Bonus", "click BonusSButtonCreator/Arena", "click ArenaGet");
            play.Until(() => play.Toast == "领取成功", "A_AC");
        }
    }

    [Fact]
    public void ACardIsExchanged()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/3", "click 32", "click Exchange");
            play.Until(() => play.Toast == "领卡成功", "A_E");
        }
    }

    [Fact]
    public void TheHonourShopSellsAQuantityAndShowsARefusal()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // Two clicks of Up come before Yes, and the single A_S_B sent must carry a 3.
            play.Do("click MainMenuGrid/3", "click 33", "click ArenaStoreItem-00000/HonorButtonCreator/HonorBuy", "click Up", "click Up", "click Yes");
            play.Until(() => play.Toast == "兑换成功", "A_S_B");
            Assert.Contains("3", play.Received("A_S_B").Single());
        }
        // A second session with refused.json buys another item. The toast is compared with
        // whatever text MsgCore.Parse gives for E1012, not with a fixed string.
        using (Play play = new Play(json => Play.Overlay(json, "refused.json")))
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/3", "click 33", "click ArenaStoreItem-00001/HonorButtonCreator/HonorBuy", "click Yes");
            play.Until(() => play.Toast == ZGC.Data.MsgCore.Parse("E1012"), "the refusal's message");
        }
    }
}
