/*
 * Holds arena, exchange and lottery data as classes with only public get/set properties and no
 * logic, so a serializer that works by property name, such as Newtonsoft.Json used by
 * JSONConverter, can fill them. Result classes pair IsSuccess with FailReason. Because bool
 * defaults to false, a reply that lacks IsSuccess reads as a failure. Any list or object field
 * absent from the data stays null, so readers must check before iterating.
 */
using System;
using System.Collections.Generic;
using ZGC.Data.PC;

namespace ZGC.Data.Arena
{
    public class DArenaAwardInfo
    {
        /// <summary>
        /// DateTime fields are parsed from the JSON text by the serializer. A missing date stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime EndDate { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DArenaAwardInfoDetail> List { get; set; }
        public int MinMatch { get; set; }
        public DateTime StartDate { get; set; }
    }

    public class DArenaAwardInfoDetail
    {
        public List<DBattleItem> List { get; set; }
        public int Rank { get; set; }
    }

    public class DArenaBattleResult
    {
        public int Honor { get; set; }
        public List<DPlayLossEquim> LossEquimList { get; set; }
        public int Point { get; set; }
        public DBattleCoreResult Result { get; set; }
    }

    public class DArenaGetLogResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayerArenaLog> List { get; set; }
    }

    public class DArenaGetPlayersResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        /// <summary>
        /// The number arrives under Value here but under Players in DNewArenaGetPlayersResult, so
        /// each reply must be read with its own class.
        /// </summary>
        public int Value { get; set; }
    }

    public class DArenaGetRankResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DArenaRank> List { get; set; }
    }

    public class DArenaGetSettingResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DArenaSetting> List { get; set; }
    }

    public class DArenaMatch
    {
        public List<DPlayerArenaOppLog> List { get; set; }
        public int OppLevel { get; set; }
        public int OppMatches { get; set; }
        public string OppName { get; set; }
        public int OppPoint { get; set; }
        /// <summary>
        /// WinRate is a string here and in DArenaPlayerInfo and DArenaRank, kept as received text.
        /// Nothing in these classes parses it as a number.
        /// </summary>
        public string OppWinRate { get; set; }
        public int OppYesterdayRank { get; set; }
        public int Seconds { get; set; }
    }

    public class DArenaPlayerAwardInfo
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DArenaPlayerAwardInfoDetail> List { get; set; }
    }

    public class DArenaPlayerAwardInfoDetail
    {
        public int Amount { get; set; }
        public DateTime Day { get; set; }
        public List<DBattleItem> List { get; set; }
        public int Rank { get; set; }
    }

    public class DArenaPlayerInfo
    {
        public int AwardMatch { get; set; }
        public int Escape { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public int Matches { get; set; }
        public int Point { get; set; }
        /// <summary>
        /// Nullable, so a missing or null Rank stays null instead of becoming 0, which keeps an
        /// absent value apart from a real one.
        /// </summary>
        public int? Rank { get; set; }
        public string WinRate { get; set; }
    }

    public class DArenaRank
    {
        public int Matches { get; set; }
        public string Name { get; set; }
        public int Point { get; set; }
        public int Rank { get; set; }
        public string WinRate { get; set; }
    }

    public class DArenaReceiveAwardResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DArenaSetFormationResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DArenaSetting
    {
        /// <summary>
        /// Four plain ints with no range check. For example, SHour 20, SMinute 0, EHour 21, EMinute
        /// 30 is carried as-is, and any time comparison is left to the reader.
        /// </summary>
        public int EHour { get; set; }
        public int EMinute { get; set; }
        public int SHour { get; set; }
        public int SMinute { get; set; }
    }

    public class DExchangeInfoResult
    {
        public string CardNr { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public int Qty1 { get; set; }
        public int Qty2 { get; set; }
        public int TodayExchange { get; set; }
        public int TodayMatch { get; set; }
    }

    public class DExchangeResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DLotteryPosition
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    public class DNewArenaGetPlayersResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public int Players { get; set; }
    }

    public class DPlayerArenaBattleRole
    {
        public int ActionPoint { get; set; }
        public int Amount { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        /// <summary>
        /// Equim and Skill1 to Skill4 are plain strings, not nested objects.
        /// </summary>
        public string Equim { get; set; }
        public int FrontBehind { get; set; }
        public string ImageID { get; set; }
        public string Job { get; set; }
        public int LeftMiddleRight { get; set; }
        public int Level { get; set; }
        public int MaxAmount { get; set; }
        public string Name { get; set; }
        public int Revival { get; set; }
        public string Skill1 { get; set; }
        public string Skill2 { get; set; }
        public string Skill3 { get; set; }
        public string Skill4 { get; set; }
        public bool Special { get; set; }
        public int Speed { get; set; }
        public string StarText { get; set; }
        public int Wit { get; set; }
    }

    public class DPlayerArenaLog
    {
        public DateTime Date { get; set; }
        public int Honor { get; set; }
        public string Opponent { get; set; }
        /// <summary>
        /// OpponentList and SelfList share DPlayerArenaBattleRole, so one role layout serves both
        /// sides of a log entry.
        /// </summary>
        public List<DPlayerArenaBattleRole> OpponentList { get; set; }
        public int Point { get; set; }
        public string Result { get; set; }
        public List<DPlayerArenaBattleRole> SelfList { get; set; }
    }

    public class DPlayerArenaOppLog
    {
        /// <summary>
        /// Holds only SelfList. DArenaMatch.List carries a list of these.
        /// </summary>
        public List<DPlayerArenaBattleRole> SelfList { get; set; }
    }

    public class LotteryItem
    {
        public string Dialog { get; set; }
        public string ImageNr { get; set; }
    }
}
