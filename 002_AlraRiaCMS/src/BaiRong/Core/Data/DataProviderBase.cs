using System.Data;
using BaiRong.Model;

namespace BaiRong.Core.Data
{
    /// <summary>
    /// Calls without a transaction open and close their own connection, so two such calls never
    /// share one.
    /// </summary>
    public class DataProviderBase
    {
        public EDatabaseType DataBaseType
        {
            get { return BaiRongDataProvider.DatabaseType; }
        }

        public IDbConnection GetConnection()
        {
            return GetConnection(BaiRongDataProvider.ConnectionString);
        }

        public IDbConnection GetConnection(string connectionString)
        {
            IDbConnection conn = BaiRongDataProvider.Factory.CreateConnection();
            conn.ConnectionString = connectionString;
            return conn;
        }

        private static IDbCommand CreateCommand(IDbConnection conn, IDbTransaction trans, string commandText, IDataParameter[] parms)
        {
            IDbCommand cmd = conn.CreateCommand();
            cmd.Transaction = trans;
            cmd.CommandText = commandText;
            if (parms != null)
            {
                foreach (IDataParameter parm in parms)
                {
                    cmd.Parameters.Add(parm);
                }
            }
            return cmd;
        }

        public int ExecuteNonQuery(string commandText, params IDataParameter[] parms)
        {
            using (IDbConnection conn = GetConnection())
            {
                conn.Open();
                return CreateCommand(conn, null, commandText, parms).ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(IDbTransaction trans, string commandText, params IDataParameter[] parms)
        {
            // Runs on the transaction's connection. The caller keeps it open and commits or rolls
            // back.
            return CreateCommand(trans.Connection, trans, commandText, parms).ExecuteNonQuery();
        }

        public object ExecuteScalar(IDbTransaction trans, string commandText)
        {
            // With no transaction the scalar runs on a fresh connection that is closed afterwards.
            if (trans != null)
            {
                return CreateCommand(trans.Connection, trans, commandText, null).ExecuteScalar();
            }
            using (IDbConnection conn = GetConnection())
            {
                conn.Open();
                return CreateCommand(conn, null, commandText, null).ExecuteScalar();
            }
        }

        //读取器关闭时连接随之关闭
        public IDataReader ExecuteReader(string commandText, params IDataParameter[] parms)
        {
            return ExecuteReader(GetConnection(), commandText, parms);
        }

        /// <summary>
        /// The connection must not already be open. On success the returned reader owns it.
        /// </summary>
        public IDataReader ExecuteReader(IDbConnection conn, string commandText, params IDataParameter[] parms)
        {
            conn.Open();
            try
            {
                return CreateCommand(conn, null, commandText, parms).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // The reader was never created, so nothing else would close the connection.
                conn.Close();
                throw;
            }
        }

        public DataSet ExecuteDataset(string commandText)
        {
            return ExecuteDataset(GetConnection(), commandText);
        }

        public DataSet ExecuteDataset(IDbConnection conn, string commandText)
        {
            DataSet dataset = new DataSet();
            DataTable table = new DataTable();
            using (IDataReader rdr = ExecuteReader(conn, commandText))
            {
                // Load drains the reader, and disposing it closes the connection.
                table.Load(rdr);
            }
            dataset.Tables.Add(table);
            return dataset;
        }

        public IDbDataParameter GetParameter(string parameterName, EDataType dataType, object value)
        {
            return GetParameter(parameterName, dataType, 0, value);
        }

        public IDbDataParameter GetParameter(string parameterName, EDataType dataType, int size, object value)
        {
            IDbDataParameter parameter = GetParameter(parameterName, value);
            // Integer maps to Int32, VarChar to AnsiString, and every other type to the Unicode
            // String.
            parameter.DbType = dataType == EDataType.Integer ? DbType.Int32 : (dataType == EDataType.VarChar ? DbType.AnsiString : DbType.String);
            // A size of 0 leaves the provider's default size.
            if (size > 0)
            {
                parameter.Size = size;
            }
            return parameter;
        }

        public IDbDataParameter GetParameter(string parameterName, object value)
        {
            IDbDataParameter parameter = BaiRongDataProvider.Factory.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = value;
            return parameter;
        }
    }
}
