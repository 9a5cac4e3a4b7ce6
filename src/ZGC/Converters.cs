// The game's JSON converters for its three servers (game, main, login): GameSeed's JSONConverter, one instance each.
namespace ZGC.Data
{
    public class ZGCJSONConverter : GameSeed.Data.JSONConverter
    {
        public static readonly ZGCJSONConverter Instance = new ZGCJSONConverter();
    }
}

namespace ZGC.Data.Main
{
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
