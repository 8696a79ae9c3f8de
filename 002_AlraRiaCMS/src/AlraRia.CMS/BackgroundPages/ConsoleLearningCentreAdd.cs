/*
 * Shows the back-office form for adding or editing one learning centre, then validates and saves
 * it. On first load, Page_Load fills the classify and area dropdowns: from the stored centre when
 * LearningCentreID is positive, or from the ItemID query value when adding. Changing the classify
 * refills the area list through ddlLearningClassifyID_SelectedIndexChanged. Submit_OnClick rejects
 * the root classify and a zero area, checks that the name is unique within the classify, then
 * inserts or updates the record and redirects to ReturnUrl. The root classify loaded into pinfo is
 * shared by all three handlers.
 */
using System;

using System.Web.UI.WebControls;
using BaiRong.Core;
using BaiRong.Controls;

using AlraRia.CMS.Core;
using AlraRia.CMS.Controls;
using AlraRia.CMS.Model;


namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningCentreAdd : BackgroundBasePage
    {
        /// <summary>
        /// Server controls bound from the page markup; their values are read back in
        /// Submit_OnClick.
        /// </summary>
        public DropDownList ddlLearningClassifyID;
        public TextBox tbLearningCentreName;
        public DropDownList ddlAreaID;
        public TextBox tbLearningCentreAddress;
        public TextBox tbExplain;
        public TextBox tbPhone;
        public TextBox tbLongitude;
        public TextBox tbLatitude;
        public TextBox tbLogoUrl;
        public Button ImgSelect;
        public Button ImgUpload;
        public Button ImgCut;
        public Button ImgView;

        /// <summary>
        /// Classify ID taken from the query string; when adding, it decides which classify and
        /// areas are preselected.
        /// </summary>
        private int itemID;
        /// <summary>
        /// Centre being edited; zero means a new centre is being added.
        /// </summary>
        private int learningCentreID;
        private string returnUrl;
        /// <summary>
        /// Root classify returned by GetFirstInfo. Its ID is never a valid choice, and its
        /// ContentNum holds the total centre count.
        /// </summary>
        private LearningClassifyInfo pinfo;

        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            PageUtils.CheckRequestParameter("PublishmentSystemID", "ItemID", "ReturnUrl");
            itemID = GetIntQueryString("ItemID");
            returnUrl = StringUtils.ValueFromUrl(GetQueryString("ReturnUrl"));
            learningCentreID = GetIntQueryString("LearningCentreID");
            // Loaded on every request, but only read in the edit branch of the first load.
            var centreInfo = DataProvider.LearningCentreDAO.GetContentInfo(this.learningCentreID);
            // Loaded before the IsPostBack check so that the selection-changed and submit
            // handlers, which run on postbacks, can compare against the root ID.
            pinfo = DataProvider.LearningClassifyDAO.GetFirstInfo();
            if (!IsPostBack)
            {
                BreadCrumbConsole("Learning", "添加学习中心", "platform_learningCentre");
                if (learningCentreID > 0)
                {
                    // In edit mode both lists are built around the centre's stored classify, and
                    // the stored classify and area are then selected.
                    TreeManager.AddListItems(ddlLearningClassifyID.Items, PublishmentSystemID, centreInfo.LearningClassifyID, true, true, "LearningClassify");
                    TreeManager.AddListItemsByClassify(ddlAreaID.Items, PublishmentSystemID, centreInfo.LearningClassifyID, true, true, "LearningArea", centreInfo.LearningClassifyID, 0);
                    ControlUtils.SelectListItems(ddlLearningClassifyID, centreInfo.LearningClassifyID.ToString());
                    tbLearningCentreName.Text = centreInfo.LearningCentreName;
                    ControlUtils.SelectListItems(ddlAreaID, centreInfo.LearningAreaID.ToString());
                    tbLearningCentreAddress.Text = centreInfo.LearningCentreAddress;
                    tbPhone.Text = centreInfo.Phone;
                    tbExplain.Text = centreInfo.Explain;
                    tbLatitude.Text = centreInfo.Latitude;
                    tbLongitude.Text = centreInfo.Longitude;
                    tbLogoUrl.Text = centreInfo.LogoUrl;
                }
                else
                {
                    TreeManager.AddListItems(ddlLearningClassifyID.Items, PublishmentSystemID, itemID, true, true, "LearningClassify");
                    // Landing on the root classify moves the selection to the second entry, so the
                    // root itself is not left selected.
                    if (itemID == pinfo.ItemID)
                    {
                        ddlLearningClassifyID.SelectedIndex = 1;
                    }
                    else
                    {
                        ControlUtils.SelectListItems(ddlLearningClassifyID, itemID.ToString());
                    }
                    // Areas are listed for the ItemID value even when the visible selection was
                    // moved off the root just above.
                    TreeManager.AddListItemsByClassify(ddlAreaID.Items, PublishmentSystemID, itemID, true, true, "LearningArea", itemID, 0);
                    if (ddlAreaID.Items.Count > 0)
                    {
                        ddlAreaID.SelectedIndex = 0;
                    }
                }

                // The upload button opens a modal that writes the chosen image path into
                // tbLogoUrl.
                ImgUpload.Attributes.Add("onClick", Modal.UploadImageSingleSystem.GetOpenWindowStringToTextBox("tbLogoUrl"));
            }
        }

        public void ddlLearningClassifyID_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlAreaID.Items.Clear();
            // Picking the root entry is undone by jumping to the second entry. The area list is
            // then rebuilt for that replacement value.
            if (ddlLearningClassifyID.SelectedValue == pinfo.ItemID.ToString())
            {
                ddlLearningClassifyID.SelectedIndex = 1;

            }
            int value = TranslateUtils.ToInt(ddlLearningClassifyID.SelectedValue);
            // The area list is cleared first, so only areas under the newly selected classify
            // remain; the first one is preselected if any exist.
            TreeManager.AddListItemsByClassify(ddlAreaID.Items, PublishmentSystemID, value, true, true, "LearningArea", value, 0);
                if (ddlAreaID.Items.Count > 0)
                {
                    ddlAreaID.SelectedIndex = 0;
                }
        }

        /// <summary>
        /// Builds this page's URL. Pass learningCentreID 0 to add, or an ID to edit; returnUrl is
        /// URL-encoded into the query.
        /// </summary>
        public static string GetRedirectUrl(int publishmentSystemID, int itemID, int learningCentreID, string returnUrl)
        {
            return PageUtils.GetCMSUrl(string.Format("console_learningCentreAdd.aspx?PublishmentSystemID={0}&ItemID={1}&LearningCentreID={2}&ReturnUrl={3}", publishmentSystemID, itemID, learningCentreID, StringUtils.ValueToUrl(returnUrl)));
        }



        public override void Submit_OnClick(object sender, EventArgs E)
        {
            if (Page.IsPostBack && Page.IsValid)
            {
                // The selected value is compared as a string with the root ID, so choosing the
                // root entry fails before anything is saved.
                if (ddlLearningClassifyID.SelectedValue == pinfo.ItemID.ToString())
                {
                    FailMessage("请选择所属分类！");
                    return;
                }
                // A missing or non-numeric area value converts to 0 and is rejected.
                if (TranslateUtils.ToInt(ddlAreaID.SelectedValue) == 0) {
                    FailMessage("请选择所在区域！");
                    return;
                }
                try
                {
                    if (learningCentreID == 0)
                    {
                        // The uniqueness check passes 0 as the excluded ID when adding, and the
                        // centre's own ID when editing, so renaming a centre to its current name
                        // still passes.
                        if (false == DataProvider.LearningCentreDAO.IsExists(TranslateUtils.ToInt(ddlLearningClassifyID.SelectedValue), 0, tbLearningCentreName.Text))
                        {
                            LearningCentreInfo LearningCentreInfo = new LearningCentreInfo();
                            LearningCentreInfo.LearningClassifyID = TranslateUtils.ToInt(ddlLearningClassifyID.SelectedValue);
                            // Free-text fields go through FilterXSS before storage; longitude and
                            // latitude are stored as typed.
                            LearningCentreInfo.LearningCentreName = PageUtils.FilterXSS(this.tbLearningCentreName.Text);
                            LearningCentreInfo.LearningAreaID = TranslateUtils.ToInt(ddlAreaID.SelectedValue);
                            LearningCentreInfo.LearningCentreAddress = PageUtils.FilterXSS(tbLearningCentreAddress.Text);
                            LearningCentreInfo.Explain = PageUtils.FilterXSS(tbExplain.Text);
                            LearningCentreInfo.Phone = PageUtils.FilterXSS(tbPhone.Text);
                            LearningCentreInfo.Longitude = tbLongitude.Text;
                            LearningCentreInfo.Latitude = tbLatitude.Text;
                            LearningCentreInfo.LogoUrl = PageUtils.FilterXSS(tbLogoUrl.Text);
                            LearningCentreInfo.PublishmentSystemID = this.PublishmentSystemID;
                            LearningCentreInfo.Enabled = true;
                            LearningCentreInfo.AddDate = DateTime.Now;
                            DataProvider.LearningCentreDAO.Insert(LearningCentreInfo);
                            // After an insert, the root classify's ContentNum is reset to
                            // GetCount() and saved. The update branch does not touch it.
                            pinfo.ContentNum = DataProvider.LearningCentreDAO.GetCount();
                            DataProvider.LearningClassifyDAO.Update(pinfo);
                        }
                        else {
                            FailMessage("学习中心添加失败，该分类下学习中心名称已存在！");
                            return;
                        }

                    }
                    else
                    {
                        if (false == DataProvider.LearningCentreDAO.IsExists(TranslateUtils.ToInt(ddlLearningClassifyID.SelectedValue), this.learningCentreID, tbLearningCentreName.Text))
                        {
                            // Editing reloads the stored record and overwrites only the
                            // form-backed fields, so Enabled, AddDate and the system ID keep their
                            // stored values.
                            LearningCentreInfo LearningCentreInfo = DataProvider.LearningCentreDAO.GetContentInfo(this.learningCentreID);
                            LearningCentreInfo.LearningClassifyID = TranslateUtils.ToInt(ddlLearningClassifyID.SelectedValue);
                            LearningCentreInfo.LearningCentreName = PageUtils.FilterXSS(this.tbLearningCentreName.Text);
                            LearningCentreInfo.LearningAreaID = TranslateUtils.ToInt(ddlAreaID.SelectedValue);
                            LearningCentreInfo.LearningCentreAddress = PageUtils.FilterXSS(tbLearningCentreAddress.Text);
                            LearningCentreInfo.Explain = PageUtils.FilterXSS(tbExplain.Text);
                            LearningCentreInfo.Phone = PageUtils.FilterXSS(tbPhone.Text);
                            LearningCentreInfo.Longitude = tbLongitude.Text;
                            LearningCentreInfo.Latitude = tbLatitude.Text;
                            LearningCentreInfo.LogoUrl = PageUtils.FilterXSS(tbLogoUrl.Text);
                            DataProvider.LearningCentreDAO.Update(LearningCentreInfo);
                        }
                        else {
                            FailMessage("学习中心修改失败，该分类下学习中心名称已存在！");
                            return;
                        }
                   }
                }
                catch (Exception ex)
                {
                    FailMessage(ex, string.Format("学习中心添加失败：{0}", ex.Message));
                    LogUtils.AddErrorLog(ex);
                    return;
                }

                SuccessMessage("学习中心添加成功！");
                // Shows success and schedules a redirect back to the decoded ReturnUrl.
                AddWaitAndRedirectScript(returnUrl);
            }
        }

        public string ReturnUrl
        {
            get { return this.returnUrl; }
        }
    }
}
