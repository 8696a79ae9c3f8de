using System;
using System.Collections;
using System.Data;
using System.Text;
using BaiRong.Core.Data;
using BaiRong.Model;

namespace BaiRong.Core.Data.Provider
{
    public interface ITreeDAO
    {
        TreeBaseItem GetItemInfo(int publishmentSystemID, int itemID);

        string GetItemName(int publishmentSystemID, int itemID);

        void UpdateTaxis(int publishmentSystemID, int itemID, bool isSubtract);

        ArrayList GetItemIDArrayListByParentID(int publishmentSystemID, int parentID);

        void UpdateContentNum(int publishmentSystemID, int itemID, int contentNum);

        ArrayList GetItemIndexNameArrayList(int publishmentSystemID);
    }

    //树形表：各项按 Taxis 先序排列（上级在前，同级按顺序），ParentsPath 为上级ID列表，ChildrenCount 为后代数量
    public class TreeDAO : DataProviderBase, ITreeDAO
    {
        public const string PARM_ITEM_ID = "@ItemID";
        public const string PARM_PARENT_ID = "@ParentID";
        public const string PARM_IS_LAST_ITEM = "@IsLastItem";
        public const string PARM_TAXIS = "@Taxis";
        public const string PARM_PUBLISHMENT_SYSTEM_ID = "@PublishmentSystemID";

        private readonly string tableName;
        private readonly string taxisGroupColumn;

        //taxisGroupColumn：Taxis 在此列相同的各项内编号（区域表按分类）
        public TreeDAO(string tableName, string taxisGroupColumn = "PublishmentSystemID")
        {
            this.tableName = tableName;
            this.taxisGroupColumn = taxisGroupColumn;
        }

        private ArrayList GetIntArrayList(string sqlString)
        {
            ArrayList arraylist = new ArrayList();
            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                while (rdr.Read())
                {
                    arraylist.Add(Convert.ToInt32(rdr[0]));
                }
                rdr.Close();
            }
            return arraylist;
        }

        public TreeBaseItem GetItemInfo(int publishmentSystemID, int itemID)
        {
            // The lookup is by ItemID alone.
            return GetItemInfo(string.Format("SELECT * FROM {0} WHERE ItemID = {1}", tableName, itemID));
        }

        private TreeBaseItem GetItemInfo(string sqlString)
        {
            TreeBaseItem info = null;
            using (IDataReader rdr = ExecuteReader(sqlString))
            {
                if (rdr.Read())
                {
                    info = new TreeBaseItem();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                }
                rdr.Close();
            }
            return info;
        }

        public string GetItemName(int publishmentSystemID, int itemID)
        {
            TreeBaseItem info = GetItemInfo(publishmentSystemID, itemID);
            return info == null ? string.Empty : info.ItemName;
        }

        //上级为 parentsPath 所指之项的所有后代中最大的 Taxis
        public int GetMaxTaxisByParentPath(string parentsPath)
        {
            // The ",%" keeps path "1,2" from matching "1,23". An equal path matches direct
            // children, the prefix matches deeper ones.
            return BaiRongDataProvider.DatabaseDAO.GetIntResult(string.Format("SELECT MAX(Taxis) FROM {0} WHERE ParentsPath = '{1}' OR ParentsPath LIKE '{1},%'", tableName, parentsPath));
        }

        public ArrayList GetItemIDArrayListForDescendant(int itemID)
        {
            // An ItemID with no row makes info null and throws.
            TreeBaseItem info = GetItemInfo(0, itemID);
            return GetIntArrayList(string.Format("SELECT ItemID FROM {0} WHERE ParentsPath = '{1}' OR ParentsPath LIKE '{1},%' ORDER BY Taxis", tableName, info.OwnPath));
        }

        public ArrayList GetItemIDArrayListByParentID(int publishmentSystemID, int parentID)
        {
            return GetIntArrayList(string.Format("SELECT ItemID FROM {0} WHERE ParentID = {1} AND PublishmentSystemID = {2} ORDER BY Taxis", tableName, parentID, publishmentSystemID));
        }

