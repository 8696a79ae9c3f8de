/*
 * Popup page that takes one image upload and stores it under ~/upload/images with a time-based
 * name. It then writes the image URL into a text box of the window that opened it.
 * GetOpenWindowStringToTextBox builds the onclick script that opens this popup, passing the text
 * box's client ID in the query string. Submit_OnClick reads that ID back to find the text box.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.HtmlControls;
using BaiRong.Core;

namespace AlraRia.CMS.BackgroundPages.Modal
{
    //上传一张图片到网站的 upload/images 目录，并把其网址填入打开本页的页面中的文本框
    public class UploadImageSingleSystem : BackgroundBasePage
    {
        public HtmlInputFile hifUpload;

        public static string GetOpenWindowStringToTextBox(string textBoxClientID)
        {
            return string.Format("window.open('{0}','_blank','width=460,height=240');return false;", PageUtils.GetCMSUrl("modal_uploadImageSingleSystem.aspx?TextBoxClientID=" + textBoxClientID));
        }

        public override void Submit_OnClick(object sender, EventArgs e)
        {
            HttpPostedFile postedFile = hifUpload.PostedFile;
            // With no file the extension is empty and fails the check below. The extension is
            // lower-cased, so ".JPG" passes.
            string extension = postedFile == null ? string.Empty : Path.GetExtension(postedFile.FileName).ToLower();
            if (Array.IndexOf(new string[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }, extension) == -1)
            {
                FailMessage("请选择需要上传的图片！");
                return;
            }

            // The current time to the millisecond plus the original extension, e.g. a 17-digit
            // name followed by ".png".
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension;
            string directoryPath = Server.MapPath("~/upload/images/");
            // Creates the folder when it is absent and does nothing when it exists.
            Directory.CreateDirectory(directoryPath);
            postedFile.SaveAs(Path.Combine(directoryPath, fileName));

            // The virtual path is "/" at the site root, so trimming avoids "//upload". For an app
            // at "/app" the result is "/app/upload/images/<name>".
            string imageUrl = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/upload/images/" + fileName;
            SuccessMessage("图片上传成功：" + imageUrl);
            // Runs only when an opener window exists. The text box ID is filtered through
            // GetQueryStringNoSqlAndXss before it is placed in the script.
            ClientScript.RegisterStartupScript(GetType(), "SetTextBox", string.Format("<script>if(window.opener){{window.opener.document.getElementById('{0}').value='{1}';window.close();}}</script>", GetQueryStringNoSqlAndXss("TextBoxClientID"), imageUrl));
        }
    }
}
