/*
 * Holds one shared instance of each learning DAO, created when the class is first used. Static
 * properties hand them out, so all callers use the same objects.
 */
using AlraRia.CMS.Provider.Data.SqlServer;

namespace AlraRia.CMS.Core
{
    public class DataProvider
    {
        private static readonly ILearningAreaDAO learningAreaDAO = new LearningAreaDAO();
        private static readonly ILearningClassifyDAO learningClassifyDAO = new LearningClassifyDAO();
        private static readonly ILearningCentreDAO learningCentreDAO = new LearningCentreDAO();

        public static ILearningAreaDAO LearningAreaDAO
        {
            get { return learningAreaDAO; }
        }

        public static ILearningClassifyDAO LearningClassifyDAO
        {
            get { return learningClassifyDAO; }
        }

        public static ILearningCentreDAO LearningCentreDAO
        {
            get { return learningCentreDAO; }
        }
    }
}
