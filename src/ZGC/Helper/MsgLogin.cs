/*
 * Maps login and registration codes (the ones NameHelper returns, among others) to display text.
 */
using System.Collections.Generic;

namespace ZGC.Data.Login
{
    // 登录、注册与创建角色的代码 → 提示文字
    public static class MsgLogin
    {
        private static readonly Dictionary<string, string> _Messages = new Dictionary<string, string>
        {
            { "L1001", "请输入用户名" },
            { "L1002", "用户名长度必须为 4 到 16 个字符" },
            { "L1003", "用户名只能包含字母、数字与下划线" },
            { "L1004", "请输入密码" },
            { "L1005", "密码长度必须为 6 到 16 个字符" },
            { "L1006", "密码只能包含字母、数字与英文符号" },
            { "L1007", "请输入名字" },
            { "L1008", "名字长度必须为 2 到 8 个字" },
            { "L1009", "名字只能包含文字、字母与数字" },
            { "L1010", "用户名或密码错误" },
            { "L1011", "用户名已被注册" },
            { "L1012", "登录验证失败，请重新登录" }
        };

        /// <summary>
        /// Not an extension method, unlike MsgCore.Parse; unknown or null codes get the generic
        /// login-failure text.
        /// </summary>
        public static string Parse(string code)
        {
            string message;
            return code != null && _Messages.TryGetValue(code, out message) ? message : string.Format("登录失败（{0}）", code);
        }
    }
}
