/*
 * Walks the character and card screens by clicks, then checks the toasts, the button sprites and
 * the commands the game sent. Most tests reach the list through ToCharacters and open a card by
 * its CharacterCardBox index. The others go through StartUpTests.Enter and a sub menu. Server
 * refusals are set up before Play starts, either by rewriting JSON answers or by applying an
 * overlay file, and each test uses its own Play.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Characters and cards: list, detail, level up, retire, card mix, equipment reforge, collection book.</summary>
public class CardTests
{
    /// <summary>
    /// Waits for the eighth box, CharacterCardBox-00007, so the list has filled before any box is
    /// clicked. The revival test opens that box.
    /// </summary>
    private static void ToCharacters(Play play)
    {
        StartUpTests.Enter(play);
        play.Do("click MainMenuGrid/4", "click SubMenuGrid/42");
        play.Until(() => play.Find("CharacterCardBox-00007") != null, "the characters");
    }

    /// <summary>
    /// Reads the sprite name of the first UISprite under the object. The tests use it to tell
    /// Button from ButtonDisabled.
    /// </summary>
    private static string Sprite(Play play, string name)
    {
        return play.Find(name).GetComponentInChildren<UISprite>().spriteName;
    }

    [Fact]
    public void TheListIsSortedAndFilteredAndACardCleaned()
    {
        using (Play play = new Play())
        {
            ToCharacters(play);
            play.Do("click Filter", "click PopupTabItem-00004");
            // Filter tab 4 must leave one character name among the active cards.
            play.Until(() => Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("CardLite-")).Select(o => o.GetComponentInChildren<UILabel>().text).Distinct().SequenceEqual(new[] { "黄忠" }), "the 弓兵 alone");
            // Tab 0 lists all cards again. Then the first card is cleaned and the question
            // confirmed, which must send one IW_CClean.
            play.Do("click Filter", "click PopupTabItem-00000", "click CharacterCardBox-00000", "click CardDetailButtonCreator/Clean",
                "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("IW_CClean").Count == 1, "IW_CClean");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void ACardIsHiredAndAnotherSold()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/43", "click WarehouseItemBox-00001", "click CardDetailButtonCreator/Use");
            play.Until(() => play.Received("IW_GC").Count == 1, "IW_GC");
            Assert.EndsWith("C105", play.Received("IW_GC")[0]);
        }
        // A fresh Play starts again from the same screens, so warehouse box 1 is sold here instead
        // of hired.
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/43", "click WarehouseItemBox-00001", "click CardDetailButtonCreator/Sale",
                "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("IW_SI").Count == 1, "IW_SI");
            Assert.Contains("\"ID\":\"PK2\"", play.Received("IW_SI")[0]);
        }
    }

    [Fact]
    public void ALevelUpWaitsForACompleteChoice()
    {
        using (Play play = new Play())
        {
            ToCharacters(play);
            play.Do("click CharacterCardBox-00000", "click CardDetailButtonCreator/LevelUp", "click LevelUpItemButton-00000", "click Property/A");
            // With an item and property A chosen, Next shows disabled and clicking it sends no
            // IW_CLU. Choosing property D makes Next enabled.
            Assert.Equal("ButtonDisabled", Sprite(play, "LevelUpButtonCreator/Next"));
            play.Do("click LevelUpButtonCreator/Next");
            Assert.Empty(play.Received("IW_CLU"));
            play.Do("click Property/D");
            Assert.Equal("Button", Sprite(play, "LevelUpButtonCreator/Next"));
            play.Do("click LevelUpButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Toast == "武将升级成功", "IW_CLU");
            Assert.Single(play.Received("IW_CLU"));
            Assert.Equal("", play.Errors);
        }
    }

    /// <summary>Confirms the choice on the level-up view twice: the server refuses the first.</summary>
    private static void ConfirmedAgainAfterARefusal(Play play, string command)
    {
        // The lambda reads i during its own pass, so the first pass waits for one command and the
        // second for two.
        for (int i = 1; i <= 2; i++)
        {
            play.Do("click LevelUpButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received(command).Count == i, command + " " + i);
        }
    }

    [Fact]
    public void ARefusedLevelUpScrollOrSuppliesCanBeConfirmedAgain()
    {
        using (Play play = new Play(json =>
        {
            foreach (string command in new[] { "IW_CLU", "IW_CS", "IW_UI" })
            {
                // Each of the three commands is answered with IsSuccess false and FailReason
                // E1106. The helper then checks that confirming again still sends the command.
                Play.Answer(json, command).ReplaceAll(JObject.Parse("{\"Command\":\"" + command + "\",\"Data\":{\"IsSuccess\":false,\"FailReason\":\"E1106\"}}"));
            }
        }))
        {
            ToCharacters(play);
            play.Do("click CharacterCardBox-00000", "click CardDetailButtonCreator/LevelUp", "click LevelUpItemButton-00001");
            ConfirmedAgainAfterARefusal(play, "IW_CLU");
            // Two Prev clicks lead back to the list before the same card's scroll view opens.
            play.Do("click LevelUpButtonCreator/Prev", "click LevelUpButtonCreator/Prev", "click CharacterCardBox-00000", "click CardDetailButtonCreator/Scroll",
                "click ItemPopupItemBox-00000", "click Scroll/3");
            ConfirmedAgainAfterARefusal(play, "IW_CS");
            play.Do("click LevelUpButtonCreator/Prev", "click CharacterCardBox-00000", "click CardDetailButtonCreator/Amount", "click NumberButtonCreator/Up");
            ConfirmedAgainAfterARefusal(play, "IW_UI");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void RevivalIsRefusedBelowItsLevel()
    {
        using (Play play = new Play(json => Play.Overlay(json, "refused.json")))
        {
            ToCharacters(play);
            // With refused.json applied, confirming a revival on box 7 must bring the level
            // message.
            play.Do("click CharacterCardBox-00007", "click CardDetailButtonCreator/Revival", "click LevelUpButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Toast == "您必须到达5级才能进行转生", "the refusal");
        }
    }

    [Fact]
    public void AScrollAndSuppliesAreUsedOnACard()
    {
        using (Play play = new Play())
        {
            ToCharacters(play);
            play.Do("click CharacterCardBox-00000", "click CardDetailButtonCreator/Scroll", "click ItemPopupItemBox-00000", "click Scroll/3",
                "click LevelUpButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("IW_CS").Count == 1, "IW_CS");
            // Choosing Scroll/3 is expected in IW_CS as SkillPosition 3.
            Assert.Contains("\"SkillPosition\":3", play.Received("IW_CS")[0]);
            // Waits for the list before the second click on the card.
            play.Until(() => play.Find("CharacterCardBox-00000") != null, "the list again");
            play.Do("click CharacterCardBox-00000", "click CardDetailButtonCreator/Amount", "click NumberButtonCreator/Up",
                "click LevelUpButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("IW_UI").Count == 1, "IW_UI");
            // One click on Up is expected as quantity 1 of item 308.
            Assert.Contains("\"ItemNr\":\"308\",\"Qty\":1", play.Received("IW_UI")[0]);
        }
    }

    [Fact]
    public void ARetiredCardLeavesItsItems()
    {
        using (Play play = new Play())
        {
            ToCharacters(play);
            play.Do("click CharacterCardBox-00003", "click CardDetailButtonCreator/Change");
            // Find gives null while the tile is missing, so the wait goes on until the preview
            // shows.
            play.Until(() => play.Find<UISprite>("CharacterChangeTileItem-00000/Item")?.spriteName == "Item_999", "the copper in the preview");
            play.Do("click CharacterChangeButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Find("CharacterChangeItem-00001") != null, "the items left behind (IW_CC)");
        }
    }

    [Fact]
    public void CardsOfOneRarityAreMixedAndOthersRefused()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // Left gets popup item 0 while middle and right get item 1. The rarity rule refuses
            // this mix before any IW_CM is sent.
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/44", "click Main/Left", "click ItemPopupItemBox-00000", "click Main/Middle",
                "click ItemPopupItemBox-00001", "click Main/Right", "click ItemPopupItemBox-00001", "click CardMixButtonCreator/Next");
            play.Until(() => play.Toast == "所有合成材料的珍稀度必须相同", "the rarity message");
            Assert.Empty(play.Received("IW_CM"));
            // Middle and right are switched to item 0 to match left, and the mix goes through.
            play.Do("click Main/Middle", "click ItemPopupItemBox-00000", "click Main/Right", "click ItemPopupItemBox-00000",
                "click CardMixButtonCreator/Next", "click Yes");
            play.Until(() => play.Find("CardMixResultCardLarge-00000") != null, "the resulting card (IW_CM)");
        }
    }

    [Fact]
    public void EquipmentIsReforged()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/45", "click Main/Left", "click ItemPopupItemBox-00002", "click Main/Right",
                "click ItemPopupItemBox-00001", "click EquipmentMixButtonCreator/Next", "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("IW_EM").Count == 1, "IW_EM");
            // Popup item 2, chosen on the left, is expected as ID1 PE3.
            Assert.Contains("\"ID1\":\"PE3\"", play.Received("IW_EM")[0]);
            play.Do("click EquipmentMixButtonCreator/Prev", "click EquipmentMixButtonCreator/Next");
            // After the reforge, Prev and then Next leave Next shown as disabled.
            Assert.Equal("ButtonDisabled", Sprite(play, "EquipmentMixButtonCreator/Next"));
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void TheCollectionBookShowsOwnedCardsByRank()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/46", "click MemoirStartCreator/C", "click MemoirCardBox-00000");
            play.Until(() => play.Find("CardDetailRO-00000") != null, "a card's detail");
            // Opening the book and a card's detail must send just one M_B.
            Assert.Single(play.Received("M_B"));
        }
    }
}
