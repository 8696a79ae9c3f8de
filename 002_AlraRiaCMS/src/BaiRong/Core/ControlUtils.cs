/*
 * Clears a list control's selection, then selects every item whose value exactly matches one of
 * the given values. Matching is case-sensitive, and values with no matching item are ignored.
 */
using System.Web.UI.WebControls;

namespace BaiRong.Core
{
    public class ControlUtils
    {
        public static void SelectListItems(ListControl listControl, params string[] values)
        {
            listControl.ClearSelection();
            foreach (ListItem item in listControl.Items)
            {
                if (System.Array.IndexOf(values, item.Value) != -1)
                {
                    item.Selected = true;
                }
            }
        }
    }
}
