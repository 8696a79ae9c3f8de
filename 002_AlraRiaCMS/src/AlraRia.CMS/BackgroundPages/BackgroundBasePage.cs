/*
 * Base class for admin pages. It reads query-string values, builds the site object from
 * PublishmentSystemID, and writes success or error notices into the ltlMessage literal. Derived
 * pages override Submit_OnClick and report the outcome with SuccessMessage or FailMessage. They
 * can then register a delayed redirect with AddWaitAndRedirectScript.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BaiRong.Core;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.BackgroundPages
{
    //后台页面的基类：页面中的 ltlMessage 显示操作结果
    public class BackgroundBasePage : Page
    {
        public Literal ltlMessage;

        public bool IsForbidden
        {
            get { return !AdminSignIn.IsAdministrator; }
        }

        public int PublishmentSystemID
        {
            get { return GetIntQueryString("PublishmentSystemID"); }
        }

        public PublishmentSystemInfo PublishmentSystemInfo
        {
            // A new object holding only the ID is created on every access.
            get { return new PublishmentSystemInfo(PublishmentSystemID); }
        }

        public string GetQueryString(string name)
        {
            return Request.QueryString[name];
        }

        public int GetIntQueryString(string name)
        {
            // A missing or non-numeric parameter yields 0 through ToInt, e.g.
            // "?PublishmentSystemID=abc" gives 0.
            return TranslateUtils.ToInt(GetQueryString(name));
        }

        //去掉引号与 HTML 标记
        public string GetQueryStringNoSqlAndXss(string name)
        {
            // Tags are stripped first and single quotes second. A missing parameter gives an empty
            // string, because FilterXSS turns null into empty.
            return PageUtils.FilterXSS(GetQueryString(name)).Replace("'", string.Empty);
        }

        public void BreadCrumbConsole(string topMenuID, string title, string permission)
        {
            Title = title;
        }

        private void ShowMessage(string className, string message)
        {
            // The message is HTML-encoded, so markup inside it shows as text. className picks the
            // styling, "success" or "error".
            ltlMessage.Text = string.Format("<div class=\"{0}\">{1}</div>", className, HttpUtility.HtmlEncode(message));
        }

        public void SuccessMessage(string message)
        {
            ShowMessage("success", message);
        }

        public void FailMessage(string message)
        {
            ShowMessage("error", message);
        }

        public void FailMessage(Exception ex, string message)
        {
            // The exception is written to the log, but only the plain message appears on the page.
            LogUtils.AddErrorLog(ex);
            FailMessage(message);
        }

        public void AddWaitAndRedirectScript(string redirectUrl)
        {
            // The redirect fires 1.5 seconds after the page loads, which leaves time to read the
            // message. A second registration under the same key and type on one page is ignored.
            ClientScript.RegisterStartupScript(GetType(), "WaitAndRedirect", string.Format("<script>setTimeout(function(){{location.href='{0}';}},1500);</script>", redirectUrl));
        }

        public virtual void Submit_OnClick(object sender, EventArgs e)
        {
        }
    }
}
