/*
 * Both directions use Uri's percent-encoding over UTF-8, so TransferFrom(TransferTo(s)) returns s.
 */
using System;

namespace ZGC.Data.Msg
{
    // 聊天文字的传输编码：发出前转为纯 ASCII 的百分号编码，收到后还原
    public static class MessageHelper
    {
        public static string TransferTo(string message)
        {
            return Uri.EscapeDataString(message);
        }

        public static string TransferFrom(string message)
        {
            return Uri.UnescapeDataString(message);
        }
    }
}
