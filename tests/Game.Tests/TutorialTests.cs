using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A new player's first steps, shown by the tutorial and taken at each tap.</summary>
public class TutorialTests
{
    private static string Step(Play play)
    {
        UILabel text = play.Find<UILabel>("Tutorial-00000/Text");
        return text == null ? null : text.text;
    }

    [Fact]
    public void ANewPlayersFirstStepsAreShownUntilTheTutorialEnds()
    {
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
            play.Until(() => CampaignTests.YourTurn(play, "SkillButtons/1") && Step(play) != null, "the battle's step");
            play.Do("click SkillButtons/1", "click OCardBoxes/2");
            play.Until(() => !GameController.Tutorialing, "the tutorial's end");
            Assert.Equal("", play.Errors);
        }
    }
}
