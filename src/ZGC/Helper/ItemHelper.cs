/*
 * Computes the copper a sale returns from the static item table, with a separate rule for cards
 * and equipment.
 */
using ZGC.Data.Base;

namespace ZGC.Business.Core.Helper
{
    public static class ItemHelper
    {
        // 出售所得铜币（0 = 不可出售）：武将卡按 ReturnPrice；装备按剩余耐久 qty 折算 Price；其余按单价 × 数量
        public static int GetSellPrice(string nr, int qty)
        {
            DItem item = BaseDataHelper.GetItem(nr);
            if (item is DCard)
                return ((DCard)item).ReturnPrice * qty;
            if (item is DEquim)
                return item.Price * qty / ((DEquim)item).Depletion;
            return item.Price * qty;
        }
    }
}
