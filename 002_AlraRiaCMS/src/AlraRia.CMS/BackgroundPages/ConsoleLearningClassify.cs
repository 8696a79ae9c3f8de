/*
 * Lists the learning classifies as a managed tree and handles reordering and deleting them through
 * query-string commands. Page_Load checks the query string first: Add or Subtract with an ItemID
 * moves one classify and redirects, while Delete with ItemIDCollection removes the listed
 * classifies and recomputes the root's count. On the first load it registers the tree script,
 * wires the add and delete buttons, and binds the children of the root classify to a repeater.
 * Each row's HTML comes from Tree.GetItemRowHtmlForManage in rptContents_ItemDataBound.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using BaiRong.Core;
using BaiRong.Controls;
using AlraRia.CMS.Core;
using AlraRia.CMS.Controls;
using AlraRia.CMS.Model;
namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningClassify : BackgroundBasePage
    {
        public Repeater rptContents;
        public PlaceHolder PlaceHolder_AddChannel;
        public Button AddChannel2;
        public PlaceHolder PlaceHolder_Delete;
        public Button Delete;

        private int currentItemID;

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            // A reorder request carries ItemID plus either Subtract or Add; Subtract sets
            // isSubtract to true for UpdateTaxis.
            if (GetQueryString("ItemID") != null)
            {
                if (GetQueryString("Subtract") != null || GetQueryString("Add") != null)
                {
                    int itemID = int.Parse(GetQueryString("ItemID"));
                    // An ItemID equal to the system ID is skipped and never reordered.
                    if (PublishmentSystemID != itemID)
                    {
                        bool isSubtract = GetQueryString("Subtract") != null;
                        DataProvider.LearningClassifyDAO.UpdateTaxis(PublishmentSystemID, itemID, isSubtract);
                        StringUtility.AddLog(PublishmentSystemID, itemID, 0, "分类排序" + ((isSubtract) ? "上升" : "下降"), string.Format("分类:{0}", DataProvider.LearningClassifyDAO.GetItemName(PublishmentSystemID, itemID)));
                        // Redirecting to the plain list URL drops the Subtract/Add parameters, so
                        // refreshing the page does not move the item again.
                        PageUtils.Redirect(PageUtils.GetCMSUrl(string.Format("console_learningClassify.aspx?PublishmentSystemID={0}", PublishmentSystemID)));
                    }
                }
            }

            if (GetQueryString("ItemIDCollection") != null && GetQueryString("Delete") != null)
            {
                // ItemIDCollection is a comma-style list, for example "4,7" yields 4 and 7; each
                // is deleted in turn.
                ArrayList arraylist = TranslateUtils.StringCollectionToIntArrayList(GetQueryString("ItemIDCollection"));
                foreach (int itemID in arraylist)
                {
                    DataProvider.LearningClassifyDAO.Delete(itemID);
                }
                // After deletion, the root classify's ContentNum is set to the total centre count
                // from GetCount().
                int countLearningCentre = DataProvider.LearningCentreDAO.GetCount();
                var firstInfo = DataProvider.LearningClassifyDAO.GetFirstInfo();
                DataProvider.LearningClassifyDAO.UpdateContentNum(PublishmentSystemID, firstInfo.ItemID, countLearningCentre);
                SuccessMessage("分类删除成功！");
            }
            if (!IsPostBack)
            {
                BreadCrumbConsole("Learning", "分类管理", "platform_learningCentre");
                // SetDefaultInfo runs before anything reads the root, so GetFirstInfo in BindGrid
                // has a record to return.
                DataProvider.LearningClassifyDAO.SetDefaultInfo(PublishmentSystemID);

                NameValueCollection attributes = new NameValueCollection();
                // The return URL and the up, down and edit link targets are handed to the tree
                // script so its client-side row actions come back to this page.
                attributes.Add("returnUrl", PageUtils.GetCMSUrl(string.Format("console_learningClassify.aspx?PublishmentSystemID={0}", PublishmentSystemID)));
                attributes.Add("upLink", "console_learningClassify.aspx");
                attributes.Add("downLink", "console_learningClassify.aspx");
                attributes.Add("editLink", "console_learningClassifyAdd.aspx");
                JsManager.RegisterClientScriptBlock(this.Page, "TreeScript", Tree.GetScript(PublishmentSystemInfo, attributes, "LearningClassify", "ClassifyManage"));

                if (!String.IsNullOrEmpty(this.GetQueryString("CurrentItemID")))
                {
                    this.currentItemID = TranslateUtils.ToInt(GetQueryString("CurrentItemID"));
                    string scriptOnLoad = string.Empty;
                    if (!String.IsNullOrEmpty(scriptOnLoad))
                    {
                        JsManager.RegisterClientScriptBlock(this.Page, "TreeScriptOnLoad", scriptOnLoad);
                    }
                }

                ButtonPreLoad();
                BindGrid();
            }
        }

        /// <summary>
        /// Turns the add and delete placeholders on and attaches their client-side click scripts.
        /// </summary>
        private void ButtonPreLoad()
        {
            //AddChannel
            PlaceHolder_AddChannel.Visible = true;
            if (this.PlaceHolder_AddChannel.Visible)
            {
                // Add sends the browser to the classify editor with item and parent both 0,
                // returning here afterwards.
                AddChannel2.Attributes.Add("onclick", string.Format("location.href='{0}';return false;", ConsoleLearningClassifyAdd.GetRedirectUrl(PublishmentSystemID, 0, 0, PageUtils.GetCMSUrl(string.Format("console_learningClassify.aspx?PublishmentSystemID={0}", PublishmentSystemID)))));
            }
            //Delete
            PlaceHolder_Delete.Visible = true;
            if (this.PlaceHolder_Delete.Visible)
            {
                // Delete collects the checked ItemIDCollection boxes, alerts if none are checked,
                // confirms, and then reloads this page with Delete=true.
                Delete.Attributes.Add("onclick", JsUtils.GetRedirectStringWithCheckBoxValueAndAlert(PageUtils.GetCMSUrl(string.Format("console_learningClassify.aspx?PublishmentSystemID={0}&Delete=true", PublishmentSystemID)), "ItemIDCollection", "ItemIDCollection", "请选择需要删除的分类！", "删除该分类将会删除该分类下的区域和学习中心，确定删除吗？"));
            }
        }

        public void BindGrid()
        {
            try
            {

                var firstinfo =  DataProvider.LearningClassifyDAO.GetFirstInfo();
              
                // Only the direct children of the root classify are bound; the data source is a
                // list of integer IDs.
                rptContents.DataSource = DataProvider.LearningClassifyDAO.GetItemIDArrayListByParentID(PublishmentSystemID, firstinfo.ItemID);
                // The handler must be attached before DataBind, or rows would render without their
                // HTML.
                this.rptContents.ItemDataBound += new RepeaterItemEventHandler(rptContents_ItemDataBound);
                rptContents.DataBind();
            }
            catch (Exception ex)
            {
                PageUtils.RedirectToErrorPage(ex.Message);
            }
        }

        /// <summary>
        /// Each data item is an int classify ID, which is loaded and rendered as one tree row in
        /// the ltlHtml literal.
        /// </summary>
        private void rptContents_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            int itemID = (int)e.Item.DataItem;
            LearningClassifyInfo info = DataProvider.LearningClassifyDAO.GetInfoByNew(itemID);

            Literal ltlHtml = e.Item.FindControl("ltlHtml") as Literal;

            NameValueCollection attributes = new NameValueCollection();
            attributes.Add("LinkUrl", string.Empty);
            attributes.Add("RedirectUrl", string.Empty);
            attributes.Add("returnUrl", PageUtils.GetCMSUrl(string.Format("console_learningClassify.aspx?PublishmentSystemID={0}", PublishmentSystemID)));
            attributes.Add("upLink", "console_learningClassify.aspx");
            attributes.Add("downLink", "console_learningClassify.aspx");
            attributes.Add("editLink", "console_learningClassifyAdd.aspx");

            ltlHtml.Text = Tree.GetItemRowHtmlForManage(PublishmentSystemInfo, info,"LearningClassify",attributes);
        }
    }
}
