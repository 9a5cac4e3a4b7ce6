using System;
using System.Collections.Generic;
using ZGC.Data;
using ZGC.Data.PC;

namespace ZGC.Business.Battle
{
    /// <summary>
    /// 角色行动：角色 为当前行动者；技能List 为其技能；IsSelf = 队伍 1；IsAuto = 由引擎自动出手。
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        public DBattleRole 角色 { get; set; }
        public List<DBattleSkill> 技能List { get; set; }
        public bool IsSelf { get; set; }
        public bool IsAuto { get; set; }
    }

    /// <summary>
    /// 行动结果：行动后的队伍状态（队伍 1 视角）。
    /// </summary>
    public class ActionResultEventArgs : EventArgs
    {
        public DBattleTeamStatus 队伍状态 { get; set; }
    }

    /// <summary>
    /// 战斗结束：队伍 1 的战斗结果。
    /// </summary>
    public class WarEndEventArgs : EventArgs
    {
        public DBattleCoreData Data战斗结果 { get; set; }
    }
}
