/*
 * Goes through explore, the draw box, the daily challenge and the boss fights by clicks, then
 * checks toasts, views and sent commands. Pick chooses the first card for exploring. FightByItself
 * fills two formation boxes and leaves auto-fight to end the battle. The VIP and losing cases come
 * from overlays such as vip.json and hard.json, applied before the game starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Explore, daily challenge, boss and draw box, as a player goes through them.</summary>
public class ExploreTests
{
    private static void ToExplore(Play play)
    {
        StartUpTests.Enter(play);
        play.Do("click MainMenuGrid/2", "click SubMenuGrid/22");
        // Waits for the explore view so that Pick can click its card box.
        play.Until(() => play.Find("ExploreView-00000") != null, "ExploreView");
    }

    private static void Pick(Play play)
    {
        // Opens card box 1 and takes the first card in the popup.
        play.Do("click ExploreCardBoxCreator/1", "click CardPopupCardBox-00000");
    }

    private static void FightByItself(Play play)
    {
        // Places the first two owned cards in boxes 1 and 2, starts, and confirms auto-fight, so
        // the caller only waits for the result.
        play.Do("drag FormationPCardBox-00000 FCardBoxes/1", "drag FormationPCardBox-00001 FCardBoxes/2", "click Buttons/Start",
            "click AutoFight", "click Yes");
    }

    [Fact]
    public void ExploringNeedsACardAndMeetsAnEnemyToAvoidOrFightFast()
    {
        using (Play play = new Play())
        {
            ToExplore(play);
            play.Do("click One");
            play.Until(() => play.Toast == "请先选择进行探索的武将", "the no-card message");
            Pick(play);
            play.Do("click Clear");
            // Clear removes the picked card, so no active CardLite is left.
            Assert.Empty(Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("CardLite-")));
            Pick(play);
            play.Do("click One", "click Yes");
            play.Until(() => play.Find("Right") != null, "the encounter's choices (E_OT)");
            // Right avoids the enemy. The choices must close and no E_BR may be sent.
            play.Do("click Right");
            play.Until(() => play.Find("Right") == null, "avoided");
            Assert.Empty(play.Received("E_BR"));

            // Middle fights fast. It must reach the win view with no battle and send one E_BR
            // holding true.
            play.Do("click One", "click Yes", "click Middle");
            play.Until(() => play.Find("BattleWinView-00000") != null, "the fast fight's result");
            Assert.Contains("true", play.Received("E_BR").Single());
            play.Do("click No", "click Next");
            play.Until(() => play.Find("ExploreView-00000") != null, "back to explore");
            // The card is picked again before the third exploration. Left must open a real battle.
            Pick(play);
            play.Do("click One", "click Yes", "click Left");
            play.Until(() => play.Find("BattleView-00000") != null, "the fight");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ExploringTenTimesNeedsVIP()
    {
        using (Play play = new Play())
        {
            ToExplore(play);
            Pick(play);
            // Without VIP, Multi must give the message and send no E_GB.
            play.Do("click Multi");
            play.Until(() => play.Toast == "需要开通VIP才能探索10次", "the VIP message");
            Assert.Empty(play.Received("E_GB"));
        }
        using (Play play = new Play(json => Play.Overlay(json, "vip.json")))
        {
            ToExplore(play);
            Pick(play);
            play.Do("click Multi", "click Yes");
            play.Until(() => play.Find("ExploreResult-00000") != null, "the ten explorations' result (E_GB, E_MT)");
            // The ten explorations must go out as a single E_MT with Times 10.
            Assert.Contains("\"Times\":10", play.Received("E_MT").Single());
            play.Do("click VIPButton");
            // Find gives null while the label is missing, and the == true test treats that as not
            // yet.
            play.Until(() => play.Find<UILabel>("InfoVIP-00000/Time")?.text.Contains("天") == true, "the VIP's remaining days");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ABoxIsDrawnRedrawnAndItsCardTaken()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/43", "click WarehouseTabItemCreator/Item",
                "click WarehouseItemBox-00002", "click ItemDetailButtonCreator/Use", "click DrawBoxCardBoxCreator/3");
            play.Until(() => play.Received("IW_DB").Count == 1, "IW_DB");
            // Redrawing, then taking box 2, must send IW_RDB and IW_CDB once each before Yes hires
            // the card.
            play.Do("click ReDraw", "click DrawBoxCardBoxCreator/2", "click Next");
            play.Until(() => play.Received("IW_RDB").Count == 1 && play.Received("IW_CDB").Count == 1, "IW_RDB, IW_CDB");
            play.Do("click Yes");
            play.Until(() => play.Received("IW_GC").Count == 1, "the new card hired (IW_GC)");
            Assert.Equal("", play.Errors);
        }
    }

    /// <summary>The reward items shown in the challenge's box of the next reward.</summary>
    private static int NextAwards(Play play)
    {
        return play.Find("WaitContain").GetComponentsInChildren<ItemSmall_MB>().Length;
    }

    [Fact]
    public void TheDailyChallengeShowsItsAwardsAndFights()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/2", "click SubMenuGrid/23");
            play.Until(() => play.Find("ChallengeView-00000") != null, "ChallengeView");
            play.Do("click Hard");
            // 困难的第 9 场奖励：B101 ×9
            play.Until(() => play.Find<ItemSmall_MB>("NotStartContain/3")?.Qty.text == "9", "the hard mode's ninth-battle award");
            Assert.Contains("9", play.Find<ChallengeAwardItem_MB>("NotStartContain/3").Label.text);
            Assert.Equal("", play.Errors);
            play.Do("click Start");
            play.Until(() => play.Find("FormationView-00000") != null, "the formation (C_P)");
            FightByItself(play);
            play.Until(() => play.Find("BattleWinView-00000") != null, "the challenge's battle won");
            Assert.Single(play.Received("C_BR"));
            play.Do("click Next");
            play.Until(() => play.Find("ChallengeView-00000") != null, "back to the challenge");
            // After Easy and then Normal, the box of the next reward must hold one item.
            play.Do("click Easy", "click Normal");
            Assert.Equal(1, NextAwards(play));
        }
    }

    [Fact]
    public void ALostChallengeGoesOnForGold()
    {
        using (Play play = new Play(json => Play.Overlay(json, "hard.json")))
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/2", "click SubMenuGrid/23", "click Start");
            FightByItself(play);
            play.Until(() => play.Find("BattleLoseView-00000") != null, "the lost battle");
            // After a loss, the same one-item check holds.
            play.Do("click Next", "click Easy", "click Normal");
            Assert.Equal(1, NextAwards(play));
            // Continue with Yes must send C_C.
            play.Do("click Continue", "click Yes");
            play.Until(() => play.Received("C_C").Count == 1, "C_C");
        }
    }

    [Fact]
    public void TheBossIsFoughtFromTheMainScreen()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // The boss entry on the main screen leads straight to the formation.
            play.Do("click MainBossInfoSmall-00000", "click Next");
            play.Until(() => play.Find("FormationView-00000") != null, "the formation");
            FightByItself(play);
            play.Until(() => play.Find("BattleWinView-00000") != null, "the boss battle won");
            // The boss fight must send one BS_P and one BS_BR.
            Assert.Single(play.Received("BS_P"));
            Assert.Single(play.Received("BS_BR"));
        }
    }

    [Fact]
    public void AFriendsBossPastTenMinutesRefusesAPlayerWithoutVIP()
    {
        using (Play play = new Play(json => Play.Overlay(json, "hard.json")))
        {
            StartUpTests.Enter(play);
            // With hard.json applied, the first friend's boss must bring the VIP question, and no
            // BS_P may be sent before it.
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/41", "click FriendItem-00000/BossIcon", "click Next");
            play.Until(() => play.Find("MsgStringQuestion-00000") != null, "the VIP question");
            Assert.Empty(play.Received("BS_P"));
        }
    }
}
