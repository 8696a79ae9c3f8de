/*
 * Declares data access for learning classifies, a tree of items through ITreeDAO kept per
 * publishment system. LearningCentreDAO reads a classify through GetInfo for its
 * PublishmentSystemID and ParentID, and calls UpdateContentNum to store how many centres it holds.
 */
using System.Collections;
using System.Web.UI.WebControls;

using AlraRia.CMS.Provider.Data.SqlServer;
using BaiRong.Core;
using BaiRong.Core.Data;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;

using AlraRia.CMS.Model;

namespace AlraRia.CMS.Core
{
    public interface ILearningClassifyDAO : ITreeDAO
    {
        int Insert(int publishmentSystemID, int parentID, string itemName, string itemIndexName);

        int Insert(LearningClassifyInfo learningClassifyInfo);

        void Update(LearningClassifyInfo learningClassifyInfo);

        LearningClassifyInfo GetInfo(int itemID);

        LearningClassifyInfo GetInfoByNew(int itemID);

        void Delete(int deleteID);

        int SetDefaultInfo(int publishmentSystemID);

        LearningClassifyInfo GetFirstInfo();

        ArrayList GetInfoList(int parentID);

        ArrayList GetInfoList(string whereStr);
    }
}
