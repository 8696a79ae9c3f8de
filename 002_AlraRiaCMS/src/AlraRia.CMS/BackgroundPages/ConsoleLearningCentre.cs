/*
 * Admin list of learning centres for one classify, paged by SqlPager over a repeater and filtered
 * by area and keyword from the query string. Page_Load decides whether the add button shows,
 * performs a single delete requested by a row link, and fills the area filter. It also builds the
 * pager's select command and the toolbar scripts. btnDelete_OnClick deletes checked rows in bulk,
 * and both delete paths then write the total centre count into the first classify's ContentNum.
 * Search_OnClick redirects to PageUrl, so the filter is applied by the next first load rather than
 * by the postback itself.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using AlraRia.CMS.Core;
using AlraRia.CMS.Controls;
using BaiRong.Model;
using BaiRong.Core;
using AlraRia.CMS.Model;
using BaiRong.Controls;

namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningCentre : BackgroundBasePage
    {
        public Repeater rptContents;
        public SqlPager spContents;

        public DropDownList ddlAreaID;
        public TextBox Keyword;

        public PlaceHolder PlaceHolder_AddChannel;
        public Button btnAdd;
        public Button btnTranslate;
        public Button btnDelete;
        public Button btnTaxis;

        /// <summary>
        /// Classify being listed, read from ItemID; it stays 0 when the parameter is absent or
        /// empty.
        /// </summary>
        private int itemID;
        /// <summary>
        /// First classify from GetFirstInfo, loaded in Page_Load on every request; both delete
        /// paths store the refreshed count on it.
        /// </summary>
        private LearningClassifyInfo pinfo;

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            PageUtils.CheckRequestParameter("ItemID");

            if (!string.IsNullOrEmpty(GetQueryString("ItemID")))
            {
                itemID = GetIntQueryString("ItemID");
            }

            //学习中心
            PlaceHolder_AddChannel.Visible = true;
            pinfo = DataProvider.LearningClassifyDAO.GetFirstInfo();
            // Add is hidden for the first classify. Without ItemID, itemID 0 is compared with the
            // first classify's ID.
            if (itemID != pinfo.ItemID)//非首页
            {
                PlaceHolder_AddChannel.Visible = true;
            }
            else//首页
            {
                PlaceHolder_AddChannel.Visible = false;
            }

            if (!IsPostBack)
            {

                BreadCrumbConsole("Learning", "学习中心列表", "platform_learningCentre");

                //如果导航删除
                if (GetQueryString("ItemID") != null && GetQueryString("Delete") != null && GetQueryString("LearningCentreID") != null)
                {
                    // Single delete from a row's link. It runs only on a non-postback request
                    // carrying ItemID, Delete and LearningCentreID, and it runs before the pager
                    // binds, so the removed row is not listed.
                    int id = GetIntQueryString("LearningCentreID");
                    DataProvider.LearningCentreDAO.Delete(id);
                    StringUtility.AddLog(PublishmentSystemID, "删除学习中心");
                    SuccessMessage("删除成功！");

                    //修改导航数
                    pinfo.ContentNum = DataProvider.LearningCentreDAO.GetCount();
                    // ContentNum is set to the GetCount total, the same figure getClassifyList
                    // reports for the first classify.
                    DataProvider.LearningClassifyDAO.Update(pinfo);
                }

                if (!string.IsNullOrEmpty(GetQueryString("ItemID")))
                {
                    //区域
                    ddlAreaID.Items.Clear();
                    // The empty-valued first entry means no area filter; the tree helper adds this
                    // classify's areas after it.
                    ListItem listitem = new ListItem("无", "");
                    ddlAreaID.Items.Add(listitem);
                    TreeManager.AddListItemsByClassify(ddlAreaID.Items, PublishmentSystemID, itemID, true, true, "LearningArea", itemID, 0);
                    //模糊搜索	
                    Keyword.Text = GetQueryString("Keyword");
                    // Restores the filter from the query string, so a Search redirect shows the
                    // chosen area and keyword.
                    ddlAreaID.SelectedValue = GetQueryString("AreaID");
                }

                spContents.ControlToPaginate = rptContents;
                spContents.ConnectionString = BaiRongDataProvider.ConnectionString;
                // Without ItemID, the command uses itemID 0 and the controls' current values;
                // otherwise it uses the raw query-string values. Rows are sorted descending on the
                // DAO's sort field.
                if (string.IsNullOrEmpty(GetQueryString("ItemID")))
                {
                    spContents.SelectCommand = DataProvider.LearningCentreDAO.GetSelectCommand(PublishmentSystemID, itemID, ddlAreaID.SelectedValue, Keyword.Text);
                }
                else
                {
                    spContents.SelectCommand = DataProvider.LearningCentreDAO.GetSelectCommand(PublishmentSystemID, GetIntQueryString("ItemID"), GetQueryString("AreaID"), GetQueryString("Keyword"));
                }
                spContents.SortField = DataProvider.LearningCentreDAO.GetSortFieldName();
                spContents.SortMode = SortMode.DESC;

                // The handler is attached before DataBind, so every bound row is filled.
                rptContents.ItemDataBound += new RepeaterItemEventHandler(rptContents_ItemDataBound);
                spContents.DataBind();
                //添加学习中心
                btnAdd.Attributes.Add("onclick", string.Format("location.href='{0}';return false;", ConsoleLearningCentreAdd.GetRedirectUrl(PublishmentSystemID, itemID, 0, PageUtils.GetCMSUrl(string.Format("console_learningCentre.aspx?PublishmentSystemID={0}&ItemID={1}", PublishmentSystemID, itemID)))));
                //删除学习中心
                btnDelete.Attributes.Add("onclick", "return confirm(\"此操作将删除所选内容，确定吗？\");");
                //排序
                string taxisUrl = Modal.LearningCentreTaxis.GetOpenWindowString(PublishmentSystemID, itemID, PageUtils.GetCMSUrl(string.Format("console_learningCentre.aspx?PublishmentSystemID={0}&ItemID={1}", PublishmentSystemID, itemID)));
                // The sort and translate dialogs get this list's URL as their return target, which
                // keeps the classify.
                btnTaxis.Attributes.Add("onclick", taxisUrl);
                //翻译
                string translateUrl = Modal.LearningCentreTranslate.GetRedirectString(PublishmentSystemID, itemID, PageUtils.GetCMSUrl(string.Format("console_learningCentre.aspx?PublishmentSystemID={0}&ItemID={1}", PublishmentSystemID, itemID)));
                btnTranslate.Attributes.Add("onclick", translateUrl);
            }
        }

        private void rptContents_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only Item and
            // AlternatingItem rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                int LearningCentreID = TranslateUtils.EvalInt(e.Item.DataItem, "LearningCentreID");
                string LearningCentreName = TranslateUtils.EvalString(e.Item.DataItem, "learningCentreName");
                int LearningClassifyID = TranslateUtils.EvalInt(e.Item.DataItem, "LearningClassifyID");
                int LearningAreaID = TranslateUtils.EvalInt(e.Item.DataItem, "LearningAreaID");
                string LearningCentreAddress = TranslateUtils.EvalString(e.Item.DataItem, "LearningCentreAddress");
                string Phone = TranslateUtils.EvalString(e.Item.DataItem, "Phone");

                Literal ItemLearningCentreName = (Literal)e.Item.FindControl("ItemLearningCentreName");
                Literal ItemLearningCentreAddress = (Literal)e.Item.FindControl("ItemLearningCentreAddress");
                Literal ItemPhone = (Literal)e.Item.FindControl("ItemPhone");
                Literal ItemLearningArea = (Literal)e.Item.FindControl("ItemLearningArea");
                Literal ItemLearningClassify = (Literal)e.Item.FindControl("ItemLearningClassify");
                Literal ItemEidtRow = (Literal)e.Item.FindControl("ItemEidtRow");
                Literal ItemDelRow = (Literal)e.Item.FindControl("ItemDelRow");

                // Each row costs two lookups: the classify name and the area text.
                LearningClassifyInfo learningclassifyinfo = DataProvider.LearningClassifyDAO.GetInfo(LearningClassifyID);
                string area = DataProvider.LearningAreaDAO.getArea(PublishmentSystemID, LearningAreaID);

                // The centre name is JavaScript-escaped for the confirm string and then
                // attribute-encoded, because the browser decodes the attribute before running the
                // script. The link carries itemID so the list returns to the same classify.
                ItemDelRow.Text = string.Format("<a href=\"console_learningCentre.aspx?Delete=True&PublishmentSystemID={0}&ItemID={2}&LearningCentreID={3}\" onClick=\"javascript:return confirm('此操作将删除学习中心“{1}”及相关数据，确认吗？');\">删除</a>", PublishmentSystemID, HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(LearningCentreName)), itemID, LearningCentreID);
                ItemEidtRow.Text = string.Format("<a href=\"{0}\" >修改</a>", ConsoleLearningCentreAdd.GetRedirectUrl(PublishmentSystemID, itemID, LearningCentreID, string.Format("console_learningCentre.aspx?PublishmentSystemID={0}&ItemID={1}", PublishmentSystemID, itemID)));
                // Every displayed value is HTML-encoded.
                ItemLearningCentreName.Text = HttpUtility.HtmlEncode(LearningCentreName);
                ItemLearningCentreAddress.Text = HttpUtility.HtmlEncode(LearningCentreAddress);
                ItemPhone.Text = HttpUtility.HtmlEncode(Phone);
                ItemLearningArea.Text = HttpUtility.HtmlEncode(area);
                ItemLearningClassify.Text = HttpUtility.HtmlEncode(learningclassifyinfo.ItemName);
            }
        }

        public void btnDelete_OnClick(object sender, EventArgs E)
        {
            // Runs after Page_Load, so pinfo is already loaded. ContentIDCollection holds the
            // checked row IDs posted by the form; when no box is checked, nothing is deleted and a
            // message is shown instead.
            if (Page.IsPostBack && Page.IsValid)
            {
                if (Request.Form["ContentIDCollection"] != null)
                {
                    ArrayList arraylist = TranslateUtils.StringCollectionToArrayList(Request.Form["ContentIDCollection"]);
                    try
                    {
                        DataProvider.LearningCentreDAO.Delete(arraylist);
                        StringUtility.AddLog(PublishmentSystemID, "删除学习中心");
                        SuccessMessage("删除成功！");

                        //修改导航数
                        pinfo.ContentNum = DataProvider.LearningCentreDAO.GetCount();
                        DataProvider.LearningClassifyDAO.Update(pinfo);

                        // Reloads the list with the current filter once the delete and the count
                        // update are done.
                        PageUtils.Redirect(PageUrl);
                    }
                    catch (Exception ex)
                    {
                        FailMessage(ex, "删除失败！");
                    }
                }
                else
                {
                    FailMessage("请选择需要删除的内容！");
                }
            }
        }


        /// <summary>
        /// Redirects rather than rebinding, so the filter lands in the URL and Page_Load's
        /// first-load path rebuilds the pager from it.
        /// </summary>
        public void Search_OnClick(object sender, EventArgs E)
        {
            PageUtils.Redirect(PageUrl);
        }

        /// <summary>
        /// Caches the URL on its first read within a request. It is built from the posted area and
        /// keyword, with the keyword URL-encoded, so after a postback it reflects the user's
        /// filter.
        /// </summary>
        private string _pageUrl;
        private string PageUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_pageUrl))
                    _pageUrl = PageUtils.GetCMSUrl(string.Format("console_learningCentre.aspx?PublishmentSystemID={0}&ItemID={1}&AreaID={2}&Keyword={3}", PublishmentSystemID, itemID, ddlAreaID.SelectedValue, HttpUtility.UrlEncode(Keyword.Text)));

                return _pageUrl;
            }
        }
    }
}
