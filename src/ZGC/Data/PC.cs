/*
 * Battle-side data: a battlefield with two teams of DBattleRole, one side's round status, pending
 * actions, and the start and end results of level, boss and challenge play. All classes are
 * auto-property holders with no methods, so defaults come only from C#: strings and lists start
 * null, ints and bools at zero and false, and the non-nullable DateTime at DateTime.MinValue.
 * DPlayer gathers the player's characters and items using DPlayerCharacter and DPlayerItem from
 * ZGC.Data.Main.
 */
using System;
using System.Collections.Generic;
using ZGC.Data.Main;

namespace ZGC.Data.PC
{
    /// <summary>
    /// Team1 and Team2 are separate properties, not a list, so code handling both sides addresses
    /// each by name; both are null until set.
    /// </summary>
    public class DBattle
    {
        public DBattlefieldType BattlefieldType { get; set; }
        public DBattleTeam Team1 { get; set; }
        public DBattleTeam Team2 { get; set; }
    }

    /// <summary>
    /// The role and its targets are held as ID strings rather than DBattleRole objects;
    /// TargetIDList is null until set and may hold duplicates.
    /// </summary>
    public class DBattleAction
    {
        public string RoleID { get; set; }
        public string Skill { get; set; }
        public List<string> TargetIDList { get; set; }
    }

    public class DBattleItem
    {
        public string Nr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// A Level plus a State string, used for the AttackState, DefenseState, SpeedState and WitState
    /// properties on DBattleRole.
    /// </summary>
    public class DBattlePropertyState
    {
        public int Level { get; set; }
        public string State { get; set; }
    }

    /// <summary>
    /// The live battle unit: base stats, four DBattlePropertyState modifiers, a GuardState and a
    /// run of bool flags. The flags are separate properties, so several can be true together, and
    /// this class clears none of them.
    /// </summary>
    public class DBattleRole
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public DBattlePropertyState AttackState { get; set; }
        public int Defense { get; set; }
        public DBattlePropertyState DefenseState { get; set; }
        public string Equipment { get; set; }
        public int FrontBehind { get; set; }
        public GuardState GuardState { get; set; }
        public string ID { get; set; }
        public string ImageID { get; set; }
        public bool IsAR { get; set; }
        public bool IsBlood { get; set; }
        public bool IsChaos { get; set; }
        public bool IsDefyGuard { get; set; }
        public bool IsLose { get; set; }
        public bool IsNPC { get; set; }
        public bool IsPAttack { get; set; }
        public bool IsReady { get; set; }
        public bool IsSpecGuard { get; set; }
        public bool IsSteal { get; set; }
        public string Job { get; set; }
        public int LeftMiddleRight { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// ActionPoint and Amount are plain ints stored beside MaxActionPoint and MaxAmount, with
        /// no link between them in this class.
        /// </summary>
        public int MaxActionPoint { get; set; }
        public int MaxAmount { get; set; }
        public string Name { get; set; }
        public int Revival { get; set; }
        public int Sequence { get; set; }
        public bool Shield { get; set; }
        public string Skill1 { get; set; }
        public string Skill2 { get; set; }
        public string Skill3 { get; set; }
        public string Skill4 { get; set; }
        public bool Special { get; set; }
        public int Speed { get; set; }
        public DBattlePropertyState SpeedState { get; set; }
        public string StarText { get; set; }
        public int Wit { get; set; }
        public DBattlePropertyState WitState { get; set; }
    }

    /// <summary>
    /// Pairs the primary Role with a ChainRoleList of other roles, which is null until set.
    /// </summary>
    public class DBattleSkillTarget
    {
        public List<DBattleRole> ChainRoleList { get; set; }
        public DBattleRole Role { get; set; }
    }

