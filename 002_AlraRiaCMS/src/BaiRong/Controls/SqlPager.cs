/*
 * Paging control that runs SelectCommand against ConnectionString and can sort the result in
 * memory. It binds the current page of 20 rows to the Repeater and renders numbered page links.
 * DataBind must run before rendering, because it sets pageCount and currentPage, which Render
 * reads. Without it, Render shows a single page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using BaiRong.Core;
using BaiRong.Core.Data;

namespace BaiRong.Controls
{
    public enum SortMode
    {
        ASC,
        DESC
    }

    //执行 SelectCommand，按 SortField 排序，把一页数据绑定到 ControlToPaginate，并显示其他页的链接（查询参数 page）
    public class SqlPager : Control
    {
        private const int ItemsPerPage = 20;
        private int pageCount = 1;
        private int currentPage = 1;

        public Repeater ControlToPaginate { get; set; }
        public string ConnectionString { get; set; }
        public string SelectCommand { get; set; }
        public string SortField { get; set; }
        public SortMode SortMode { get; set; }

        public override void DataBind()
        {
            DataProviderBase provider = new DataProviderBase();
            DataView view = provider.ExecuteDataset(provider.GetConnection(ConnectionString), SelectCommand).Tables[0].DefaultView;
            if (!string.IsNullOrEmpty(SortField))
            {
                // The sort expression uses the enum name, e.g. "AddDate DESC".
                view.Sort = SortField + " " + SortMode;
            }
            // Ceiling division: 45 rows give (45+19)/20 = 3 pages. 0 rows still give 1 page.
            pageCount = Math.Max(1, (view.Count + ItemsPerPage - 1) / ItemsPerPage);
            // Clamped into 1..pageCount. A missing or invalid value gives 0 and then 1; page=9
            // with 3 pages gives 3.
            currentPage = Math.Min(Math.Max(1, TranslateUtils.ToInt(Page.Request.QueryString["page"])), pageCount);

            PagedDataSource pagedDataSource = new PagedDataSource();
            pagedDataSource.DataSource = view;
            pagedDataSource.AllowPaging = true;
            pagedDataSource.PageSize = ItemsPerPage;
            // PagedDataSource counts pages from zero.
            pagedDataSource.CurrentPageIndex = currentPage - 1;
            ControlToPaginate.DataSource = pagedDataSource;
            ControlToPaginate.DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"pager\">");
            for (int page = 1; page <= pageCount; page++)
            {
                // The current query is reparsed for each link and only "page" is replaced, so
                // other parameters are kept.
                NameValueCollection query = HttpUtility.ParseQueryString(Page.Request.Url.Query);
                query["page"] = page.ToString();
                if (page == currentPage)
                {
                    writer.Write("<span>{0}</span> ", page);
                }
                else
                {
                    // The query is HTML-attribute-encoded for the href.
                    writer.Write("<a href=\"{0}?{1}\">{2}</a> ", Page.Request.Path, HttpUtility.HtmlAttributeEncode(query.ToString()), page);
                }
            }
            writer.Write("</div>");
        }
    }
}
