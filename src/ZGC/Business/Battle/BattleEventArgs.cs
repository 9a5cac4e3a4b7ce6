using System;
using System.Collections.Generic;
using ZGC.Data;
using ZGC.Data.PC;

namespace ZGC.Business.Battle
{
    /// <summary>
    /// 角色行动：角色 acts now; 技能List its skills; IsSelf = team 1; IsAuto = the engine plays it.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        public DBattleRole 角色 { get; set; }
        public List<DBattleSkill> 技能List { get; set; }
        public bool IsSelf { get; set; }
        public bool IsAuto { get; set; }
    }

    /// <summary>
    /// 行动结果：the team status after an action (team 1's view).
    /// </summary>
    public class ActionResultEventArgs : EventArgs
    {
        public DBattleTeamStatus 队伍状态 { get; set; }
    }

    /// <summary>
    /// 战斗结束：the result for team 1.
    /// </summary>
    public class WarEndEventArgs : EventArgs
    {
        public DBattleCoreData Data战斗结果 { get; set; }
    }
}
