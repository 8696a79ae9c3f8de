using System.Collections.Generic;
using System.Linq;
using Xunit;
using AlraRia.CMS.Core;
using static AlraRia.Tests.TestDatabase;

namespace AlraRia.Tests
{
    [Collection("site")]
    public class ApiTests
    {
        private readonly SiteFixture site;

        public ApiTests(SiteFixture site)
        {
            this.site = site;
        }

        private List<Dictionary<string, object>> Datalist(string query)
        {
            Dictionary<string, object> answer = site.Api(query);
            Assert.Equal(true, answer["Value"]);
            return ((object[])answer["Datalist"]).Cast<Dictionary<string, object>>().ToList();
        }

        private static object[] Column(List<Dictionary<string, object>> list, string name)
        {
            return list.Select(item => item[name]).ToArray();
        }

        [Fact]
        public void CentresOfAClassifyAndArea()
        {
            int c = NewClassify();
            int top = NewArea(c), child = NewArea(c, top);
            int inChild = NewCentre(c, child), elsewhere = NewCentre(c, NewArea(c));

            Assert.Equal(new object[] { inChild }, Column(Datalist("learningcentrequery&ClassifyID=" + c + "&AreaPID=" + top + "&AreaID=0"), "LearningCentreID"));
            Assert.Equal(new object[] { elsewhere }, Column(Datalist("learningcentrequery&ClassifyID=" + c + "&AreaPID=0&AreaID=" + DataProvider.LearningCentreDAO.GetContentInfo(elsewhere).LearningAreaID), "LearningCentreID"));
        }

        [Fact]
        public void AllClassifies()
        {
            int c = NewClassify();
            NewCentre(c, NewArea(c));

            Dictionary<string, object> item = Datalist("learningcentreclassifyquery").Single(i => (int)i["ItemID"] == c);
            Assert.Equal(DataProvider.LearningClassifyDAO.GetInfo(c).ItemName, item["ItemName"]);
            Assert.Equal(1, item["ContentNum"]);
            Assert.Equal(RootID, item["ParentID"]);
        }

        [Fact]
        public void TopAreasOfAClassifyAndChildAreas()
        {
            int c = NewClassify();
            int top = NewArea(c), child = NewArea(c, top);

            Assert.Equal(new object[] { top }, Column(Datalist("learningcentreareabyclassifyquery&ClassifyID=" + c), "ItemID"));
            Assert.Equal(new object[] { child }, Column(Datalist("learningcentreareabybyparentidquery&ParentID=" + top), "ItemID"));
        }

        [Fact]
        public void CentresNearAPointWithin10Kilometres()
        {
            int c = NewClassify();
            int area = NewArea(c);
            int near = NewCentre(c, area, lat: "30.55");
            NewCentre(c, area, lat: "30.60");
            NewCentre(c, area, lat: "31.50");

            List<Dictionary<string, object>> list = Datalist("learningcentreshark&ClassifyID=" + c + "&Lat=30.5&Lon=114.3&Raidus=20000");
            Assert.Equal(new object[] { near }, Column(list, "LearningCentreID"));
            Assert.Equal("距离5.6千米", list[0]["Distance"]);

            Dictionary<string, object> answer = site.Api("learningcentreshark&ClassifyID=" + c + "&Lat=north&Lon=114.3&Raidus=20000");
            Assert.Equal(false, answer["Value"]);
            Assert.False(string.IsNullOrEmpty((string)answer["Message"]));
        }
    }
}
