/*
 * Configuration and saved-settings shapes: effect and item image settings, tutorial highlight and
 * overlay values, sublevel coordinates, skill-tree layout, login details and user preferences.
 * Types are declared in four places: the global namespace, ZGC.Data, ZGC.Data.Base and
 * ZGC.Data.Main. The using for ZGC.Data.Base at the top is what lets SLevel name SSubLevel.
 */
using System.Collections.Generic;
using ZGC.Data.Base;

/// <summary>
/// SEffect and SItem sit outside any namespace, so code in any namespace of the program can reach
/// them without a using directive.
/// </summary>
public class SEffect
{
    public string AtlasPath { get; set; }
    public string Key { get; set; }
    public string NamePrefix { get; set; }
}

public class SItem
{
    public string ImageID { get; set; }
    public string ItemSpriteName { get; set; }
}

namespace ZGC.Data
{
    /// <summary>
    /// Declared in ZGC.Data, so STutorial in ZGC.Data.Main can use it without a using directive,
    /// because outer namespaces are searched.
    /// </summary>
    public class STutorialHightLight
    {
        public float PX { get; set; }
        public float PY { get; set; }
        public float SX { get; set; }
        public float SY { get; set; }
    }

    /// <summary>
    /// Has the same four floats as STutorialHightLight plus an int Type, yet is a separate class,
    /// so the two are not interchangeable.
    /// </summary>
    public class STutorialOverlay
    {
        public float PX { get; set; }
        public float PY { get; set; }
        public float SX { get; set; }
        public float SY { get; set; }
        public int Type { get; set; }
    }
}

namespace ZGC.Data.Base
{
    public class SCharacter
    {
        public string AtlasPath { get; set; }
        public string ImageID { get; set; }
        public string SpriteName { get; set; }
    }

    /// <summary>
    /// X and Y are floats; SLevel keeps these in SubLevelList in list order.
    /// </summary>
    public class SSubLevel
    {
        public string Name { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}

namespace ZGC.Data.Main
{
    public class SCMD
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Position is an int with no bound; SUser keeps lists of these for LastExplore and
    /// LastFormation.
    /// </summary>
    public class SFormation
    {
        public string CharacterID { get; set; }
        public string EquipmentID { get; set; }
        public int Position { get; set; }
    }

    public class SLevel
    {
        public int Level { get; set; }
        public List<SSubLevel> SubLevelList { get; set; }
    }

    public class SLogin
    {
        public string LastServer { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }

    public class SLoginServer
    {
        public string IP { get; set; }
        public int Port { get; set; }
    }

    public class SSkill
    {
        public string Job { get; set; }
        public List<SSkillItem> SkillTreeList { get; set; }
    }

    /// <summary>
    /// Each suffix 1 to 4 groups one APX/APY pair, one AS int and one ASX/ASY pair, giving four
    /// parallel sets; X and Y stand apart from them.
    /// </summary>
    public class SSkillItem
    {
        public float APX1 { get; set; }
        public float APX2 { get; set; }
        public float APX3 { get; set; }
        public float APX4 { get; set; }
        public float APY1 { get; set; }
        public float APY2 { get; set; }
        public float APY3 { get; set; }
        public float APY4 { get; set; }
        public int AS1 { get; set; }
        public int AS2 { get; set; }
        public int AS3 { get; set; }
        public int AS4 { get; set; }
        public float ASX1 { get; set; }
        public float ASX2 { get; set; }
        public float ASX3 { get; set; }
        public float ASX4 { get; set; }
        public float ASY1 { get; set; }
        public float ASY2 { get; set; }
        public float ASY3 { get; set; }
        public float ASY4 { get; set; }
        public string Skill { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class STutorial
    {
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Key3 { get; set; }
        public string Key4 { get; set; }
        public STutorialHightLight HightLight { get; set; }
        public STutorialOverlay Overlay { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Every list property starts as an empty list, so a freshly created object can be added to
    /// without null checks; bools start false and floats at zero.
    /// </summary>
    public class SUser
    {
        public List<string> ActivityKeys { get; set; } = new List<string>();
        public bool BoxTips { get; set; }
        public bool CharacterTips { get; set; }
        public bool Dialog { get; set; }
        public List<SFormation> LastExplore { get; set; } = new List<SFormation>();
        public List<SFormation> LastFormation { get; set; } = new List<SFormation>();
        public int LastLevelLarge { get; set; }
        public float LevelLargeScroll { get; set; }
        public float LevelSmallScroll { get; set; }
        public bool Music { get; set; }
        public bool OppInfo { get; set; }
        public bool Sound { get; set; }
        public List<string> StoryKeys { get; set; } = new List<string>();
        public List<string> TutorialKeys { get; set; } = new List<string>();
    }
}
