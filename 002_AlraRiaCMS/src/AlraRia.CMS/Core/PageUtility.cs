/*
 * Builds the onclick script that opens a popup with the checked checkbox values appended as a
 * query parameter.
 */
using System.Collections.Specialized;
using System.Web;
using BaiRong.Core;

namespace AlraRia.CMS.Core
{
    public class PageUtility
    {
        //未选中任何复选框时提示 alertText，否则打开弹出页并传入参数及所选值
        public static string GetOpenWindowStringWithCheckBoxValue(string title, string pageUrl, NameValueCollection arguments, string checkBoxID, string alertText, int width, int height)
        {
            string url = PageUtils.GetCMSUrl(pageUrl) + "?";
            foreach (string key in arguments.Keys)
            {
                // Each argument is URL-encoded and followed by "&", so the checkbox parameter
                // comes last. For example, arguments {A=1} and box "IDs" with 3 and 7 checked give
                // "...?A=1&IDs=3,7".
                url += key + "=" + HttpUtility.UrlEncode(arguments[key]) + "&";
            }
            // With nothing checked, alertText is shown instead. The trailing return false keeps
            // the clicked link from navigating.
            return JsUtils.GetCheckBoxValueScript(checkBoxID) + string.Format("if(ids.length==0){{alert('{0}');}}else{{window.open('{1}{2}='+ids.join(','),'_blank','width={3},height={4}');}}return false;", alertText, url, checkBoxID, width, height);
        }
    }
}
