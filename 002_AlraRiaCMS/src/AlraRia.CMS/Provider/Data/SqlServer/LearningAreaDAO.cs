/*
 * Stores learning areas as a tree in the alraria_LearningArea table. Each row keeps its parent ID,
 * a comma-separated ParentsPath of ancestor IDs, a depth (ParentsCount), a ChildrenCount, a Taxis
 * sort number and an IsLastItem flag. Inserts take path, depth and Taxis from the parent row read
 * through GetInfo, then open a Taxis slot, write the row, bump the ancestors' counts and reset
 * IsLastItem among the siblings, all in one transaction. Update and Delete recompute or repair the
 * same fields, and TaxisSubtract and TaxisAdd swap an item with its neighbouring sibling. The
 * remaining methods are read-only lookups of single rows, sibling lists and name chains.
 */
using System;
using System.Collections;
using System.Data;
using BaiRong.Core;
using BaiRong.Controls;
using BaiRong.Core.Data;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;
using AlraRia.CMS.Controls;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.Provider.Data.SqlServer
{
	public class LearningAreaDAO : TreeDAO, ILearningAreaDAO
	{
		public const string TABLE_NAME = "alraria_LearningArea";

        /// <summary>
        /// Parameter name bound in the sibling lookups of TaxisSubtract and TaxisAdd, which filter
        /// on LearningClassifyID as well as site and parent.
        /// </summary>
        public const string PARM_LEARNING_CLASSIFY_ID = "@LearningClassifyID";

        public LearningAreaDAO() : base(TABLE_NAME, "LearningClassifyID") { }

        /// <summary>
        /// Fills in the derived tree fields of info and writes the row. The caller owns the
        /// transaction and must commit or roll it back. Example: a parent with ItemID 7 and
        /// ParentsPath "1,3" gives the child the path "1,3,7" and a ParentsCount one higher than
        /// the parent's.
        /// </summary>
        private void Insert(LearningAreaInfo parentInfo, LearningAreaInfo info, IDbTransaction trans)
		{

			if (parentInfo != null)
			{
                if (parentInfo.ParentsPath.Length == 0)
                {
                    info.ParentsPath = parentInfo.ItemID.ToString();
                }
                else
                {
                    info.ParentsPath = parentInfo.ParentsPath + "," + parentInfo.ItemID;
                }
                info.ParentsCount = parentInfo.ParentsCount + 1;

                // A result of 0 means nothing was found, so the new row goes right after the
                // parent itself. A parent with Taxis 5 gives 6; otherwise the new row takes the
                // returned maximum plus one.
                int parentsMaxTaxis = GetMaxTaxisByParentPath(info.ParentsPath);
                if (parentsMaxTaxis == 0)
                {
                    parentsMaxTaxis = parentInfo.Taxis;
                }
                info.Taxis = parentsMaxTaxis + 1;
			}
			else
			{
                // A top-level row has an empty path and sorts after the current highest sibling
                // with the same ParentID and LearningClassifyID. ParentsCount keeps whatever value
                // info already holds.
                info.ParentsPath = string.Empty;
                info.Taxis = GetMaxTaxis(info.ParentID, info.LearningClassifyID) + 1;
			}

			
			info.BeforeExecuteNonQuery();

            IDbDataParameter[] parms = null;
            // Builds a parameterised INSERT from the attribute set; parms is filled to match the
            // placeholders.
            string SQL_INSERT = BaiRongDataProvider.TableStructureDAO.GetInsertSqlString(info.Attributes, TABLE_NAME, out parms);

            // On Oracle the statement is replaced by a fixed column list that draws ItemID from
            // the table's sequence. It still uses the parms built above, so the placeholder names
            // must match the generated ones.
            if (DataBaseType == EDatabaseType.Oracle)
            {
                SQL_INSERT = "INSERT INTO alraria_LearningArea (ItemID, ItemName, ItemIndexName,IntemCord, ParentID, ParentsPath, ParentsCount, ChildrenCount, ContentNum, LearningClassifyID, PublishmentSystemID, Enabled, IsLastItem, Taxis, AddDate,UserName) VALUES (alraria_LearningArea_SEQ.NEXTVAL, @ItemName, @ItemIndexName,@IntemCord, @ParentID, @ParentsPath, @ParentsCount, @ChildrenCount, @ContentNum, @LearningClassifyID, @PublishmentSystemID, @Enabled, @IsLastItem, @Taxis, @AddDate,@UserName)";
            }

			// update taxis of other content except current content, taxis=taxis+1
            if (info.ParentID > 0)
			{
				// Runs before the insert so that every existing row at or after the new Taxis in
				// the same site and classify moves down by one, leaving the slot free. Top-level
				// rows (ParentID 0) skip this shift.
				string SQL_UPDATE_TAXIS = string.Format("UPDATE {2} SET Taxis = Taxis + 1 WHERE (Taxis >= {0}) AND (PublishmentSystemID = {1} and LearningClassifyID={3} )", 
                    info.Taxis, info.PublishmentSystemID,TABLE_NAME,info.LearningClassifyID);
                base.ExecuteNonQuery(trans, SQL_UPDATE_TAXIS);
			}

            base.ExecuteNonQuery(trans, SQL_INSERT, parms);

            // Reads the new ItemID back on the same transaction; both public Insert overloads
            // return this value.
            info.ItemID = BaiRongDataProvider.DatabaseDAO.GetSequence(trans, TABLE_NAME);

            if (info.ParentsPath != null && info.ParentsPath.Length > 0)
			{
                // Every ancestor listed in the path is incremented, not only the direct parent, so
                // ChildrenCount counts all descendants. Example: path "1,3,7" adds one to rows 1,
                // 3 and 7. Delete later subtracts the removed row count in the same way.
                string SQL_UPDATE = "UPDATE " + TABLE_NAME + " SET ChildrenCount = ChildrenCount + 1 WHERE ItemID in (" + info.ParentsPath + ")";
                base.ExecuteNonQuery(trans, SQL_UPDATE);
			}

            // Clears IsLastItem on every sibling first. The next statement then marks only the one
            // with the highest Taxis. Flags are stored as bool.ToString() text.
            string psql = "UPDATE " + TABLE_NAME + " SET IsLastItem = @IsLastItem WHERE ParentID = @ParentID AND LearningClassifyID = " + info.LearningClassifyID;
            IDbDataParameter[] parameters = new IDbDataParameter[] {
                GetParameter(PARM_IS_LAST_ITEM,EDataType.VarChar, 18, false.ToString()),
                GetParameter(PARM_PARENT_ID,EDataType.Integer, info.ParentID)
            };
            base.ExecuteNonQuery(trans, psql, parameters);

            psql = string.Format("UPDATE {2} SET IsLastItem = '{0}' WHERE (ItemID IN (SELECT TOP 1 ItemID FROM {2} WHERE ParentID = {1} AND LearningClassifyID = {3} ORDER BY Taxis DESC))", true.ToString(), info.ParentID, TABLE_NAME, info.LearningClassifyID);
            if (DataBaseType == EDatabaseType.Oracle)
            {
                // Oracle has no TOP, so the single highest-Taxis sibling is picked with ROWNUM
                // over an ordered subquery.
                psql = string.Format("UPDATE {2} SET IsLastItem = '{0}' WHERE (ItemID IN (\nSELECT ItemID FROM (\n    SELECT ItemID FROM {2} WHERE ParentID = {1} AND LearningClassifyID = {3} ORDER BY Taxis DESC\n) WHERE ROWNUM <= 1\n))", true.ToString(), info.ParentID, TABLE_NAME, info.LearningClassifyID);
            }
            base.ExecuteNonQuery(trans, psql);
		}

		/// <summary>
		/// Creates an enabled row stamped with the current time and returns its new ItemID.
		/// LearningClassifyID keeps its default. When no row matches parentID, GetInfo returns null
		/// and the row is placed as top-level. The parent is read before the connection is opened.
		/// </summary>
		public int Insert(int publishmentSystemID, int parentID, string itemName, string itemIndexName)
		{
            LearningAreaInfo info = new LearningAreaInfo();
			info.ParentID = parentID;
			info.PublishmentSystemID = publishmentSystemID;
			info.ItemName = itemName;
			info.ItemIndexName = itemIndexName;
			info.AddDate = System.DateTime.Now;
			info.Enabled = true;

            LearningAreaInfo parentInfo = this.GetInfo(parentID);
            using (IDbConnection conn = this.GetConnection())
			{
				conn.Open();
				// All writes of the private Insert share this transaction. Any failure rolls them
				// back and rethrows, so the Taxis shift and the count updates never persist
				// without the row.
				using (IDbTransaction trans = conn.BeginTransaction())
				{
					try
					{
						this.Insert(parentInfo, info, trans);
						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
			}

			return info.ItemID;
		}

        /// <summary>
        /// Returns 0 and writes nothing when a site is given but ParentID is 0. Top-level rows for
        /// a site are therefore not created through this overload.
        /// </summary>
        public int Insert(LearningAreaInfo info)
        {
            if (info.PublishmentSystemID > 0 && info.ParentID == 0)
            {
                return 0;
            }
            using (IDbConnection conn = this.GetConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        LearningAreaInfo parentInfo = this.GetInfo(info.ParentID);
                        this.Insert(parentInfo, info, trans);

                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }

            return info.ItemID;
        }

        /// <summary>
        /// Saves info, recomputing path, depth and Taxis from the new parent in the same way as the
        /// private Insert. The stored row is read first only to compare parents, and both parents
        /// are fetched through GetItemInfo for the item-count update.
        /// </summary>
        public void Update(LearningAreaInfo info)
		{
            LearningAreaInfo oldInfo = this.GetInfo(info.ItemID);

            // prev parent
            TreeBaseItem prevParentInfo = this.GetItemInfo(info.PublishmentSystemID, oldInfo.ParentID);
            TreeBaseItem nextParentInfo = this.GetItemInfo(info.PublishmentSystemID, info.ParentID);

            if (nextParentInfo != null)
            {
                if (nextParentInfo.ParentsPath.Length == 0)
                {
                    info.ParentsPath = nextParentInfo.ItemID.ToString();
                }
                else
                {
                    info.ParentsPath = nextParentInfo.ParentsPath + "," + nextParentInfo.ItemID;
                }
                info.ParentsCount = nextParentInfo.ParentsCount + 1;

                int parentsMaxTaxis = GetMaxTaxisByParentPath(info.ParentsPath);
                if (parentsMaxTaxis == 0)
                {
                    parentsMaxTaxis = nextParentInfo.Taxis;
                }
                info.Taxis = parentsMaxTaxis + 1;
            }
            else
            {
                info.ParentsPath = string.Empty;
                info.Taxis = GetMaxTaxis(info.ParentID, info.LearningClassifyID) + 1;
            }
            // When the parent is unchanged, the item keeps its stored Taxis and the value computed
            // above is discarded, so only a move to another parent changes position.
            if (oldInfo.ParentID == info.ParentID)
            {
                info.Taxis = oldInfo.Taxis;
            }

            info.BeforeExecuteNonQuery();

			IDbDataParameter[] parms = null;
            string SQL_UPDATE = BaiRongDataProvider.TableStructureDAO.GetUpdateSqlString(info.Attributes, TABLE_NAME, out parms);

			// Runs without a transaction and writes only this row. Other rows' Taxis values are
			// not shifted by this method.
			base.ExecuteNonQuery(SQL_UPDATE, parms);

			if (oldInfo.ParentID != info.ParentID)
			{
                // Only a parent change triggers UpdateItemNum, which is given the old and the new
                // parent.
                this.UpdateItemNum(prevParentInfo, nextParentInfo);
			}
		}

        /// <summary>
        /// Highest Taxis among children of parentID. The classify filter applies only when
        /// learningClassifyID is positive; with 0 or less, siblings of every classify and site are
        /// included.
        /// </summary>
        private int GetMaxTaxis(int parentID, int LearningClassifyID)
        {
            string SQL_SELECT = string.Empty;

            if (LearningClassifyID > 0)
            {
                SQL_SELECT = string.Format("SELECT MAX(Taxis) FROM {0} WHERE LearningClassifyID = {1} and ParentID={2} ", TABLE_NAME,
                    LearningClassifyID,parentID);
            }
            else
            {
                SQL_SELECT = string.Format("SELECT MAX(Taxis) FROM {0} WHERE ParentID={1} ", TABLE_NAME, parentID);
            }

            return BaiRongDataProvider.DatabaseDAO.GetIntResult(SQL_SELECT);
        }


        /// <summary>
        /// Returns null when no row has this ItemID. Otherwise the columns are copied into the
        /// info's attributes by name.
        /// </summary>
        public LearningAreaInfo GetInfo(int itemID)
		{
			string SQL_WHERE = string.Format("WHERE ItemID = {0}", itemID);

            string SQL_SELECT = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TABLE_NAME, "*", SQL_WHERE);

            LearningAreaInfo info = null;

            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
			{
				if (rdr.Read())
				{
                    info = new LearningAreaInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
				}
				rdr.Close();
			}

			return info;
        }

        /// <summary>
        /// Builds the info from column ordinals 0 to 14 of SELECT *, so it depends on the table's
        /// column order and needs at least 15 columns. Returns null when no row matches.
        /// </summary>
        public LearningAreaInfo GetInfoByNew(int itemID)
        {
            string SQL_WHERE = string.Format("WHERE ItemID = {0}", itemID);

            string SQL_SELECT = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TABLE_NAME, "*", SQL_WHERE);

            LearningAreaInfo info = null;

            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                if (rdr.Read())
                {
                    info = new LearningAreaInfo(rdr.GetInt32(0), 
                        rdr.GetString(1),
                        rdr.GetString(2),
                        rdr.GetInt32(3), 
                        rdr.GetString(4),
                        rdr.GetInt32(5),
                        rdr.GetInt32(6),
                        rdr.GetInt32(7), 
                        rdr.GetInt32(8), 
                        rdr.GetInt32(9), 
                        TranslateUtils.ToBool(rdr.GetValue(10).ToString()),
                        TranslateUtils.ToBool(rdr.GetString(11)),
                        rdr.GetInt32(12),
                        TranslateUtils.ToDateTime(rdr.GetValue(13).ToString()),
                        rdr.GetValue(14).ToString()
                        );
                      
                }
                rdr.Close();
            }

            return info;
        }


        /// <summary>
        /// Removes the item together with its descendants and closes the Taxis gap. The descendant
        /// lookup runs only when ChildrenCount is positive.
        /// </summary>
        public void Delete(int itemID)
		{
            LearningAreaInfo info = this.GetInfo(itemID);
            
            ArrayList arraylist = new ArrayList();
			if (info.ChildrenCount > 0)
			{
                arraylist = this.GetItemIDArrayListForDescendant(itemID);
			}
			arraylist.Add(itemID);

			// One DELETE covers the whole subtree. removedNum is the affected row count and drives
			// both the Taxis shift and the ancestor count update.
			string SQL_DELETE=string.Format("DELETE FROM {1} WHERE ItemID IN ({0})",TranslateUtils.ObjectCollectionToSqlInStringWithoutQuote(arraylist),TABLE_NAME);
			int removedNum = 0;
			using (IDbConnection conn = this.GetConnection())
			{
				conn.Open();
				using (IDbTransaction trans = conn.BeginTransaction())
				{
					try
					{
						removedNum = base.ExecuteNonQuery(trans, SQL_DELETE);

						// Later rows in the same site and classify move up by the number removed.
						// Example: a subtree at Taxis 10, 11 and 12 gives removedNum 3, so the row
						// at 13 becomes 10.
						string SQL_UPDATE_TAXIS = string.Format("UPDATE {3} SET Taxis = Taxis - {0} WHERE (Taxis > {1}) AND (PublishmentSystemID = {2} and LearningClassifyID={4})", removedNum, info.Taxis, info.PublishmentSystemID, TABLE_NAME, info.LearningClassifyID);
						base.ExecuteNonQuery(trans, SQL_UPDATE_TAXIS);

						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
			}

            // Both repairs run after the commit and outside the transaction. IsLastItem is
            // recomputed among the former siblings, and removedNum is subtracted from every
            // ancestor in the path.
            this.UpdateIsLastItem(info.ParentID);

			this.UpdateSubtractChildrenCount(info.ParentsPath, removedNum);
        }


        /// <summary>
        /// Deletes every row of the classify in one statement, without adjusting Taxis, IsLastItem
        /// or ChildrenCount elsewhere.
        /// </summary>
        public void DeleteByClassifyID(int classifyID)
        {
            string SQL_DELETE = string.Format("DELETE FROM {1} WHERE LearningClassifyID = ({0})", classifyID, TABLE_NAME);
            base.ExecuteNonQuery(SQL_DELETE);
        }


       
		/// <summary>
		/// Creates the default top-level row only when the site has no rows under parent 0. It
		/// returns the new ItemID, or 0 when rows already exist.
		/// </summary>
		public int SetDefaultInfo(int publishmentSystemID)
		{
			int itemID = 0;
			if (this.GetItemIDArrayListByParentID(publishmentSystemID, 0).Count == 0)
			{
                itemID = this.Insert(publishmentSystemID, 0, "全部分类", "全部分类");
			}
			return itemID;
		}

        /// <summary>
        /// First row with ParentID 0 that the database returns. There is no ORDER BY and no site or
        /// classify filter, so the row chosen among several roots is not fixed.
        /// </summary>
        public LearningAreaInfo GetFirstInfo()
        {
            string SQL_WHERE = string.Format("WHERE ParentID = 0");

            string SQL_SELECT = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TABLE_NAME, "*", SQL_WHERE);

            LearningAreaInfo info = null;

            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                if (rdr.Read())
                {
                    info = new LearningAreaInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, info);
                }
                rdr.Close();
            }

            return info;
        }

        /// <summary>
        /// True when any row in the classify has this exact name. The name is bound as
        /// NVarChar(255), and null is treated as an empty string.
        /// </summary>
        public bool IsExists(string itemName, int learningClassifyID)
        {
            bool isExists = false;
            string SQL_WHERE = string.Format("WHERE ItemName = @ItemName and LearningClassifyID={0}", learningClassifyID);

            string SQL_SELECT = BaiRongDataProvider.TableStructureDAO.GetSelectSqlString(TABLE_NAME, "*", SQL_WHERE);

            IDbDataParameter[] parms = new IDbDataParameter[]
            {
                base.GetParameter("@ItemName", EDataType.NVarChar, 255, itemName ?? string.Empty)
            };

            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT, parms))
            {
                if (rdr.Read())
                {
                    isExists = true;
                }
                rdr.Close();
            }

            return isExists;
        }

        /// <summary>
        /// IDs of the direct children in Taxis order. The finally block disposes the reader even if
        /// reading throws.
        /// </summary>
        public ArrayList GetItemIDArrayListByParentID(int publishmentSystemID, int parentID, int learningClassifyID)
		{
			string SQL_SELECT=string.Empty;

			SQL_SELECT = string.Format(@"SELECT ItemID
FROM {2}
WHERE (ParentID = {1}) AND PublishmentSystemID = {0} and LearningClassifyID={3}
ORDER BY Taxis",
                publishmentSystemID, parentID, TABLE_NAME, learningClassifyID);

			ArrayList idArrayList = new ArrayList();
            IDataReader rdr = base.ExecuteReader(SQL_SELECT);
			try 
			{
				while (rdr.Read()) 
				{
					int itemID = Convert.ToInt32(rdr[0]);				
					idArrayList.Add(itemID);
				}
				rdr.Close();
			}
			finally 
			{
				if (rdr != null)
					rdr.Dispose();
			}
			return idArrayList;
		}

        /// <summary>
        /// Builds a hyphen-joined name chain from the top ancestor down to the item by recursing on
        /// the parent, one query per level. Example: item C under B under A gives "A-B-C". Returns
        /// an empty string when no row matches. Ordinal 1 is read as the name and ordinal 3 as the
        /// parent ID.
        /// </summary>
        public string getArea(int publishmentSystemID, int itemID)
        {
            string SQL_SELECT = string.Empty;

            SQL_SELECT = string.Format(@"SELECT * FROM {2} WHERE   PublishmentSystemID = {0} and ItemID={1} ORDER BY Taxis",
                publishmentSystemID, itemID, TABLE_NAME);

            string area = "";
            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                while (rdr.Read())
                {
                    int ParentID = Convert.ToInt32(rdr[3]); // 父ID
                    area = rdr[1].ToString();
                    if (ParentID != 0)
                    {
                        area = getArea(publishmentSystemID, ParentID) + "-" + area;
                    }
                }
                rdr.Close();
            }
            return area;
        }



        /// <summary>
        /// Chooses the direction: isSubtract moves the item before its previous sibling, otherwise
        /// after its next one.
        /// </summary>
        public void UpdateTaxis(int publishmentSystemID,int learningClassifyID, int itemID, bool isSubtract)
		{
			if (isSubtract)
			{
                TaxisSubtract(publishmentSystemID, learningClassifyID, itemID);
			}
			else
			{
                TaxisAdd(publishmentSystemID, learningClassifyID, itemID);
			}
		}

        /// <summary>
        /// Swaps the item with the sibling just before it. The whole site is renumbered first, and
        /// the item is re-read so that its Taxis reflects that renumbering.
        /// </summary>
        public void TaxisSubtract(int publishmentSystemID, int learningClassifyID, int selectedItemID)
		{
            LearningAreaInfo selectedInfo = GetInfo(selectedItemID);
            if (selectedInfo == null) return;

			UpdateWholeTaxisByPublishmentSystemID(selectedInfo.PublishmentSystemID);
			selectedInfo = GetInfo(selectedItemID);

			int lowerID = 0;
			int lowerChildrenCount = 0;
			string lowerParentsPath = "";

			// Previous sibling: the highest Taxis below the item's, with the same parent, site and
			// classify. The query uses SQL Server TOP syntax and has no Oracle branch here.
			string SQL_SELECT = string.Format(@"SELECT TOP 1 ItemID, ChildrenCount, ParentsPath
FROM {0}
WHERE (ParentID = @ParentID) AND (ItemID <> @ItemID) AND (Taxis < @Taxis) AND (PublishmentSystemID = @PublishmentSystemID and LearningClassifyID=@LearningClassifyID)
ORDER BY Taxis DESC", TABLE_NAME);

            IDbDataParameter[] parms = new IDbDataParameter[] 
					{
						base.GetParameter(PARM_PARENT_ID, EDataType.Integer, selectedInfo.ParentID),
						base.GetParameter(PARM_ITEM_ID, EDataType.Integer, selectedInfo.ItemID),
						base.GetParameter(PARM_TAXIS, EDataType.Integer, selectedInfo.Taxis),
						base.GetParameter(PARM_PUBLISHMENT_SYSTEM_ID, EDataType.Integer, selectedInfo.PublishmentSystemID),
                        base.GetParameter(PARM_LEARNING_CLASSIFY_ID, EDataType.Integer, learningClassifyID)
					};

            IDataReader rdr = base.ExecuteReader(SQL_SELECT, parms);
			try 
			{
				if (rdr.Read()) 
				{
					lowerID = Convert.ToInt32(rdr[0]);
					lowerChildrenCount = Convert.ToInt32(rdr[1]);
					lowerParentsPath =rdr.GetValue(2).ToString();
				}
				else
				{
					// No earlier sibling means the item is already first, so nothing changes. The
					// finally block still disposes the reader.
					return;
				}
				rdr.Close();
			}
			finally 
			{
				if (rdr != null)
					rdr.Dispose();
			}


			// Paths that include the node itself, handed to the Set helpers to identify each
			// subtree block.
			string topParentsPath = "";
			if (lowerParentsPath == "")
			{
				topParentsPath = lowerID.ToString();
			}
			else
			{
				topParentsPath = lowerParentsPath + "," + lowerID.ToString();
			}

			string selectedParentsPath = "";
			if (selectedInfo.ParentsPath == "")
			{
				selectedParentsPath = selectedInfo.ItemID.ToString();
			}
			else
			{
				selectedParentsPath = selectedInfo.ParentsPath + "," + selectedInfo.ItemID.ToString();
			}

			// Each block moves by the size of the other block, which is the other node's
			// ChildrenCount plus itself. Example: a previous sibling with 2 descendants gives 3
			// for the selected block, and a selected item with 1 descendant gives 2 for the
			// sibling's block.
			SetTaxisSubtract(selectedItemID, selectedParentsPath, lowerChildrenCount + 1);

            SetTaxisAdd(lowerID, topParentsPath, selectedInfo.ChildrenCount + 1);

            // The last-item flag may change after a swap, so it is recomputed for the siblings.
            UpdateIsLastItem(selectedInfo.ParentID);
		}

        /// <summary>
        /// Mirror of TaxisSubtract. It finds the sibling with the lowest Taxis above the item's and
        /// returns early when the item is already last.
        /// </summary>
        public void TaxisAdd(int publishmentSystemID, int learningClassifyID, int selectedItemID)
		{
            LearningAreaInfo selectedInfo = GetInfo(selectedItemID);
            if (selectedInfo == null) return;

			UpdateWholeTaxisByPublishmentSystemID(selectedInfo.PublishmentSystemID);
			selectedInfo = GetInfo(selectedItemID);

            int topID = 0;
            int topChildrenCount = 0;
            string topParentsPath = "";

			string SQL_SELECT = string.Format(@"SELECT TOP 1 ItemID, ChildrenCount, ParentsPath
FROM {0}
WHERE (ParentID = @ParentID) AND (ItemID <> @ItemID) AND (Taxis > @Taxis) AND (PublishmentSystemID = @PublishmentSystemID and LearningClassifyID=@LearningClassifyID)
ORDER BY Taxis", TABLE_NAME);

            IDbDataParameter[] parms = new IDbDataParameter[] 
					{
						base.GetParameter(PARM_PARENT_ID, EDataType.Integer, selectedInfo.ParentID),
						base.GetParameter(PARM_ITEM_ID, EDataType.Integer, selectedInfo.ItemID),
						base.GetParameter(PARM_TAXIS, EDataType.Integer, selectedInfo.Taxis),
						base.GetParameter(PARM_PUBLISHMENT_SYSTEM_ID, EDataType.Integer, selectedInfo.PublishmentSystemID),
                        base.GetParameter(PARM_LEARNING_CLASSIFY_ID, EDataType.Integer, learningClassifyID)
					};

            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT, parms))
            {
                if (rdr.Read())
                {
                    topID = Convert.ToInt32(rdr[0]);
                    topChildrenCount = Convert.ToInt32(rdr[1]);
                    topParentsPath = rdr.GetValue(2).ToString();
                }
                else
                {
                    return;
                }
                rdr.Close();
            }

			string lowerParentsPath = string.Empty;
			if (topParentsPath == string.Empty)
			{
				lowerParentsPath = topID.ToString();
			}
			else
			{
				lowerParentsPath = topParentsPath + "," + topID.ToString();
			}

			string selectedParentsPath = string.Empty;
			if (selectedInfo.ParentsPath == string.Empty)
			{
				selectedParentsPath = selectedInfo.ItemID.ToString();
			}
			else
			{
				selectedParentsPath = selectedInfo.ParentsPath + "," + selectedInfo.ItemID.ToString();
			}

            // The selected block moves down by the next sibling's subtree size, and that sibling's
            // block moves up by the selected subtree size.
            SetTaxisAdd(selectedItemID, selectedParentsPath, topChildrenCount + 1);

            SetTaxisSubtract(topID, lowerParentsPath, selectedInfo.ChildrenCount + 1);

            UpdateIsLastItem(selectedInfo.ParentID);
		}


        /// <summary>
        /// Top-level rows ordered by Taxis. The classify filter applies only when
        /// LearningClassifyID is positive, and there is no site filter.
        /// </summary>
        public ArrayList getParentArea(int LearningClassifyID)
        {
            ArrayList arraylist = new ArrayList();
            string SQL_SELECT = string.Empty;

            string classifyWhere = "";
            if (LearningClassifyID > 0)
            {
                classifyWhere = " and LearningClassifyID = " + LearningClassifyID;
            }

            SQL_SELECT = string.Format(@"SELECT * FROM {0} WHERE ParentID=0 {1} ORDER BY Taxis",
                TABLE_NAME, classifyWhere);
            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                while (rdr.Read())
                {
                    LearningAreaInfo loc = new LearningAreaInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, loc);
                    arraylist.Add(loc);
                }
                rdr.Close();
            }
            return arraylist;
        }

        /// <summary>
        /// Direct children of parentID in Taxis order, across all sites and classifies.
        /// </summary>
        public ArrayList getChildArea(int parentID)
        {
            ArrayList arraylist = new ArrayList();
            string SQL_SELECT = string.Empty;

            SQL_SELECT = string.Format(@"SELECT * FROM {0} WHERE ParentID = {1} ORDER BY Taxis",
                TABLE_NAME, parentID);
            using (IDataReader rdr = base.ExecuteReader(SQL_SELECT))
            {
                while (rdr.Read())
                {
                    LearningAreaInfo loc = new LearningAreaInfo();
                    BaiRongDataProvider.DatabaseDAO.ReadResultsToExtendedAttributes(rdr, loc);
                    arraylist.Add(loc);
                }
                rdr.Close();
            }
            return arraylist;
        }	
	
	}
}
