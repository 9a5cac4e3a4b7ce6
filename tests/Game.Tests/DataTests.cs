/*
 * Checks the data lookups, name rules, supply refill and level-up rules directly, without clicking
 * through screens. Only the lookup test starts a Play and waits for G_RD. The others call the
 * helpers on objects built in the test, or on the level-up file read from the output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.PC;
using Xunit;

/// <summary>The game layer's data and rules, loaded as Start_MB loads them.</summary>
public class DataTests
{
    [Fact]
    public void StartLoadsEveryDataFileForTheLookups()
    {
        using (Play play = new Play())
        {
            // The lookups are checked only after G_RD has come back.
            play.Until(() => play.Received("G_RD").Count > 0, "G_RD");
            Assert.IsType<DCard>(BaseDataHelper.GetItem("C101"));
            Assert.IsNotType<DCard>(BaseDataHelper.GetItem("999"));
            Assert.Null(BaseDataHelper.GetCard("999"));
            Assert.NotEmpty(GameSetting.GetLevelSetting(1).SubLevelList);
            Assert.Equal("M_CPE", GameSetting.GetCMDSettingByKey("M_CPE").Value);
            Assert.Equal("127.0.0.1", GameSetting.GetLoginServerSetting().IP);
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void NamesThatBreakARuleGiveTheirCode()
    {
        Assert.Null(NameHelper.CheckUserName("tester_1"));
        // A name that breaks a rule returns its code and an accepted name returns null. "ab" gives
        // L1002 and the Chinese user name gives L1003.
        Assert.Equal("L1002", NameHelper.CheckUserName("ab"));
        Assert.Equal("L1003", NameHelper.CheckUserName("测试用户"));
        Assert.Null(NameHelper.CheckPassword("secret1"));
        Assert.NotNull(NameHelper.CheckPassword("pass word"));
        Assert.Null(NameHelper.CheckPlayerName("刘备"));
        Assert.NotNull(NameHelper.CheckPlayerName("刘备!"));
    }

    [Fact]
    public void SuppliesComeBackEachMinuteUpToTheMaximum()
    {
        DPlayer player = new DPlayer { SoldierAmount = 10, MaxSoldierAmount = 30, MinuteSoldierAmount = 4 };
        AmountHelper.Receive(player);
        // Worked case: 3.5 minutes at 4 a minute refills whole minutes only, 10 + 3 × 4 = 22.
        player.Receive = player.Receive.AddMinutes(-3.5);
        AmountHelper.Update(player);
        Assert.Equal(22, player.SoldierAmount);
        // Ten more minutes add at least 40, which passes the maximum, so the amount stops at 30.
        player.Receive = player.Receive.AddMinutes(-10);
        AmountHelper.Update(player);
        Assert.Equal(30, player.SoldierAmount);
    }

    [Fact]
    public void ALevelUpAsksForTheCardsThatTheCardDetailChecks()
    {
        BaseDataHelper.InitLevelupAmount(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TextFile", "LevelUpAmount.json")));
        DPlayerItem card = new DPlayerItem { Nr = "C104" };
        GameData.DPlayer = new DPlayer { CardList = new List<DPlayerItem> { card }, CopperCoin = 1000000 };
        for (int revival = 0; revival <= 5; revival++)
        {
            // Levels run from 1, or from the previous revival's level, up to just below this
            // revival's level. This covers levels 1 up to the level of revival 5.
            for (int level = revival == 0 ? 1 : GameDataHelper.GetRevivalLevel(revival - 1); level < GameDataHelper.GetRevivalLevel(revival); level++)
            {
                GameData.DPlayerCharacter = new DPlayerCharacter { Nr = "C104", Revival = revival, Level = level, Star = 1 };
                GameData.DPlayer.CharacterList = new List<DPlayerCharacter> { GameData.DPlayerCharacter };
                // The card is held in exactly the asked quantity, and both checks must pass. With
                // one fewer, both must fail.
                card.Qty = GameDataHelper.GetLevelUpCardQty(level);
                Assert.Equal("", GameDataValidate.Val_CardDetail_LevelUp());
                Assert.True(GameDataHelper.CheckCharacterCanLevelUp("C104"));
                card.Qty--;
                Assert.NotEqual("", GameDataValidate.Val_CardDetail_LevelUp());
                Assert.False(GameDataHelper.CheckCharacterCanLevelUp("C104"));
            }
        }
        // Level 20 must ask for no cards.
        Assert.Equal(0, GameDataHelper.GetLevelUpCardQty(20));
    }
}
