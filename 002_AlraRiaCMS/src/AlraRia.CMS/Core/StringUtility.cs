/*
 * Writes log lines tagged with site, channel and content IDs through LogUtils. For example,
 * AddLog(1, "Delete") writes the site ID 1 followed by "Delete".
 */
using BaiRong.Core;

namespace AlraRia.CMS.Core
{
    public class StringUtility
    {
        public static void AddLog(int publishmentSystemID, int channelID, int contentID, string action, string summary)
        {
            LogUtils.AddLog(string.Format("站点{0} 栏目{1} 内容{2} {3} {4}", publishmentSystemID, channelID, contentID, action, summary));
        }

        public static void AddLog(int publishmentSystemID, string action)
        {
            LogUtils.AddLog(string.Format("站点{0} {1}", publishmentSystemID, action));
        }
    }
}
