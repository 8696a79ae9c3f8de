/*
 * Serves the admin page that lists the top-level learning areas of one learning classify, and
 * answers several JSON requests switched by query-string parameters. Page_Load first applies any
 * reorder or delete command carried in the query string. On a first load it then builds the tree
 * script, the add and delete buttons and the repeater rows. After that it checks the getlist,
 * getclassifylist, getarealist and getsharkList switches; a matching one clears the response,
 * writes serialized JSON and ends the request, so the page markup is not sent. The range search
 * narrows centres to a latitude/longitude box from getAround and then measures each one with
 * getDistance.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;

using AlraRia.CMS.Core;
using BaiRong.Controls;
using BaiRong.Core;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.BackgroundPages
{
    public class ConsoleLearningArea : BackgroundBasePage
    {
        public Repeater rptContents;
        public PlaceHolder PlaceHolder_AddChannel;
        public Button AddChannel2;
        public PlaceHolder PlaceHolder_Delete;
        public Button Delete;

        private int currentItemID;
        /// <summary>
        /// Classify whose areas are shown. It is read in Page_Load before any other member uses it,
        /// and it is carried in every return URL so that reorder, add and delete come back to the
        /// same classify.
        /// </summary>
        private int learningClassifyID;


        public void Page_Load(object sender, EventArgs E)
        {
            if (IsForbidden) return;

            // ItemID seeds the classify ID, but a LearningClassifyID parameter wins when present.
            // For example, ?ItemID=5&LearningClassifyID=3 lists classify 3 and treats 5 as the
            // area to move.
            learningClassifyID = GetIntQueryString("ItemID");
            if (GetQueryString("LearningClassifyID") != null)
            {
                learningClassifyID = GetIntQueryString("LearningClassifyID");
            }

            if (GetQueryString("ItemID") != null)
            {
                // A reorder needs ItemID plus Subtract or Add; Subtract wins if both are given,
                // and it is logged as moving up. The redirect afterwards drops Subtract/Add from
                // the URL, so a refresh does not repeat the move.
                if (GetQueryString("Subtract") != null || GetQueryString("Add") != null)
                {
                    int itemID = int.Parse(GetQueryString("ItemID"));
                    if (PublishmentSystemID != itemID)
                    {
                        bool isSubtract = GetQueryString("Subtract") != null;
                        DataProvider.LearningAreaDAO.UpdateTaxis(PublishmentSystemID, learningClassifyID, itemID, isSubtract);
                        StringUtility.AddLog(PublishmentSystemID, itemID, 0, "区域排序" + (isSubtract ? "上升" : "下降"), string.Format("区域:{0}", DataProvider.LearningAreaDAO.GetItemName(PublishmentSystemID, itemID)));

                        PageUtils.Redirect(PageUtils.GetCMSUrl(string.Format("console_learningArea.aspx?PublishmentSystemID={0}&LearningClassifyID={1}", PublishmentSystemID, learningClassifyID)));
                    }
                }
            }

            // The checked IDs posted by the delete button's script are converted to ints, and each
            // one is deleted by a separate DAO call.
            if (GetQueryString("ItemIDCollection") != null && GetQueryString("Delete") != null)
            {
                ArrayList idArrayList = TranslateUtils.StringCollectionToIntArrayList(GetQueryString("ItemIDCollection"));
                foreach (int itemID in idArrayList)
                {
                    DataProvider.LearningAreaDAO.Delete(itemID);
                }
                SuccessMessage("区域删除成功！");
            }

            if (!IsPostBack)
            {
                BreadCrumbConsole("Learning", "区域管理", "platform_learningCentre");

                // Settings for the client tree script: returnUrl brings edits back to this
                // classify, and the up/down links point at this page while the edit link opens the
                // add page.
                NameValueCollection additional = new NameValueCollection();
                additional.Add("returnUrl", PageUtils.GetCMSUrl(string.Format("console_learningArea.aspx?PublishmentSystemID={0}&LearningClassifyID={1}", PublishmentSystemID, learningClassifyID)));
                additional.Add("upLink", "console_learningArea.aspx");
                additional.Add("downLink", "console_learningArea.aspx");
                additional.Add("editLink", "console_learningAreaAdd.aspx");
                additional.Add("showAttribute", "ContentNum");
                JsManager.RegisterClientScriptBlock(Page, "TreeScript", AlraRia.CMS.Controls.Tree.GetScript(this.PublishmentSystemInfo, additional, "LearningArea", "ClassifyManage"));

                if (!string.IsNullOrEmpty(GetQueryString("CurrentItemID")))
                {
                    currentItemID = TranslateUtils.ToInt(GetQueryString("CurrentItemID"));
                }

                // Both calls read learningClassifyID, so they must run after the query string has
                // been parsed above.
                ButtonPreLoad();

                BindGrid();
            }
            // Each endpoint clears whatever has been buffered, writes its JSON and calls
            // Response.End, which stops the request. Only the first matching switch responds, and
            // on a plain GET the grid binding above has already run before its output is
            // discarded.
            if (GetQueryString("getlist") == "1")
            {
                Response.Clear();
                Response.Write(getList());
                Response.End();
            }
            if (GetQueryString("getlist") == "2")
            {
                Response.Clear();
                Response.Write(getListByPage());
                Response.End();
            }

            //获取分类
            if (GetQueryString("getclassifylist") == "1")
            {
                Response.Clear();
                Response.Write(getClassifyList());
                Response.End();
            }
            //获取上级区域列表
            if (GetQueryString("getarealist") == "1")
            {
                Response.Clear();
                Response.Write(getareaPList());
                Response.End();
            }
            //获取子区域列表
            if (GetQueryString("getarealist") == "2")
            {
                Response.Clear();
                Response.Write(getareaList());
                Response.End();
            }
            //范围查询
            if (GetQueryString("getsharkList") == "1")
            {
                Response.Clear();
                Response.Write(getSharkList());
                Response.End();
            }
        }

        /// <summary>
        /// Add is offered only when the classify exists and is not the first classify returned by
        /// GetFirstInfo; both the first classify and an unknown ID hide it.
        /// </summary>
        private void ButtonPreLoad()
        {
            PlaceHolder_AddChannel.Visible = true;
            LearningClassifyInfo pInfo = DataProvider.LearningClassifyDAO.GetInfo(learningClassifyID);
            LearningClassifyInfo firstpInfo = DataProvider.LearningClassifyDAO.GetFirstInfo();

            if (pInfo != null)
            {
                if (learningClassifyID != firstpInfo.ItemID)//非首页
                {
                    PlaceHolder_AddChannel.Visible = true;
                    PlaceHolder_Delete.Visible = true;
                }
                else//首页
                {
                    PlaceHolder_AddChannel.Visible = false;
                    PlaceHolder_Delete.Visible = false;
                }
            }
            else
            {
                PlaceHolder_AddChannel.Visible = false;
                PlaceHolder_Delete.Visible = false;
            }

            if (PlaceHolder_AddChannel.Visible)
            {
                // The add page is opened with area ID 0, meaning a new area, along with this
                // classify and a return URL to this list.
                AddChannel2.Attributes.Add("onclick", string.Format("location.href='{0}';return false;", ConsoleLearningAreaAdd.GetRedirectUrl(PublishmentSystemID, 0, learningClassifyID, PageUtils.GetCMSUrl(string.Format("console_learningArea.aspx?PublishmentSystemID={0}&LearningClassifyID={1}", PublishmentSystemID, learningClassifyID)))));
            }

            // Delete is made visible here whatever the branch above chose, so its script is always
            // attached.
            PlaceHolder_Delete.Visible = true;
            if (PlaceHolder_Delete.Visible)
            {
                // The script redirects with the checked ItemIDCollection values and Delete=true.
                // It alerts when nothing is checked and asks for confirmation first; Page_Load
                // then performs the delete.
                Delete.Attributes.Add("onclick", JsUtils.GetRedirectStringWithCheckBoxValueAndAlert(PageUtils.GetCMSUrl(string.Format("console_learningArea.aspx?PublishmentSystemID={0}&LearningClassifyID={1}&Delete=true", PublishmentSystemID, learningClassifyID)), "ItemIDCollection", "ItemIDCollection", "请选择需要删除的区域！", "删除该区域将会删除该区域下的子区域，确定删除吗？"));
            }
        }

        /// <summary>
        /// Binds only areas whose parent is 0 in this classify. The data items are area IDs, which
        /// rptContents_ItemDataBound turns into row HTML. Any exception sends the user to the error
        /// page with its message.
        /// </summary>
        public void BindGrid()
        {
            try
            {
                rptContents.DataSource = DataProvider.LearningAreaDAO.GetItemIDArrayListByParentID(PublishmentSystemID, 0, learningClassifyID);
                rptContents.ItemDataBound += new RepeaterItemEventHandler(rptContents_ItemDataBound);
                rptContents.DataBind();
            }
            catch (Exception ex)
            {
                PageUtils.RedirectToErrorPage(ex.Message);
            }
        }

        /// <summary>
        /// Each data item is an int area ID supplied by BindGrid. The full record is loaded and
        /// passed with the link settings to the tree helper, whose HTML fills ltlHtml. linkParam
        /// keeps the classify on the row's links.
        /// </summary>
        private void rptContents_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            int itemID = (int)e.Item.DataItem;
            LearningAreaInfo learningAreaInfo = DataProvider.LearningAreaDAO.GetInfoByNew(itemID);
            Literal ltlHtml = e.Item.FindControl("ltlHtml") as Literal;

            NameValueCollection additional = new NameValueCollection();
            additional.Add("LinkUrl", string.Empty);
            additional.Add("RedirectUrl", string.Empty);
            additional.Add("returnUrl", PageUtils.GetCMSUrl(string.Format("console_learningArea.aspx?PublishmentSystemID={0}&LearningClassifyID={1}", PublishmentSystemID, learningClassifyID)));
            additional.Add("upLink", "console_learningArea.aspx");
            additional.Add("downLink", "console_learningArea.aspx");
            additional.Add("editLink", "console_learningAreaAdd.aspx");
            additional.Add("showAttribute", "ContentNum");
            additional.Add("linkParam", "&LearningClassifyID=" + learningClassifyID.ToString());
            ltlHtml.Text = AlraRia.CMS.Controls.Tree.GetItemRowHtmlForManage(PublishmentSystemInfo, learningAreaInfo, "LearningArea", additional);
        }
        //通过学习中心
        public string getList()
        {
            // Returns every centre matching the classify, parent-area and area IDs as a JSON
            // array; the three IDs go to the DAO unchanged.
            int ClassifyID = GetIntQueryString("ClassifyID");
            int AreaPID = GetIntQueryString("AreaPID");
            int AreaID = GetIntQueryString("AreaID");

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ArrayList listCentres = DataProvider.LearningCentreDAO.GetInfoList(ClassifyID, AreaPID, AreaID);
            string jsonstr = serializer.Serialize(listCentres);

            return jsonstr;
        }
        //分页查询
        public string getListByPage()
        {
            // Uses the same filter as getList plus PageNum and PageIndex, all forwarded unchanged
            // to the paged DAO query.
            int ClassifyID = GetIntQueryString("ClassifyID");
            int AreaPID = GetIntQueryString("AreaPID");
            int AreaID = GetIntQueryString("AreaID");
            int PageNum = GetIntQueryString("PageNum");
            int PageIndex = GetIntQueryString("PageIndex");
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ArrayList listCentres = DataProvider.LearningCentreDAO.GetInfoListByPage(ClassifyID, AreaPID, AreaID, PageNum, PageIndex);
            string jsonstr = serializer.Serialize(listCentres);

            return jsonstr;
        }
        //获取分类列表
        public string getClassifyList()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            //获取最上级分类
            ArrayList listClassify = new ArrayList();

            // The list starts with a new object that copies only the first classify's ID and name,
            // forces ParentID to 0 and sets ContentNum to the total centre count from GetCount.
            // The first classify's children follow; with no children the JSON holds this one
            // entry.
            LearningClassifyInfo firstClassify = DataProvider.LearningClassifyDAO.GetFirstInfo();

            int num = DataProvider.LearningCentreDAO.GetCount();
            LearningClassifyInfo firstClassifyInfo = new LearningClassifyInfo();
            firstClassifyInfo.ItemID = firstClassify.ItemID;
            firstClassifyInfo.ItemName = firstClassify.ItemName;
            firstClassifyInfo.ParentID = 0;
            firstClassifyInfo.ContentNum = num;
            listClassify.Add(firstClassifyInfo);

            ArrayList listChildClassify = DataProvider.LearningClassifyDAO.GetInfoList(firstClassify.ItemID);

            foreach (LearningClassifyInfo Temp in listChildClassify)
            {
                listClassify.Add(Temp);
            }

            string jsonstr = serializer.Serialize(listClassify);
            return jsonstr;
        }
        //获取上级区域列表
        public string getareaPList()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // Parent areas of the given classify, serialized as returned by the DAO.
            int ClassifyID = GetIntQueryString("ClassifyID");

            ArrayList listarea = DataProvider.LearningAreaDAO.getParentArea(ClassifyID);

            string jsonstr = serializer.Serialize(listarea);
            return jsonstr;
        }
        //获子区域据
        public string getareaList()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // Child areas under the given ParentID, serialized as returned by the DAO.
            int ParentID = GetIntQueryString("ParentID");

            ArrayList listarea = DataProvider.LearningAreaDAO.getChildArea(ParentID);

            string jsonstr = serializer.Serialize(listarea);
            return jsonstr;
        }

        //范围查询
        public string getSharkList()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            int ClassifyID = GetIntQueryString("ClassifyID");

            //获取查询条件
            if (GetQueryString("Lat") != null && GetQueryString("Lon") != null && GetQueryString("Raidus") != null)
            {
                // Reached only when Lat, Lon and Raidus are all present; otherwise the method
                // returns an empty string rather than a JSON array.
                double lat = Convert.ToDouble(GetQueryString("Lat"));
                double lon = Convert.ToDouble(GetQueryString("Lon"));
                double radius = Convert.ToDouble(GetQueryString("Raidus"));

                double minLat;
                double maxLat;
                double minLng;
                double maxLng;

                // The DAO returns the centres inside the box computed here; the loop below then
                // measures each one exactly.
                getAround(lat, lon, radius, out minLat, out maxLat, out minLng, out maxLng);

                ArrayList listCentres = DataProvider.LearningCentreDAO.GetInfoList(ClassifyID, minLat, maxLat, minLng, maxLng);

                //分布的经纬度信息
                foreach (LearningCentreInfo centre in new ArrayList(listCentres))
                {
                    // The loop walks a copy, so removing from listCentres does not invalidate its
                    // enumerator. Latitude and Longitude are held as strings and parsed here.
                    double distance = getDistance(lat, lon, double.Parse(centre.Latitude), double.Parse(centre.Longitude));
                    //增加一个距离字段用于传输
                    centre.UserName = "距离" + Math.Round(distance / 1000, 1) + "千米";

                    // UserName is reused to carry the distance text. A centre is dropped when
                    // distance/1000, rounded to one decimal, exceeds 10, whatever the radius:
                    // 10049 gives 10.0 and stays, while 10051 gives 10.1 and is removed.
                    if (Math.Round(distance / 1000, 1) > 10)
                    {
                        listCentres.Remove(centre);
                    }

                }
                string jsonstr = serializer.Serialize(listCentres);
                return jsonstr;
            }
            return "";
        }
        //经纬度范围查询数据
        public void getAround(double latitude, double longitude, double radius, out double minLat, out double maxLat, out double minLng, out double maxLng)
        {
            // degree is 24901 * 1609 / 360 ≈ 111293.6; the int product 40065709 fits in an int.
            // Its inverse scales radius into degrees of latitude, so radius 1000 gives about
            // ±0.00899.
            double degree = (24901 * 1609) / 360.0;

            double dpmLat = 1 / degree;
            double radiusLat = dpmLat * radius;
            minLat = latitude - radiusLat;
            maxLat = latitude + radiusLat;

            // The longitude divisor shrinks with the cosine of the latitude. At 60° the cosine is
            // 0.5, so the half-width doubles to about ±0.01797 for radius 1000.
            double mpdLng = degree * Math.Cos(latitude * (Math.PI / 180));
            double dpmLng = 1 / mpdLng;
            double radiusLng = dpmLng * radius;
            minLng = longitude - radiusLng;
            maxLng = longitude + radiusLng;
        }

        public double getDistance(double lat_a, double lng_a, double lat_b, double lng_b)
        {
            double pk = 180 / Math.PI;

            double a1 = lat_a / pk;
            double a2 = lng_a / pk;
            double b1 = lat_b / pk;
            double b2 = lng_b / pk;

            // After converting degrees to radians, t1 + t2 equals cos(lat_a)·cos(lat_b)·cos(lng_a
            // − lng_b), and adding t3 gives the cosine of the central angle between the two
            // points.
            double t1 = Math.Cos(a1) * Math.Cos(a2) * Math.Cos(b1) * Math.Cos(b2);
            double t2 = Math.Cos(a1) * Math.Sin(a2) * Math.Cos(b1) * Math.Sin(b2);
            double t3 = Math.Sin(a1) * Math.Sin(b1);
            // Rounding can push the sum just above 1, where Acos returns NaN; capping it at 1
            // makes two identical points give 0.
            double tt = Math.Acos(Math.Min(1, t1 + t2 + t3));

            // The angle in radians is scaled by 6366000; getSharkList divides the result by 1000
            // and labels it in kilometres.
            return 6366000 * tt;
        }
    }
}
