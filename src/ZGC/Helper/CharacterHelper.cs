/*
 * Fixed rules for character retirement returns and per-level card costs, capped at level 20.
 */
using System.Collections.Generic;

namespace ZGC.Business.Core.Helper
{
    public static class CharacterHelper
    {
        private const int MAX_LEVEL = 20;

        // 武将退隐留下的物品编号：铜币，另按星级每多一星留一个兵符
        public static List<string> GetCharacterChangeResultList(int star)
        {
            // Example: star 3 gives ["999", "308", "308"]; star 1 or lower gives only "999".
            List<string> result = new List<string> { "999" };
            for (int i = 1; i < star; i++)
            {
                result.Add("308");
            }
            return result;
        }

        // 从 level 升一级所需的同名武将卡数量：10级以下一张，之后每两级（每次转生）多一张；满级返回 0
        public static int GetNeedCards(int level)
        {
            if (level >= MAX_LEVEL)
            {
                return 0;
            }
            // Examples: level 9 needs 1, level 10 needs 2, 12 needs 3, 19 needs 6, and 20 or above
            // needs 0.
            return level < 10 ? 1 : (level - 10) / 2 + 2;
        }
    }
}
