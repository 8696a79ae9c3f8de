/*
 * Shows the form for adding or editing one learning classify: its name, index name and parent.
 * Page_Load fills the parent dropdown and preselects the parent from the parentItemID query value,
 * or from the stored record when editing. Changing the parent reloads the page through
 * GetRedirectUrl with the new parent in the query. Submit_OnClick reads the parent from the posted
 * "parentItemID" form field, checks the index name for uniqueness within the system, then inserts
 * or updates the record.
 */
using System;
using System.Collections;

using System.Web.UI.WebControls;
using BaiRong.Core;
using BaiRong.Controls;
using AlraRia.CMS.Core;
using AlraRia.CMS.Controls;
using AlraRia.CMS.Model;
namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningClassifyAdd : BackgroundBasePage
    {
        public DropDownList ParentItemID;
        public TextBox ItemName;
        public TextBox ItemIndexName;

        /// <summary>
        /// Classify being edited; zero means a new classify is being added.
        /// </summary>
        private int itemID;
        private string returnUrl;

        public void Page_Load(object sender, EventArgs E)
        {   
            if (IsForbidden) return;

            PageUtils.CheckRequestParameter("PublishmentSystemID", "ItemID", "ReturnUrl");
            itemID = GetIntQueryString("ItemID");
            returnUrl = StringUtils.ValueFromUrl(GetQueryString("ReturnUrl"));
            string parentItemID = GetQueryString("parentItemID");
            // Loaded on every request, but read only when itemID is positive.
            var classifyInfo = DataProvider.LearningClassifyDAO.GetInfo(itemID);
            if (!IsPostBack)
            {
                BreadCrumbConsole("Learning", "添加分类", "platform_learningCentre");

                // The parent list is built with itemID passed in, and the parentItemID query value
                // is selected first.
                TreeManager.AddListItems(ParentItemID.Items, PublishmentSystemID, itemID, true, true, "LearningClassify", 1);
                ControlUtils.SelectListItems(ParentItemID, parentItemID);

                if (itemID > 0)
                {
                    ItemName.Text = classifyInfo.ItemName;
                    ItemIndexName.Text = classifyInfo.ItemIndexName;
                    // When editing, a parentItemID in the query overrides the stored ParentID,
                    // which keeps a parent picked before the reload.
                    ControlUtils.SelectListItems(ParentItemID, string.IsNullOrEmpty(parentItemID)? classifyInfo.ParentID.ToString() :parentItemID);
                }
            }
        }

        /// <summary>
        /// Changing the parent reloads the page with the new parent in the query. A value of 0
        /// falls back to this item's own ID.
        /// </summary>
        public void ParentItemID_SelectedIndexChanged(object sender, EventArgs e)
        {
            int parentItemID = TranslateUtils.ToInt(ParentItemID.SelectedValue);
            if (parentItemID == 0)
            {
                parentItemID = this.itemID;
            }
            PageUtils.Redirect(GetRedirectUrl(PublishmentSystemID, TranslateUtils.ToInt(GetQueryString("itemID")), parentItemID, GetQueryString("ReturnUrl")));
        }

        public static string GetRedirectUrl(int publishmentSystemID, int itemID, int parentID, string returnUrl)
        {
            return PageUtils.GetCMSUrl(string.Format("console_learningClassifyAdd.aspx?PublishmentSystemID={0}&ItemID={1}&parentItemID={2}&ReturnUrl={3}", publishmentSystemID, itemID, parentID, StringUtils.ValueToUrl(returnUrl)));
        }

        public override void Submit_OnClick(object sender, EventArgs E)
        {
            if (Page.IsPostBack && Page.IsValid)
            {
                try
                {
                    // Adding: the new classify takes its parent from the posted form field, not
                    // from ParentItemID.SelectedValue.
                    if (itemID == 0)
                    {
                        int parentItemID = TranslateUtils.ToInt(Page.Request.Form["parentItemID"]);
                        LearningClassifyInfo info = new LearningClassifyInfo();
                        info.ParentID = parentItemID;
                        info.PublishmentSystemID = PublishmentSystemID;
                        info.ItemName = PageUtils.FilterXSS(ItemName.Text);
                        info.ItemIndexName = PageUtils.FilterXSS(ItemIndexName.Text);
                        info.Enabled = true;
                        // An empty index name skips the uniqueness check; otherwise any existing
                        // index name in this system causes the add to fail.
                        if (ItemIndexName.Text.Length > 0)
                        {
                            ArrayList IndexNameArrayList = DataProvider.LearningClassifyDAO.GetItemIndexNameArrayList(PublishmentSystemID);
                            if (IndexNameArrayList.IndexOf(ItemIndexName.Text) != -1)
                            {
                                FailMessage("分类添加失败，分类编码已存在！");
                                return;
                            }
                        }
                        info.AddDate = DateTime.Now;
                        DataProvider.LearningClassifyDAO.Insert(info);
                    }
                    else
                    {
                        // Choosing the item itself as its parent is rejected before any data is
                        // loaded.
                        if (ParentItemID.SelectedValue == itemID.ToString())
                        {
                            FailMessage("分类修改失败，不成为自己的下级！");
                            return;
                        }
                        int parentItemID = TranslateUtils.ToInt(Page.Request.Form["parentItemID"]);
                        LearningClassifyInfo info = DataProvider.LearningClassifyDAO.GetInfo(itemID);
                        // ParentID is replaced only when the stored parent is positive, so an item
                        // whose stored ParentID is 0 keeps it.
                        if (info.ParentID > 0)
                        {
                            info.ParentID = parentItemID;
                        }
                        info.ItemName = PageUtils.FilterXSS(ItemName.Text);
                        // Uniqueness is checked only when the index name is non-empty and differs
                        // from the stored one, so saving unchanged does not collide with itself.
                        if (ItemIndexName.Text.Length > 0 && ItemIndexName.Text != info.ItemIndexName)
                        {
                            ArrayList IndexNameArrayList = DataProvider.LearningClassifyDAO.GetItemIndexNameArrayList(PublishmentSystemID);
                            if (IndexNameArrayList.IndexOf(ItemIndexName.Text) != -1)
                            {
                                FailMessage("分类修改失败，分类编码已存在！");
                                return;
                            }
                        }
                        info.ItemIndexName = PageUtils.FilterXSS(ItemIndexName.Text);
                        DataProvider.LearningClassifyDAO.Update(info);
                    }
                }
                catch (Exception ex)
                {
                    FailMessage(ex, string.Format("分类添加失败：{0}", ex.Message));
                    LogUtils.AddErrorLog(ex);
                    return;
                }

                SuccessMessage("分类添加成功！");
                AddWaitAndRedirectScript(returnUrl);
            }
        }

        public string ReturnUrl
        {
            get { return this.returnUrl; }
        }
    }
}
