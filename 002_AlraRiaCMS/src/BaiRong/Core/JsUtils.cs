/*
 * Produces inline JavaScript for pages. The scripts collect checked checkbox values, redirect with
 * them after an alert and confirm, and close a popup while sending its opener to a new address.
 */
using System.Web.UI;

namespace BaiRong.Core
{
    public class JsUtils
    {
        //把名为 checkBoxName 的已选中复选框的值放入数组 ids
        public static string GetCheckBoxValueScript(string checkBoxName)
        {
            // Declares the array ids, which the scripts appended after this one rely on.
            return string.Format("var ids=[];var boxes=document.getElementsByName('{0}');for(var i=0;i<boxes.length;i++){{if(boxes[i].checked)ids.push(boxes[i].value);}}", checkBoxName);
        }

        public static string GetRedirectStringWithCheckBoxValueAndAlert(string redirectUrl, string checkBoxServerID, string checkBoxClientID, string alertText, string confirmText)
        {
            // An empty selection shows alertText; otherwise the user must accept confirmText. The
            // values are then appended with "&" as the checkBoxServerID parameter, e.g.
            // "&IDs=3,7", so redirectUrl is expected to carry a query string already.
            return GetCheckBoxValueScript(checkBoxClientID) + string.Format("if(ids.length==0){{alert('{0}');}}else if(confirm('{1}')){{location.href='{2}&{3}='+ids.join(',');}}return false;", alertText, confirmText, redirectUrl, checkBoxServerID);
        }

        public class OpenWindow
        {
            //关闭弹出页，打开它的页面转到 redirectUrl
            public static void CloseModalPageAndRedirect(Page page, string redirectUrl)
            {
                // Without an opener, the page navigates itself.
                page.ClientScript.RegisterStartupScript(page.GetType(), "CloseModalPageAndRedirect", string.Format("<script>if(window.opener){{window.opener.location.href='{0}';window.close();}}else{{location.href='{0}';}}</script>", redirectUrl));
            }
        }
    }

    public class JsManager
    {
        public static void RegisterClientScriptBlock(Page page, string key, string script)
        {
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), key, script);
        }
    }
}
