/*
 * Stores learning centres in the alraria_LearningCentre table and keeps the ContentNum counters of
 * their classify and area rows in step. Each insert, update, delete and move recounts the centres
 * of the affected classify and area and writes the totals back, so the counters hold only while
 * writes go through this class. A Taxis value orders the rows: an insert appends at the end, and
 * the up and down moves swap Taxis with the nearest neighbour. Reads build SQL from where-strings
 * and fill LearningCentreInfo objects through the shared extended-attribute reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text;

using BaiRong.Core;
using BaiRong.Core.Data;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;

using AlraRia.CMS.Model;
using AlraRia.CMS.Core;

namespace AlraRia.CMS.Provider.Data.SqlServer
{
    /// <summary>
    /// Connections and the command helpers (GetConnection, ExecuteNonQuery, ExecuteReader,
    /// GetParameter) come from DataProviderBase.
    /// </summary>
    public class LearningCentreDAO : DataProviderBase, ILearningCentreDAO
    {
        public string TableName
        {
            get
            {
                return "alraria_LearningCentre";
            }
        }

        /// <summary>
        /// 添加学习中心
        /// </summary>
        public int Insert(LearningCentreInfo info)
        {
            int itemID = 0;
            // A new centre goes after the current largest Taxis. With a classify ID above zero the
            // maximum is taken within that classify only, so a classify whose highest Taxis is 7
            // gives the new row 8.
            info.Taxis = GetMaxTaxis(info.LearningCentreID, info.LearningClassifyID) + 1;
            // Runs before GetInsertSqlString reads the attributes, so whatever it sets on them
            // ends up in the insert.
            info.BeforeExecuteNonQuery();
            IDbDataParameter[] parameters = null;
            // Builds a parameterised INSERT from the info's attribute collection and returns the
            // parameters through the out argument.
            string sqlString = BaiRongDataProvider.TableStructureDAO.GetInsertSqlString(info.Attributes, this.TableName, out parameters);

            using (IDbConnection conn = GetConnection())
            {
                conn.Open();
                // The insert and the GetSequence read share one transaction. On any failure the
                // insert is rolled back and the exception rethrown, so the counters below are not
                // touched.
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        this.ExecuteNonQuery(trans, sqlString, parameters);

                        itemID = BaiRongDataProvider.DatabaseDAO.GetSequence(trans, this.TableName);

                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
                // Counters are refreshed after the commit by counting rows again rather than by
                // incrementing, so a counter that has drifted is corrected here as well. The
                // classify row supplies the PublishmentSystemID used for both updates.
                int contentNum = this.GetCount(info.LearningClassifyID);
                {
                    LearningClassifyInfo classify = DataProvider.LearningClassifyDAO.GetInfo(info.LearningClassifyID);
                    DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningClassifyID, contentNum);
                    contentNum = this.GetCountByArea(info.LearningAreaID);
                    DataProvider.LearningAreaDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningAreaID, contentNum);
                }

            }

            return itemID;
        }

        //返回分类内的内容数量
        public int GetCount(int LearningClassifyID)
        {
            // Counts every centre in the classify whatever its Enabled value, unlike the
            // parameterless GetCount.
            string sqlString = $"SELECT COUNT(*) AS TotalNum FROM {this.TableName} WHERE (LearningClassifyID = {LearningClassifyID})";

            return BaiRongDataProvider.DatabaseDAO.GetIntResult(sqlString);
        }
        public int GetCountByArea(int LearningAreaID)
        {
            // Counts every centre in the area, for the area's ContentNum.
            string sqlString = $"SELECT COUNT(*) AS TotalNum FROM {this.TableName} WHERE (LearningAreaID = {LearningAreaID})";

            return BaiRongDataProvider.DatabaseDAO.GetIntResult(sqlString);
        }
        /// <summary>
		/// 更新学习中心信息
		/// </summary>
		public void Update(LearningCentreInfo info)
        {
            // The stored row is read before it is overwritten so that the classify and area it
            // used to belong to can be recounted afterwards. A centre moved from classify 3 to
            // classify 5 leaves both 3 and 5 with fresh counts.
            LearningCentreInfo oldInfo = this.GetContentInfo(info.LearningCentreID);
            info.BeforeExecuteNonQuery();

            IDbDataParameter[] parameters = null;

            string sqlString = BaiRongDataProvider.TableStructureDAO.GetUpdateSqlString(info.Attributes, this.TableName, out parameters);

            this.ExecuteNonQuery(sqlString, parameters);


            // Recounts the classify and area the centre now belongs to. The new classify's
            // PublishmentSystemID is also used for the old classify and area.
            int contentNum = this.GetCount(info.LearningClassifyID);
            LearningClassifyInfo classify = DataProvider.LearningClassifyDAO.GetInfo(info.LearningClassifyID);
            DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningClassifyID, contentNum);
            contentNum = this.GetCountByArea(info.LearningAreaID);
            DataProvider.LearningAreaDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningAreaID, contentNum);
            //修改前的分类与区域
            DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, oldInfo.LearningClassifyID, this.GetCount(oldInfo.LearningClassifyID));
            DataProvider.LearningAreaDAO.UpdateContentNum(classify.PublishmentSystemID, oldInfo.LearningAreaID, this.GetCountByArea(oldInfo.LearningAreaID));
        }

        /// <summary>
        /// Moves a centre one step up by swapping its Taxis with the row that has the next larger
        /// Taxis. With a classify ID above zero both rows must be in that classify; otherwise the
        /// neighbour is searched across the whole table. A centre at Taxis 4 whose neighbour sits
        /// at 6 ends at 6, and the neighbour takes 4.
        /// </summary>
        public bool UpdateTaxisToUp(int LearningClassifyID, int contentID)
        {
            string sqlSelect = string.Empty;

            if (LearningClassifyID > 0)
            {
                sqlSelect = $"SELECT TOP 1 LearningCentreID, Taxis FROM {TableName} WHERE ((Taxis > (SELECT Taxis FROM {TableName} WHERE LearningCentreID = {contentID} AND LearningClassifyID = {LearningClassifyID})) AND LearningClassifyID = {LearningClassifyID}) ORDER BY Taxis";
            }
            else
            {
                sqlSelect = $"SELECT TOP 1 LearningCentreID, Taxis FROM {TableName} WHERE ((Taxis > (SELECT Taxis FROM {TableName} WHERE LearningCentreID = {contentID})) ) ORDER BY Taxis";
            }

            int higherID = 0;
            int higherTaxis = 0;
            // TOP 1 with ORDER BY Taxis gives the smallest Taxis above the current one. Only that
            // first row is read.
            using (IDataReader rdr = ExecuteReader(sqlSelect))
            {
                if (rdr.Read())
                {
                    higherID = Convert.ToInt32(rdr[0]);
                    higherTaxis = Convert.ToInt32(rdr[1]);
                }
                rdr.Close();
            }

            // The centre's own Taxis is read separately so the neighbour can be given it after the
            // swap.
            int selectedTaxis = GetTaxis(contentID);

            // higherID stays 0 when no larger Taxis exists. The order is then left unchanged and
            // false is returned.
            if (higherID != 0)
            {
                SetTaxis(contentID, higherTaxis);
                SetTaxis(higherID, selectedTaxis);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of UpdateTaxisToUp. ORDER BY Taxis DESC picks the largest Taxis below the
        /// centre's, and false comes back when the centre already has the smallest Taxis in scope.
        /// </summary>
        public bool UpdateTaxisToDown(int LearningClassifyID, int contentID)
        {
            string sqlSelect = string.Empty;

            if (LearningClassifyID > 0)
            {
                sqlSelect = $"SELECT TOP 1 LearningCentreID, Taxis FROM {TableName} WHERE ((Taxis < (SELECT Taxis FROM {TableName} WHERE (LearningCentreID = {contentID} AND LearningClassifyID = {LearningClassifyID})))  AND LearningClassifyID = {LearningClassifyID}) ORDER BY Taxis DESC";
            }
            else
            {
                sqlSelect = $"SELECT TOP 1 LearningCentreID, Taxis FROM {TableName} WHERE ((Taxis < (SELECT Taxis FROM {TableName} WHERE (LearningCentreID = {contentID})))  ) ORDER BY Taxis DESC";
            }

            int lowerID = 0;
            int lowerTaxis = 0;
            using (IDataReader rdr = ExecuteReader(sqlSelect))
            {
                if (rdr.Read())
                {
                    lowerID = Convert.ToInt32(rdr[0]);
                    lowerTaxis = Convert.ToInt32(rdr[1]);
                }
                rdr.Close();
            }

            int selectedTaxis = GetTaxis(contentID);

            if (lowerID != 0)
            {
                SetTaxis(contentID, lowerTaxis);
                SetTaxis(lowerID, selectedTaxis);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除学习中心
        /// </summary>
        public void Delete(ArrayList deleteIDArrayList)
        {
            LearningCentreInfo info = new LearningCentreInfo();
            int contentNum;
            LearningClassifyInfo classify;
            foreach (string id in deleteIDArrayList)
            {
                info = this.GetContentInfo(TranslateUtils.ToInt(id));
                this.ExecuteNonQuery($"DELETE FROM {TableName} WHERE LearningCentreID = {info.LearningCentreID}");
                contentNum = this.GetCount(info.LearningClassifyID);
                classify = DataProvider.LearningClassifyDAO.GetInfo(info.LearningClassifyID);
                DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningClassifyID, contentNum);
                contentNum = this.GetCountByArea(info.LearningAreaID);
                DataProvider.LearningAreaDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningAreaID, contentNum);

            }
        }
        /// <summary>
        /// 删除学习中心
        /// </summary>
        public void Delete(int LearningCentreID)
        {
            // Read first, because the row's classify and area are needed for the recount once the
            // row is gone.
            LearningCentreInfo info = this.GetContentInfo(LearningCentreID);
            string sqlString = $"DELETE FROM {TableName} WHERE LearningCentreID ={LearningCentreID} ";

            this.ExecuteNonQuery(sqlString);

            int contentNum = this.GetCount(info.LearningClassifyID);
            LearningClassifyInfo classify = DataProvider.LearningClassifyDAO.GetInfo(info.LearningClassifyID);
            DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningClassifyID, contentNum);
            contentNum = this.GetCountByArea(info.LearningAreaID);
            DataProvider.LearningAreaDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningAreaID, contentNum);
        }

        //删除某分类下所有学习中心
        public void DeleteByClassifyID(int classifyID)
        {
            // Removes the rows but does not recount any ContentNum counter, unlike the other
            // deletes.
            string sqlString = $"DELETE FROM {TableName} WHERE LearningClassifyID ={classifyID} ";

            this.ExecuteNonQuery(sqlString);
        }

        /// <summary>
        /// 获取学习中心信息
        /// </summary>
        public LearningCentreInfo GetContentInfo(int contentID)
        {
            // Stays null when no row has this ID.
            LearningCentreInfo info = null;

            string whereString = $"WHERE LearningCentreID = {contentID}";

            string sqlString = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(this.TableName, "*", whereString);

            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                if (rdr.Read())
                {
                    info = new LearningCentreInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                }
                rdr.Close();
            }

            // AfterExecuteReader runs only when a row was found.
            if (info != null)
            {
                info.AfterExecuteReader();
            }
            return info;
        }

        private DataSet GetDataSetByWhereString(string whereString)
        {
            string sqlString = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(this.TableName, "*", whereString);

            return ExecuteDataset(sqlString);
        }

        private IEnumerable GetDataSourceByContentNumAndWhereString(int totalNum, string whereString, string orderByString)
        {
            string sqlString = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(this.TableName, totalNum, "*", whereString, orderByString);

            return (IEnumerable)ExecuteReader(sqlString);
        }

        /// <summary>
        /// 按用户名获取学习中心ID列表
        /// </summary>
        public ArrayList GetContentIDArrayListByUserName(string userName)
        {
            // Returns the IDs as boxed ints, newest AddDate first, with the larger Taxis first
            // among equal dates. The user name is bound as an NVarChar parameter of length 255
            // rather than written into the SQL.
            ArrayList arraylist = new ArrayList();

            string sqlString = $"SELECT LearningCentreID FROM {TableName} WHERE UserName = @UserName ORDER BY AddDate DESC, Taxis DESC";

            var parms = new IDataParameter[]
            {
                GetParameter("@UserName", EDataType.NVarChar, 255, userName)
            };

            using (var rdr = ExecuteReader(sqlString, parms))
            {
                while (rdr.Read())
                {
                    var i = Convert.ToInt32(rdr[0]);
                    arraylist.Add(i);
                }
                rdr.Close();
            }

            return arraylist;
        }

        /// <summary>
        /// Returns 0 when no row has this ID.
        /// </summary>
        private int GetTaxis(int contentID)
        {
            string sqlString = $"SELECT Taxis FROM {TableName} WHERE (LearningCentreID = {contentID})";

            var theTaxis = 0;
            using (var rdr = ExecuteReader(sqlString))
            {
                if (rdr.Read())
                {
                    theTaxis = Convert.ToInt32(rdr[0]);
                }

                rdr.Close();
            }

            return theTaxis;
        }

        /// <summary>
        /// Writes one row's Taxis on its own. The up and down moves call it twice to complete a
        /// swap.
        /// </summary>
        private void SetTaxis(int contentID, int taxis)
        {
            string sqlString = $"UPDATE {TableName} SET Taxis = {taxis} WHERE  LearningCentreID = {contentID}";

            ExecuteNonQuery(sqlString);
        }

        /// <summary>
        /// With a classify ID above zero only rows in that classify count; otherwise the maximum
        /// covers the whole table.
        /// </summary>
        private int GetMaxTaxis(int LearningCentreID, int LearningClassifyID)
        {
            string sqlString = string.Empty;
            if (LearningClassifyID > 0)
            {
                sqlString = $"SELECT MAX(Taxis) FROM {TableName} WHERE  LearningClassifyID = {LearningClassifyID}";
            }
            else
            {
                sqlString = $"SELECT MAX(Taxis) FROM {TableName}  ";
            }
            return BaiRongDataProvider.DatabaseDAO.GetIntResult(sqlString);
        }

        /// <summary>
        /// Names the Taxis column, which the up and down moves and GetInfoList ordering rely on.
        /// </summary>
        public string GetSortFieldName()
        {
            return "Taxis";
        }

        /// <summary>
        /// Converts each element through its string form, so string and numeric IDs are both
        /// accepted before TranslateUtils.ToInt parses them.
        /// </summary>
        private static ArrayList ToIntArrayList(ArrayList idArrayList)
        {
            ArrayList intArrayList = new ArrayList();
            foreach (object id in idArrayList)
            {
                intArrayList.Add(TranslateUtils.ToInt(Convert.ToString(id)));
            }
            return intArrayList;
        }

        /// <summary>
        /// Moves the listed centres to another classify and keeps their area. The rows are loaded
        /// before the UPDATE so that their former classifies are still known. Afterwards the target
        /// classify is recounted, then each former classify once per moved centre, even when
        /// several centres came from the same one.
        /// </summary>
        public void TranslateContent(ArrayList contentIDArrayList, int LearningClassifyID)
        {
            string idInString = TranslateUtils.ObjectCollectionToSqlInStringWithoutQuote(ToIntArrayList(contentIDArrayList));
            ArrayList infoList = GetInfoList($" and LearningCentreID in ({idInString})");

            string sqlString = $"UPDATE {TableName} SET LearningClassifyID = '{LearningClassifyID}' WHERE LearningCentreID IN ({idInString})";

            this.ExecuteNonQuery(sqlString);

            int contentNum = this.GetCount(LearningClassifyID);
            LearningClassifyInfo classify = DataProvider.LearningClassifyDAO.GetInfo(LearningClassifyID);
            DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, LearningClassifyID, contentNum);

            //转移后更新各原分类的内容数量
            foreach (LearningCentreInfo info in infoList)
            {
                classify = DataProvider.LearningClassifyDAO.GetInfo(info.LearningClassifyID);
                // A former classify that no longer exists is skipped.
                if (info != null && classify != null)
                {
                    contentNum = this.GetCount(info.LearningClassifyID);
                    DataProvider.LearningClassifyDAO.UpdateContentNum(classify.PublishmentSystemID, info.LearningClassifyID, contentNum);
                }
            }
        }

        /// <summary>
        /// Moves the listed centres to a new classify and area in one batch. A single SQL string
        /// holds the move and all the recount statements and is sent in one ExecuteNonQuery call.
        /// Here the counters are set by COUNT subqueries inside the SQL rather than through the
        /// classify and area DAOs.
        /// </summary>
        public void TranslateContent(ArrayList contentIDArrayList, int LearningClassifyID, int areaID)
        {
            string idInString = TranslateUtils.ObjectCollectionToSqlInStringWithoutQuote(ToIntArrayList(contentIDArrayList));

            string sqlString = $" UPDATE {TableName} SET LearningClassifyID = '{LearningClassifyID}', LearningAreaID ='{areaID}' WHERE LearningCentreID IN ({idInString}) ; ";

            // Still reads the old classify and area, because the UPDATE built above has not run
            // yet.
            ArrayList learningCentreInfoList = GetInfoList($" and LearningCentreID in ({idInString})");

            StringBuilder builder = new StringBuilder();

            builder.Append(sqlString);
            ArrayList arraylist = new ArrayList();
            foreach (LearningCentreInfo info in learningCentreInfoList)
            {
                // IndexOf compares the boxed ints by value, so two centres from classify 4 produce
                // a single recount of 4.
                if (arraylist.IndexOf(info.LearningClassifyID) == -1)
                {
                    arraylist.Add(info.LearningClassifyID);
                }

            }
            // Each distinct former classify gets a statement that sets its ContentNum to a fresh
            // COUNT of its centres.
            foreach (int classifyID in arraylist)
            {
                builder.Append($" UPDATE alraria_LearningClassify SET ContentNum = (SELECT COUNT(*) AS TotalNum FROM {TableName} WHERE (LearningClassifyID = {classifyID})) WHERE (itemID = {classifyID}) ;");
            }
            arraylist = new ArrayList();
            foreach (LearningCentreInfo info in learningCentreInfoList)
            {
                if (arraylist.IndexOf(info.LearningAreaID) == -1)
                {
                    arraylist.Add(info.LearningAreaID);
                }

            }

            foreach (int id in arraylist)
            {
                builder.Append($" UPDATE alraria_LearningArea SET ContentNum = (SELECT COUNT(*) AS TotalNum FROM {TableName} WHERE (LearningAreaID = ({id}))) WHERE (itemID = {id}) ;");
            }
            // The target classify and area are recounted last. One that also appeared as a former
            // value is recounted twice and ends with the same result.
            builder.Append($" UPDATE alraria_LearningClassify SET ContentNum = (SELECT COUNT(*) AS TotalNum FROM {TableName} WHERE (LearningClassifyID = {LearningClassifyID})) WHERE (itemID = {LearningClassifyID}) ;");
            builder.Append($" UPDATE alraria_LearningArea SET ContentNum = (SELECT COUNT(*) AS TotalNum FROM {TableName} WHERE (LearningAreaID = ({areaID}))) WHERE (itemID = {areaID}) ;");

            this.ExecuteNonQuery(builder.ToString());
        }

        /// <summary>
        /// 根据分类、地区和关键字生成查询语句
        /// </summary>
        public string GetSelectCommand(int publishmentSystemID, int learningClassifyID, string areaID, string keyword)
        {
            string orderByString = " order by AddDate desc";

            StringBuilder builder = new StringBuilder("WHERE 1=1");

            builder.Append($" and PublishmentSystemID = {publishmentSystemID} ");
            // The classify row is needed only for its ParentID in the check below.
            LearningClassifyInfo info = DataProvider.LearningClassifyDAO.GetInfo(learningClassifyID);
            if (info.ParentID != 0)
            {
                builder.Append($" and LearningClassifyID = {learningClassifyID} ");
            }
            // A non-empty areaID matches centres in that area, in its direct children within the
            // given classify, or in the children of those children.
            if (!string.IsNullOrEmpty(areaID))
            {
                int areaIDValue = TranslateUtils.ToInt(areaID);
                builder.Append($" AND (  LearningAreaID IN( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaIDValue} AND LearningClassifyID = {learningClassifyID})");
                builder.Append($" or LearningAreaID in (SELECT ItemID FROM alraria_LearningArea WHERE ParentID in( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaIDValue} AND LearningClassifyID = {learningClassifyID} ))");
                builder.Append($"  or LearningAreaID=  {areaIDValue}");

                builder.Append($" OR LearningAreaID = {areaIDValue} ");
                builder.Append(" )");
            }
            if (!string.IsNullOrEmpty(keyword))
            {
                // Single quotes are doubled before the keyword goes into the LIKE literals. The
                // keyword is matched as a substring of the name, address or phone.
                string safeKeyword = keyword.Replace("'", "''");
                builder.Append($" and ( LearningCentreName like '%{safeKeyword}%' ");
                builder.Append($" or LearningCentreAddress like '%{safeKeyword}%' ");
                builder.Append($" or Phone like '%{safeKeyword}%' )" );
            }

            builder.Append(" ").Append(orderByString);

            return BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TableName, "*", builder.ToString());
        }

        /// <summary>
        /// 根据分类等参数判断同一类型的内容中是否存在该名称的内容
        /// </summary>
        public bool IsExists(int learningClassifyID, int learningCentreID, string learningCentreName)
        {
            // Looks for a centre in the classify with exactly this name. A non-zero
            // learningCentreID leaves that centre out, so an edited centre does not clash with its
            // own stored name. A null name is searched as the empty string.
            bool exists = false;

            string safeName = (learningCentreName ?? string.Empty).Replace("'", "''");
            string whereString = $"WHERE LearningCentreName = '{safeName}' and LearningClassifyID={learningClassifyID}";
            if (learningCentreID != 0)
            {
                whereString += " and LearningCentreID <>" + learningCentreID;
            }

            string sqlString = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(this.TableName, "*", whereString);

            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
            }

            return exists;
        }

        /// <summary>
        /// The where-string is appended after WHERE 1=1, so it must be empty or begin with AND.
        /// Rows come back ordered by Taxis.
        /// </summary>
        public ArrayList GetInfoList(string whereStr)
        {
            ArrayList arraylist = new ArrayList();

            string orderByString = " ORDER BY Taxis";

            string sqlString = $"SELECT * FROM {TableName} WHERE  1=1 ";

            sqlString = sqlString + whereStr + orderByString;

            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                while (rdr.Read())
                {
                    LearningCentreInfo info = new LearningCentreInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                    arraylist.Add(info);
                }
                rdr.Close();
            }

            return arraylist;
        }
        /// <summary>
        /// 搜索范围内所有内容
        /// </summary>
        public ArrayList GetInfoList(int learningClassifyID, int areaParentID, int areaID)
        {
            StringBuilder builder = new StringBuilder();


            if (learningClassifyID > 0)
            {
                builder.Append($" AND LearningClassifyID = {learningClassifyID}");
            }

            if (areaID == 0)
            {
                builder.Append($" AND (  LearningAreaID IN( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaParentID}  ");
                if (learningClassifyID > 0)
                {
                    builder.Append($" AND LearningClassifyID = {learningClassifyID}");
                }
                builder.Append(" )");
                builder.Append($" or LearningAreaID in (SELECT ItemID FROM alraria_LearningArea WHERE ParentID in( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaParentID} ");
                if (learningClassifyID > 0)
                {
                    builder.Append($" AND LearningClassifyID = {learningClassifyID}");
                }
                builder.Append(" ))");
                builder.Append($"  or LearningAreaID=  {areaParentID}");

                if (areaID > 0)
                {
                    builder.Append($" and LearningAreaID = {areaID} ");
                }
                builder.Append(" )");
            }
            else
            {
                builder.Append($" and LearningAreaID = {areaID} ");
            }
            return GetInfoList(builder.ToString());
        }

        /// <summary>
        /// 搜索范围内所有内容
        /// </summary>
        public ArrayList GetInfoList(int learningClassifyID, double minLat, double maxLat, double minLng, double maxLng)
        {
            StringBuilder builder = new StringBuilder();

            if (learningClassifyID > 0)
            {
                builder.Append($" AND LearningClassifyID = {learningClassifyID}");
            }
            builder.Append($" AND (Longitude between '{minLng}' and '{maxLng}' and Latitude between '{minLat}' and '{maxLat}') ");

            return GetInfoList(builder.ToString());
        }
        /// <summary>
        /// 搜索范围内所有内容
        /// </summary>
        public ArrayList GetInfoListByPage(int learningClassifyID, int areaParentID, int areaID,int pageNum,int pageIndex)
        {
            StringBuilder builder = new StringBuilder();


            if (learningClassifyID > 0)
            {
                builder.Append($" AND LearningClassifyID = {learningClassifyID}");
            }

            if (areaID == 0)
            {
                builder.Append($" AND (  LearningAreaID IN( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaParentID}  ");
                if (learningClassifyID > 0)
                {
                    builder.Append($" AND LearningClassifyID = {learningClassifyID}");
                }
                builder.Append(" )");
                builder.Append($" or LearningAreaID in (SELECT ItemID FROM alraria_LearningArea WHERE ParentID in( SELECT ItemID FROM alraria_LearningArea WHERE ParentID= {areaParentID}   ");
                if (learningClassifyID > 0)
                {
                    builder.Append($" AND LearningClassifyID = {learningClassifyID}");
                }
                builder.Append(" )  ");

                builder.Append(" )  ");
                builder.Append($"  or LearningAreaID=  {areaParentID}");

                if (areaID > 0)
                {
                    builder.Append($" and LearningAreaID = {areaID} ");
                }
                builder.Append(" )");
            }
            else
            {
                builder.Append($" and LearningAreaID = {areaID} ");
            }

            ArrayList arraylist = new ArrayList();
            string orderByString = " ORDER BY LearningCentreID";

            // The inner query takes the first pageNum*(pageIndex-1) matching IDs, and MAX gives
            // the last ID before the page, which ISNULL turns into 0 on page 1. The outer TOP
            // pageNum then takes the next matching rows. With pageNum 20 and pageIndex 3 the first
            // 40 IDs are skipped and the 41st to 60th are returned.
            string sqlString = $"SELECT TOP {pageNum} * FROM {TableName} WHERE LearningCentreID >(  SELECT ISNULL(MAX(LearningCentreID),0)  FROM  (  SELECT TOP ({pageNum}*({pageIndex}-1)) LearningCentreID FROM {TableName} where 1=1 {builder.ToString()} ORDER BY LearningCentreID ) A  ) {builder.ToString()}    ";
            sqlString = sqlString + orderByString;
            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                while (rdr.Read())
                {
                    LearningCentreInfo info = new LearningCentreInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                    arraylist.Add(info);
                }
                rdr.Close();
            }

            return arraylist;
        }

        /// <summary>
        /// 获取已启用的学习中心数量
        /// </summary>
        public int GetCount()
        {
            string sqlString = $" select COUNT(*) as num from {TableName} where Enabled='True' ";
            int num = 0;
            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                if (rdr.Read())
                {
                    num = int.Parse(rdr[0].ToString());
                }
                rdr.Close();
            }
            return num;
        }
    }
}
