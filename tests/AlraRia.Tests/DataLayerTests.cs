/*
 * Tests the learning DAOs directly against the shared database, with no site involved. Classify
 * trees keep pre-order Taxis numbers, ParentsPath, ParentsCount, descendant ChildrenCount and
 * IsLastItem correct through insert, move and delete. Area trees keep their ordering within each
 * classify. Deleting a classify cascades to its sub-classifies, areas and centres, and ContentNum
 * follows centres as they are added, moved and deleted. Centre lookups filter by area subtree,
 * bounding box and page, and names are unique within a classify.
 */
using System.Collections;
using System.Linq;
using Xunit;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;
using static AlraRia.Tests.TestDatabase;

namespace AlraRia.Tests
{
    public class DataLayerTests
    {
        /// <summary>
        /// Returns null once the classify is deleted, which the delete assertions rely on.
        /// </summary>
        private static LearningClassifyInfo Classify(int id)
        {
            return DataProvider.LearningClassifyDAO.GetInfo(id);
        }

        private static LearningAreaInfo Area(int id)
        {
            return DataProvider.LearningAreaDAO.GetInfo(id);
        }

        /// <summary>
        /// Turns a DAO result list into centre names so whole lists, order included, can be
        /// compared.
        /// </summary>
        private static string[] Names(ArrayList centres)
        {
            return centres.Cast<LearningCentreInfo>().Select(info => info.LearningCentreName).ToArray();
        }

        [Fact]
        public void ClassifyTreeKeepsPreOrderPathsAndCountsThroughInsertMoveAndDelete()
        {
            ILearningClassifyDAO dao = DataProvider.LearningClassifyDAO;
            // The root count is read first because other tests in the shared database have already
            // added classifies.
            int rootChildren = Classify(RootID).ChildrenCount;
            int p = NewClassify();
            int a = NewClassify(p);
            int b = NewClassify(p);
            int a1 = NewClassify(a);

            // Taxis is a pre-order position, so a subtree follows its parent: relative to p, a=1,
            // a1=2 (under a), b=3.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { a, a1, b }.Select(id => Classify(id).Taxis - Classify(p).Taxis));
            Assert.Equal(RootID + "," + p + "," + a, Classify(a1).ParentsPath);
            // ParentsCount is the number of ids in ParentsPath: root, p, a gives 3.
            Assert.Equal(3, Classify(a1).ParentsCount);
            // ChildrenCount counts all descendants, a, b and a1, not only direct children.
            Assert.Equal(3, Classify(p).ChildrenCount);
            // The root gains 4: p, a, b and a1.
            Assert.Equal(rootChildren + 4, Classify(RootID).ChildrenCount);
            Assert.True(Classify(b).IsLastItem);
            Assert.False(Classify(a).IsLastItem);

            // true moves b up before a; a's subtree moves with it, so a1 still follows a directly.
            dao.UpdateTaxis(0, b, true);
            Assert.Equal(new ArrayList { b, a }, dao.GetItemIDArrayListByParentID(0, p));
            Assert.Equal(Classify(a).Taxis + 1, Classify(a1).Taxis);
            Assert.True(Classify(a).IsLastItem);
            dao.UpdateTaxis(0, b, false);
            Assert.Equal(new ArrayList { a, b }, dao.GetItemIDArrayListByParentID(0, p));

            // Deleting a removes a1, drops p to 1 descendant and the root by 2, and closes the
            // Taxis gap so b follows p.
            dao.Delete(a);
            Assert.Null(Classify(a1));
            Assert.Equal(1, Classify(p).ChildrenCount);
            Assert.Equal(rootChildren + 2, Classify(RootID).ChildrenCount);
            Assert.Equal(Classify(p).Taxis + 1, Classify(b).Taxis);
        }

        //编辑页保存区域：上级区域不变
        private static void EditArea(int id)
        {
            // Only the name changes; the parent and position stay as they are.
            LearningAreaInfo info = Area(id);
            info.ItemName = Unique("改名");
            DataProvider.LearningAreaDAO.Update(info);
        }

        [Fact]
        public void AreaTreeMovesAndDeletesWithSubAreas()
        {
            ILearningAreaDAO dao = DataProvider.LearningAreaDAO;
            int c = NewClassify(), other = NewClassify();
            int x = NewArea(c);
            int y = NewArea(c);
            int x1 = NewArea(c, x);
            // Areas in a second classify show that moves and deletes in c leave them alone.
            ArrayList otherAreas = new ArrayList { NewArea(other), NewArea(other), NewArea(other) };

            // An area's ParentsPath holds area ids only; x1 under top-level x gives just "x".
            Assert.Equal(x.ToString(), Area(x1).ParentsPath);
            Assert.Equal(1, Area(x).ChildrenCount);
            Assert.True(Area(y).IsLastItem);

            // Renaming y first shows an edit does not disturb the moves that follow.
            EditArea(y);
            // For areas false moves x down, past y, carrying x1 along.
            dao.UpdateTaxis(0, c, x, false);
            Assert.Equal(new ArrayList { y, x }, dao.GetItemIDArrayListByParentID(0, 0, c));
            Assert.Equal(Area(x).Taxis + 1, Area(x1).Taxis);
            // IsLastItem is kept per classify: x is now last in c, while the last area of other
            // keeps its flag.
            Assert.True(Area(x).IsLastItem && Area((int)otherAreas[2]).IsLastItem);
            dao.UpdateTaxis(0, c, x, true);
            Assert.Equal(new ArrayList { x, y }, dao.GetItemIDArrayListByParentID(0, 0, c));
            // Area Taxis counts within the classify from 1, in pre-order: x=1, x1=2, y=3.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { x, x1, y }.Select(id => Area(id).Taxis));

            EditArea(x);
            Assert.Equal(new ArrayList { x, y }, dao.GetItemIDArrayListByParentID(0, 0, c));
            // Moving the last area down leaves the order unchanged.
            dao.UpdateTaxis(0, c, y, false);
            Assert.Equal(new ArrayList { x, y }, dao.GetItemIDArrayListByParentID(0, 0, c));
            Assert.Equal(Area(x).Taxis + 1, Area(x1).Taxis);

            // Deleting x takes x1 with it and leaves the areas of other in their order.
            dao.Delete(x);
            Assert.Null(Area(x1));
            Assert.Equal(new ArrayList { y }, dao.GetItemIDArrayListByParentID(0, 0, c));
            Assert.Equal(otherAreas, dao.GetItemIDArrayListByParentID(0, 0, other));

            //不属于任何分类的顶级区域
            Assert.True(Area(dao.Insert(0, 0, Unique("区域"), string.Empty)).Taxis > 0);
        }

