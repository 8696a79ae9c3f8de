/*
 * Renders a tree of items as flat table rows, with each item's children written right after it by
 * recursion and indented by level. Each row carries its ParentsPath in data-parents. The
 * treeToggle function from GetScript flips the visibility of every row whose parents path equals,
 * or starts with, the clicked item's OwnPath. Items are read through the DAO that TreeManager
 * picks by itemType.
 */
using System.Collections.Specialized;
using System.Text;
using System.Web;
using BaiRong.Core;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.Controls
{
    //管理页中的树：每项一行，其下级各行紧随其后，可折叠
    public class Tree
    {
        public static string GetScript(PublishmentSystemInfo publishmentSystemInfo, NameValueCollection attributes, string itemType, string loadingType)
        {
            // Matches the exact path or the path followed by a comma. Toggling "1,5" flips rows
            // with data-parents "1,5" or "1,5,8", but not "1,50". Each row is flipped on its own
            // state.
            return "<script>function treeToggle(path){var rows=document.getElementsByTagName('tr');for(var i=0;i<rows.length;i++){var p=rows[i].getAttribute('data-parents');if(p&&(p==path||p.indexOf(path+',')==0)){rows[i].style.display=rows[i].style.display=='none'?'':'none';}}}</script>";
        }

        public static string GetItemRowHtmlForManage(PublishmentSystemInfo publishmentSystemInfo, TreeBaseItem info, string itemType, NameValueCollection attributes)
        {
            StringBuilder builder = new StringBuilder();
            // Emits the given item and then all its descendants, depth-first.
            AppendRows(builder, TreeManager.GetTreeDAO(itemType), publishmentSystemInfo.PublishmentSystemID, info, attributes);
            return builder.ToString();
        }

        private static void AppendRows(StringBuilder builder, ITreeDAO treeDAO, int publishmentSystemID, TreeBaseItem info, NameValueCollection attributes)
        {
            // ReturnUrl goes through ValueToUrl and is then URL-encoded. attributes["linkParam"]
            // is appended as is, directly after the ReturnUrl value.
            string linkParam = string.Format("?PublishmentSystemID={0}&ItemID={1}&ReturnUrl={2}{3}", publishmentSystemID, info.ItemID, HttpUtility.UrlEncode(StringUtils.ValueToUrl(attributes["returnUrl"])), attributes["linkParam"]);
            builder.AppendFormat("<tr data-parents=\"{0}\"><td><input type=\"checkbox\" name=\"ItemIDCollection\" value=\"{1}\" /></td>", info.ParentsPath, info.ItemID);
            // Two em per level, e.g. ParentsCount 3 gives 6em.
            builder.AppendFormat("<td style=\"padding-left:{0}em\">", info.ParentsCount * 2);
            if (info.ChildrenCount > 0)
            {
                // Only items with children get a toggle link.
                builder.AppendFormat("<a href=\"javascript:;\" onclick=\"treeToggle('{0}')\">±</a> ", info.OwnPath);
            }
            builder.AppendFormat("{0}</td>", HttpUtility.HtmlEncode(info.ItemName));
            // The content count column appears only when showAttribute is exactly "ContentNum",
            // case-sensitive.
            if (attributes["showAttribute"] == "ContentNum")
            {
                builder.AppendFormat("<td>{0}</td>", info.ContentNum);
            }
            // Both links share the same parameters. "Up" adds Subtract=True and "down" adds
            // Add=True.
            builder.AppendFormat("<td><a href=\"{0}{1}&Subtract=True\">上升</a> <a href=\"{2}{1}&Add=True\">下降</a></td>", attributes["upLink"], linkParam, attributes["downLink"]);
            builder.AppendFormat("<td><a href=\"{0}{1}\">编辑</a></td></tr>", attributes["editLink"], linkParam);

            // Recursion depth equals tree depth, and GetItemInfo runs once per child.
            foreach (int childID in treeDAO.GetItemIDArrayListByParentID(publishmentSystemID, info.ItemID))
            {
                AppendRows(builder, treeDAO, publishmentSystemID, treeDAO.GetItemInfo(publishmentSystemID, childID), attributes);
            }
        }
    }
}
