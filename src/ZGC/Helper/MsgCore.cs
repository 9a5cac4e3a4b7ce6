/*
 * Maps failure codes to display text, with a generic text carrying the code for anything unmapped.
 */
using System.Collections.Generic;

namespace ZGC.Data
{
    // 失败代码 → 提示文字（游戏服务器与客户端校验共用）
    public static class MsgCore
    {
        /// <summary>
        /// Keys are exact, case-sensitive code strings; codes missing from this table fall through
        /// to the generic text.
        /// </summary>
        private static readonly Dictionary<string, string> _Messages = new Dictionary<string, string>
        {
            { "E1001", "数据错误，请重新登录" },
            { "E1002", "登录已失效，请重新登录" },
            { "E1003", "该名字已被使用" },
            { "E1004", "名字不符合要求" },
            { "E1005", "名字中含有无法显示的文字" },
            { "E1006", "玩家不存在" },
            { "E1007", "等级不足" },
            { "E1008", "粮草不足" },
            { "E1009", "铜币不足" },
            { "E1010", "金币不足" },
            { "E1011", "物品不存在" },
            { "E1012", "物品数量不足" },
            { "E1013", "武将不存在" },
            { "E1014", "武将数量已达上限" },
            { "E1015", "今日次数已用完" },
            { "E1016", "功能尚未开放" },
            { "E1075", "武将等级不足，不能转生" },
            { "E1106", "您没有足够的金币或铜币" },
            { "E1119", "您没有足够的金币" },
            { "E1201", "搜索内容不能超过 10 个字" },
            { "E1202", "搜索内容只能包含文字、字母与数字" }
        };

        /// <summary>
        /// An extension method, so callers can write code.Parse(); a null code formats as empty
        /// inside the fallback text.
        /// </summary>
        public static string Parse(this string code)
        {
            string message;
            return code != null && _Messages.TryGetValue(code, out message) ? message : string.Format("操作失败（{0}）", code);
        }
    }
}
