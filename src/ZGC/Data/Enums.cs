/// <summary>
/// Declares enumerations only, with no behaviour: the first three sit in the global namespace and
/// the rest under ZGC.Data and its sub-namespaces. Members without an explicit value are numbered
/// from 0 in declaration order, so inserting or reordering members shifts the underlying integer of
/// every later member.
/// </summary>
public enum ItemStateType
{
    None,
    NORMAL,
    ALPHA,
    Gain,
    CardGain,
    Damage,
    Dead
}

public enum ArrowStateType
{
    Left,
    Middle,
    Right
}

public enum BattleChatBoxSmallType
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

namespace ZGC.Data
{
    public enum DBattleCoreResult
    {
        /// <summary>
        /// Lose and Win are pinned to 0 and 1, so their integers stay fixed even if members are
        /// added or reordered.
        /// </summary>
        Lose = 0,
        Win = 1
    }
}

namespace ZGC.Data.Arena
{
    public enum ArenaType
    {
        Main,
        Rank,
        Award
    }
}

namespace ZGC.Data.Base
{
    public enum EquipStateType
    {
        None,
        Arranged
    }
}

namespace ZGC.Data.Main
{
    public enum CharacterStateType
    {
        None,
        Normal,
        Arranged,
        Bank,
        LevelUp,
        NPC,
        Star,
        Tips
    }

    public enum DServerState
    {
        Free,
        Busy,
        Full
    }

    public enum LevelUpType
    {
        Main,
        Amount,
        ActionPoint,
        Revival,
        Scroll,
        Skill,
        TwoProperty
    }

    public enum PropertyStateType
    {
        Attack,
        Defense,
        Wit,
        Speed
    }
}

namespace ZGC.Data.Msg
{
    public enum ChatType
    {
        Small,
        Large
    }

    public enum ChatViewType
    {
        Main,
        Arena
    }
}

namespace ZGC.Data.PC
{
    public enum DBPosState
    {
        Keep,
        Change,
        Increase,
        Unused
    }

    public enum DBattlefieldType
    {
        Normal,
        High1,
        High2,
        Great1,
        Great2
    }
}
