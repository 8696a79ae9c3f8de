using System;
using System.Collections;
using System.Data;
using BaiRong.Core;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.Provider.Data.SqlServer
{
    /// <summary>
    /// Data access for the learning classify tree. Taxis is numbered within each
    /// PublishmentSystemID, the default group column of TreeDAO.
    /// </summary>
    public class LearningClassifyDAO : TreeDAO, ILearningClassifyDAO
    {
        public const string TABLE_NAME = "alraria_LearningClassify";

        public LearningClassifyDAO() : base(TABLE_NAME) { }

        //放在上级的最后一个后代之后，其后各项 Taxis 加一
        private void SetParent(LearningClassifyInfo info, TreeBaseItem parentInfo, IDbTransaction trans)
        {
            if (parentInfo != null)
            {
                info.ParentsPath = parentInfo.OwnPath;
                info.ParentsCount = parentInfo.ParentsCount + 1;
                // The item goes right after the parent's last descendant. The parent's own Taxis
                // is the floor when it has no descendants. Example: parent at 5 with descendants
                // up to 8 gives 9.
                info.Taxis = Math.Max(GetMaxTaxisByParentPath(info.ParentsPath), parentInfo.Taxis) + 1;
                // Opens a gap by shifting every row at or after the new position. This runs before
                // the row is written, so the new row itself is not shifted.
                string SQL_UPDATE_TAXIS = string.Format("UPDATE {0} SET Taxis = Taxis + 1 WHERE Taxis >= {1} AND PublishmentSystemID = {2}", TABLE_NAME, info.Taxis, info.PublishmentSystemID);
                // Update passes no transaction, so the shift commits on its own connection.
                if (trans != null) base.ExecuteNonQuery(trans, SQL_UPDATE_TAXIS); else base.ExecuteNonQuery(SQL_UPDATE_TAXIS);
            }
            else
            {
                info.ParentsPath = string.Empty;
                info.ParentsCount = 0;
                // A root goes after the largest Taxis in the whole table, not only in its own
                // site.
                info.Taxis = BaiRongDataProvider.DatabaseDAO.GetIntResult(string.Format("SELECT MAX(Taxis) FROM {0}", TABLE_NAME)) + 1;
            }
        }

        public int Insert(int publishmentSystemID, int parentID, string itemName, string itemIndexName)
        {
            LearningClassifyInfo info = new LearningClassifyInfo();
            info.ParentID = parentID;
            info.PublishmentSystemID = publishmentSystemID;
            info.ItemName = itemName;
            info.ItemIndexName = itemIndexName;
            info.AddDate = DateTime.Now;
            info.Enabled = true;
            return this.Insert(info);
        }

        public int Insert(LearningClassifyInfo info)
        {
            // Read outside the transaction. A ParentID with no row, including 0, makes the item a
            // root.
            LearningClassifyInfo parentInfo = this.GetInfo(info.ParentID);
            using (IDbConnection conn = this.GetConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // Must run before the insert. It fills ParentsPath, which the
                        // ChildrenCount step below relies on, and it opens the Taxis gap before
                        // the new row exists.
                        this.SetParent(info, parentInfo, trans);
                        info.BeforeExecuteNonQuery();
                        IDbDataParameter[] parms = null;
                        string SQL_INSERT = BaiRongDataProvider.TableStructureDAO.GetInsertSqlString(info.Attributes, TABLE_NAME, out parms);
                        base.ExecuteNonQuery(trans, SQL_INSERT, parms);
                        // Read on the same transaction so the sequence reflects the row just
                        // inserted.
                        info.ItemID = BaiRongDataProvider.DatabaseDAO.GetSequence(trans, TABLE_NAME);
                        if (info.ParentsPath.Length > 0)
                        {
                            // ParentsPath is a comma list of IDs placed straight into IN, so every
                            // ancestor's descendant count grows by one.
                            base.ExecuteNonQuery(trans, string.Format("UPDATE {0} SET ChildrenCount = ChildrenCount + 1 WHERE ItemID IN ({1})", TABLE_NAME, info.ParentsPath));
                        }
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
            // Runs after commit on its own connection. A failure here leaves the insert committed.
            this.UpdateIsLastItem(info.ParentID);
            return info.ItemID;
        }

        public void Update(LearningClassifyInfo info)
        {
            // The item must exist; a null here throws below.
            LearningClassifyInfo oldInfo = this.GetInfo(info.ItemID);
            ArrayList descendantIDs = null;
            TreeBaseItem nextParentInfo = this.GetItemInfo(info.PublishmentSystemID, info.ParentID);
            if (oldInfo.ParentID != info.ParentID)
            {
                // Captured before the row is rewritten, because the lookup matches on the item's
                // stored own path.
                descendantIDs = this.GetItemIDArrayListForDescendant(info.ItemID);
                this.SetParent(info, nextParentInfo, null);
            }

            info.BeforeExecuteNonQuery();
            IDbDataParameter[] parms = null;
            string SQL_UPDATE = BaiRongDataProvider.TableStructureDAO.GetUpdateSqlString(info.Attributes, TABLE_NAME, out parms);
            base.ExecuteNonQuery(SQL_UPDATE, parms);

            if (oldInfo.ParentID != info.ParentID)
            {
                //后代随之改变上级路径与层级，再按先序重排 Taxis
                foreach (int id in descendantIDs)
                {
                    // Swaps the old own-path prefix for the new one. Example: old "1,4", new
                    // "2,4", descendant path "1,4,7" becomes "2,4,7" and ParentsCount 3.
                    string parentsPath = info.OwnPath + this.GetItemInfo(info.PublishmentSystemID, id).ParentsPath.Substring(oldInfo.OwnPath.Length);
                    base.ExecuteNonQuery(string.Format("UPDATE {0} SET ParentsPath = '{1}', ParentsCount = {2} WHERE ItemID = {3}", TABLE_NAME, parentsPath, parentsPath.Split(',').Length, id));
                }
                // SetParent only moved the item itself. Its descendants keep their old Taxis until
                // this renumbering.
                this.UpdateWholeTaxisByPublishmentSystemID(info.PublishmentSystemID);
                // Both the old and the new ancestor chains are recounted, since the subtree size
                // moved between them.
                this.UpdateItemNum(this.GetItemInfo(info.PublishmentSystemID, oldInfo.ParentID), nextParentInfo);
            }
        }

        public LearningClassifyInfo GetInfo(int itemID)
        {
            ArrayList arraylist = this.GetInfoList(string.Format(" AND ItemID = {0}", itemID));
            return arraylist.Count > 0 ? (LearningClassifyInfo)arraylist[0] : null;
        }

        public LearningClassifyInfo GetInfoByNew(int itemID)
        {
            string SQL_SELECT = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TABLE_NAME, "*", string.Format("WHERE ItemID = {0}", itemID));

            LearningClassifyInfo info = null;
            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                if (rdr.Read())
                {
                    // Reads by column position, so the table's column order must match this
                    // constructor. A NULL in an integer column throws.
                    info = new LearningClassifyInfo(rdr.GetInt32(0), rdr.GetString(1), rdr.GetString(2), rdr.GetInt32(3), rdr.GetString(4), rdr.GetInt32(5), rdr.GetInt32(6), rdr.GetInt32(7), rdr.GetInt32(8), TranslateUtils.ToBool(rdr.GetValue(9).ToString()), TranslateUtils.ToBool(rdr.GetValue(10).ToString()), rdr.GetInt32(11), TranslateUtils.ToDateTime(rdr.GetValue(12).ToString()), rdr.GetValue(13).ToString());
                }
                rdr.Close();
            }
            return info;
        }

        //删除分类及其下级分类，以及这些分类的区域和学习中心
        public void Delete(int itemID)
        {
            LearningClassifyInfo info = this.GetInfo(itemID);
            // Descendants are collected before anything is deleted, while their paths still
            // resolve.
            ArrayList idArrayList = this.GetItemIDArrayListForDescendant(itemID);
            idArrayList.Add(itemID);
            foreach (int id in idArrayList)
            {
                // These run on separate connections before the tree rows go; a later failure
                // leaves them deleted.
                DataProvider.LearningAreaDAO.DeleteByClassifyID(id);
                DataProvider.LearningCentreDAO.DeleteByClassifyID(id);
            }

            // Closes the gap left by the removed subtree, assuming it occupied consecutive Taxis
            // from info.Taxis. Example: item at 4 with descendants at 5 and 6; the row at 7
            // becomes 4.
            base.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE ItemID IN ({1}); UPDATE {0} SET Taxis = Taxis - {2} WHERE Taxis > {3} AND PublishmentSystemID = {4}", TABLE_NAME, TranslateUtils.ObjectCollectionToSqlInStringWithoutQuote(idArrayList), idArrayList.Count, info.Taxis, info.PublishmentSystemID));

            this.UpdateIsLastItem(info.ParentID);
            this.UpdateSubtractChildrenCount(info.ParentsPath, idArrayList.Count);
        }

        public int SetDefaultInfo(int publishmentSystemID)
        {
            int itemID = 0;
            // Creates the root only when the site has no root items. It returns 0 when one already
            // exists.
            if (this.GetItemIDArrayListByParentID(publishmentSystemID, 0).Count == 0)
            {
                itemID = this.Insert(publishmentSystemID, 0, "全部分类", "全部分类");
            }
            return itemID;
        }

        public LearningClassifyInfo GetFirstInfo()
        {
            // First root by Taxis across all sites.
            ArrayList arraylist = this.GetInfoList(0);
            return arraylist.Count > 0 ? (LearningClassifyInfo)arraylist[0] : null;
        }

        public ArrayList GetInfoList(int parentID)
        {
            return this.GetInfoList(string.Format(" AND ParentID = {0}", parentID));
        }

        /// <summary>
        /// whereStr is appended as raw SQL and must start with " AND" or be empty. Ordering by
        /// Taxis gives tree pre-order.
        /// </summary>
        public ArrayList GetInfoList(string whereStr)
        {
            ArrayList arraylist = new ArrayList();
            string SQL_SELECT = string.Format("SELECT * FROM {0} WHERE 1=1 {1} ORDER BY Taxis", TABLE_NAME, whereStr);
            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                while (rdr.Read())
                {
                    LearningClassifyInfo info = new LearningClassifyInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                    info.AfterExecuteReader();
                    arraylist.Add(info);
                }
                rdr.Close();
            }
            return arraylist;
        }
    }
}
