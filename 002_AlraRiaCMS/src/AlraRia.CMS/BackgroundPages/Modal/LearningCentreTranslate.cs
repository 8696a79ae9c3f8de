/*
 * Modal that moves the selected learning centres to another classify and area. Page_Load fills the
 * classify list, selects the current classify, and calls ParentItemID_SelectedIndexChanged
 * directly to fill the area list for it. Submit_OnClick checks both selections, hands the ID list,
 * the classify and the area to TranslateContent, then closes the modal and redirects to ReturnUrl.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using BaiRong.Core;
using AlraRia.CMS.Controls;
using AlraRia.CMS.Core;
namespace AlraRia.CMS.BackgroundPages.Modal
{
    public class LearningCentreTranslate : BackgroundBasePage
    {
        public DropDownList ParentItemID;
        public DropDownList ddlAreaID;

        private string returnUrl;
        private ArrayList contentIDArrayList;
        /// <summary>
        /// Kept as the raw query text because it is only used to select a dropdown entry by value.
        /// </summary>
        private string classifyID;
        /// <summary>
        /// Builds the script that opens the 400×320 modal with the checked ContentIDCollection IDs;
        /// with none checked it alerts instead.
        /// </summary>
        public static string GetRedirectString(int publishmentSystemID, int classifyID, string returnUrl)
        {

            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("PublishmentSystemID", publishmentSystemID.ToString());
            arguments.Add("ClassifyID", classifyID.ToString());
            arguments.Add("ReturnUrl", StringUtils.ValueToUrl(returnUrl));

            return PageUtility.GetOpenWindowStringWithCheckBoxValue("学习中心转移", "modal_learningCentreTranslate.aspx", arguments, "ContentIDCollection", "请选择需要转移的内容！", 400, 320);
        }

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            PageUtils.CheckRequestParameter("PublishmentSystemID", "ClassifyID", "ReturnUrl");
            this.returnUrl = StringUtils.ValueFromUrl(GetQueryString("ReturnUrl"));
            this.contentIDArrayList = TranslateUtils.StringCollectionToIntArrayList(GetQueryString("ContentIDCollection"));
            this.classifyID = this.GetQueryStringNoSqlAndXss("ClassifyID");

            if (!IsPostBack)
            {
                
                TreeManager.AddListItems(ParentItemID.Items, PublishmentSystemID, 0, true, false, "LearningClassify");
                ControlUtils.SelectListItems(ParentItemID, classifyID);
                // Called directly on first load because no change event fires for the initial
                // selection, and the area list would otherwise be empty.
                ParentItemID_SelectedIndexChanged(ParentItemID, EventArgs.Empty);
            }
        }
        public void ParentItemID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the area list for the selected classify and preselects its first area if
            // there is one.
            ddlAreaID.Items.Clear();
            int value = TranslateUtils.ToInt(ParentItemID.SelectedValue);
            TreeManager.AddListItemsByClassify(ddlAreaID.Items, PublishmentSystemID, value, true, true, "LearningArea", value, 0);

            if (ddlAreaID.Items.Count > 0)
                {
                    ddlAreaID.SelectedIndex = 0;
                }
        }

        public override void Submit_OnClick(object sender, EventArgs e)
        {
            // The first classify entry counts as no choice and is rejected.
            if (ParentItemID.SelectedIndex == 0)
            {
                FailMessage("内容转移失败，请选择分类！");
                return;
            }
            // Index -1 means the area list is empty, so there is no area to move to.
            if(ddlAreaID.SelectedIndex ==-1){
                FailMessage("内容转移失败，请选择区域！");
                return;
            }
            DataProvider.LearningCentreDAO.TranslateContent(contentIDArrayList, TranslateUtils.ToInt(ParentItemID.SelectedValue), TranslateUtils.ToInt(ddlAreaID.SelectedValue));
            JsUtils.OpenWindow.CloseModalPageAndRedirect(this.Page, this.returnUrl);
        }
    }
}
