using System.Collections.Generic;

namespace ZGC.Data.Arena
{
    public static class LotteryHelper
    {
        // 竞技场抽奖的预备卡池（武将头像与台词）
        public static List<LotteryItem> GetList()
        {
            return new List<LotteryItem>
            {
                new LotteryItem { ImageNr = "101", Dialog = "主公，选我吧！" },
                new LotteryItem { ImageNr = "102", Dialog = "一身是胆！" },
                new LotteryItem { ImageNr = "103", Dialog = "燕人张飞在此！" },
                new LotteryItem { ImageNr = "104", Dialog = "老当益壮！" }
            };
        }
    }
}
