/*
 * Form page that adds a learning area or edits an existing one within a classify. Page_Load reads
 * LearningClassifyID and ItemID from the query string on every request, postbacks included. On a
 * first load it also fills the parent drop-down and, when editing, the current values.
 * Submit_OnClick uses those same fields to choose between update (ItemID above 0) and insert, and
 * queues a redirect to ReturnUrl once the save succeeds.
 */
using System;
using System.Web.UI;

using BaiRong.Core;
using AlraRia.CMS.Core;
using AlraRia.CMS.Controls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningAreaAdd : BackgroundBasePage
    {
        protected TextBox tbItemName;
        public DropDownList ParentItemID;

        int learningClassifyID;
        int areaID;
        string returnUrl;

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            learningClassifyID = TranslateUtils.ToInt(GetQueryString("LearningClassifyID"));
            //首页不允许添加
            LearningClassifyInfo pInfo = DataProvider.LearningClassifyDAO.GetFirstInfo();
            // For the first classify Page_Load stops here, leaving areaID at 0, returnUrl unset
            // and the drop-down empty. A later submit then takes the add branch and is refused by
            // the same first-classify check.
            if (GetIntQueryString("LearningClassifyID") == pInfo.ItemID)
            {
                return;
            }

            PageUtils.CheckRequestParameter("ItemID");
            returnUrl = StringUtils.ValueFromUrl(GetQueryString("ReturnUrl"));
            areaID = TranslateUtils.ToInt(GetQueryString("ItemID"));

            if (!IsPostBack)
            {
                // Value "0" stands for no parent and is selected by default; the tree helper
                // appends this classify's areas below it.
                ListItem listitem = new ListItem("无", "0");
                ParentItemID.Items.Add(listitem);
                TreeManager.AddListItemsByClassify(ParentItemID.Items, PublishmentSystemID, learningClassifyID, true, false, "LearningArea", learningClassifyID, 1);
                ControlUtils.SelectListItems(ParentItemID, "0");

                // Edit mode: the stored name is prefilled and the stored parent is selected.
                if (areaID > 0)
                {
                    LearningAreaInfo learningAreaInfo = DataProvider.LearningAreaDAO.GetInfo(areaID);
                    tbItemName.Text = learningAreaInfo.ItemName;
                    ControlUtils.SelectListItems(ParentItemID, learningAreaInfo.ParentID.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the URL of this page; learningAreaID 0 opens it for adding. returnUrl is encoded
        /// so its own query string survives, and ValueFromUrl decodes it in Page_Load.
        /// </summary>
        public static string GetRedirectUrl(int publishmentSystemID, int learningAreaID, int learningClassifyID, string returnUrl)
        {
            return PageUtils.GetCMSUrl(string.Format("console_learningAreaAdd.aspx?PublishmentSystemID={0}&ItemID={1}&LearningClassifyID={2}&ReturnUrl={3}", publishmentSystemID, learningAreaID, learningClassifyID, StringUtils.ValueToUrl(returnUrl)));
        }

        public string ReturnUrl
        {
            get
            {

                return returnUrl;
            }
        }

        public override void Submit_OnClick(object sender, EventArgs E)
        {
            if (areaID > 0)
            {
                try
                {
                    // Of all possible parents, only the area itself is refused here.
                    if (ParentItemID.SelectedValue == areaID.ToString())
                    {
                        FailMessage("区域修改失败，不成为自己的下级！");
                        return;
                    }
                    else
                    {
                        LearningAreaInfo areaInfo = DataProvider.LearningAreaDAO.GetInfo(areaID);
                        // The name is trimmed and passed through FilterXSS before saving; the
                        // parent comes from the form and the classify from the query string.
                        areaInfo.ItemName = PageUtils.FilterXSS(tbItemName.Text.Trim());
                        areaInfo.ParentID = TranslateUtils.ToInt(ParentItemID.SelectedValue);
                        areaInfo.LearningClassifyID = learningClassifyID;
                        DataProvider.LearningAreaDAO.Update(areaInfo);
                        SuccessMessage("区域修改成功！");
                    }
                }
                catch (Exception ex)
                {
                    FailMessage(ex, "修改区域失败！");
                    return;
                }
            }
            else
            {
                LearningClassifyInfo pInfo = DataProvider.LearningClassifyDAO.GetFirstInfo();
                if (learningClassifyID == pInfo.ItemID)
                {
                    FailMessage("区域添加失败，请选择分类！");
                    return;
                }
                else
                {
                    // The duplicate check uses the trimmed name within this classify and runs
                    // before any insert.
                    if (DataProvider.LearningAreaDAO.IsExists(tbItemName.Text.Trim(), learningClassifyID))
                    {
                        FailMessage("区域添加失败，区域名称已存在！");
                        return;
                    }
                    try
                    {
                        LearningAreaInfo areaInfo = new LearningAreaInfo();
                        areaInfo.ItemName = PageUtils.FilterXSS(tbItemName.Text.Trim());
                        areaInfo.ParentID = TranslateUtils.ToInt(ParentItemID.SelectedValue);
                        areaInfo.LearningClassifyID = learningClassifyID;

                        DataProvider.LearningAreaDAO.Insert(areaInfo);
                        SuccessMessage("区域添加成功！");
                    }
                    catch (Exception ex)
                    {
                        FailMessage(ex, "添加区域失败！");
                        return;
                    }
                }
            }

            // Reached only after a successful add or update, because every failure path returns
            // first.
            AddWaitAndRedirectScript(returnUrl);
        }
    }
}
