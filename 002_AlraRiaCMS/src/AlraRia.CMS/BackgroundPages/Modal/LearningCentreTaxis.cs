/*
 * Modal that moves the selected learning centres up or down in display order within one classify.
 * GetOpenWindowString builds the client script that opens the modal, passing the checked centre
 * IDs as ContentIDCollection. Submit_OnClick moves each ID one step at a time, repeated TaxisNum
 * times, then closes the modal and redirects to ReturnUrl.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Collections;
using BaiRong.Core;
using AlraRia.CMS.Core;
namespace AlraRia.CMS.BackgroundPages.Modal
{
    public class LearningCentreTaxis : BackgroundBasePage
    {
        protected RadioButtonList TaxisType;
        protected TextBox TaxisNum;

        private int classifyID;
        private string returnUrl;
        /// <summary>
        /// IDs parsed from ContentIDCollection, in the order the caller listed them.
        /// </summary>
        private ArrayList contentIDArrayList;

        public static string GetOpenWindowString(int publishmentSystemID, int classifyID, string returnUrl)
        {
            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("PublishmentSystemID", publishmentSystemID.ToString());
            arguments.Add("ClassifyID", classifyID.ToString());
            arguments.Add("ReturnUrl", StringUtils.ValueToUrl(returnUrl));

            // The script alerts instead of opening the 300×220 window when no ContentIDCollection
            // checkbox is checked.
            return PageUtility.GetOpenWindowStringWithCheckBoxValue("学习中心排序", "modal_learningCentreTaxis.aspx", arguments, "ContentIDCollection", "请选择需要排序的内容！", 300, 220);
        }

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            PageUtils.CheckRequestParameter("PublishmentSystemID", "ReturnUrl");
            this.classifyID = TranslateUtils.ToInt(this.GetQueryStringNoSqlAndXss("ClassifyID"));
            this.returnUrl = StringUtils.ValueFromUrl(GetQueryString("ReturnUrl"));
            this.contentIDArrayList = TranslateUtils.StringCollectionToIntArrayList(GetQueryString("ContentIDCollection"));

            if (!IsPostBack)
            {
                // Only two directions exist; "Up" is preselected on first load.
                TaxisType.Items.Add(new ListItem("上升", "Up"));
                TaxisType.Items.Add(new ListItem("下降", "Down"));
                ControlUtils.SelectListItems(TaxisType, "Up");
            }
        }

        public override void Submit_OnClick(object sender, EventArgs e)
        {
            bool isUp = this.TaxisType.SelectedValue == "Up";
            // TaxisNum must hold an integer text; int.Parse throws on anything else.
            int taxisNum = int.Parse(this.TaxisNum.Text);
            if (!isUp)
            {
                // Moving down reverses the list, so the last selected ID moves first. For example,
                // with A,B moved down 2, B shifts two places and then A does.
                this.contentIDArrayList.Reverse();
            }
            foreach (int contentID in this.contentIDArrayList)
            {
                // Each move is a single step repeated TaxisNum times; a false result from the DAO
                // stops that centre early and moves on to the next.
                for (int i = 1; i <= taxisNum; i++)
                {
                    if (isUp)
                    {
                        if (!DataProvider.LearningCentreDAO.UpdateTaxisToUp(this.classifyID, contentID))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (!DataProvider.LearningCentreDAO.UpdateTaxisToDown(this.classifyID, contentID))
                        {
                            break;
                        }
                    }
                }
            }

            JsUtils.OpenWindow.CloseModalPageAndRedirect(this.Page, this.returnUrl);
        }
    }
}
