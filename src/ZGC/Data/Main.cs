/*
 * Data shapes for the main game screens: cards, bosses, character upgrades, charging combos and
 * orders, daily check-ins, missions, items, levels, servers and player records. Each class is a
 * set of public auto-properties with no methods, so any rule on their values lives in the code
 * that fills or reads them. Many results pair a FailReason string with an IsSuccess flag and nest
 * small ItemNr/Qty or Nr/Qty records. Types from ZGC.Data.PC and ZGC.Data.Login appear as property
 * types, such as DBattle in DLevelStartResult and DCheckVersionResult in DRuntData.
 */
using System;
using System.Collections.Generic;
using ZGC.Data.Base;
using ZGC.Data.Login;
using ZGC.Data.PC;

namespace ZGC.Data.Main
{
    public class DBookCard
    {
        public string CardNr { get; set; }
        public bool Own { get; set; }
        public string StarText { get; set; }
    }

    public class DBookResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DBookCard> List { get; set; }
    }

    /// <summary>
    /// Mixes result fields (IsSuccess, FailReason) with the boss description itself; Time is a
    /// TimeSpan, which is TimeSpan.Zero when never set, and both lists stay null until assigned.
    /// </summary>
    public class DBossInfo
    {
        public List<string> AwardList { get; set; }
        public string BattleType { get; set; }
        public int BossState { get; set; }
        public string FailReason { get; set; }
        public string ImageNr { get; set; }
        public bool IsDefeat { get; set; }
        public bool IsSuccess { get; set; }
        public int Level { get; set; }
        public string Name { get; set; }
        public List<DBossRole> RoleList { get; set; }
        public TimeSpan Time { get; set; }
    }

    /// <summary>
    /// Same stat layout as DLevelCharacter and DChallengeEnemyCharacter, but the string field here
    /// is named Equiment, so code that copies or binds these types by property name treats it as a
    /// different member.
    /// </summary>
    public class DBossRole
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public string Equiment { get; set; }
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

    /// <summary>
    /// Three string IDs with no checks; the type does not require them to be set or to differ.
    /// </summary>
    public class DCardMix
    {
        public string ID1 { get; set; }
        public string ID2 { get; set; }
        public string ID3 { get; set; }
    }

    public class DCardMixResult
    {
        public string FailReason { get; set; }
        public bool IsBig { get; set; }
        public bool IsSuccess { get; set; }
        public string Nr { get; set; }
    }

    public class DCharacterCleanResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Value1 and Value2 are untyped strings whose meaning depends on whatever reads them, and both
    /// are null until set.
    /// </summary>
    public class DCharacterLevelUp
    {
        public string CharacterID { get; set; }
        public string Item { get; set; }
        public string ItemNr { get; set; }
        public int Level { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
    }

    /// <summary>
    /// Items is the only member and starts null, so readers must set or check it before iterating.
    /// </summary>
    public class DCharacterLevelUpData
    {
        public List<DCharacterLevelUpItem> Items { get; set; }
    }

    public class DCharacterLevelUpItem
    {
        public bool Enable { get; set; }
        public string Item { get; set; }
    }

    public class DCharacterResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DCharacterScroll
    {
        public string CharacterID { get; set; }
        public int Level { get; set; }
        public string Nr { get; set; }
        public int SkillPosition { get; set; }
    }

    public class DChargingAward
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Copper, Gold and Money are three separate ints with no conversion between them; List carries
    /// the awards as ItemNr/Qty pairs.
    /// </summary>
    public class DChargingCombo
    {
        public int Copper { get; set; }
        public int Gold { get; set; }
        public string ID { get; set; }
        public List<DChargingAward> List { get; set; }
        public int Money { get; set; }
        public string Name { get; set; }
    }

    public class DCreateChargingOrder
    {
        public string ComboID { get; set; }
        /// <summary>
        /// Starts as an empty list, unlike DCreateChargingOrderResult.Values, which is null until
        /// set.
        /// </summary>
        public List<KeyValue> Values { get; set; } = new List<KeyValue>();
    }

    public class DCreateChargingOrderResult
    {
        public bool IsSuccess { get; set; }
        public string OrderID { get; set; }
        public List<KeyValue> Values { get; set; }
    }

    /// <summary>
    /// Carries the same device fields as DLogin, without PID and Platform, plus a Name.
    /// </summary>
    public class DCreatePlayer
    {
        public string DeviceModel { get; set; }
        public string DeviceUID { get; set; }
        public string Name { get; set; }
        public string OperatingSystem { get; set; }
        public string SystemMemorySize { get; set; }
    }

    public class DCreatePlayerResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// HasCheck sits beside the success pair; List holds DDayCheckItem entries, each with its own
    /// Day number and Used flag.
    /// </summary>
    public class DDayCheckInfo
    {
        public string FailReason { get; set; }
        public bool HasCheck { get; set; }
        public bool IsSuccess { get; set; }
        public List<DDayCheckItem> List { get; set; }
    }

    public class DDayCheckItem
    {
        public int Day { get; set; }
        public string Nr { get; set; }
        public int Qty { get; set; }
        public bool Used { get; set; }
    }

    public class DDayCheckResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DEquipmentMix
    {
        public string ID1 { get; set; }
        public string ID2 { get; set; }
    }

    /// <summary>
    /// IsNew and IsUp are independent bools, so as far as this type goes both can be true at once
    /// and readers test each separately.
    /// </summary>
    public class DEquipmentMixResult
    {
        public string FailReason { get; set; }
        public bool IsNew { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsUp { get; set; }
        public string Nr { get; set; }
        public int Qty { get; set; }
    }

    public class DGiftResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DGiftResultItem> List { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Same two fields as DChargingAward and DMissionInfoAward, yet a separate type, so lists of
    /// the three cannot be assigned to one another without conversion.
    /// </summary>
    public class DGiftResultItem
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Holds the full stat set plus placement; compared with DLevelNPC it adds Equipment,
    /// FrontBehind and LeftMiddleRight and has no ID.
    /// </summary>
    public class DLevelCharacter
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public string Equipment { get; set; }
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

    public class DLevelNPC
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public string ID { get; set; }
        public string ImageID { get; set; }
        public string Job { get; set; }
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

    public class DLevelStartResult
    {
        public DBattle Battle { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DLevelUp
    {
        public int Level { get; set; }
        public int MaxSoldierAmount { get; set; }
        public int MinuteSoldierAmount { get; set; }
        public List<string> NewFunction { get; set; }
    }

    /// <summary>
    /// CanLearn defaults to false, so an item deserialized without that field reads as not
    /// learnable.
    /// </summary>
    public class DLevelUpSkillTreeItem
    {
        public bool CanLearn { get; set; }
        public int Position { get; set; }
        public string Skill { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Has IsSuccess but no FailReason, unlike most results in this file; Mission is a plain
    /// string.
    /// </summary>
    public class DMissionCompleteResult
    {
        public bool IsSuccess { get; set; }
        public List<DMissionInfoAward> List { get; set; }
        public string Mission { get; set; }
    }

    public class DMissionInfo
    {
        public string Content { get; set; }
        public bool IsComplete { get; set; }
        public bool IsDay { get; set; }
        public List<DMissionInfoAward> List { get; set; }
        public string State { get; set; }
        public string Title { get; set; }
    }

    public class DMissionInfoAward
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    public class DMissionInfoResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DMissionInfo> List { get; set; }
    }

    public class DNotice
    {
        public string Content { get; set; }
    }

    public class DPlayerActivity
    {
        public string Content { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// The player-owned character record: stats, four skill slots as strings, and counters such as
    /// LP, Revival, MaxAmount and MaxGrowAmount, all ints without bounds. Star is an int and
    /// StarText a separate string, and nothing here derives one from the other.
    /// </summary>
    public class DPlayerCharacter
    {
        public int ActionPoint { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        /// <summary>
        /// Delete is a plain flag on the record; setting it removes nothing from any list.
        /// </summary>
        public bool Delete { get; set; }
        public string ID { get; set; }
        public string Job { get; set; }
        public int Level { get; set; }
        public int LP { get; set; }
        public int MaxAmount { get; set; }
        public int MaxGrowAmount { get; set; }
        public string Name { get; set; }
        public string Nr { get; set; }
        public int Revival { get; set; }
        public string Skill1 { get; set; }
        public string Skill2 { get; set; }
        public string Skill3 { get; set; }
        public string Skill4 { get; set; }
        public bool Special { get; set; }
        public int Speed { get; set; }
        public int Star { get; set; }
        public string StarText { get; set; }
        public int Wit { get; set; }
    }

    /// <summary>
    /// Used for cards, equipment and items alike in DPlayer and for the list in
    /// DCharacterChangeResult; ID and Nr are both strings kept as separate fields.
    /// </summary>
    public class DPlayerItem
    {
        public bool Delete { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Nr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Modes are tracked by separate flags: HasMode2 and HasMode3 exist but there is no HasMode1,
    /// while Mode1Pass to Mode3Pass are each their own bool. Level is an int and SubLevel a string.
    /// </summary>
    public class DPlayerLevelState
    {
        public bool CanPlay { get; set; }
        public bool HasMode2 { get; set; }
        public bool HasMode3 { get; set; }
        public string ID { get; set; }
        public int Level { get; set; }
        public bool Mode1Pass { get; set; }
        public bool Mode2Pass { get; set; }
        public bool Mode3Pass { get; set; }
        public string SubLevel { get; set; }
    }

    public class DReceiveInfo
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DReceiveInfoDetail> List { get; set; }
    }

    /// <summary>
    /// Each detail nests its own DBattleItem list, so DReceiveInfo is a list of titled lists.
    /// </summary>
    public class DReceiveInfoDetail
    {
        public List<DBattleItem> List { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Gathers startup data in one object: ServerList of DServer and VersionList of
    /// DCheckVersionResult from ZGC.Data.Login, plus three strings; both lists are null until set.
    /// </summary>
    public class DRuntData
    {
        public string ContactData { get; set; }
        public string ImformationLink { get; set; }
        public string Notice { get; set; }
        public List<DServer> ServerList { get; set; }
        public List<DCheckVersionResult> VersionList { get; set; }
    }

    public class DSellItem
    {
        public string ID { get; set; }
        public int Qty { get; set; }
    }

    public class DSellItemResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// StateText is a separate string beside State, and Port accepts any int, including values
    /// outside the TCP port range.
    /// </summary>
    public class DServer
    {
        public string ID { get; set; }
        public string IP { get; set; }
        public string Name { get; set; }
        public int Port { get; set; }
        public DServerState State { get; set; }
        public string StateText { get; set; }
    }

    public class DStoryPack
    {
        public List<DStory> List { get; set; }
    }

    public class DUseItemResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DUserItem
    {
        public string CharacterID { get; set; }
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// A string pair used in lists for login values and charging orders; held in a List rather than
    /// a dictionary, so duplicate and null keys are allowed.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
