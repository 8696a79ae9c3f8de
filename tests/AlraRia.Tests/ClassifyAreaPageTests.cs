/*
 * Exercises the classify and area console pages of the running site over HTTP. Each test builds
 * its own classifies, areas and centres through the TestDatabase helpers. It then drives the pages
 * with GETs or post-backs, which reuse the hidden fields of a page fetched just before. Results
 * are checked both in the returned HTML or JSON and by reading the database back through the DAOs.
 * The shared SiteFixture must have started the site before any test runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;
using static AlraRia.Tests.TestDatabase;

namespace AlraRia.Tests
{
    /// <summary>
    /// Joining the "site" collection makes xUnit build one SiteFixture, so one site process, and
    /// share it across every test class in that collection.
    /// </summary>
    [Collection("site")]
    public class ClassifyAreaPageTests
    {
        private readonly SiteFixture site;

        /// <summary>
        /// xUnit passes in the shared fixture; the constructor only keeps it.
        /// </summary>
        public ClassifyAreaPageTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void ClassifyListShowsTreeMovesAndDeletes()
        {
            // Tree built here: p under the root with children a and b, plus one area and one
            // centre under a, so that deleting a later shows the cascade.
            int p = NewClassify();
            int a = NewClassify(p), b = NewClassify(p);
            int area = NewArea(a);
            int centre = NewCentre(a, area);

            string html = site.Get("console_learningClassify.aspx");
            // The list renders a checkbox named ItemIDCollection per classify, so finding b's id
            // shows the nested child appears in the tree.
            Assert.Contains("name=\"ItemIDCollection\" value=\"" + b + "\"", html);
            // Only one classify has parent 0, the root that every NewClassify call hangs under.
            Assert.Single(DataProvider.LearningClassifyDAO.GetInfoList(0));
            Assert.Equal("全部分类", DataProvider.LearningClassifyDAO.GetFirstInfo().ItemName);

            // Subtract=True moves b up one place; the page answers with a redirect, seen as 302
            // Found because the client does not follow redirects.
            Assert.Equal(HttpStatusCode.Found, SiteFixture.Client.GetAsync(site.BaseUrl + "/cms/console_learningClassify.aspx?ItemID=" + b + "&Subtract=True").Result.StatusCode);
            // After the move b comes before its former elder sibling a under p.
            Assert.Equal(new ArrayList { b, a }, DataProvider.LearningClassifyDAO.GetItemIDArrayListByParentID(0, p));

            // Deleting a through the page also removes the area and centre filed under it.
            Assert.Contains("分类删除成功", site.Get("console_learningClassify.aspx?Delete=true&ItemIDCollection=" + a));
            Assert.Null(DataProvider.LearningClassifyDAO.GetInfo(a));
            Assert.Null(DataProvider.LearningAreaDAO.GetInfo(area));
            Assert.Null(DataProvider.LearningCentreDAO.GetContentInfo(centre));
        }

        [Fact]
        public void ClassifyAddAndRenameRefuseRepeatedIndexNameAndOwnParent()
        {
            int p = NewClassify();
            string indexName = Unique("idx");
            // ItemID=0 opens the page in add mode, and parentItemID preselects p as the parent.
            string page = "console_learningClassifyAdd.aspx?PublishmentSystemID=0&ItemID=0&parentItemID=" + p + "&ReturnUrl=x";
            string html = site.Get(page);
            // The post reuses the hidden fields of the GET above and overrides the visible inputs
            // and the submit button.
            Assert.Contains("分类添加成功", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", p.ToString(), "ItemName", "新分类", "ItemIndexName", indexName, "Submit", "确 定")));
            // p has just one child at this point, so index 0 is the classify that was added.
            LearningClassifyInfo added = (LearningClassifyInfo)DataProvider.LearningClassifyDAO.GetInfoList(p)[0];
            Assert.Equal("新分类", added.ItemName);

            // Posting the same ItemIndexName again under a different name is refused as a repeated
            // index name.
            Assert.Contains("分类编码已存在", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", p.ToString(), "ItemName", "又一个", "ItemIndexName", indexName, "Submit", "确 定")));

            page = "console_learningClassifyAdd.aspx?PublishmentSystemID=0&ItemID=" + added.ItemID + "&ReturnUrl=x";
            html = site.Get(page);
            // In edit mode the classify may keep its own index name; the page reports the same
            // success text as for an add.
            Assert.Contains("分类添加成功", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", p.ToString(), "ItemName", "改名", "ItemIndexName", indexName, "Submit", "确 定")));
            Assert.Equal("改名", DataProvider.LearningClassifyDAO.GetInfo(added.ItemID).ItemName);

            page = "console_learningClassifyAdd.aspx?PublishmentSystemID=0&ItemID=" + p + "&parentItemID=" + p + "&ReturnUrl=x";
            html = site.Get(page);
            // Choosing p as its own parent is refused.
            Assert.Contains("不成为自己的下级", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", p.ToString(), "ItemName", "改名", "ItemIndexName", Unique("i"), "Submit", "确 定")));

            int q = NewClassify();
            page = "console_learningClassifyAdd.aspx?PublishmentSystemID=0&ItemID=" + p + "&parentItemID=" + q + "&ReturnUrl=x";
            // Moving p under a new top-level classify q is accepted.
            Assert.Contains("分类添加成功", site.PostBackText(page, site.Get(page), SiteFixture.Fields("ParentItemID", q.ToString(), "ItemName", "移到", "ItemIndexName", Unique("i"), "Submit", "确 定")));
            // The descendant's ParentsPath is rewritten too, from root,p to root,q,p.
            Assert.Equal(RootID + "," + q + "," + p, DataProvider.LearningClassifyDAO.GetInfo(added.ItemID).ParentsPath);
        }

        [Fact]
        public void AreaListShowsTreeWithCountsMovesAndDeletes()
        {
            // Tree: x and y at the top of classify c, x1 under x, and one centre in x1.
            int c = NewClassify();
            int x = NewArea(c), y = NewArea(c);
            int x1 = NewArea(c, x);
            NewCentre(c, x1);

            string html = site.Get("console_learningArea.aspx?LearningClassifyID=" + c);
            Assert.Contains("name=\"ItemIDCollection\" value=\"" + x1 + "\"", html);
            // The row for x1 shows its name followed by a cell with its centre count, here 1.
            Assert.Contains(DataProvider.LearningAreaDAO.GetInfo(x1).ItemName + "</td><td>1</td>", html);

            Assert.Equal(HttpStatusCode.Found, SiteFixture.Client.GetAsync(site.BaseUrl + "/cms/console_learningArea.aspx?ItemID=" + y + "&LearningClassifyID=" + c + "&Subtract=True").Result.StatusCode);
            // GetItemIDArrayListByParentID(0, 0, c) lists the top-level areas of c; y now precedes
            // x.
            Assert.Equal(new ArrayList { y, x }, DataProvider.LearningAreaDAO.GetItemIDArrayListByParentID(0, 0, c));

            // Deleting x through the page removes its sub-area x1 as well.
            Assert.Contains("区域删除成功", site.Get("console_learningArea.aspx?LearningClassifyID=" + c + "&Delete=true&ItemIDCollection=" + x));
            Assert.Null(DataProvider.LearningAreaDAO.GetInfo(x1));
        }

        [Fact]
        public void AreaAddAndEditRefuseRepeatedNameRootClassifyAndOwnParent()
        {
            int c = NewClassify();
            int top = NewArea(c);
            string page = "console_learningAreaAdd.aspx?PublishmentSystemID=0&ItemID=0&LearningClassifyID=" + c + "&ReturnUrl=x";
            string html = site.Get(page);
            // An area is added with the existing area top as its parent, via the ParentItemID and
            // tbItemName inputs.
            Assert.Contains("区域添加成功", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", top.ToString(), "tbItemName", "东区", "Submit", "确 定")));
            // top has only the new child, so it is the first id returned.
            int added = (int)DataProvider.LearningAreaDAO.GetItemIDArrayListByParentID(0, top, c)[0];
            Assert.Equal("东区", DataProvider.LearningAreaDAO.GetInfo(added).ItemName);

            // The same name is refused even at the top level (ParentItemID 0), not only under the
            // same parent.
            Assert.Contains("区域名称已存在", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", "0", "tbItemName", "东区", "Submit", "确 定")));
            // Surrounding spaces do not get a repeated name past the check.
            Assert.Contains("区域名称已存在", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", "0", "tbItemName", " 东区 ", "Submit", "确 定")));

            string rootPage = "console_learningAreaAdd.aspx?PublishmentSystemID=0&ItemID=0&LearningClassifyID=" + RootID + "&ReturnUrl=x";
            // Adding an area directly under the root classify is refused with a request to choose
            // a classify.
            Assert.Contains("请选择分类", site.PostBackText(rootPage, site.Get(rootPage), SiteFixture.Fields("tbItemName", Unique("区"), "Submit", "确 定")));

            page = "console_learningAreaAdd.aspx?PublishmentSystemID=0&ItemID=" + added + "&LearningClassifyID=" + c + "&ReturnUrl=x";
            html = site.Get(page);
            // Editing the added area with itself as parent is refused.
            Assert.Contains("不成为自己的下级", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", added.ToString(), "tbItemName", "东区", "Submit", "确 定")));
            // The same page html is posted again, moving the area to the top level (0) and
            // renaming it.
            Assert.Contains("区域修改成功", site.PostBackText(page, html, SiteFixture.Fields("ParentItemID", "0", "tbItemName", "西区", "Submit", "确 定")));
            Assert.Equal(0, DataProvider.LearningAreaDAO.GetInfo(added).ParentID);
        }

        [Fact]
        public void AreaPageAnswersTheLookUpsAsJson()
        {
            int c = NewClassify();
            int top = NewArea(c), child = NewArea(c, top);
            // Both centres lie in child, which sits under top; only near, at latitude 30.55, is
            // expected back from the paged and distance lookups.
            int near = NewCentre(c, child, lat: "30.55");
            NewCentre(c, child, lat: "30.60");

            // JavaScriptSerializer turns a JSON array into object[] of Dictionary<string, object>;
            // this helper picks one property from each element.
            object[] ids(object json, string name) => ((object[])json).Cast<Dictionary<string, object>>().Select(item => item[name]).ToArray();
            string query = "console_learningArea.aspx?ClassifyID=" + c + "&AreaPID=" + top + "&AreaID=0";
            // getlist=1 with AreaPID=top and AreaID=0 returns every centre below top, here both.
            Assert.Equal(2, ((object[])site.GetJson(query + "&getlist=1")).Length);
            // getlist=2 pages the same list; with PageNum=1 and PageIndex=1 only near is returned.
            Assert.Equal(new object[] { near }, ids(site.GetJson(query + "&getlist=2&PageNum=1&PageIndex=1"), "LearningCentreID"));
            Assert.Contains(c, ids(site.GetJson("console_learningArea.aspx?getclassifylist=1"), "ItemID"));
            // getarealist=1 returns only the top-level areas of the classify, so child is left
            // out.
            Assert.Equal(new object[] { top }, ids(site.GetJson("console_learningArea.aspx?getarealist=1&ClassifyID=" + c), "ItemID"));
            // getarealist=2 returns the direct children of ParentID.
            Assert.Equal(new object[] { child }, ids(site.GetJson("console_learningArea.aspx?getarealist=2&ParentID=" + top), "ItemID"));
            // The distance search around 30.5, 114.3 with Raidus=20000 is expected to return only
            // near.
            Assert.Equal(new object[] { near }, ids(site.GetJson("console_learningArea.aspx?getsharkList=1&ClassifyID=" + c + "&Lat=30.5&Lon=114.3&Raidus=20000"), "LearningCentreID"));
        }
    }
}