        public ArrayList GetItemIndexNameArrayList(int publishmentSystemID)
        {
            ArrayList arraylist = new ArrayList();
            using (IDataReader rdr = ExecuteReader(string.Format("SELECT ItemIndexName FROM {0} WHERE PublishmentSystemID = {1} AND ItemIndexName <> ''", tableName, publishmentSystemID)))
            {
                while (rdr.Read())
                {
                    arraylist.Add(rdr.GetString(0));
                }
                rdr.Close();
            }
            return arraylist;
        }

        public void UpdateContentNum(int publishmentSystemID, int itemID, int contentNum)
        {
            ExecuteNonQuery(string.Format("UPDATE {0} SET ContentNum = {1} WHERE ItemID = {2}", tableName, contentNum, itemID));
        }

        //同一上级下（每组内）Taxis 最大者为最后一项
        public void UpdateIsLastItem(int parentID)
        {
            // Clears the flag first so a former last item is reset. The second statement flags,
            // per group, the child with no later sibling.
            ExecuteNonQuery(string.Format("UPDATE {0} SET IsLastItem = 'False' WHERE ParentID = {1}; UPDATE {0} SET IsLastItem = 'True' WHERE ParentID = {1} AND NOT EXISTS (SELECT * FROM {0} T WHERE T.ParentID = {1} AND T.{2} = {0}.{2} AND T.Taxis > {0}.Taxis)", tableName, parentID, taxisGroupColumn));
        }

        public void UpdateSubtractChildrenCount(string parentsPath, int subtractNum)
        {
            if (!string.IsNullOrEmpty(parentsPath))
            {
                ExecuteNonQuery(string.Format("UPDATE {0} SET ChildrenCount = ChildrenCount - {1} WHERE ItemID IN ({2})", tableName, subtractNum, parentsPath));
            }
        }

        //某项移到另一上级后，重新统计原上级与新上级（及其上级）的后代数量
        public void UpdateItemNum(TreeBaseItem prevParentInfo, TreeBaseItem nextParentInfo)
        {
            foreach (TreeBaseItem parentInfo in new TreeBaseItem[] { prevParentInfo, nextParentInfo })
            {
                if (parentInfo == null) continue;
                StringBuilder builder = new StringBuilder();
                string path = string.Empty;
                // Walks the own path from the root down. For "1,4,9" the prefixes "1", "1,4" and
                // "1,4,9" recount items 1, 4 and 9.
                foreach (string id in parentInfo.OwnPath.Split(','))
                {
                    path = path.Length == 0 ? id : path + "," + id;
                    builder.AppendFormat("UPDATE {0} SET ChildrenCount = (SELECT COUNT(*) FROM {0} WHERE ParentsPath = '{1}' OR ParentsPath LIKE '{1},%') WHERE ItemID = {2};", tableName, path, id);
                }
                ExecuteNonQuery(builder.ToString());
                UpdateIsLastItem(parentInfo.ItemID);
            }
        }

        //每组（taxisGroupColumn 相同之项）内从 1 起按先序连续编号，同级保持原有顺序
        public void UpdateWholeTaxisByPublishmentSystemID(int publishmentSystemID)
        {
            ArrayList itemIDs = new ArrayList();
            Hashtable taxis = new Hashtable();
            Hashtable parents = new Hashtable();
            Hashtable children = new Hashtable();
            Hashtable groups = new Hashtable();
            // Ordering by Taxis, then ItemID, keeps the existing sibling order in each children
            // list and breaks ties by ID.
            using (IDataReader rdr = ExecuteReader(string.Format("SELECT ItemID, ParentID, Taxis, {2} FROM {0} WHERE PublishmentSystemID = {1} ORDER BY Taxis, ItemID", tableName, publishmentSystemID, taxisGroupColumn)))
            {
                while (rdr.Read())
                {
                    int itemID = Convert.ToInt32(rdr[0]);
                    itemIDs.Add(itemID);
                    parents[itemID] = Convert.ToInt32(rdr[1]);
                    taxis[itemID] = Convert.ToInt32(rdr[2]);
                    groups[itemID] = Convert.ToInt32(rdr[3]);
                    if (children[parents[itemID]] == null) children[parents[itemID]] = new ArrayList();
                    ((ArrayList)children[parents[itemID]]).Add(itemID);
                }
                rdr.Close();
            }
            StringBuilder builder = new StringBuilder();
            Hashtable lastTaxis = new Hashtable();
            foreach (int itemID in itemIDs)
            {
                // Items whose parent is not in this site's set, including ParentID 0, start a
                // subtree.
                if (!taxis.ContainsKey(parents[itemID]))
                {
                    // Counters are kept per group. A missing entry converts to 0, so each group
                    // starts at 1.
                    lastTaxis[groups[itemID]] = UpdateWholeTaxis(itemID, Convert.ToInt32(lastTaxis[groups[itemID]]), taxis, children, builder);
                }
            }
            // Only changed rows are written; an already consecutive order issues no SQL.
            if (builder.Length > 0)
            {
                ExecuteNonQuery(builder.ToString());
            }
        }

