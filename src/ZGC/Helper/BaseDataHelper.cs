/*
 * Holds static game tables deserialized with Newtonsoft.Json from JSON text and then answers
 * lookups over them. Each Init method replaces its table. The item-like tables (box, card,
 * equipment, item, scroll) all write into one dictionary keyed by Nr, so a later load overwrites
 * an earlier entry with the same Nr. The getters read these tables without null checks, so the
 * matching Init must run before any lookup. List getters return the stored list itself, so changes
 * a caller makes to it are seen by every later caller.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZGC.Data.Base;
using ZGC.Data.Main;

namespace ZGC.Business.Core.Helper
{
    // 基础数据：Start_MB 以 Resources/TextFile/*.json 的文本初始化一次，之后只做查询。
    public static class BaseDataHelper
    {
        #region Rows 资源行（没有对应数据类的表）

        /// <summary>
        /// A challenge award row with its Level and Hard lookup keys, returned to callers as the
        /// base DChallengeLevelAward.
        /// </summary>
        private class ChallengeAwardRow : DChallengeLevelAward
        {
            public int Level { get; set; }
            public int Hard { get; set; }
        }

        /// <summary>
        /// Copper cost for a star rating from a Level threshold upward.
        /// </summary>
        private class LevelupAmountRow
        {
            public int Star { get; set; }
            public int Level { get; set; }
            public int Amount { get; set; }
        }

        /// <summary>
        /// One slot of a job's skill tree: the skill at a Position and the character Level needed
        /// to learn it.
        /// </summary>
        private class SkillTreeRow
        {
            public string Job { get; set; }
            public int Position { get; set; }
            public string Skill { get; set; }
            public int Level { get; set; }
        }

        /// <summary>
        /// A story pack with the two keys GetStory matches on; Key2 may be null or empty for the
        /// main battle story.
        /// </summary>
        private class StoryRow : DStoryPack
        {
            public int Key1 { get; set; }
            public string Key2 { get; set; }
        }

        /// <summary>
        /// The surname and given-name pools CreateName combines.
        /// </summary>
        private class NameRow
        {
            public List<string> Surnames { get; set; }
            public List<string> Names { get; set; }
        }

        #endregion

        // Card, Equim, Scroll, Box 与 Item 共用一个编号表，GetItem 返回各自的类型
        private static readonly Dictionary<string, DItem> _Items = new Dictionary<string, DItem>();
        private static readonly Random _Random = new Random();
        private static List<DScroll> _Scrolls;
        private static List<DJob> _Jobs;
        private static List<DLevel> _Levels;
        private static List<DSkill> _Skills;
        private static List<DLevelUp> _PlayerLevels;
        private static List<KeyValue> _Dialogs;
        private static List<KeyValue> _SkillDialogs;
        private static List<ChallengeAwardRow> _ChallengeAwards;
        private static List<LevelupAmountRow> _LevelupAmounts;
        private static List<SkillTreeRow> _SkillTree;
        private static List<StoryRow> _Stories;
        private static NameRow _Names;

        #region Init

        public static void InitBox(string json) { AddItems<DBox>(json); }
        public static void InitCard(string json) { AddItems<DCard>(json); }
        public static void InitEquim(string json) { AddItems<DEquim>(json); }
        public static void InitItem(string json) { AddItems<DItem>(json); }
        /// <summary>
        /// Scrolls go into the shared item dictionary and are also kept as a list for
        /// GetScrollList.
        /// </summary>
        public static void InitScroll(string json) { _Scrolls = AddItems<DScroll>(json); }
        public static void InitJob(string json) { _Jobs = Parse<List<DJob>>(json); }
        public static void InitLevel(string json) { _Levels = Parse<List<DLevel>>(json); }
        public static void InitSkill(string json) { _Skills = Parse<List<DSkill>>(json); }
        public static void InitPlayerLevel(string json) { _PlayerLevels = Parse<List<DLevelUp>>(json); }
        public static void InitDialog(string json) { _Dialogs = Parse<List<KeyValue>>(json); }
        public static void InitSkillDialog(string json) { _SkillDialogs = Parse<List<KeyValue>>(json); }
        public static void InitSkillTree(string json) { _SkillTree = Parse<List<SkillTreeRow>>(json); }
        public static void InitStory(string json) { _Stories = Parse<List<StoryRow>>(json); }
        public static void InitName(string json) { _Names = Parse<NameRow>(json); }

        public static void InitChallengeAward(string json)
        {
            _ChallengeAwards = Parse<List<ChallengeAwardRow>>(json);
            // Ascending Level is what lets GetChallengeAward's FindLast pick the highest
            // threshold; List.Sort is not stable, so rows with equal Level may end up in any
            // order.
            _ChallengeAwards.Sort((a, b) => a.Level.CompareTo(b.Level));
        }

        public static void InitLevelupAmount(string json)
        {
            _LevelupAmounts = Parse<List<LevelupAmountRow>>(json);
            // Same ordering rule, relied on by GetLevelupAmount's FindLast.
            _LevelupAmounts.Sort((a, b) => a.Level.CompareTo(b.Level));
        }

        private static T Parse<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        private static List<T> AddItems<T>(string json) where T : DItem
        {
            List<T> list = Parse<List<T>>(json);
            foreach (T item in list)
            {
                // The indexer silently overwrites, so the last row with a duplicate Nr wins,
                // across all item tables.
                _Items[item.Nr] = item;
            }
            return list;
        }

        #endregion

        #region Item

        public static DItem GetItem(string nr)
        {
            DItem item;
            // The null check avoids Dictionary's exception on a null key; an unknown number also
            // yields null.
            return nr != null && _Items.TryGetValue(nr, out item) ? item : null;
        }

        public static DCard GetCard(string nr)
        {
            // Null when the number is unknown or names a non-card item.
            return GetItem(nr) as DCard;
        }

        public static List<DScroll> GetScrollList()
        {
            return _Scrolls;
        }

        #endregion

        #region Job, Skill

        public static DJob GetJob(string name)
        {
            return _Jobs.Find(j => j.Name == name);
        }

        public static List<DJob> GetJobList()
        {
            return _Jobs;
        }

        public static DSkill GetSkill(string name)
        {
            return _Skills.Find(s => s.Name == name);
        }

        // 武将职业的技能树：已会的技能与等级未到的技能不可学
        public static List<DLevelUpSkillTreeItem> GetLevelUpSkillTree(DPlayerCharacter character)
        {
            string[] owned = { character.Skill1, character.Skill2, character.Skill3, character.Skill4 };
            // Type comes from GetSkill, so every skill named in the tree must exist in the skill
            // table. Example: a level-5 character that already owns the skill, on a row needing
            // level 3, gets CanLearn false.
            return _SkillTree.FindAll(r => r.Job == character.Job).ConvertAll(r => new DLevelUpSkillTreeItem
            {
                Position = r.Position,
                Skill = r.Skill,
                Type = GetSkill(r.Skill).Type,
                CanLearn = character.Level >= r.Level && Array.IndexOf(owned, r.Skill) < 0
            });
        }

        #endregion

        #region Level, Challenge, Levelup

        public static List<DLevel> GetLevelList()
        {
            return _Levels;
        }

        // 不高于 level 的最高档；level 低于所有档时取最低档
        public static DChallengeLevelAward GetChallengeAward(int level, int hard)
        {
            // Example: Hard 1 rows at levels 1, 10, 20; level 15 returns the 10 row, level 0 falls
            // back to the 1 row; no rows for that Hard returns null.
            return _ChallengeAwards.FindLast(r => r.Hard == hard && r.Level <= level) ?? _ChallengeAwards.Find(r => r.Hard == hard);
        }

        // 武将升级所需铜币：该星级不高于 level 的最高档
        public static int GetLevelupAmount(int level, int star)
        {
            // Zero, not an exception, when no row for the star is at or below the level.
            LevelupAmountRow row = _LevelupAmounts.FindLast(r => r.Star == star && r.Level <= level);
            return row == null ? 0 : row.Amount;
        }

        #endregion

        #region Story, Name

        public static DStoryPack GetBattleStory(int key1)
        {
            return GetStory(key1, string.Empty);
        }

        public static DStoryPack GetSubBattleStory(int key1, string key2)
        {
            return GetStory(key1, key2);
        }

        private static DStoryPack GetStory(int key1, string key2)
        {
            // A null Key2 counts as empty, so GetBattleStory matches rows whose Key2 is null or
            // empty.
            StoryRow row = _Stories.Find(s => s.Key1 == key1 && (s.Key2 ?? string.Empty) == key2);
            // The fallback is a new empty pack on each miss and is never stored.
            return row ?? new DStoryPack { List = new List<DStory>() };
        }

        public static string CreateName()
        {
            // One random surname followed by one random given name.
            return _Names.Surnames[_Random.Next(_Names.Surnames.Count)] + _Names.Names[_Random.Next(_Names.Names.Count)];
        }

        #endregion
    }
}
