/*
 * String helpers: an ordinal, case-insensitive comparison and a reversible token substitution for
 * passing a URL inside another URL's query value.
 */
using System;

namespace BaiRong.Core
{
    public class StringUtils
    {
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        //网址作为查询参数的值传递时替换其中的特殊字符
        private static readonly string[,] urlTokens = { { "=", "_equals_" }, { "&", "_and_" }, { "?", "_question_" }, { "'", "_quote_" }, { "+", "_add_" }, { "#", "_hash_" } };

        /// <summary>
        /// Replacements run in table order, so "a.aspx?x=1&amp;y=2" becomes
        /// "a.aspx_question_x_equals_1_and_y_equals_2". null gives an empty string.
        /// </summary>
        public static string ValueToUrl(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            for (int i = 0; i < urlTokens.GetLength(0); i++)
            {
                value = value.Replace(urlTokens[i, 0], urlTokens[i, 1]);
            }
            return value;
        }

        /// <summary>
        /// Reverses the mapping. Any token text already present in the input, such as "_and_", is
        /// also turned back into its character, so a round trip is exact only when the input
        /// contains no tokens.
        /// </summary>
        public static string ValueFromUrl(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            for (int i = 0; i < urlTokens.GetLength(0); i++)
            {
                value = value.Replace(urlTokens[i, 1], urlTokens[i, 0]);
            }
            return value;
        }
    }
}
