/*
 * Fills drop-down list items with a learning area or classify tree in depth-first order, indenting
 * each entry by its level. GetTreeDAO picks the DAO by itemType. The public overloads choose the
 * top-level IDs: either every root under parent 0, or the roots of one classify. The private
 * overload then recurses through the children.
 */
using System.Collections;
using System.Web.UI.WebControls;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;

namespace AlraRia.CMS.Core
{
    //下拉列表中的分类或区域树，按层级缩进
    public class TreeManager
    {
        public static ITreeDAO GetTreeDAO(string itemType)
        {
            // Any itemType other than "LearningArea" maps to the classify DAO.
            return itemType == "LearningArea" ? (ITreeDAO)DataProvider.LearningAreaDAO : DataProvider.LearningClassifyDAO;
        }

        //itemID 为当前项：它仍在列表中，页面拒绝以它为自己的上级
        public static void AddListItems(ListItemCollection listItems, int publishmentSystemID, int itemID, bool isShowPrefix, bool isShowContentNum, string itemType)
        {
            // maxLevel 0 means no level limit.
            AddListItems(listItems, publishmentSystemID, itemID, isShowPrefix, isShowContentNum, itemType, 0);
        }

        //maxLevel 大于 0 时只列出层级（ParentsCount）不超过它的项
        public static void AddListItems(ListItemCollection listItems, int publishmentSystemID, int itemID, bool isShowPrefix, bool isShowContentNum, string itemType, int maxLevel)
        {
            ITreeDAO treeDAO = GetTreeDAO(itemType);
            // Parent 0 stands for the top level.
            AddListItems(listItems, treeDAO, publishmentSystemID, treeDAO.GetItemIDArrayListByParentID(publishmentSystemID, 0), isShowPrefix, isShowContentNum, maxLevel);
        }

        //某分类的区域
        public static void AddListItemsByClassify(ListItemCollection listItems, int publishmentSystemID, int itemID, bool isShowPrefix, bool isShowContentNum, string itemType, int learningClassifyID, int maxLevel)
        {
            // Top-level IDs come from the area DAO filtered by learningClassifyID, while children
            // are read through the DAO chosen by itemType.
            ArrayList topItemIDArrayList = DataProvider.LearningAreaDAO.GetItemIDArrayListByParentID(publishmentSystemID, 0, learningClassifyID);
            AddListItems(listItems, GetTreeDAO(itemType), publishmentSystemID, topItemIDArrayList, isShowPrefix, isShowContentNum, maxLevel);
        }

        private static void AddListItems(ListItemCollection listItems, ITreeDAO treeDAO, int publishmentSystemID, ArrayList itemIDArrayList, bool isShowPrefix, bool isShowContentNum, int maxLevel)
        {
            foreach (int itemID in itemIDArrayList)
            {
                TreeBaseItem info = treeDAO.GetItemInfo(publishmentSystemID, itemID);
                // continue skips both the item and its subtree. That loses nothing, since children
                // sit at deeper levels. With maxLevel 2, levels 0 to 2 are listed.
                if (maxLevel > 0 && info.ParentsCount > maxLevel) continue;
                // One full-width space per level, e.g. level 2 gives two spaces, then "├ ", then
                // the name.
                string text = (isShowPrefix ? new string('　', info.ParentsCount) + "├ " : string.Empty) + info.ItemName;
                if (isShowContentNum)
                {
                    text += string.Format(" ({0})", info.ContentNum);
                }
                // The list value is the item ID as text.
                listItems.Add(new ListItem(text, itemID.ToString()));
                AddListItems(listItems, treeDAO, publishmentSystemID, treeDAO.GetItemIDArrayListByParentID(publishmentSystemID, itemID), isShowPrefix, isShowContentNum, maxLevel);
            }
        }
    }
}