        [Fact]
        public void DeletingAClassifyDeletesItsSubClassifiesAreasAndCentres()
        {
            int c = NewClassify();
            int sub = NewClassify(c);
            int area = NewArea(sub);
            int centre = NewCentre(sub, area);

            // One delete at the top clears the whole branch, down to the centre in an area of the
            // sub-classify.
            DataProvider.LearningClassifyDAO.Delete(c);

            Assert.Null(Classify(sub));
            Assert.Null(Area(area));
            Assert.Null(DataProvider.LearningCentreDAO.GetContentInfo(centre));
        }

        [Fact]
        public void ContentNumFollowsCentreAddMoveAndDelete()
        {
            int c1 = NewClassify(), c2 = NewClassify();
            int a1 = NewArea(c1), a2 = NewArea(c2);
            int x = NewCentre(c1, a1);
            int y = NewCentre(c1, a1);
            Assert.Equal(2, Classify(c1).ContentNum);
            Assert.Equal(2, Area(a1).ContentNum);

            // TranslateContent takes ids as strings and moves the centres to classify c2 and area
            // a2; both old and new counts are updated.
            DataProvider.LearningCentreDAO.TranslateContent(new ArrayList { x.ToString() }, c2, a2);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Classify(c1).ContentNum, Area(a1).ContentNum, Classify(c2).ContentNum, Area(a2).ContentNum });

            DataProvider.LearningCentreDAO.Delete(y);
            // Both delete overloads update ContentNum, the single id and the list of string ids.
            DataProvider.LearningCentreDAO.Delete(new ArrayList { x.ToString() });
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Classify(c1).ContentNum, Area(a1).ContentNum, Classify(c2).ContentNum, Area(a2).ContentNum });
        }

        [Fact]
        public void CentreQueriesFilterByAreaTreeBoxAndPage()
        {
            int c = NewClassify();
            // top has child, which has grand; other is a separate top-level area.
            int top = NewArea(c), child = NewArea(c, top), grand = NewArea(c, child), other = NewArea(c);
            // Default coordinates 30.5, 114.3; child at 30.55 stays inside the box below, grand at
            // 31.5 falls outside.
            int first = NewCentre(c, top, name: "top" + c);
            NewCentre(c, child, lat: "30.55", name: "child" + c);
            NewCentre(c, grand, lat: "31.5", name: "grand" + c);
            NewCentre(c, other, name: "other" + c);

            // An area id with 0 as the last argument returns the whole subtree of top, in insert
            // order.
            Assert.Equal(new[] { "top" + c, "child" + c, "grand" + c }, Names(DataProvider.LearningCentreDAO.GetInfoList(c, top, 0)));
            // A non-zero last argument narrows the result to that one area, so grand under child
            // is not included.
            Assert.Equal(new[] { "child" + c }, Names(DataProvider.LearningCentreDAO.GetInfoList(c, top, child)));
            // The box is latitude 30.4–30.6 and longitude 114.2–114.4, so top, child and other are
            // inside it.
            Assert.Equal(new[] { "top" + c, "child" + c, "other" + c }, Names(DataProvider.LearningCentreDAO.GetInfoList(c, 30.4, 30.6, 114.2, 114.4)));

            // first is already first; moving it up twice keeps it first, as the pages below show.
            DataProvider.LearningCentreDAO.UpdateTaxisToUp(c, first);
            DataProvider.LearningCentreDAO.UpdateTaxisToUp(c, first);
            // Going by the results, the last two arguments are page size 2 and page number 1, then
            // 2 for the third centre.
            Assert.Equal(new[] { "top" + c, "child" + c }, Names(DataProvider.LearningCentreDAO.GetInfoListByPage(c, top, 0, 2, 1)));
            Assert.Equal(new[] { "grand" + c }, Names(DataProvider.LearningCentreDAO.GetInfoListByPage(c, top, 0, 2, 2)));
        }

        [Fact]
        public void NamesAreUniqueWithinAClassify()
        {
            int c = NewClassify(), other = NewClassify();
            int area = NewArea(c);
            int centre = NewCentre(c, area, name: "same" + c);

            Assert.True(DataProvider.LearningCentreDAO.IsExists(c, 0, "same" + c));
            // Passing the centre's own id excludes it from the check, so an edit may keep its
            // name.
            Assert.False(DataProvider.LearningCentreDAO.IsExists(c, centre, "same" + c));
            Assert.False(DataProvider.LearningCentreDAO.IsExists(other, 0, "same" + c));
            // Area names are also checked per classify; the same name is free in other.
            Assert.True(DataProvider.LearningAreaDAO.IsExists(Area(area).ItemName, c));
            Assert.False(DataProvider.LearningAreaDAO.IsExists(Area(area).ItemName, other));
        }
    }
}
