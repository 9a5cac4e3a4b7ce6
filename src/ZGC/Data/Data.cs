/*
 * Plain property bags with public getters and setters and no logic: battle character placement, a
 * skill with its targets, and outcome objects for queueing, cancelling and character changes. No
 * property has an initializer, so every List and string starts as null until a caller or
 * deserializer sets it.
 */
using System.Collections.Generic;
using ZGC.Data.Main;
using ZGC.Data.PC;

namespace ZGC.Data
{
    public class DBattleCharacter
    {
        public string EquipID { get; set; }
        public int FrontBehind { get; set; }
        public string ID { get; set; }
        public int LeftMiddleRight { get; set; }
    }

    public class DBattleCoreData
    {
        public DBattleCoreResult Result { get; set; }
    }

    /// <summary>
    /// TargetList holds DBattleSkillTarget entries from ZGC.Data.PC, each pairing one Role with a
    /// ChainRoleList.
    /// </summary>
    public class DBattleSkill
    {
        public int ActionPoint { get; set; }
        public bool Effective { get; set; }
        public string Name { get; set; }
        public List<DBattleSkillTarget> TargetList { get; set; }
        public string Type { get; set; }
    }

    public class DCancelQueueResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DCharacterChangeResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayerItem> List { get; set; }
    }

    public class DQueueResult
    {
        public bool CanQueue { get; set; }
        public string FailReason { get; set; }
    }
}
