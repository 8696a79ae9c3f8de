/*
 * Lenient conversions from strings and bound data items to ints, bools, dates and comma-separated
 * lists. They return defaults instead of throwing on bad input.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace BaiRong.Core
{
    public class TranslateUtils
    {
        public static int ToInt(string intStr)
        {
            int i;
            // Whitespace is trimmed. null, empty, non-numeric or out-of-range text such as
            // "99999999999" gives 0.
            return int.TryParse(intStr == null ? null : intStr.Trim(), out i) ? i : 0;
        }

        public static bool ToBool(string boolStr)
        {
            bool b;
            // Only "true" in any letter case, after trimming, gives true.
            return bool.TryParse(boolStr == null ? null : boolStr.Trim(), out b) && b;
        }

        public static DateTime ToDateTime(string dateTimeStr)
        {
            // Unparsable input yields the current time.
            return ToDateTime(dateTimeStr, DateTime.Now);
        }

        public static DateTime ToDateTime(string dateTimeStr, DateTime defaultValue)
        {
            DateTime dateTime;
            return DateTime.TryParse(dateTimeStr, out dateTime) ? dateTime : defaultValue;
        }

        //"1,2,3" 形式的 ID 列表
        public static string ObjectCollectionToSqlInStringWithoutQuote(ICollection collection)
        {
            ArrayList list = new ArrayList();
            foreach (object obj in collection)
            {
                list.Add(obj.ToString());
            }
            // Values are joined without quotes, e.g. {1, 2, 3} gives "1,2,3". An empty collection
            // gives an empty string.
            return string.Join(",", (string[])list.ToArray(typeof(string)));
        }

        public static ArrayList StringCollectionToArrayList(string collection)
        {
            ArrayList arraylist = new ArrayList();
            if (!string.IsNullOrEmpty(collection))
            {
                // Empty pieces are kept, so "1,,2" gives "1", "" and "2".
                foreach (string item in collection.Split(','))
                {
                    arraylist.Add(item.Trim());
                }
            }
            return arraylist;
        }

        public static ArrayList StringCollectionToIntArrayList(string collection)
        {
            ArrayList arraylist = new ArrayList();
            foreach (string item in StringCollectionToArrayList(collection))
            {
                // Non-numeric pieces become 0, e.g. "1,x" gives 1 and 0.
                arraylist.Add(ToInt(item));
            }
            return arraylist;
        }

        public static string EvalString(object dataItem, string name)
        {
            object value = DataBinder.Eval(dataItem, name);
            // A null value gives an empty string.
            return value == null ? string.Empty : value.ToString();
        }

        public static int EvalInt(object dataItem, string name)
        {
            return ToInt(EvalString(dataItem, name));
        }
    }
}
