/*
 * URL helper for the admin area, response shortcuts for redirects and error output, a
 * required-parameter check, and a tag-stripping filter.
 */
using System.Text.RegularExpressions;
using System.Web;

namespace BaiRong.Core
{
    public class PageUtils
    {
        //后台页面所在的目录
        public static string GetCMSUrl(string relatedUrl)
        {
            // For an application at "/", GetCMSUrl("x.aspx") gives "/cms/x.aspx".
            return HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/cms/" + relatedUrl;
        }

        public static void Redirect(string url)
        {
            // Passing true ends the response, so code after the call does not run.
            HttpContext.Current.Response.Redirect(url, true);
        }

        public static void RedirectToErrorPage(string errorMessage)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><body><h1>错误</h1><p>" + HttpUtility.HtmlEncode(errorMessage) + "</p></body></html>");
            // End stops the request, so CheckRequestParameter does not continue past the first
            // missing parameter.
            response.End();
        }

        //缺少任一查询参数时转到错误页
        public static void CheckRequestParameter(params string[] parameters)
        {
            foreach (string parameter in parameters)
            {
                if (HttpContext.Current.Request.QueryString[parameter] == null)
                {
                    RedirectToErrorPage("此页需要正确的参数传入！");
                }
            }
        }

        //去掉 HTML 标记（包括末尾未闭合的标记）
        public static string FilterXSS(string html)
        {
            // The first alternative removes complete tags. The second removes a trailing "<"
            // followed by a letter, "/", "!" or "?" that is never closed. So "a<b>c<scr" becomes
            // "ac", while "a < b" stays unchanged.
            return Regex.Replace(html ?? string.Empty, "<[^>]*>|<[a-zA-Z/!?][^>]*$", string.Empty);
        }
    }
}
