/*
 * Helpers over DataProviderBase. They read the identity value generated inside a transaction, read
 * a single integer result, and copy a data reader's current row into ExtendedAttributes.
 */
using System;
using System.Data;
using BaiRong.Core.Data;
using BaiRong.Model;

namespace BaiRong.Core.Data.Provider
{
    public class DatabaseDAO : DataProviderBase
    {
        //事务中刚插入行的自增ID
        public int GetSequence(IDbTransaction trans, string tableName)
        {
            // Runs on the transaction's connection, so it returns the identity generated there.
            return Convert.ToInt32(ExecuteScalar(trans, "SELECT @@IDENTITY"));
        }

        public int GetIntResult(string sqlString)
        {
            object result = ExecuteScalar(null, sqlString);
            // A NULL result or no row gives 0.
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        public void ReadResultsToExtendedAttributes(IDataReader rdr, ExtendedAttributes attributes)
        {
            for (int i = 0; i < rdr.FieldCount; i++)
            {
                // NULL columns are skipped, so any value already stored under that name stays.
                if (!rdr.IsDBNull(i))
                {
                    attributes.SetExtendedAttribute(rdr.GetName(i), rdr.GetValue(i).ToString());
                }
            }
        }
    }
}
