/*
 * Supplies the arena lottery pool, currently a new empty list on each call.
 */
using System.Collections.Generic;

namespace ZGC.Data.Arena
{
    public static class LotteryHelper
    {
        // 竞技场抽奖的卡池（此功能未写，卡池为空）
        public static List<LotteryItem> GetList()
        {
            return new List<LotteryItem>();
        }
    }
}
