/*
 * Validates user names, passwords, player names and search text in a fixed order of checks,
 * returning the first failing code or null.
 */
namespace ZGC.Business.Core.Helper
{
    // 名字校验：不合规时返回代码（MsgLogin / MsgCore 的键），合规返回 null
    public static class NameHelper
    {
        public static string CheckUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName)) return "L1001";
            if (userName.Length < 4 || userName.Length > 16) return "L1002";
            foreach (char c in userName)
            {
                // The c < 128 test restricts names to ASCII, because char.IsLetterOrDigit alone
                // also accepts letters from other scripts.
                if (!(c < 128 && (char.IsLetterOrDigit(c) || c == '_'))) return "L1003";
            }
            return null;
        }

        public static string CheckPassword(string password)
        {
            if (string.IsNullOrEmpty(password)) return "L1004";
            if (password.Length < 6 || password.Length > 16) return "L1005";
            foreach (char c in password)
            {
                // Allows only printable ASCII from '!' to '~', so spaces and non-ASCII characters
                // are rejected.
                if (c <= ' ' || c > '~') return "L1006";
            }
            return null;
        }

        public static string CheckPlayerName(string name)
        {
            if (string.IsNullOrEmpty(name)) return "L1007";
            // Length counts UTF-16 units, so each common Chinese character counts as one.
            if (name.Length < 2 || name.Length > 8) return "L1008";
            return IsWord(name) ? null : "L1009";
        }

        public static string CheckSearchContent(string content)
        {
            // Length is checked after trimming, and inner spaces still count toward the 10.
            // Example: " ab cd " becomes "ab cd" (5) and then "abcd" passes; all-blank input
            // returns null because IsWord accepts an empty string.
            content = content.Trim();
            if (content.Length > 10) return "E1201";
            return IsWord(content.Replace(" ", string.Empty)) ? null : "E1202";
        }

        private static bool IsWord(string text)
        {
            foreach (char c in text)
            {
                // Any Unicode letter or digit passes here, unlike the ASCII-only user-name check.
                if (!char.IsLetterOrDigit(c)) return false;
            }
            return true;
        }
    }
}
