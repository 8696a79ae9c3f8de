/*
 * Declares data access for learning areas, which form a tree of items through ITreeDAO and are
 * kept per publishment system and grouped by learning classify. It covers insert, update, lookup
 * and delete, removal of every area in a classify, a default entry, a name check within a
 * classify, child ID lists and parent and child area lists. LearningCentreDAO calls
 * UpdateContentNum on it to store how many centres an area holds.
 */
using System.Collections;

using AlraRia.CMS.Provider.Data.SqlServer;
using BaiRong.Core;
using BaiRong.Core.Data;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;

using AlraRia.CMS.Model;

namespace AlraRia.CMS.Core
{
    public interface ILearningAreaDAO : ITreeDAO
    {
        int Insert(int publishmentSystemID, int parentID, string itemName, string itemIndexName);

        int Insert(LearningAreaInfo learningAreaInfo);

        void Update(LearningAreaInfo learningAreaInfo);

        LearningAreaInfo GetInfo(int itemID);

        LearningAreaInfo GetInfoByNew(int itemID);

        void Delete(int deleteID);

        //删除某分类下所有学习区域
        void DeleteByClassifyID(int classifyID);

        int SetDefaultInfo(int publishmentSystemID);

        LearningAreaInfo GetFirstInfo();

        bool IsExists(string itemName, int learningClassifyID);

        ArrayList GetItemIDArrayListByParentID(int publishmentSystemID, int parentID, int learningClassifyID);


        //获取相关级联地区
        string getArea(int publishmentSystemID, int itemID);

        void UpdateTaxis(int publishmentSystemID, int learningClassifyID, int itemID, bool isSubtract);
        
        ArrayList getParentArea(int LearningClassifyID);
        ArrayList getChildArea(int parentID);
    }
}
