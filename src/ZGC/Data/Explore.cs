/*
 * Request and result shapes for exploring, all plain get/set properties with no behavior. Results
 * carry an IsSuccess flag with a FailReason string, and rewards come as DBattleItem lists.
 * DExploreResult and DExploreGetBattleResult also hold a DBattle, whose two teams are defined in
 * ZGC.Data.PC.
 */
using System.Collections.Generic;
using ZGC.Data.PC;

namespace ZGC.Data.Explore
{
    public class DExploreBattleResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DBattleItem> List { get; set; }
    }

    public class DExploreFormation
    {
        public List<DBattleCharacter> List { get; set; }
    }

    public class DExploreGetBattleResult
    {
        public DBattle Battle { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Four independent ints; nothing here ties Wins to Times or bounds any of them.
    /// </summary>
    public class DExploreMulitiTime
    {
        public int Amount { get; set; }
        public int Players { get; set; }
        public int Times { get; set; }
        public int Wins { get; set; }
    }

    public class DExploreMulitiTimeResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DBattleItem> List { get; set; }
    }

    public class DExploreResult
    {
        public DBattle Battle { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DBattleItem> List { get; set; }
    }
}
