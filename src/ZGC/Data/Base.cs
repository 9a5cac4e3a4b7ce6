/*
 * Defines static game data as property-only classes. DItem carries the fields all items share, and
 * DBox, DCard, DEquim and DScroll derive from it. Levels nest as DLevel, then DSubLevel, then
 * DSubLevelMode. Absent fields keep C# defaults, so lists and modes may be null.
 */
using System.Collections.Generic;
using ZGC.Data.Main;

namespace ZGC.Data.Base
{
    /// <summary>
    /// Adds no members: a DBox is an item with only DItem's fields, kept as its own type.
    /// </summary>
    public class DBox : DItem
    {
    }

    public class DCard : DItem
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public string HeadImageID { get; set; }
        public string Job { get; set; }
        public int MaxGrowAmount { get; set; }
        public string Memoir { get; set; }
        public int ReturnPrice { get; set; }
        public string Skill1 { get; set; }
        public string Skill2 { get; set; }
        public string Skill3 { get; set; }
        public string Skill4 { get; set; }
        public bool Special { get; set; }
        public int Speed { get; set; }
        /// <summary>
        /// Star is numeric while StarText is separate text. Neither is derived from the other in
        /// these classes.
        /// </summary>
        public int Star { get; set; }
        public string StarText { get; set; }
        public int Wit { get; set; }
    }

    public class DChallengeLevelAward
    {
        public string ItemNr { get; set; }
        public int Qty1 { get; set; }
        public int Qty2 { get; set; }
        public int Qty3 { get; set; }
    }

    public class DConifrmDrawBoxResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public string ItemNr { get; set; }
    }

    public class DDrawBox
    {
        public int Index { get; set; }
        public string ItemNr { get; set; }
    }

    public class DDrawBoxResult
    {
        public bool CanRepeat { get; set; }
        public string FailReason { get; set; }
        public string GainItemNr { get; set; }
        public bool IsSuccess { get; set; }
        public List<string> List { get; set; }
        public int WaitSecond { get; set; }
    }

    public class DEquim : DItem
    {
        public int Depletion { get; set; }
    }

    public class DGainCharacterResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Base for each derived item class in this file. Nr is a string, so values such as "007" and
    /// "7" stay distinct.
    /// </summary>
    public class DItem
    {
        public bool CanTrade { get; set; }
        public string Description { get; set; }
        public string ImageID { get; set; }
        public string Name { get; set; }
        public string Nr { get; set; }
        public int Price { get; set; }
        public string Type { get; set; }
        public string UserType { get; set; }
    }

    public class DJob
    {
        public string Description { get; set; }
        public bool IsNPC { get; set; }
        public string Name { get; set; }
    }

    public class DLevel
    {
        public int Level { get; set; }
        public List<DSubLevel> List { get; set; }
        public string Name { get; set; }
    }

    public class DScroll : DItem
    {
        public bool CanSkill4 { get; set; }
        public string Job { get; set; }
        public string Skill { get; set; }
    }

    public class DSkill
    {
        public string AttackType { get; set; }
        /// <summary>
        /// Counter and Protect are nullable bools, so a missing value stays null and can be told
        /// apart from false. The other bool flags in this file default to false.
        /// </summary>
        public bool? Counter { get; set; }
        public string Description { get; set; }
        public string Hurt { get; set; }
        public string Interrupt { get; set; }
        public string Name { get; set; }
        public int Point { get; set; }
        public List<string> PropList { get; set; }
        public bool? Protect { get; set; }
        public string Ready { get; set; }
        public int Speed { get; set; }
        public string Target { get; set; }
        public string Type { get; set; }
    }

    public class DStory
    {
        public string Dialog { get; set; }
        /// <summary>
        /// An int here, while DCard.HeadImageID and DSubLevel.HeadImageID are strings.
        /// </summary>
        public int HeadImageID { get; set; }
    }

    public class DSubLevel
    {
        public int BattleType { get; set; }
        public int Copper { get; set; }
        public List<DLevelCharacter> EnemyList { get; set; }
        public string HeadImageID { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Three fixed modes held as separate properties rather than a list. Any mode that is
        /// absent stays null.
        /// </summary>
        public DSubLevelMode Mode1 { get; set; }
        public DSubLevelMode Mode2 { get; set; }
        public DSubLevelMode Mode3 { get; set; }
        public string Name { get; set; }
        public List<DLevelNPC> NPCList { get; set; }
        public string StarLimitText { get; set; }
        public string Type { get; set; }
    }

    public class DSubLevelMode
    {
        /// <summary>
        /// BanJobList and CharacterList are null when absent, not empty.
        /// </summary>
        public List<string> BanJobList { get; set; }
        public List<DLevelCharacter> CharacterList { get; set; }
        public string Description { get; set; }
        public string ItemNr1 { get; set; }
        public string ItemNr2 { get; set; }
    }
}
