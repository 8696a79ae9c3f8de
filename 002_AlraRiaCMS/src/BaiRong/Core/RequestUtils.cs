/*
 * Reads query-string values from the current HTTP context, for code that has no Page. A missing or
 * non-numeric integer gives 0.
 */
using System.Web;

namespace BaiRong.Core
{
    public class RequestUtils
    {
        public static string GetQueryString(string name)
        {
            return HttpContext.Current.Request.QueryString[name];
        }

        public static int GetIntQueryString(string name)
        {
            return TranslateUtils.ToInt(GetQueryString(name));
        }
    }
}
