/*
 * Holds only a site ID, set in the constructor and read-only afterwards.
 */
namespace AlraRia.CMS.Model
{
    //站点（PublishmentSystemID 为 0 时为整个系统）
    public class PublishmentSystemInfo
    {
        public PublishmentSystemInfo(int publishmentSystemID)
        {
            this.PublishmentSystemID = publishmentSystemID;
        }

        public int PublishmentSystemID { get; private set; }
    }
}