        /// <summary>
        /// Numbers the item, then its subtree in pre-order, and returns the last number used.
        /// Example: root 1, child A 2, A's child 3, child B 4; it returns 4. Recursion depth equals
        /// tree depth.
        /// </summary>
        private int UpdateWholeTaxis(int itemID, int previousTaxis, Hashtable taxis, Hashtable children, StringBuilder builder)
        {
            int theTaxis = previousTaxis + 1;
            if ((int)taxis[itemID] != theTaxis)
            {
                builder.AppendFormat("UPDATE {0} SET Taxis = {1} WHERE ItemID = {2};", tableName, theTaxis, itemID);
            }
            if (children[itemID] != null)
            {
                foreach (int childID in (ArrayList)children[itemID])
                {
                    theTaxis = UpdateWholeTaxis(childID, theTaxis, taxis, children, builder);
                }
            }
            return theTaxis;
        }

        //本项及其后代的 Taxis 减少 subtractNum
        public void SetTaxisSubtract(int itemID, string parentsPath, int subtractNum)
        {
            SetTaxis(itemID, parentsPath, -subtractNum);
        }

        public void SetTaxisAdd(int itemID, string parentsPath, int addNum)
        {
            SetTaxis(itemID, parentsPath, addNum);
        }

        /// <summary>
        /// Moves the item and every row whose ParentsPath equals parentsPath or starts with it plus
        /// a comma. UpdateTaxis passes the item's own path.
        /// </summary>
        private void SetTaxis(int itemID, string parentsPath, int num)
        {
            ExecuteNonQuery(string.Format("UPDATE {0} SET Taxis = Taxis + ({1}) WHERE ItemID = {2} OR ParentsPath = '{3}' OR ParentsPath LIKE '{3},%'", tableName, num, itemID, parentsPath));
        }

        //与前一项（isSubtract）或后一项同级交换位置，各带其后代
        public void UpdateTaxis(int publishmentSystemID, int itemID, bool isSubtract)
        {
            TreeBaseItem selectedInfo = GetItemInfo(publishmentSystemID, itemID);
            if (selectedInfo == null) return;
            // Renumbering first makes Taxis consecutive, which the block arithmetic below needs.
            UpdateWholeTaxisByPublishmentSystemID(selectedInfo.PublishmentSystemID);
            selectedInfo = GetItemInfo(publishmentSystemID, itemID);

            TreeBaseItem otherInfo = GetItemInfo(string.Format("SELECT TOP 1 * FROM {0} WHERE ParentID = {1} AND PublishmentSystemID = {2} AND Taxis {3} {4} ORDER BY Taxis {5}", tableName, selectedInfo.ParentID, selectedInfo.PublishmentSystemID, isSubtract ? "<" : ">", selectedInfo.Taxis, isSubtract ? "DESC" : "ASC"));
            // With no sibling in that direction, nothing changes.
            if (otherInfo == null) return;

            int direction = isSubtract ? -1 : 1;
            // Each block moves by the other's size, ChildrenCount + 1. Example: selected block 5–6
            // and previous sibling block 2–4; selected moves -3 to 2–3, the other moves +2 to 4–6.
            SetTaxis(selectedInfo.ItemID, selectedInfo.OwnPath, direction * (otherInfo.ChildrenCount + 1));
            SetTaxis(otherInfo.ItemID, otherInfo.OwnPath, -direction * (selectedInfo.ChildrenCount + 1));
            UpdateIsLastItem(selectedInfo.ParentID);
        }
    }
}
