/*
 * Tracks time-based refill of a player's soldier amount, and places arena categories relative to a
 * player's strength. Receive marks the refill clock, and later calls to Update add one
 * MinuteSoldierAmount per whole elapsed minute. CanPlay and HasAward share one private ranking of
 * the category inside the sorted category list.
 */
using System;
using System.Collections.Generic;
using ZGC.Data.PC;

namespace ZGC.Business.Core.Helper
{
    public static class AmountHelper
    {
        #region 粮草

        // 收到服务器的玩家数据：粮草从此刻起恢复
        public static void Receive(DPlayer player)
        {
            player.Receive = DateTime.Now;
        }

        // 每满一分钟恢复 MinuteSoldierAmount，最多到 MaxSoldierAmount；不足一分钟的部分留到下次
        public static void Update(DPlayer player)
        {
            // Example: Receive 10:00:00, now 10:02:30 gives 2 minutes; Receive moves to 10:02:00,
            // so the 30 seconds carry into the next call.
            int minutes = (int)(DateTime.Now - player.Receive).TotalMinutes;
            if (minutes <= 0)
                return;

            player.Receive = player.Receive.AddMinutes(minutes);
            // The clock advances even when already at the cap, and a value above the cap is never
            // lowered here.
            if (player.SoldierAmount < player.MaxSoldierAmount)
                player.SoldierAmount = Math.Min(player.MaxSoldierAmount, player.SoldierAmount + minutes * player.MinuteSoldierAmount);
        }

        #endregion

        #region 竞技场分场

        // category 比玩家所在分场高出的档数（所在分场：前六武将兵力之和不超过的最小分场，超过全部时为最高分场）；
        // category 不在列表中时为 null
        private static int? Offset(int category, int amount, List<int> categoryList)
        {
            // A sorted copy, so the caller's list order is left untouched.
            List<int> list = new List<int>(categoryList);
            list.Sort();
            int index = list.IndexOf(category);
            if (index < 0)
                return null;
            // Example: list [100, 200, 300] and amount 150 gives own = 1; category 100 then yields
            // -1 (CanPlay true, HasAward false). With amount 500, FindIndex fails and own becomes
            // the last index, 2.
            int own = list.FindIndex(c => c >= amount);
            return index - (own < 0 ? list.Count - 1 : own);
        }

        // 可进入所在分场、更高分场与低一档的分场
        public static bool CanPlay(int category, int amount, List<int> categoryList)
        {
            // A null Offset makes the lifted comparison false, so unknown categories are never
            // playable.
            return Offset(category, amount, categoryList) >= -1;
        }

        // 只有所在分场及更高分场有荣誉收益
        public static bool HasAward(int category, int amount, List<int> categoryList)
        {
            return Offset(category, amount, categoryList) >= 0;
        }

        #endregion
    }
}
