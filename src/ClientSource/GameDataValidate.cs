/*
 * Gate checks for menu entries, main-screen buttons, login and player creation, level progression,
 * formations, card actions, arena and exploration, all read from the shared static GameData state.
 * Most string checks return string.Empty to let the action go ahead and a player-facing message to
 * refuse it; the methods ending in _A return a bool instead. Most menu gates compare
 * GameData.DPlayer.Level with a fixed threshold. Several Val_Main_ methods forward to the matching
 * Val_Menu_ check, so both entry points share one rule. The checks assign nothing themselves, so
 * they can run in any order.
 */
using System;
using System.Linq;
using ZGC.Data.Main;
using ZGC.Data.Login;
using ZGC.Business.Core.Helper;

public static class GameDataValidate
{
    /// <summary>
    /// Always open: this returns string.Empty unconditionally, as do Val_Menu_Level, Val_Main_Help
    /// and Val_Formation_Start.
    /// </summary>
    public static string Val_Menu_Main()
    {
        return string.Empty;
    }
    public static string Val_Menu_Level()
    {
        return string.Empty;
    }
    public static string Val_Menu_Challenge()
    {
        // Levels 0 to 2 are refused. For example, Level 2 < 3 returns the message and Level 3
        // passes.
        if (GameData.DPlayer.Level < 3) { return "3级开放副本"; }
        return string.Empty;
    }
    public static string Val_Menu_Explore()
    {
        if (GameData.DPlayer.Level < 2) { return "2级开放探索"; }
        return string.Empty;
    }
    public static string Val_Menu_Arena()
    {
        // The arena battle, store and exchange gates share the threshold of 4, so keep them in
        // step if the unlock level changes.
        if (GameData.DPlayer.Level < 4) { return "4级开放竞技场对战"; }
        return string.Empty;
    }
    public static string Val_Menu_ArenaStore()
    {
        if (GameData.DPlayer.Level < 4) { return "4级开放竞技场兑换"; }
        return string.Empty;
    }
    public static string Val_Menu_ArenaExchange()
    {
        if (GameData.DPlayer.Level < 4) { return "4级开放竞技场领卡"; }
        return string.Empty;
    }
    public static string Val_Menu_Character()
    {
        // Level < 1 blocks only level 0, which the message ties to clearing the first stage; the
        // other entries below with the same threshold follow this pattern.
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放武将"; }
        return string.Empty;
    }
    public static string Val_Menu_Warehouse()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放物品"; }
        return string.Empty;
    }
    public static string Val_Menu_Friend()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放好友"; }
        return string.Empty;
    }
    public static string Val_Menu_Memoir()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放图鉴"; }
        return string.Empty;
    }
    public static string Val_Menu_Trading()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放交易所"; }
        return string.Empty;
    }
    public static string Val_Menu_Shop()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放商城"; }
        return string.Empty;
    }
    public static string Val_Menu_BShop()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放黑市"; }
        return string.Empty;
    }
    public static string Val_Menu_Charging()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放充值"; }
        return string.Empty;
    }
    public static string Val_Menu_Gift()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放礼包"; }
        return string.Empty;
    }
    public static string Val_Menu_EquipmentMix()
    {
        if (GameData.DPlayer.Level < 3) { return "3级开放重铸"; }
        return string.Empty;
    }
    public static string Val_Menu_CardMix()
    {
        if (GameData.DPlayer.Level < 2) { return "2级开放合成"; }
        return string.Empty;
    }


    /// <summary>
    /// These Val_Main_ forwarders reuse the menu rule, so changing a Val_Menu_ threshold also
    /// changes the matching main-screen button.
    /// </summary>
    public static string Val_Main_Level()
    {
        return Val_Menu_Level();
    }
    public static string Val_Main_Challenge()
    {
        return Val_Menu_Challenge();
    }
    public static string Val_Main_Arena()
    {
        return Val_Menu_Arena();
    }
    public static string Val_Main_Trading()
    {
        return Val_Menu_Trading();
    }
    /// <summary>
    /// Unlike the fixed thresholds, the required level comes from GameData.DTradeSetting.Level and
    /// is formatted into the message. For example, a setting of 10 refuses levels 0 to 9 with a
    /// message naming level 10.
    /// </summary>
    public static string Val_Main_Trading_Self()
    {
        // 交易所上架的可选开放等级设置
        if (GameData.DPlayer.Level < GameData.DTradeSetting.Level) { return string.Format("{0}级开放交易所上架", GameData.DTradeSetting.Level); }
        return string.Empty;
    }
    public static string Val_Main_Mission()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放任务"; }
        return string.Empty;
    }
    public static string Val_Main_Friend()
    {
        return Val_Menu_Friend();
    }
    public static string Val_Main_Help()
    {
        return string.Empty;
    }
    public static string Val_Main_Shop()
    {
        return Val_Menu_Shop();
    }
    public static string Val_Main_Bonus()
    {
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放礼品"; }
        return string.Empty;
    }


    public static string Val_Login_UserName()
    {
        // The user name is read from the key/value list in GameData.DLoginUser.Values under
        // "Username". A null or empty NameHelper result means it is acceptable; anything else goes
        // through MsgLogin.Parse before being returned.
        var username = GameDataHelper.GetKVValue(GameData.DLoginUser.Values, "Username");

        string m = NameHelper.CheckUserName(username);
        if (!string.IsNullOrEmpty(m))
        {
            return MsgLogin.Parse(m);
        }
        return string.Empty;
    }
    public static string Val_Login_Password()
    {
        // The same check as the user name, for the "Password" key.
        var password = GameDataHelper.GetKVValue(GameData.DLoginUser.Values, "Password");

        string m = NameHelper.CheckPassword(password);
        if (!string.IsNullOrEmpty(m))
        {
            return MsgLogin.Parse(m);
        }
        return string.Empty;
    }
    public static string Val_Create_PlayerName()
    {
        // Player creation reads the name directly from GameData.DCreatePlayer rather than from the
        // login key/value list.
        var name = GameData.DCreatePlayer.Name;

        string m =  NameHelper.CheckPlayerName(name);
        if (!string.IsNullOrEmpty(m))
        {
            return MsgLogin.Parse(m);            
        }
        return string.Empty;
    }


    public static string Val_Level_Next()
    {
        // Mode N is allowed only when mode N-1 has been passed; for example, index 3 needs
        // GetDSubLevelModePass(2). Index 1 or below never refuses, because the second condition
        // fails, but the helper is still called first with index-1.
        if (!GameDataHelper.GetDSubLevelModePass(GameData.DSubLevelModeIndex - 1) && GameData.DSubLevelModeIndex > 1)
        {
            return "请先完成之前的模式再攻略该模式";
        }
        return string.Empty;
    }


    /// <summary>
    /// Leaving the formation screen is refused only while an arena battle is in progress.
    /// </summary>
    public static string Val_Formation_Prev()
    {
        if (GameData.BattleForArena)
        {
            return "竞技场对战中不能离开";
        }
        return string.Empty;
    }
    public static string Val_Formation_FastStart()
    {
        if (GameData.BattleForArena)
        {
            return "竞技场对战中不能使用快速战斗";
        }
        return string.Empty;
    }
    public static bool Val_Formation_FastStart_A()
    {
        // Fast start is offered only for level, challenge or boss battles. Arena is not in this
        // list, which matches the refusal in Val_Formation_FastStart.
        return GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss;
    }
    public static string Val_Formation_Start()
    {
        return string.Empty;
    }
    public static string Val_Formation_Next()
    {
        // An empty formation is refused for every battle type before any cost check.
        if (GameData.FormationUsedAmount == 0)
        {
            return "阵容未有武将不能开始战斗";
        }
        // Only level, challenge and boss battles spend provisions, and the formation's used amount
        // must not exceed DPlayer.SoldierAmount. For example, 5 against 4 refuses and 5 against 5
        // passes; arena battles skip this check.
        if (GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss)
        {
            if (GameData.FormationUsedAmount > GameData.DPlayer.SoldierAmount)
            {
                return string.Format("粮草不足 {0} 不能探索", GameData.FormationUsedAmount);
            }
        }
        return string.Empty;
    }


    public static string Val_CardDetail_Use()
    {
        // The selected item's Nr is matched against the player's characters, and any match means
        // that character is already hired.
        if (GameData.DPlayer.CharacterList.Find((pc) => pc.Nr == GameData.DPlayerItem.Nr) != null) { return "您已聘用该武将"; }
        return string.Empty;
    }
    public static string Val_CardDetail_Use_Tips()
    {
        // This is a confirmation prompt rather than a block: an S-star card returns a
        // colour-tagged warning split over two lines, and other cards return string.Empty.
        if (BaseDataHelper.GetCard(GameData.DPlayerItem.Nr).StarText == "S")
        {
            return "[ff1919]S级[-] 武将是游戏中最珍贵的卡牌，" + Environment.NewLine + "您确定要聘用吗？";
        }
        return string.Empty;
    }
    public static bool Val_CardDetail_Use_A()
    {
        return GameData.DPlayerItem != null;
    }
    public static string Val_CardDetail_LevelUp()
    {
        // Card and coin costs apply only when LP is zero or below. With positive LP, the level-up
        // is allowed with no further checks.
        if (GameData.DPlayerCharacter.LP <= 0)
        {
            var card = GameData.DPlayer.CardList.Find((c) => c.Nr == GameData.DPlayerCharacter.Nr);

            if (card == null) { return "您没有该武将的武将卡"; }
            // The cards needed are Revival + 1 for Revival 0 to 5; for example, Revival 2 needs
            // card.Qty of at least 3. A Revival outside 0..5 skips the count check.
            if (GameData.DPlayerCharacter.Revival == 0 && card.Qty < 1) { return "您没有该武将的武将卡"; }
            if (GameData.DPlayerCharacter.Revival == 1 && card.Qty < 2) { return "您没有 2 张该武将的武将卡"; }
            if (GameData.DPlayerCharacter.Revival == 2 && card.Qty < 3) { return "您没有 3 张该武将的武将卡"; }
            if (GameData.DPlayerCharacter.Revival == 3 && card.Qty < 4) { return "您没有 4 张该武将的武将卡"; }
            if (GameData.DPlayerCharacter.Revival == 4 && card.Qty < 5) { return "您没有 5 张该武将的武将卡"; }
            if (GameData.DPlayerCharacter.Revival == 5 && card.Qty < 6) { return "您没有 6 张该武将的武将卡"; }

            // The copper cost comes from the character's current Level and Star. Equal coins are
            // enough; for example, a cost of 500 with 500 coins passes.
            var amount = BaseDataHelper.GetLevelupAmount(GameData.DPlayerCharacter.Level, GameData.DPlayerCharacter.Star);

            if (amount > GameData.DPlayer.CopperCoin) { return "铜币不足 " + amount + " 不能升级"; }
        }
        return string.Empty;
    }
    public static bool Val_CardDetail_LevelUp_A()
    {
        // Level-up is hidden when no character is selected, or when Level equals
        // GetRevivalLevel(Revival) for a Revival of 0 to 5, meaning the current tier's cap is
        // reached. All six branches apply the same rule.
        if (GameData.DPlayerCharacter == null) { return false; }
        if (GameData.DPlayerCharacter.Revival == 0 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 1 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 2 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 3 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 4 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 5 && GameData.DPlayerCharacter.Level == GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        return true;
    }
    public static string Val_CardDetail_Revival()
    {
        // The checks run in order: already at revival 5, then MaxAmount must equal MaxGrowAmount,
        // then a revival item must exist. The first failure is the one reported.
        if (GameData.DPlayerCharacter.Revival == 5) { return "武将已经达到最高转生上限"; }
        if (GameData.DPlayerCharacter.MaxAmount != GameData.DPlayerCharacter.MaxGrowAmount) { return "必须兵力成长已满才能转生"; }
        if (GameDataHelper.GetRevivalItem() == null) { return "没有可用的转生石"; }
        return string.Empty;
    }
    public static bool Val_CardDetail_Revival_A()
    {
        if (GameData.DPlayerCharacter == null) { return false; }
        // Revival is offered once Level reaches GetRevivalLevel(Revival), the same bound that
        // hides level-up, so at the cap one button replaces the other. At Revival 5 the button
        // still shows, and Val_CardDetail_Revival then refuses.
        if (GameData.DPlayerCharacter.Revival == 0 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 1 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 2 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 3 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 4 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        if (GameData.DPlayerCharacter.Revival == 5 && GameData.DPlayerCharacter.Level < GameDataHelper.GetRevivalLevel(GameData.DPlayerCharacter.Revival)) { return false; }
        return true;
    }
    public static string Val_CardDetail_Scroll()
    {
        // Scrolls are filtered by the character's Job, so scrolls held only for other jobs still
        // produce the refusal.
        if (GameDataHelper.GetScrollItemList(GameData.DPlayerCharacter.Job).Count == 0)
        {
            return "没有可用的卷轴";
        }
        return string.Empty;
    }
    public static bool Val_CardDetail_Scroll_A()
    {
        return GameData.DPlayerCharacter != null;
    }
    public static string Val_CardDetail_Amount()
    {
        // Runes are checked before growth, so a player without runes sees that message even when
        // growth is already full.
        if (GameDataHelper.GetRuneItemCount() == 0)
        {
            return "没有兵符可用";
        }
        if (GameData.DPlayerCharacter.MaxAmount == GameData.DPlayerCharacter.MaxGrowAmount)
        {
            return "兵力成长已满";
        }
        return string.Empty;
    }
    public static bool Val_CardDetail_Amount_A()
    {
        return GameData.DPlayerCharacter != null;
    }
    public static string Val_CardDetail_Clean()
    {
        // A level 1 character needs no point reset; this is checked before the item count.
        if (GameData.DPlayerCharacter.Level == 1)
        {
            return "无需洗点";
        }
        if (GameDataHelper.GetCleanItemCount() == 0)
        {
            return "没有可用的洗点丹";
        }
        return string.Empty;
    }
    public static bool Val_CardDetail_Clean_A()
    {
        return GameData.DPlayerCharacter != null;
    }
    public static bool Val_CardDetail_Sale_A()
    {
        return GameData.DPlayerItem != null;
    }
    public static bool Val_CardDetail_Change_A()
    {
        return GameData.DPlayerCharacter != null;
    }
    public static string Val_CardDetail_Change()
    {
        // Retirement uses the same level 1 tutorial gate as the menu entries.
        if (GameData.DPlayer.Level < 1) { return "新手关通关后开放退隐"; } return string.Empty;
    }


    public static string Val_Arena_Next()
    {
        // Matching needs both the settings list and the category list loaded, where null or empty
        // fails, plus at least six characters; five characters are refused.
        if (GameData.DArenaSettingList == null || GameData.DArenaSettingList.Count == 0) { return "获取竞技场开放时间失败"; }
        if (GameData.ArenaCategoryList == null || GameData.ArenaCategoryList.Count == 0) { return "获取竞技场分场失败"; }
        if (GameData.DPlayer.CharacterList.Count < 6) { return "必须拥有6个武将才能进行竞技场匹配"; }
        return string.Empty;
    }
    public static string Val_Arena_Commit()
    {
        // ArenaCategory 0 means no category has been picked yet.
        if (GameData.ArenaCategory == 0) { return "请选择分场"; }
        return string.Empty;
    }


    public static string Val_Explore_One()
    {
        if (GameData.FormationUsedAmount == 0) { return "请先选择进行探索的武将"; }
        // One exploration costs FormationUsedAmount provisions, and the message states that cost.
        if (GameData.FormationUsedAmount > GameData.DPlayer.SoldierAmount) { return "粮草不足 " + GameData.FormationUsedAmount + " 不能探索"; }
        return string.Empty;
    }
    public static string Val_Explore_Multi()
    {
        // VIP is checked first. Ten explorations then cost ten times the used amount; for example,
        // an amount of 3 needs a SoldierAmount of at least 30.
        if (!GameData.DPlayer.IsVIP) { return "需要开通VIP才能探索10次"; }
        if (GameData.FormationUsedAmount == 0) { return "请先选择进行探索的武将"; }
        if (GameData.FormationUsedAmount * 10 > GameData.DPlayer.SoldierAmount) { return "粮草不足 " + GameData.FormationUsedAmount * 10 + " 不能探索"; }
        return string.Empty;
    }
}
