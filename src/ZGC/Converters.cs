// 游戏三个服务器（game、main、login）的 JSON 转换器：即 GameSeed 的 JSONConverter，各一个实例。
namespace ZGC.Data
{
    /// <summary>
    /// Adds only a static Instance. Conversion is inherited unchanged, so the three converter types
    /// behave alike and differ only by type.
    /// </summary>
    public class ZGCJSONConverter : GameSeed.Data.JSONConverter
    {
        public static readonly ZGCJSONConverter Instance = new ZGCJSONConverter();
    }
}

namespace ZGC.Data.Main
{
    /// <summary>
    /// A separate type with its own Instance, built the same way.
    /// </summary>
    public class ZGCMainJSONConverter : GameSeed.Data.JSONConverter
    {
        public static readonly ZGCMainJSONConverter Instance = new ZGCMainJSONConverter();
    }
}

namespace ZGC.Data.Login
{
    public class ZGCLoginJSONConverter : GameSeed.Data.JSONConverter
    {
        public static readonly ZGCLoginJSONConverter Instance = new ZGCLoginJSONConverter();
    }
}
