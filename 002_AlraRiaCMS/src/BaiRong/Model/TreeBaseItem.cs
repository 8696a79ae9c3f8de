/*
 * Keeps one node of a tree table in the text attribute store inherited from ExtendedAttributes.
 * The full constructor writes each field as a string under a fixed key, and the read-only
 * properties read it back under that same key, using GetInt for the numeric ones. A key renamed on
 * one side must therefore be renamed on the other.
 */
using System;

namespace BaiRong.Model
{
    //树形表中的一项：Taxis 按先序排列，ParentsPath 为上级ID列表，ChildrenCount 为下级（所有后代）数量
    public class TreeBaseItem : ExtendedAttributes
    {
        public TreeBaseItem()
        {
        }

        public TreeBaseItem(object dataItem) : base(dataItem)
        {
        }

        /// <summary>
        /// Every argument is stored as text, so flags become "True" or "False" and the int
        /// properties depend on GetInt parsing these strings back. A node made with the
        /// parameterless constructor has none of these keys set.
        /// </summary>
        public TreeBaseItem(int itemID, string itemName, string itemIndexName, int parentID, string parentsPath, int parentsCount, int childrenCount, int contentNum, int publishmentSystemID, bool enabled, bool isLastItem, int taxis)
        {
            SetExtendedAttribute("ItemID", itemID.ToString());
            SetExtendedAttribute("ItemName", itemName);
            SetExtendedAttribute("ItemIndexName", itemIndexName);
            SetExtendedAttribute("ParentID", parentID.ToString());
            SetExtendedAttribute("ParentsPath", parentsPath);
            SetExtendedAttribute("ParentsCount", parentsCount.ToString());
            SetExtendedAttribute("ChildrenCount", childrenCount.ToString());
            SetExtendedAttribute("ContentNum", contentNum.ToString());
            SetExtendedAttribute("PublishmentSystemID", publishmentSystemID.ToString());
            SetExtendedAttribute("Enabled", enabled.ToString());
            SetExtendedAttribute("IsLastItem", isLastItem.ToString());
            SetExtendedAttribute("Taxis", taxis.ToString());
        }

        public int ItemID
        {
            get { return GetInt("ItemID"); }
        }

        public string ItemName
        {
            get { return GetExtendedAttribute("ItemName"); }
        }

        public int ParentID
        {
            get { return GetInt("ParentID"); }
        }

        public string ParentsPath
        {
            get { return GetExtendedAttribute("ParentsPath"); }
        }

        public int ParentsCount
        {
            get { return GetInt("ParentsCount"); }
        }

        public int ChildrenCount
        {
            get { return GetInt("ChildrenCount"); }
        }

        public int ContentNum
        {
            get { return GetInt("ContentNum"); }
        }

        public int PublishmentSystemID
        {
            get { return GetInt("PublishmentSystemID"); }
        }

        public int Taxis
        {
            get { return GetInt("Taxis"); }
        }

        //本项及其后代的 ParentsPath 前缀
        public string OwnPath
        {
            // Appends ItemID to the ancestor list with a comma, or uses ItemID alone for a
            // top-level node. For example, ParentsPath "1,5" with ItemID 12 gives "1,5,12", and an
            // empty ParentsPath with ItemID 3 gives "3". ParentsPath must not be null here, since
            // its Length is read.
            get { return ParentsPath.Length == 0 ? ItemID.ToString() : ParentsPath + "," + ItemID; }
        }
    }
}
