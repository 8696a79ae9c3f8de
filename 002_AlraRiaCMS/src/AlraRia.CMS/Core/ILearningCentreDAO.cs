/*
 * Declares data access for learning centres, implemented over SQL Server by LearningCentreDAO. In
 * that implementation the writes recount the ContentNum of the affected classify and area, and
 * Taxis holds the manual sort order. The queries return LearningCentreInfo lists or ID lists,
 * except GetSelectCommand, which returns SQL text for the caller to run.
 */
using System.Collections;
using BaiRong.Core.Data.Provider;
using AlraRia.CMS.Model;

namespace AlraRia.CMS.Core
{
    public interface ILearningCentreDAO
    {
        string TableName { get; }

        int Insert(LearningCentreInfo info);

        void Update(LearningCentreInfo info);

        bool UpdateTaxisToUp(int classifyID, int contentID);

        bool UpdateTaxisToDown(int classifyID, int contentID);

        void Delete(ArrayList deleteIDArrayList);

        void Delete(int ID);

        void DeleteByClassifyID(int classifyID);

        LearningCentreInfo GetContentInfo(int contentID);

        ArrayList GetContentIDArrayListByUserName(string userName);

        string GetSortFieldName();

        void TranslateContent(ArrayList contentIDArrayList, int classifyID);

        void TranslateContent(ArrayList contentIDArrayList, int LearningClassifyID, int areaID);

        string GetSelectCommand(int publishmentSystemID, int learningClassifyID, string areaID, string keyword);

        bool IsExists(int learningClassifyID, int learningCentreID, string learningCentreName);

        ArrayList GetInfoList(int learningClassifyID, int areaParentID, int areaID);

        ArrayList GetInfoList(int learningClassifyID, double minLat, double maxLat, double minLng, double maxLng);

        /// <summary>
        /// Counts only enabled centres, across every classify.
        /// </summary>
        int GetCount();

        /// <summary>
        /// pageNum is the page size and pageIndex counts from 1.
        /// </summary>
        ArrayList GetInfoListByPage(int learningClassifyID, int areaParentID, int areaID,int pageNum,int pageIndex);
    }
}
