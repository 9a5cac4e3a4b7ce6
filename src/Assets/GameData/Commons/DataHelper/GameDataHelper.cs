/*
 * Static helpers that answer UI and game-flow questions from the shared static GameData state
 * (player, level progress, current sub-level, current character) and base data from
 * BaseDataHelper. Most methods read only. GetDLevelPlayData and GetDBossPlayData fill the shared
 * GameData play-data objects in place, and the Replace methods merge update lists into the
 * player's lists. Two static selections remember the character sort and filter choice between
 * calls, and their getters fall back to the first item of the matching list. GameData must be
 * populated before any call, since the lookups dereference it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using GameSeed.Data;

using UnityEngine;

using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.PC;

using Convert = System.Convert;
using Environment = System.Environment;
using NetworkInterface = System.Net.NetworkInformation.NetworkInterface;
using OperationalStatus = System.Net.NetworkInformation.OperationalStatus;

/// <summary>
/// 游戏数据辅助类。
/// </summary>
public static class GameDataHelper
{
    #region 教学数据辅助方法

    /// <summary>
    /// Walks the level states in list order and returns the SubLevel of the first playable entry
    /// whose next entry is not playable, or of the last entry if it is playable. Example: CanPlay
    /// [T,T,F,F] returns entry 1; [T,T,T] returns entry 2; [F,F] or an empty list returns
    /// String.Empty.
    /// </summary>
    public static String GetTutorialKey3()
    {
        for (var i = 0; i < GameData.DPlayerLevelStateList.Count; i++)
        {
            var dPlayerLevelState = GameData.DPlayerLevelStateList[i];
            // The last entry has no successor, so next is null and only the second branch can
            // match it.
            var nextDPlayerLevelState = i < GameData.DPlayerLevelStateList.Count - 1 ? GameData.DPlayerLevelStateList[i + 1] : null;
            if (nextDPlayerLevelState != null && !nextDPlayerLevelState.CanPlay && dPlayerLevelState.CanPlay)
            {
                return dPlayerLevelState.SubLevel;
            }
            else if (nextDPlayerLevelState == null && dPlayerLevelState.CanPlay)
            {
                return dPlayerLevelState.SubLevel;
            }
        }
        return String.Empty;
    }

    public static Boolean GetTutorialShowBy0_4()
    {
        // True when the player owns the tutorial character and it is still at level 1.
        return GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1 && i.Level == 1) != null;
    }

    public static Boolean GetTutorialShowBy0_5()
    {
        // Compares the owned tutorial character's MaxAmount with the base card Amount. The card is
        // looked up again for every character the predicate tests.
        return GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1 && i.MaxAmount == BaseDataHelper.GetCard(GameData.TUTORIAL_ITEM_NR_1).Amount) != null;
    }

    #endregion 教学数据辅助方法

    #region 普通方法.

    /// <summary>
    /// 得到 MAC 地址。
    /// </summary>
    /// <returns>MAC 地址。</returns>
    public static String GetMacAddress()
    {
        // Keeps overwriting strMac, so the result is the address of the last interface that is Up
        // and has a non-empty address. It is empty when no such interface exists.
        var strMac = String.Empty;
        var netInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (var ni in netInterfaces)
        {
            if (ni.OperationalStatus == OperationalStatus.Up)
            {//判断网卡是否启用                
                // PhysicalAddress.ToString gives the hex digits without separators. Interfaces
                // with no hardware address give an empty string and are skipped below.
                var pa = ni.GetPhysicalAddress().ToString();
                if (pa != String.Empty)
                    strMac = pa;
            }
        }

        return strMac;
    }

    /// <summary>
    /// 得到BOSS时间。
    /// </summary>
    /// <param name="dBossInfo">主数据BOSS信息。</param>
    /// <returns>BOSS时间。</returns>
    public static TimeSpan GetBossTime(DBossInfo dBossInfo)
    {
        // With no stored boss timestamp the remaining time is zero.
        if (!GameData.DBossInfoTime.HasValue)
            return TimeSpan.Zero;

        // Elapsed time since the stored timestamp, measured on the local clock.
        var time = DateTime.Now - GameData.DBossInfoTime.Value;

        // Remaining = boss duration minus elapsed, e.g. Time 30 min and 10 min elapsed gives 20
        // min. The result goes negative once the duration has passed.
        return dBossInfo.Time - time;
    }

    #endregion

    #region 排序或者过滤武将。

    /// <summary>
    /// 得到武将的排序项。
    /// </summary>
    /// <returns>武将的排序项。</returns>
    public static List<String> GetCharacterSorterItems()
    {
        // Index 0 is the default used by CharacterSorterSelectItem. Every label except the first
        // must match a case string in GetCharacterBySorterOrFilter exactly. The first label has no
        // case there, so it leaves the list in CharacterList order.
        var sorterItems = new List<String>();
        sorterItems.Add("聘用武将时间");
        sorterItems.Add("等级由高到低");
        sorterItems.Add("兵力由高到低");
        sorterItems.Add("行动点由高到低");
        sorterItems.Add("攻击由高到低");
        sorterItems.Add("防御由高到低");
        sorterItems.Add("智力由高到低");
        sorterItems.Add("速度由高到低");

        return sorterItems;
    }

    /// <summary>
    /// 选择的排序项。
    /// </summary>
    public static String CharacterSorterSelectItem
    {
        get
        {
            // Null or empty means nothing chosen yet, so the getter returns the first sorter item.
            // Setting null resets to that default.
            if (String.IsNullOrEmpty(GameDataHelper._CharacterSorterSelectItem))
                return GameDataHelper.GetCharacterSorterItems()[0];
            else
                return GameDataHelper._CharacterSorterSelectItem;
        }
        set { GameDataHelper._CharacterSorterSelectItem = value; }
    }

    /// <summary>
    /// Static, so one choice is shared by every screen and lasts as long as the type is loaded.
    /// </summary>
    private static String _CharacterSorterSelectItem;

    /// <summary>
    /// 得到武将的过滤项。
    /// </summary>
    /// <returns>武将的过滤项。</returns>
    public static List<String> GetCharacterFilterItems()
    {
        // "全部" is placed first so it becomes the default filter and means no filtering. Job names
        // follow in base-data order, with NPC jobs excluded.
        var filterItems = new List<String>();
        filterItems.Add("全部");
        filterItems.AddRange((from j in BaseDataHelper.GetJobList()
                              where j.IsNPC == false
                              select j.Name).ToList());

        return filterItems;
    }

    /// <summary>
    /// 选择的过滤项。
    /// </summary>
    public static String CharacterFilterSelectItem
    {
        get
        {
            if (String.IsNullOrEmpty(GameDataHelper._CharacterFilterSelectItem))
                return GameDataHelper.GetCharacterFilterItems()[0];
            else
                return GameDataHelper._CharacterFilterSelectItem;
        }
        set { GameDataHelper._CharacterFilterSelectItem = value; }
    }

    private static String _CharacterFilterSelectItem;

    /// <summary>
    /// 根据排序和过滤得到玩家武将列表。
    /// </summary>
    /// <param name="sorterItem">排序项。</param>
    /// <param name="filterItem">过滤项。</param>
    /// <returns>玩家武将列表。</returns>
    public static List<DPlayerCharacter> GetCharacterBySorterOrFilter(String sorterItem, String filterItem)
    {
        // The query is deferred and reads the live CharacterList. Sorting and filtering only run
        // at the final ToList.
        var result = from c in GameData.DPlayer.CharacterList
                     select c;

        if (!String.IsNullOrEmpty(sorterItem))
        {
            switch (sorterItem)
            {
                // OrderByDescending is stable, so characters with equal values keep their
                // CharacterList order.
                case "等级由高到低": result = result.OrderByDescending(c => c.Level); break;
                case "兵力由高到低": result = result.OrderByDescending(c => c.MaxAmount); break;
                case "行动点由高到低": result = result.OrderByDescending(c => c.ActionPoint); break;
                case "攻击由高到低": result = result.OrderByDescending(c => c.Attack); break;
                case "防御由高到低": result = result.OrderByDescending(c => c.Defense); break;
                case "智力由高到低": result = result.OrderByDescending(c => c.Wit); break;
                case "速度由高到低": result = result.OrderByDescending(c => c.Speed); break;
                default: break;
            }
        }

        if (!String.IsNullOrEmpty(filterItem))
        {
            switch (filterItem)
            {
                // "全部" applies no filter.
                case "全部": break;
                default:
                    // Collects job names equal to filterItem, so only characters whose Job equals
                    // the chosen name pass. A name not found in the job list leaves the collection
                    // empty and the result is an empty list.
                    var jobs = BaseDataHelper.GetJobList();
                    var job = (from j in jobs
                               where j.Name == filterItem
                               select j.Name).ToList();
                    result = from c in result
                             where job.Contains(c.Job)
                             select c;
                    break;
            }
        }

        // The filter runs after the sort, and Where keeps the sorted order.
        return result.ToList();
    }

    #endregion 排序或者过滤武将。

    #region 卡片.

    /// <summary>
    /// 检查卡片是否可以使用，可以封卡返回 True，不能返回 False。
    /// </summary>
    /// <param name="nr">代码。</param>
    /// <returns>是否可以封卡。</returns>
    public static Boolean CheckCardCanUse(String nr)
    {
        // True only when no owned character has this Nr. Both sides are trimmed, so surrounding
        // spaces do not matter.
        var c = GameData.DPlayer.CharacterList.Find(pc => pc.Nr.Trim().Equals(nr.Trim()));
        return c == null;
    }

    /// <summary>
    /// 检查卡片能否升级，如果能升级返回 True，不能返回 False。
    /// </summary>
    /// <param name="nr">代码。</param>
    /// <returns>是否能升级。</returns>
    public static Boolean CheckCharacterCanLevelUp(String nr)
    {
        // Exact Nr matches, with no trimming, in both the character list and the card list.
        var cc = GameData.DPlayer.CharacterList.Find(c => c.Nr == nr);
        var cd = GameData.DPlayer.CardList.Find(c => c.Nr == nr);
        // Positive LP allows level-up at once, even when the player holds no card of this Nr.
        if (cc != null && cc.LP > 0) return true;
        // Past this point both the character and the card are required.
        if (cc == null || cd == null) return false;
        // For revivals 0 to 4 the character is blocked at the cap from GetRevivalLevel, or when it
        // holds fewer cards than the next level needs. Example: Revival 1, Level 12 hits cap 12
        // and returns false. Level 11 with Qty 3 where 5 are needed also returns false.
        if (cc.Revival == 0)
            if (cc.Level == GameDataHelper.GetRevivalLevel(cc.Revival) ||
                cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level))
                return false;
        if (cc.Revival == 1)
            if (cc.Level == GameDataHelper.GetRevivalLevel(cc.Revival) ||
                cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level))
                return false;
        if (cc.Revival == 2)
            if (cc.Level == GameDataHelper.GetRevivalLevel(cc.Revival) ||
                cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level))
                return false;
        if (cc.Revival == 3)
            if (cc.Level == GameDataHelper.GetRevivalLevel(cc.Revival) ||
                cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level))
                return false;
        if (cc.Revival == 4)
            if (cc.Level == GameDataHelper.GetRevivalLevel(cc.Revival) ||
                cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level))
                return false;
        // Revival 5 uses the literal cap 20, the same value GetRevivalLevel(5) returns. A Revival
        // value outside 0 to 5 matches no check and falls through to true.
        if (cc.Revival == 5 && (cc.Level == 20 || cd.Qty < GameDataHelper.GetLevelUpCardQty(cc.Level)))
            return false;
        return true;
    }


    /// <summary>
    /// 得到等级所需要的卡片数量，返回 0 则不能再升级。
    /// </summary>
    /// <param name="level">等级。</param>
    /// <returns>所需卡片数量。</returns>
    public static Int32 GetLevelUpCardQty(Int32 level)
    {
        return CharacterHelper.GetNeedCards(level);
    }

    /// <summary>
    /// 得到转生后的等级。
    /// </summary>
    /// <param name="revival">转生。</param>
    /// <returns>转生后的等级。</returns>
    public static Int32 GetRevivalLevel(Int32 revival)
    {
        // The level cap rises by 2 for each revival, from 10 at revival 0 to 20 at revival 5. Any
        // other value returns 0.
        switch (revival)
        {
            case 0: return 10;
            case 1: return 12;
            case 2: return 14;
            case 3: return 16;
            case 4: return 18;
            case 5: return 20;
            default: return 0;
        }
    }

    #endregion 卡片.

    #region 军师.

    /// <summary>
    /// 得到军师的名称。
    /// </summary>
    /// <param name="id">ID.</param>
    /// <returns>名称。</returns>
    public static String GetCharacterNameByID(String id)
    {
        // Looks up the owned character with this ID and returns its Name.
        return GameData.DPlayer.CharacterList.Find(pc => pc.ID == id).Name;
    }

    #endregion 军师.

    #region 资源，卡片，装备，道具数量.

    /// <summary>
    /// 根据代码得到玩家卡片装备物品信息。
    /// </summary>
    /// <param name="nr">代码。</param>
    /// <returns>玩家卡片装备物品信息。</returns>
    public static DPlayerItem GetDPlayerItemByNr(String nr)
    {
        // Searches cards, then equipment, then items, and the first hit wins. A Nr found in the
        // card list therefore hides entries with the same Nr elsewhere. Returns null when no list
        // has it.
        var dPlayerItem = GameData.DPlayer.CardList.Find(c => c.Nr == nr);
        if (dPlayerItem != null) return dPlayerItem;
        dPlayerItem = GameData.DPlayer.EquimList.Find(e => e.Nr == nr);
        if (dPlayerItem != null) return dPlayerItem;
        return GameData.DPlayer.ItemList.Find(i => i.Nr == nr);
    }

    /// <summary>
    /// 得到卡片数量。
    /// </summary>
    /// <param name="dPlayerItem">玩家卡片装备物品信息。</param>
    /// <returns>卡片数量。</returns>
    public static Int32 GetQtyByDPlayerItem(DPlayerItem dPlayerItem)
    {
        // Sums Qty over every entry with the same Nr in all three lists, so split stacks add up.
        // Example: card stacks of 3 and 2 give 5.
        var qty = 0;
        {
            var dplayerItemList = GameData.DPlayer.CardList.FindAll(c => c.Nr == dPlayerItem.Nr);
            foreach (var item in dplayerItemList)
                qty = qty + item.Qty;
        }
        {
            var dplayerItemList = GameData.DPlayer.EquimList.FindAll(e => e.Nr == dPlayerItem.Nr);
            foreach (var item in dplayerItemList)
                qty = qty + item.Qty;
        }
        {
            var dplayerItemList = GameData.DPlayer.ItemList.FindAll(i => i.Nr == dPlayerItem.Nr);
            foreach (var item in dplayerItemList)
                qty = qty + item.Qty;
        }
        return qty;
    }

    /// <summary>
    /// 得到符石回收道具数量。
    /// </summary>
    /// <returns>符石回收道具数量。</returns>
    public static Int32 GetRuneItemCount()
    {
        var count = 0;

        // Adds every stack of the rune recovery item.
        var dPlayerItemList = GameData.DPlayer.ItemList.FindAll(i => i.Nr == GameData.RUNE_ITEM_NR);
        foreach (var item in dPlayerItemList)
            count = count + item.Qty;

        return count;
    }

    /// <summary>
    /// 获取武将需要的符石回收道具数量。
    /// </summary>
    /// <param name="character">武将。</param>
    /// <returns>武将需要的符石回收道具数量。</returns>
    public static Int32 GetCharacterRuneItemCount(DPlayerCharacter character)
    {
        // Needed items = ceil((MaxGrowAmount - MaxAmount) / RUNE_AMOUNT). The float conversion
        // keeps integer division from truncating. Example: a gap of 250 with RUNE_AMOUNT 100 gives
        // 2.5, rounded up to 3. A gap of 0 gives 0.
        return Mathf.CeilToInt(Convert.ToSingle(character.MaxGrowAmount - character.MaxAmount) / GameData.RUNE_AMOUNT);
    }

    /// <summary>
    /// 得到净灵瓶道具数量。
    /// </summary>
    /// <returns>净灵瓶道具数量。</returns>
    public static Int32 GetCleanItemCount()
    {
        var count = 0;

        // Normal clean items count only while the currently selected GameData.DPlayerCharacter is
        // level 10 or lower.
        if (GameData.DPlayerCharacter.Level <= 10)
        {
            var dPlayerItemList = GameData.DPlayer.ItemList.FindAll(i => i.Nr == GameData.CLEAN_ITEM_NR);
            foreach (var item in dPlayerItemList)
                count = count + item.Qty;
        }

        {
            // Advanced clean items are counted whatever the character's level.
            var dPlayerItemList = GameData.DPlayer.ItemList.FindAll(i => i.Nr == GameData.ADVANCED_CLEAN_ITEM_NR);
            foreach (var item in dPlayerItemList)
                count = count + item.Qty;
        }

        return count;
    }

    #endregion 资源，卡片，装备，道具数量.

    #region 关卡.

    /// <summary>
    /// 检查武将是否有限制不能选择，如果不能选择，返回 True，否则返回 False。
    /// </summary>
    /// <param name="data">武将。</param>
    /// <returns>检测结果。</returns>
    public static Boolean CheckInBanJobList(object data)
    {
        // Bans apply only to level battles. Each guard below treats missing data as no ban and
        // returns false.
        if (!GameData.BattleForLevel)
            return false;

        if (!(data is DPlayerCharacter))
            return false;

        if (GameData.DSubLevelMode == null)
            return false;

        if (GameData.DSubLevelMode.BanJobList == null)
            return false;

        if (GameData.DSubLevelMode.BanJobList.Count == 0)
            return false;

        // True when the character's Job appears at least once in the current mode's ban list.
        return GameData.DSubLevelMode.BanJobList.FindAll(bj => bj == ((DPlayerCharacter)data).Job).Count > 0;
    }

    /// <summary>
    /// 得到关卡列表。
    /// </summary>
    /// <returns>关卡列表。</returns>
    public static List<DLevel> GetDLevelList()
    {
        return BaseDataHelper.GetLevelList();
    }

    /// <summary>
    /// 得到关卡是否显示一键评判，如果显示则返回 True，否则返回 False。
    /// </summary>
    /// <param name="dLevel">关卡。</param>
    /// <returns>如果显示则返回 True，否则返回 False。</returns>
    public static Boolean GetDLevelDisplaySkip(DLevel dLevel)
    {
        // True when exactly one side is at zero. Example: level 3 with player level 0 gives true;
        // level 0 with player level 5 gives true; level 3 with player level 5 gives false; both at
        // 0 gives false.
        return (dLevel.Level != 0 && GameData.DPlayer.Level == 0) || (dLevel.Level == 0 && GameData.DPlayer.Level > 0);
    }

    /// <summary>
    /// 得到玩家子关卡状态。
    /// </summary>
    /// <param name="subLevel">子关卡。</param>
    /// <returns>玩家子关卡状态。</returns>
    public static DPlayerLevelState GetDPlayerLevelState(this DSubLevel subLevel)
    {
        // Works as an extension method on DSubLevel. A null sub-level returns null instead of
        // searching.
        if (subLevel == null)
            return null;

        // Matches the state's SubLevel against the sub-level Key, and the first match is returned.
        return GameData.DPlayerLevelStateList.Find(dpls => dpls.SubLevel == subLevel.Key);
    }

    /// <summary>
    /// 得到关卡是否可以玩，如果可以则返回 True，不可以返回 False。
    /// </summary>
    /// <param name="level">关卡。</param>
    /// <returns>关卡是否可以玩，如果可以则返回 True，不可以返回 False。</returns>
    public static Boolean GetDLevelCanPlay(DLevel level)
    {
        // A level counts as playable when any state entry exists for its number, whatever that
        // entry's CanPlay flag is.
        return (from item in GameData.DPlayerLevelStateList
                where item.Level == level.Level
                select item).Count() > 0;
    }

    /// <summary>
    /// 得到关卡是否全部打过。
    /// </summary>
    /// <param name="level">关卡。</param>
    /// <returns>关卡是否全部打过。</returns>
    public static Boolean GetDLevelIsNew(DLevel level)
    {
        // A level is "new" until some state for it has Mode1Pass. Modes 2 and 3 are ignored here.
        return GameData.DPlayerLevelStateList.Find(dpls => dpls.Level == level.Level && dpls.Mode1Pass) == null;
    }

    /// <summary>
    /// 得到子关卡是否可以玩，如果可以则返回 True，不可以返回 False。
    /// </summary>
    /// <param name="subLevel">子关卡。</param>
    /// <returns>子关卡是否可以玩，如果可以则返回 True，不可以返回 False。</returns>
    public static Boolean GetDSubLevelCanPlay(DSubLevel subLevel)
    {
        // A sub-level with no recorded state is not playable.
        var dPlayerLevelState = GameDataHelper.GetDPlayerLevelState(subLevel);
        if (dPlayerLevelState == null)
            return false;

        return dPlayerLevelState.CanPlay;
    }

    /// <summary>
    /// 得到子关卡模式是否已通过，如果通过则返回 True，不通过则返回 False。
    /// </summary>
    /// <param name="index">模式的下标。</param>
    /// <returns>子关卡模式是否已经通过。</returns>
    public static Boolean GetDSubLevelModePass(Int32 index)
    {
        // Checks the currently selected GameData.DSubLevel.
        return GameDataHelper.GetDSubLevelModePass(GameData.DSubLevel, index);
    }

    /// <summary>
    /// 得到子关卡模式是否已通过，如果通过则返回 True，不通过则返回 False。
    /// </summary>
    /// <param name="dSubLevel">子关卡。</param>
    /// <param name="index">模式的下标。</param>
    /// <returns>子关卡模式是否已经通过。</returns>
    public static Boolean GetDSubLevelModePass(this DSubLevel dSubLevel, Int32 index)
    {
        var result = false;
        var dPlayerLevelState = GameDataHelper.GetDPlayerLevelState(dSubLevel);
        if (dPlayerLevelState == null)
            return false;

        // Index is 1-based, with 1 to 3 mapping to Mode1Pass to Mode3Pass. Any other index returns
        // false.
        switch (index)
        {
            case 1: result = dPlayerLevelState.Mode1Pass; break;
            case 2: result = dPlayerLevelState.Mode2Pass; break;
            case 3: result = dPlayerLevelState.Mode3Pass; break;
            default: break;
        }

        return result;
    }

    /// <summary>
    /// 得到关卡玩家数据。
    /// </summary>
    /// <param name="dBattleCharacterList">战斗武将列表。</param>
    /// <returns>得到关卡玩家数据。</returns>
    public static DLevelPlayData GetDLevelPlayData(List<DBattleCharacter> dBattleCharacterList)
    {
        // Fills the shared GameData.DLevelPlayData from the current level, sub-level and mode, and
        // returns that same instance. GameData.DLevel and GameData.DSubLevel must already be set.
        GameData.DLevelPlayData.Level = GameData.DLevel.Level;
        GameData.DLevelPlayData.SubLevel = GameData.DSubLevel.Key;
        GameData.DLevelPlayData.Mode = GameData.DSubLevelModeIndex;
        // Stores the caller's list reference itself, so later changes to that list show through.
        GameData.DLevelPlayData.List = dBattleCharacterList;
        return GameData.DLevelPlayData;
    }

    #endregion 关卡.

    #region 技能.

    /// <summary>
    /// 得到武将的技能说明文本。
    /// </summary>
    /// <param name="name">名称。</param>
    /// <returns>武将的技能说明文本。</returns>
    public static string LevelUpSkillDescription(String name)
    {
        var dSkill = BaseDataHelper.GetSkill(name);
        var skill = new StringBuilder();
        skill.AppendFormat("[ffffff]{0}[-]", dSkill.Name);
        skill.Append("  ");
        // Only the exact type "Passive" skips the target, type, action point and CD fields.
        if (dSkill.Type == "Passive")
        {
            skill.AppendFormat("[ffc74a]被动技能[-]");
        }
        else
        {
            skill.AppendFormat("[0087f5]目标：{0}[-]", dSkill.Target);
            skill.Append("  ");
            if (!String.IsNullOrEmpty(dSkill.AttackType))
            {
                skill.AppendFormat("类型：{0}", dSkill.AttackType);
                skill.Append("  ");
            }

            skill.AppendFormat("[ffc74a]行动点：{0}[-]", dSkill.Point);
            skill.Append("  ");
            // The CD value shown is the skill's Speed field.
            skill.AppendFormat("[2bba00]CD：{0}[-]", dSkill.Speed);
        }

        // A line break is added only when at least one flag follows, so no empty line appears.
        if (!String.IsNullOrEmpty(dSkill.Hurt) || !String.IsNullOrEmpty(dSkill.Ready) || !String.IsNullOrEmpty(dSkill.Interrupt)
            || dSkill.Counter.HasValue || dSkill.Protect.HasValue)
        {
            skill.AppendLine();
        }

        if (!String.IsNullOrEmpty(dSkill.Hurt))
        {
            skill.AppendFormat("[ff1919]伤害：{0}[-]", dSkill.Hurt);
            skill.Append("    ");
        }
        if (!String.IsNullOrEmpty(dSkill.Ready))
        {
            skill.Append("[ffc74a]准备[-]");
            skill.Append("    ");
        }
        if (!String.IsNullOrEmpty(dSkill.Interrupt))
        {
            skill.AppendFormat("断准备率：{0}", dSkill.Interrupt);
            skill.Append("    ");
        }
        if (dSkill.Counter.HasValue)
        {
            // Counter and Protect are nullable: null omits the text, and true or false chooses the
            // wording.
            skill.Append(dSkill.Counter.Value ? "能被反击" : "不被反击");
            skill.Append("    ");
        }
        if (dSkill.Protect.HasValue)
        {
            skill.Append(dSkill.Protect.Value ? "能被守护" : "不能守护");
        }

        if (dSkill.PropList.Count > 0)
        {
            skill.AppendLine();
            skill.Append("[0087f5]");
            skill.Append("依赖属性：");
            foreach (var item in dSkill.PropList)
            {
                skill.AppendFormat(" {0}", item);
            }
            skill.Append("[-]");
        }

        if (!String.IsNullOrEmpty(dSkill.Description))
        {
            skill.AppendLine();
            skill.Append(dSkill.Description);
        }

        return skill.ToString();
    }

    /// <summary>
    /// 得到卡片大图片的技能说明文本。
    /// </summary>
    /// <param name="name">名称。</param>
    /// <returns>卡片大图片的技能说明文本。</returns>
    public static string CardLargeSkillDescription(String name)
    {
        // A compact variant for the large card view. The target appears without a label, and the
        // type gets its own line. Only Hurt and Ready form the second block; interrupt, counter
        // and protect are not shown.
        var dSkill = BaseDataHelper.GetSkill(name);
        var skill = new StringBuilder();
        skill.AppendFormat("[ffffff]{0}[-]", dSkill.Name);
        skill.Append(" ");
        if (dSkill.Type == "Passive")
        {
            skill.Append("[ffc74a]被动技能[-]");
        }
        else
        {
            skill.AppendFormat("[0087f5]{0}[-]", dSkill.Target);
            skill.AppendLine();
            if (!String.IsNullOrEmpty(dSkill.AttackType))
            {
                skill.AppendFormat("类型：{0}", dSkill.AttackType);
                skill.AppendLine();
            }

            skill.AppendFormat("[ffc74a]行动点：{0}[-]", dSkill.Point);
            skill.Append("   ");
            skill.AppendFormat("[2bba00]CD：{0}[-]", dSkill.Speed);
        }

        // The break and block appear only when Hurt or Ready has text.
        if (!String.IsNullOrEmpty(dSkill.Hurt) || !String.IsNullOrEmpty(dSkill.Ready))
        {
            skill.AppendLine();
            if (!String.IsNullOrEmpty(dSkill.Hurt))
            {
                skill.AppendFormat("[ff1919]伤害：{0}[-]", dSkill.Hurt);
                skill.Append("    ");
            }
            if (!String.IsNullOrEmpty(dSkill.Ready))
            {
                skill.Append("[ffc74a]准备[-]");
            }
        }

        if (dSkill.PropList.Count > 0)
        {
            skill.AppendLine();
            skill.Append("[0087f5]");
            skill.Append("依赖属性：");
            foreach (var item in dSkill.PropList)
            {
                skill.AppendFormat(" {0}", item);
            }
            skill.Append("[-]");
        }

        if (!String.IsNullOrEmpty(dSkill.Description))
        {
            skill.AppendLine();
            skill.Append(dSkill.Description);
        }

        return skill.ToString();
    }

    #endregion 技能.

    #region 卷轴.

    /// <summary>
    /// 得到卷轴物品列表。
    /// </summary>
    /// <param name="job">兵种。</param>
    /// <returns>卷轴物品列表。</returns>
    public static List<DPlayerItem> GetScrollItemList(String job)
    {
        // Keeps owned items whose base type is "Scroll", then casts to DScroll to compare jobs.
        // The cast relies on every "Scroll" item being a DScroll.
        var dPlayerItemList = GameData.DPlayer.ItemList.FindAll(i =>
        {
            var dItem = BaseDataHelper.GetItem(i.Nr);
            if (dItem.Type != "Scroll")
                return false;

            var dscroll = (DScroll)dItem;
            // Matches the exact job, or the value "全兵种" that applies to every job.
            return dscroll.Job == job || dscroll.Job == "全兵种";
        });

        return dPlayerItemList;
    }

    /// <summary>
    /// 检查技能是否是卷轴技能。
    /// </summary>
    /// <param name="skill">技能。</param>
    /// <returns>如果是则返回 True，否则，返回 False。</returns>
    public static Boolean CheckIsScrollSkill(String skill)
    {
        // True when any base-data scroll has this name.
        return !(BaseDataHelper.GetScrollList().Find(s => s.Name == skill) == null);
    }

    #endregion 卷轴.

    #region 转生道具.

    /// <summary>
    /// 得到转生道具列表。
    /// </summary>
    /// <returns>转生道具列表。</returns>
    public static List<DPlayerItem> GetRevivalItemList()
    {
        // Evaluated per item against the current GameData.DPlayerCharacter. A character with no
        // revival and a star other than "S" can use normal and advanced items; anyone else only
        // advanced ones.
        var dPlayerItemList = GameData.DPlayer.ItemList.FindAll(i =>
        {
            if (GameData.DPlayerCharacter.Revival == 0 && GameData.DPlayerCharacter.StarText != "S")
            {
                return i.Nr == GameData.REVIVAL_ITEM_NR || i.Nr == GameData.ADVANCED_REVIVAL_ITEM_NR;
            }
            else
            {
                return i.Nr == GameData.ADVANCED_REVIVAL_ITEM_NR;
            }
        });

        return dPlayerItemList;
    }

    /// <summary>
    /// 得到转生道具，只会找到第一个符合要求的道具。
    /// </summary>
    /// <returns>转生道具。</returns>
    public static DPlayerItem GetRevivalItem()
    {
        DPlayerItem result = null;

        // Prefers the normal revival item when the character may use it and falls back to the
        // advanced one. Returns null when neither is owned.
        if (GameData.DPlayerCharacter.Revival == 0 && GameData.DPlayerCharacter.StarText != "S")
        {
            result = GameData.DPlayer.ItemList.Find(i => i.Nr == GameData.REVIVAL_ITEM_NR);
        }
        if (result == null)
        {
            result = GameData.DPlayer.ItemList.Find(i => i.Nr == GameData.ADVANCED_REVIVAL_ITEM_NR);
        }

        return result;
    }

    #endregion 转生道具.

    #region 其他方法.

    /// <summary>
    /// 将空格转换为换行符。
    /// </summary>
    /// <param name="name">名称。</param>
    /// <returns>转换后的值。</returns>
    public static String ConvertSpaceToNewLine(String name)
    {
        // Every single space becomes a line break, so two spaces in a row give two breaks.
        // Environment.NewLine depends on the platform.
        return name.Replace(" ", Environment.NewLine);
    }

    /// <summary>
    /// 将特定的字符串转换为换行符。
    /// </summary>
    /// <param name="a">特定的字符串。</param>
    /// <param name="b">名称。</param>
    /// <returns>转换后的值。</returns>
    public static String ConvertSpecialToNewLine(String a, String b)
    {
        // a is the text to replace and b is the input string.
        return b.Replace(a, Environment.NewLine);
    }

    #endregion 其他方法.

    #region 阵型方法.

    /// <summary>
    /// 将阵型转换为位置。
    /// </summary>
    /// <param name="frontBehind">前后。</param>
    /// <param name="leftMiddleRight">左中右。</param>
    /// <returns>位置。</returns>
    public static Int32 LMRFBToPosition(Int32 frontBehind, Int32 leftMiddleRight)
    {
        // Row 1 (front) maps left/middle/right 1 to 3 onto positions 1 to 3. Row 2 gives lmr + 2 +
        // 1, i.e. positions 4 to 6. Example: front 2, column 3 gives 6.
        if (frontBehind == 1)
            return leftMiddleRight;
        else
            return leftMiddleRight + frontBehind + 1;
    }

    /// <summary>
    /// 将位置转换为阵型。
    /// </summary>
    /// <param name="position">位置。</param>
    /// <returns>阵型。</returns>
    public static LMRFB PositionToLMRFB(Int32 position)
    {
        // The inverse of LMRFBToPosition for positions 1 to 6. Any other position returns an LMRFB
        // with default field values.
        switch (position)
        {
            case 1: return new LMRFB { LeftMiddleRight = 1, FrontBehind = 1 };
            case 2: return new LMRFB { LeftMiddleRight = 2, FrontBehind = 1 };
            case 3: return new LMRFB { LeftMiddleRight = 3, FrontBehind = 1 };
            case 4: return new LMRFB { LeftMiddleRight = 1, FrontBehind = 2 };
            case 5: return new LMRFB { LeftMiddleRight = 2, FrontBehind = 2 };
            case 6: return new LMRFB { LeftMiddleRight = 3, FrontBehind = 2 };
            default: return new LMRFB();
        }
    }

    #endregion 阵型方法.

    #region 键值对.

    /// <summary>
    /// 得到键值对的值。
    /// </summary>
    /// <param name="list">键值对的列表。</param>
    /// <param name="key">键。</param>
    /// <returns>值。</returns>
    public static String GetKVValue(List<KeyValue> list, String key)
    {
        // Uses the first entry with a matching key. A missing key returns an empty string, not
        // null.
        var kv = list.Find(kl => kl.Key == key);
        if (kv == null)
            return String.Empty;
        else
            return kv.Value;
    }

    /// <summary>
    /// 设置键值对的值。
    /// </summary>
    /// <param name="list">键值对的列表。</param>
    /// <param name="key">键。</param>
    /// <param name="value">值。</param>
    public static void SetKVValue(List<KeyValue> list, String key, String value)
    {
        // Adds a new pair when the key is missing, otherwise overwrites the first match. The list
        // is changed in place.
        var kv = list.Find(kl => kl.Key == key);
        if (kv == null)
            list.Add(new KeyValue { Key = key, Value = value });
        else
            kv.Value = value;
    }

    #endregion 键值对.

    #region 斗剑系统

    /// <summary>
    /// 获取斗剑系统玩家数据。
    /// </summary>
    /// <param name="dBattleCharacterList">斗剑系统战斗武将列表。</param>
    /// <returns>斗剑系统玩家数据。</returns>
    public static DBossPlayData GetDBossPlayData(List<DBattleCharacter> dBattleCharacterList)
    {
        // Sets the list on the shared GameData.DBossPlayData and returns that same instance.
        GameData.DBossPlayData.List = dBattleCharacterList;
        return GameData.DBossPlayData;
    }

    #endregion 斗剑系统

    #region 替换玩家数据

    /// <summary>
    /// 替换源玩家物品列表。
    /// </summary>
    /// <param name="sourceList">源玩家物品列表。</param>
    /// <param name="targetList">目标玩家物品列表。</param>
    public static void ReplaceDPlayerItemList(List<DPlayerItem> sourceList, List<DPlayerItem> targetList)
    {
        // Merges updates into sourceList by ID, in place. Unknown IDs are appended as the target
        // objects themselves. Known IDs are removed when the target is flagged Delete, otherwise
        // only their quantity is updated.
        foreach (var target in targetList)
        {
            var source = sourceList.Find(item => item.ID == target.ID);
            if (source == null)
            {
                sourceList.Add(target);
            }
            else
            {
                if (target.Delete)
                {
                    sourceList.Remove(source);
                }
                else
                {
                    GameDataHelper.ReplaceDPlayerItem(source, target);
                }
            }
        }
    }

    /// <summary>
    /// 替换源玩家物品。
    /// </summary>
    /// <param name="source">源玩家物品。</param>
    /// <param name="target">目标玩家物品。</param>
    public static void ReplaceDPlayerItem(DPlayerItem source, DPlayerItem target)
    {
        // Only Qty is carried over, and every other field of source stays as it was.
        source.Qty = target.Qty;
    }

    /// <summary>
    /// 替换源玩家武将列表。
    /// </summary>
    /// <param name="sourceList">源玩家武将列表。</param>
    /// <param name="targetList">目标玩家武将列表。</param>
    public static void ReplaceDPlayerCharacterList(List<DPlayerCharacter> sourceList, List<DPlayerCharacter> targetList)
    {
        foreach (var target in targetList)
        {
            var source = sourceList.Find(item => item.ID == target.ID);
            if (source == null)
            {
                // New characters are inserted at the front, so they lead CharacterList and the
                // default hire-time sort, which keeps list order.
                sourceList.Insert(0, target);
            }
            else
            {
                if (target.Delete)
                {
                    sourceList.Remove(source);
                }
                else
                {
                    GameDataHelper.ReplaceDPlayerCharacter(source, target);
                }
            }
        }
    }

    /// <summary>
    /// 替换源玩家武将。
    /// </summary>
    /// <param name="source">源玩家武将。</param>
    /// <param name="target">目标玩家武将。</param>
    public static void ReplaceDPlayerCharacter(DPlayerCharacter source, DPlayerCharacter target)
    {
        // Copies the listed stats and skills onto the existing object, so references held
        // elsewhere see the new values. Fields not listed here, such as ID and Nr, keep the source
        // values.
        source.ActionPoint = target.ActionPoint;
        source.Attack = target.Attack;
        source.Defense = target.Defense;
        source.Job = target.Job;
        source.Level = target.Level;
        source.MaxAmount = target.MaxAmount;
        source.MaxGrowAmount = target.MaxGrowAmount;
        source.Name = target.Name;
        source.Revival = target.Revival;
        source.Skill1 = target.Skill1;
        source.Skill2 = target.Skill2;
        source.Skill3 = target.Skill3;
        source.Skill4 = target.Skill4;
        source.Special = target.Special;
        source.Speed = target.Speed;
        source.Star = target.Star;
        source.Wit = target.Wit;
        source.LP = target.LP;
    }

    #endregion 替换玩家数据

    #region 竞技场

    /// <summary>
    /// 得到竞技场档次的开放状态。
    /// </summary>
    /// <param name="category">竞技场档次。</param>
    /// <param name="precategory">预测战力。</param>
    /// <returns>是否开放，True 或 False。</returns>
    public static Boolean GetArenaCategoryEnabled(Int32 category, Int32 precategory)
    {
        // Ascending by MaxAmount, so the six weakest characters that pass the per-character cap
        // are the ones summed.
        var characterList = GameData.DPlayer.CharacterList.OrderBy(item => item.MaxAmount).ToArray();

        var totalAmount = 0;
        var count = 0;
        foreach (var character in characterList)
        {
            // Stops after six eligible characters. Ineligible ones are skipped and do not count.
            if (count == 6) break;

            if (GameDataHelper.GetArenaCategoryEnabled(category, character))
            {
                totalAmount = totalAmount + character.MaxAmount;
                count = count + 1;
            }
        }

        // Fewer than six characters under the cap closes the tier.
        if (count < 6) return false;
        // The six smallest eligible amounts must total at most category. Example: category 1000
        // gives a per-character cap of 250, and six characters summing 900 pass this check.
        if (totalAmount > category) return false;

        // The sum of the six largest MaxAmount values (fewer if fewer are owned) is passed with
        // the tier list to AmountHelper.CanPlay.
        var precategoryCalc = (from character in GameData.DPlayer.CharacterList.OrderByDescending(item => item.MaxAmount)
                               select character.MaxAmount).Take(6).Sum();

        return AmountHelper.CanPlay(category, precategoryCalc, GameData.ArenaCategoryList);
    }

    /// <summary>
    /// 得到竞技场档次的开放状态。
    /// </summary>
    /// <param name="category">竞技场档次。</param>
    /// <param name="dPlayerCharacter">玩家武将。</param>
    /// <returns>是否开放，True 或 False。</returns>
    public static Boolean GetArenaCategoryEnabled(Int32 category, DPlayerCharacter dPlayerCharacter)
    {
        // Integer math, multiplying before dividing. Example: 1000 gives a cap of 250, and 999
        // gives 24975/100 = 249.
        if (dPlayerCharacter.MaxAmount > category * 25 / 100)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 得到竞技场档次是否有荣誉奖励。
    /// </summary>
    /// <param name="category">竞技场档次。</param>
    /// <returns>是否有奖励，True 或 False。</returns>
    public static Boolean GetArenaCategoryHasHonor(Int32 category)
    {
        // The sum of the six strongest characters' MaxAmount (or all of them if fewer) decides the
        // honor award through AmountHelper.HasAward.
        var amount = (from character in GameData.DPlayer.CharacterList.OrderByDescending(item => item.MaxAmount)
                      select character.MaxAmount).Take(6).Sum();
        return AmountHelper.HasAward(category, amount, GameData.ArenaCategoryList);
    }

    #endregion 竞技场

    #region 交易系统

    /// <summary>
    /// 得到出售限价金币。
    /// </summary>
    /// <param name="dPlayerItem">玩家物品。</param>
    /// <returns>出售限价金币。</returns>
    public static Int32 GetSellLimitGold(DPlayerItem dPlayerItem)
    {
        // The limit is chosen by the base item type. Cards go by star text E to A, and any other
        // star text uses SCard. Unknown item types return 1.
        var dItem = BaseDataHelper.GetItem(dPlayerItem.Nr);
        switch (dItem.Type)
        {
            case "Card":
                var dCard = BaseDataHelper.GetCard(dPlayerItem.Nr);
                switch (dCard.StarText)
                {
                    case "E": return GameData.DTradeSetting.ECard;
                    case "D": return GameData.DTradeSetting.DCard;
                    case "C": return GameData.DTradeSetting.CCard;
                    case "B": return GameData.DTradeSetting.BCard;
                    case "A": return GameData.DTradeSetting.ACard;
                    default: return GameData.DTradeSetting.SCard;
                }
            case "Equim": return GameData.DTradeSetting.Equim;
            case "Scroll": return GameData.DTradeSetting.Scroll;
            default: return 1;
        }
    }

    #endregion 交易系统
}