    public class DBattleTeam
    {
        public List<DBattleRole> List { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// One side's view of the battle: its own SelfList and the OpponentList, both of DBattleRole,
    /// plus round counters. CurrentRound and MaxRound are independent ints, and ActionQueue keeps
    /// its strings in list order.
    /// </summary>
    public class DBattleTeamStatus
    {
        public List<string> ActionQueue { get; set; }
        public int BattlefieldAmend { get; set; }
        public int CurrentRound { get; set; }
        public bool HasStart { get; set; }
        public int MaxRound { get; set; }
        public string Name { get; set; }
        public List<DBattleRole> OpponentList { get; set; }
        public string OpponentName { get; set; }
        public int Score { get; set; }
        public List<DBattleRole> SelfList { get; set; }
    }

    /// <summary>
    /// Seconds is an int, so fractions of a second are not carried; SkillList uses DBattleSkill
    /// from ZGC.Data.
    /// </summary>
    public class DBattleWaitAction
    {
        public bool IsAuto { get; set; }
        public bool IsSelf { get; set; }
        public string RoleID { get; set; }
        public int Seconds { get; set; }
        public List<DBattleSkill> SkillList { get; set; }
    }

    public class DBossPlayData
    {
        public string Friend { get; set; }
        public bool IsFriend { get; set; }
        public List<DBattleCharacter> List { get; set; }
    }

    /// <summary>
    /// GainItemList and LossEquimList report gains and losses side by side; either may be null when
    /// not set.
    /// </summary>
    public class DBossPlayResult
    {
        public string FailReason { get; set; }
        public List<DBattleItem> GainItemList { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayLossEquim> LossEquimList { get; set; }
    }

    public class DBossPlayStartResult
    {
        public DBattle Battle { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DChallengeBattleData
    {
        public List<DBattleCharacter> List { get; set; }
    }

    public class DChallengeBattleResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayLossEquim> LossEquimList { get; set; }
    }

    public class DChallengeCharacter
    {
        public string Equipment { get; set; }
    }

    public class DChallengeContinueResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Same layout as DBossRole and DLevelCharacter, but the string field is named Equim here.
    /// </summary>
    public class DChallengeEnemyCharacter
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public string Equim { get; set; }
        public int FrontBehind { get; set; }
        public string ImageID { get; set; }
        public string Job { get; set; }
        public int LeftMiddleRight { get; set; }
        public int Level { get; set; }
        public string Name { get; set; }
        public string Skill1 { get; set; }
        public string Skill2 { get; set; }
        public string Skill3 { get; set; }
        public string Skill4 { get; set; }
        public bool Special { get; set; }
        public int Speed { get; set; }
        public string StarText { get; set; }
        public int Wit { get; set; }
    }

    public class DChallengeEnemyData
    {
        public List<DChallengeEnemyCharacter> List { get; set; }
        public string Type { get; set; }
    }

    public class DChallengeLeaveResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Wraps the enemies in DChallengeEnemyData, not in a DBattle as the start results do.
    /// </summary>
    public class DChallengePlayResult
    {
        public DChallengeEnemyData EnemyData { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DChallengeStartResult
    {
        public DBattle Battle { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DLevelPlayData
    {
        public int Level { get; set; }
        public List<DBattleCharacter> List { get; set; }
        public int Mode { get; set; }
        public string SubLevel { get; set; }
    }

    /// <summary>
    /// The only play result here with a Copper amount beside gained items and LossEquimList.
    /// </summary>
    public class DLevelPlayResult
    {
        public int Copper { get; set; }
        public string FailReason { get; set; }
        public List<DBattleItem> GainItemList { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayLossEquim> LossEquimList { get; set; }
    }

    public class DPCBattleResult
    {
        public bool IsFast { get; set; }
        public bool IsWin { get; set; }
    }

    /// <summary>
    /// Records OldHP and NewHP for one ItemNr as two ints; no difference is stored.
    /// </summary>
    public class DPlayLossEquim
    {
        public string ItemNr { get; set; }
        public int NewHP { get; set; }
        public int OldHP { get; set; }
    }

    /// <summary>
    /// The player record: currencies and soldier counts as ints, and three List&lt;DPlayerItem&gt;
    /// (CardList, EquimList, ItemList) that share one item type and differ only by which list holds
    /// them.
    /// </summary>
    public class DPlayer
    {
        public int ArenaHonor { get; set; }
        public List<DPlayerItem> CardList { get; set; }
        public int ChallengeLevel { get; set; }
        public string ChallengeState { get; set; }
        public int ChallengeSubLevel { get; set; }
        public List<DPlayerCharacter> CharacterList { get; set; }
        public int CharacterMaxQty { get; set; }
        public int CopperCoin { get; set; }
        public List<DPlayerItem> EquimList { get; set; }
        public int GoldCoin { get; set; }
        public string ID { get; set; }
        public bool IsVIP { get; set; }
        public List<DPlayerItem> ItemList { get; set; }
        public int Level { get; set; }
        public int MaxSoldierAmount { get; set; }
        public int MinuteSoldierAmount { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Receive is a non-nullable DateTime that is DateTime.MinValue if unset, while VIPEndDate
        /// is nullable and null when no end date is given; IsVIP and VIPCheck are separate flags.
        /// </summary>
        public DateTime Receive { get; set; }
        public int SoldierAmount { get; set; }
        public bool VIPCheck { get; set; }
        public DateTime? VIPEndDate { get; set; }
    }

    public class GuardState
    {
        public int Rate { get; set; }
        public string State { get; set; }
    }
}
