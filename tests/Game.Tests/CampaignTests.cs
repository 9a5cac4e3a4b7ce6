/*
 * Drives the campaign through clicks and drags, then checks the screen, the toasts and the
 * commands the game sent. Each test opens a fresh Play and starts from StartUpTests.Enter,
 * ToFormation or ToBattle, which build on each other. ReadStory follows each click that opens a
 * chapter or a stage, so a story is tapped away before the next click. Two battle tests loop on
 * Ended and YourTurn until a result view appears. Several tests then read the single L_BR command
 * to learn how the battle ended.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Campaign, formation, battle and results, as a player goes through them.</summary>
public class CampaignTests
{
    /// <summary>From the main screen to a stage's formation (the first's unless told), through the stories.</summary>
    public static void ToFormation(Play play, int stage = 0)
    {
        StartUpTests.Enter(play);
        play.Do("click MainMenuGrid/2", "click 21");
        // The first ReadStory clears the chapter's story and the second clears the stage's. With
        // no story on screen, ReadStory only waits.
        ReadStory(play);
        // The stage number is added to a four-zero prefix, so only stages 0 to 9 give a five-digit
        // name such as LevelSmall-00001. Stage 12 would give LevelSmall-000012.
        play.Do("click LevelSmall-0000" + stage);
        ReadStory(play);
        // Mode 1 is taken because mode 2 stays locked until the earlier modes are done, as the
        // first test checks.
        play.Do("click Modes/1", "click InfoButtons/Next");
        play.Until(() => play.Find("FormationView-00000") != null, "FormationView");
    }

    /// <summary>A card and an equipment dragged into the formation, then the battle started.</summary>
    public static void ToBattle(Play play)
    {
        ToFormation(play);
        // The first owned card goes to formation box 2. After the Change click, the first
        // equipment goes to tile box 2. The L_P checks in the empty-formation test show that both
        // are sent.
        play.Do("drag FormationPCardBox-00000 FCardBoxes/2", "click Buttons/Change", "drag FormationPEquipBox-00000 FTileBoxes/2", "click Buttons/Start");
        play.Until(() => play.Find("BattleView-00000") != null, "BattleView");
    }

    /// <summary>
    /// Reads the label of each active CardLite object. A name repeats when several cards show the
    /// same character, so callers compare after Distinct.
    /// </summary>
    private static string[] CardNames(Play play)
    {
        return Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("CardLite-")).Select(o => o.GetComponentInChildren<UILabel>().text).ToArray();
    }

    /// <summary>Taps through the story on screen until it closes.</summary>
    public static void ReadStory(Play play)
    {
        // The half-second wait gives a story time to show before the check. Without it the loop
        // could find no story yet and return.
        play.Wait(0.5f);
        while (Engine.Objects.Any(o => o.activeInHierarchy && o.name.StartsWith("Story-")))
        {
            play.Do("click StoryNext");
        }
    }

    /// <summary>
    /// True only when the button is found, its BoxCollider is enabled and its Data property is set.
    /// A button that is shown but disabled or empty gives false.
    /// </summary>
    public static bool YourTurn(Play play, string skill)
    {
        GameObject button = play.Find(skill);
        return button != null && button.GetComponent<BoxCollider>().enabled && button.GetProp("Data") != null;
    }

    /// <summary>The troops that the enemy card in the box shows.</summary>
    private static int Troops(Play play, int box)
    {
        // An empty box gives 0, so the battle loop treats a card that is gone as having no troops.
        CardSmall_MB card = play.Find("OCardBoxes/" + box)?.GetComponentInChildren<CardSmall_MB>();
        return card == null ? 0 : int.Parse(card.Amount.text);
    }

    /// <summary>
    /// Either result view, won or lost, ends the battle loops.
    /// </summary>
    private static bool Ended(Play play)
    {
        return play.Find("BattleWinView-00000") != null || play.Find("BattleLoseView-00000") != null;
    }

    /// <summary>
    /// Checks three things: a locked mode gives its message, the chapter's story key is stored once
    /// the story is read, and mode 1 still reaches the formation.
    /// </summary>
    [Fact]
    public void AStageIsChosenInItsChapterAndALockedModeGivesItsMessage()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/2", "click 21");
            // Waits until the chapter's story is up, so the StoryKeys check follows a story that
            // surely showed.
            play.Until(() => play.Find("Story-00000") != null, "the chapter's story");
            ReadStory(play);
            play.Do("click LevelSmall-00000");
            ReadStory(play);
            play.Do("click Modes/2", "click InfoButtons/Next");
            play.Until(() => play.Toast == "请先完成之前的模式再攻略该模式", "the locked mode's message");
            Assert.Contains("1-", GameSetting.UserSetting.StoryKeys.First());
            play.Do("click Modes/1", "click InfoButtons/Next");
            play.Until(() => play.Find("FormationView-00000") != null, "FormationView");
            Assert.Equal("", play.Errors);
        }
    }

    /// <summary>
    /// Sorted so the comparison doesn't depend on where the items sit on screen.
    /// </summary>
    private static string[] Rewards(Play play)
    {
        return Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("LevelItem-")).Select(o => o.GetComponent<ItemSmall_MB>().Name.text).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void TheRewardsPreviewShowsTheChosenModesRewards()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/2", "click 21");
            ReadStory(play);
            play.Do("click LevelSmall-00000");
            ReadStory(play);
            play.Until(() => Rewards(play).SequenceEqual(new[] { "兵符", "铜币" }), "the 普通 mode's rewards");
            // Clicking mode 2 alone, without Next, changes the rewards shown.
            play.Do("click Modes/2");
            play.Until(() => Rewards(play).SequenceEqual(new[] { "复活令", "铜币" }), "the 英雄 mode's rewards");
        }
    }

    [Fact]
    public void AnEmptyFormationIsRefusedAndCardsAreSortedFilteredAndPlaced()
    {
        using (Play play = new Play())
        {
            ToFormation(play);
            play.Do("click Buttons/Start");
            play.Until(() => play.Toast == "阵容未有武将不能开始战斗", "the empty formation's message");
            // Filter tab 2 must leave cards of one name only. Distinct folds their duplicates.
            play.Do("click Filter", "click PopupTabItem-00002");
            play.Until(() => CardNames(play).Distinct().SequenceEqual(new[] { "张飞" }), "the 步卒 alone");
            play.Do("click Buttons/OppInfo");
            play.Until(() => play.Find("OppInfo-00000") != null, "the enemy");
            play.Do("click Close", "drag FormationPCardBox-00000 FCardBoxes/2", "click Buttons/Change", "drag FormationPEquipBox-00000 FTileBoxes/2", "click Buttons/Start");
            play.Until(() => play.Received("L_P").Count == 1, "L_P");
            // The card dragged to box 2 is expected in L_P with FrontBehind 1 and an ID starting
            // with PC. The equipment is expected as EquipID PE1.
            Assert.Contains("\"FrontBehind\":1,\"ID\":\"PC", play.Received("L_P")[0]);
            Assert.Contains("\"EquipID\":\"PE1\"", play.Received("L_P")[0]);
            play.Until(() => play.Find("BattleView-00000") != null, "BattleView");
        }
    }

    [Fact]
    public void ACardDraggedOutOfTheFormationLeavesItsBoxEmpty()
    {
        using (Play play = new Play())
        {
            ToFormation(play);
            play.Do("drag FormationPCardBox-00000 FCardBoxes/2");
            play.Until(() => play.Find("FCardBoxes/2").GetProp("Data") != null, "the card in the formation");
            // The card is first dragged onto its own box, then to the trigger. The box counts as
            // empty once its Data property is null.
            play.Do("drag FCardBoxes/2 FCardBoxes/2", "drag FCardBoxes/2 FormationDragDropTrigger");
            play.Until(() => play.Find("FCardBoxes/2").GetProp("Data") == null, "the box emptied");
            Assert.Equal("", play.Errors);
        }
    }

    /// <summary>
    /// Reads formation card boxes 0 to 9. A box without a label gives null, which is why the
    /// expected list below ends in null.
    /// </summary>
    private static string[] PlayersBoxes(Play play)
    {
        return Enumerable.Range(0, 10).Select(i => play.Find<UILabel>("FormationPCardBox-0000" + i)?.text).ToArray();
    }

    [Fact]
    public void AStagesOwnCharacterKeepsTheFirstBoxWhenTheCardsAreFiltered()
    {
        // Sets CanPlay on the fifth entry of the M_FLI list in the M_L answer before the game
        // starts. The test then enters stage 1 instead of stage 0.
        using (Play play = new Play(json => Play.Data(json, "M_L", "M_FLI")[4]["CanPlay"] = true))
        {
            ToFormation(play, 1);
            string[] all = { "关羽", "刘备", "赵云", "张飞", "黄忠", "刘备", "赵云", "张飞", "黄忠", null };
            // The ten boxes hold the stage's character first. Then come the player's eight cards,
            // two each of four characters, and one empty box. After filter tab 2 the first three
            // must be 关羽 and two 张飞. Tab 0 must bring back the same ten.
            play.Until(() => PlayersBoxes(play).SequenceEqual(all), "the stage's 关羽, then the player's characters");
            play.Do("click Filter", "click PopupTabItem-00002");
            play.Until(() => PlayersBoxes(play).Take(3).SequenceEqual(new[] { "关羽", "张飞", "张飞" }), "关羽, then the 步卒");
            play.Do("click Filter", "click PopupTabItem-00000");
            play.Until(() => PlayersBoxes(play).SequenceEqual(all), "关羽 and all the characters again");
        }
    }

    [Fact]
    public void TheArenaServerDroppingARolesStatesThrowsNothing()
    {
        using (Play play = new Play(json =>
        {
            // Applies match.json, then gives the first SelfList role in the A_GSS answer an attack
            // state and a guard state. The test passes if the battle reaches the win view with no
            // errors logged.
            Play.Overlay(json, "match.json");
            JToken role = Play.Data(json, "A_GSS", "A_GSS")["SelfList"][0];
            role["AttackState"] = JObject.Parse("{\"State\":\"Up\",\"Level\":10}");
            role["GuardState"] = JObject.Parse("{\"State\":\"Row\",\"Rate\":50}");
        }))
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/3", "click 31", "click ArenaMatchItem-00001", "click Commit", "click Match");
            play.Until(() => play.Find("FormationView-00000") != null, "the arena's formation");
            for (int i = 0; i < 6; i++)
            {
                // Moves owned cards 0 to 5 into formation boxes 1 to 6.
                play.Do("drag FormationPCardBox-0000" + i + " FCardBoxes/" + (i + 1));
            }
            play.Do("click Buttons/Start");
            play.Until(() => YourTurn(play, "SkillButtons/1"), "the first turn");
            play.Do("click SkillButtons/1", "click OCardBoxes/1");
            play.Until(() => play.Find("BattleWinView-00000") != null, "the server's result");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void TheBattleIsFoughtBySkillAndTargetAndEndsInTheResults()
    {
        using (Play play = new Play())
        {
            ToBattle(play);
            play.Until(() => YourTurn(play, "SkillButtons/1"), "the player's turn");
            play.Do("click SkillButtons/1", "click OCardBoxes/2");
            play.Until(() => Troops(play, 2) < 200, "西凉兵's troops going down on the screen");
            // Once box 2 is below 200 troops, box 3 must still show 80, so the first attack hit
            // only the chosen target.
            Assert.Equal(80, Troops(play, 3));
            while (!Ended(play))
            {
                play.Until(() => Ended(play) || YourTurn(play, "SkillButtons/1"), "the player's turn");
                if (!Ended(play))
                {
                    // Targets box 2 while it shows troops, then box 3.
                    play.Do("click SkillButtons/1", "click OCardBoxes/" + (Troops(play, 2) > 0 ? 2 : 3));
                }
            }
            // L_BR must have been sent exactly once, for a normal battle that was won.
            Assert.Contains("\"IsFast\":false,\"IsWin\":true", play.Received("L_BR").Single());
            play.Until(() => play.Find("BattleWinView-00000") != null, "BattleWinView");
            play.Do("click BattleWinButtonCreator/Next");
            // The win view's Next leads to the level-up screen, and that screen's Next leads back
            // to the campaign.
            play.Until(() => play.Find("PlayerLevelUp-00000") != null, "the level-up (M_LU)");
            play.Do("click PlayerLevelUpSButtonCreator/Next");
            play.Until(() => play.Find("LevelView-00000") != null, "back to the campaign");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void AutoFightFinishesTheBattle()
    {
        using (Play play = new Play())
        {
            ToBattle(play);
            // Yes confirms the auto-fight question. From then on the game alone must finish the
            // battle and send one L_BR.
            play.Do("click AutoFight", "click Yes");
            play.Until(() => Ended(play), "the end");
            Assert.Single(play.Received("L_BR"));
        }
    }

    [Fact]
    public void AFastStartGivesTheResultDirectly()
    {
        using (Play play = new Play())
        {
            ToFormation(play);
            // A fast start needs only a card. No equipment is placed and no battle view may open.
            play.Do("drag FormationPCardBox-00000 FCardBoxes/2", "click Buttons/FastStart");
            play.Until(() => Ended(play), "the result");
            Assert.Null(play.Find("BattleView-00000"));
            Assert.Contains("\"IsFast\":true", play.Received("L_BR").Single());
        }
    }

    [Fact]
    public void ALostBattleLeadsToTheCharacters()
    {
        // With hard.json applied, the test expects a loss. Skill 3 is used each turn without a
        // target click.
        using (Play play = new Play(json => Play.Overlay(json, "hard.json")))
        {
            ToBattle(play);
            while (!Ended(play))
            {
                play.Until(() => Ended(play) || YourTurn(play, "SkillButtons/3"), "the player's turn");
                if (!Ended(play))
                {
                    play.Do("click SkillButtons/3");
                }
            }
            Assert.Contains("\"IsWin\":false", play.Received("L_BR").Single());
            // SButtons/1 on the lose view must lead to the characters.
            play.Do("click SButtons/1");
            play.Until(() => play.Find("CharacterView-00000") != null, "the characters");
        }
    }
}
