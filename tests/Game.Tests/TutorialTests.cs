/*
 * Plays a new player's tutorial from the welcome through two campaign levels and a battle, reading
 * each step's text from the tutorial overlay. A second test checks that a story line tapped while
 * it is being written keeps its speaker.
 */
using UnityEngine;
using Xunit;

/// <summary>A new player's first steps, shown by the tutorial and taken at each tap.</summary>
public class TutorialTests
{
    /// <summary>
    /// Returns null while no tutorial label is on screen, so waits can check for a step's presence
    /// safely.
    /// </summary>
    private static string Step(Play play)
    {
        UILabel text = play.Find<UILabel>("Tutorial-00000/Text");
        return text == null ? null : text.text;
    }

    [Fact]
    public void ANewPlayersFirstStepsAreShownUntilTheTutorialEnds()
    {
        // tutorial.json is laid over the default answers so that the player is one the tutorial
        // starts for.
        using (Play play = new Play(json => Play.Overlay(json, "tutorial.json")))
        {
            StartUpTests.Enter(play);
            play.Until(() => Step(play) != null && Step(play).Contains("点击屏幕继续"), "the welcome");
            play.Do("click TutorialOverlay/Sprite", "click MainMenuGrid/2", "click SubMenuGrid/21");
            CampaignTests.ReadStory(play);
            play.Do("click LevelSmall-00000");
            CampaignTests.ReadStory(play);
            play.Until(() => Step(play) == "点击【开始】进入布阵", "the level's step");
            play.Do("click InfoButtons/Next", "click FormationPCardBox-00000", "click CardDetailRO-00000/Close");
            play.Until(() => Step(play) == "把武将拖到阵型中", "the formation's step");
            play.Do("drag FormationPCardBox-00000 FCardBoxes/2", "click Buttons/Start");
            // Waits both for the player's turn and for the tutorial step, because the first skill
            // use is guided.
            play.Until(() => CampaignTests.YourTurn(play, "SkillButtons/1") && Step(play) != null, "the battle's step");
            play.Do("click SkillButtons/1", "click OCardBoxes/2");
            play.Until(() => !GameController.Tutorialing, "the tutorial's end");
            // After the tutorial ends the battle goes on, and the loop attacks each turn until
            // BattleWinView appears.
            while (play.Find("BattleWinView-00000") == null)
            {
                play.Until(() => play.Find("BattleWinView-00000") != null || CampaignTests.YourTurn(play, "SkillButtons/1"), "the player's turn");
                if (play.Find("BattleWinView-00000") == null)
                {
                    play.Do("click SkillButtons/1", "click OCardBoxes/2");
                }
            }
            play.Do("click BattleWinButtonCreator/Next", "click LevelSmall-00001");
            CampaignTests.ReadStory(play);
            play.Do("click InfoButtons/Next");
            play.Until(() => Step(play) == "把新武将拖到阵型中", "the new general's step");
            play.Do("drag FormationPCardBox-00000 FCardBoxes/2");
            play.Until(() => Step(play) == "点击【确定】开始战斗", "the next step");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void AStoryLineTappedWhileItIsWrittenKeepsItsSpeaker()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // StoryNext is clicked while the line is still being written, which shows the whole
            // line at once; the speaker's sprite must stay the same.
            play.Do("click MainMenuGrid/2", "click 21", "click StoryNext");
            Assert.Equal("董卓残暴，天下诸侯共讨之。", play.Find<UILabel>("Story-00000/Text").text);
            Assert.Equal("102", play.Find<UISprite>("Story-00000/Sprite1").spriteName);
        }
    }
}
