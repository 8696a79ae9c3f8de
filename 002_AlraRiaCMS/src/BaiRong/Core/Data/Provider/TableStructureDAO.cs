/*
 * Builds parameterized INSERT and UPDATE statements from a name-value collection. It reads each
 * table's column names and types from the database and caches them per table name. The
 * auto-increment column is kept apart as the key: it is left out of INSERT and used as the WHERE
 * column of UPDATE. Only columns that have an entry in the collection are written, each converted
 * to the column's .NET type. GetSelectSqlString composes a plain SELECT with an optional TOP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using BaiRong.Core.Data;

namespace BaiRong.Core.Data.Provider
{
    public class TableStructureDAO : DataProviderBase
    {
        /// <summary>
        /// Names and Types are parallel lists that share indexes.
        /// </summary>
        private class TableColumns
        {
            public string IdentityColumn;
            public readonly List<string> Names = new List<string>();
            public readonly List<Type> Types = new List<Type>();
        }

        /// <summary>
        /// Shared by all instances and synchronized, so concurrent requests can read and store
        /// entries. Two requests may load the same table at once, and the later store replaces the
        /// earlier one.
        /// </summary>
        private static readonly Hashtable tableColumns = Hashtable.Synchronized(new Hashtable());

        //表的列及其类型；自增列（标识列）作为主键
        private TableColumns GetTableColumns(string tableName)
        {
            TableColumns columns = tableColumns[tableName] as TableColumns;
            if (columns == null)
            {
                columns = new TableColumns();
                // WHERE 1 = 0 returns no rows, so only the schema is read.
                using (IDataReader rdr = ExecuteReader(string.Format("SELECT * FROM {0} WHERE 1 = 0", tableName)))
                {
                    foreach (DataRow row in rdr.GetSchemaTable().Rows)
                    {
                        string name = (string)row["ColumnName"];
                        // The "is bool" check treats a DBNull or missing value as not
                        // auto-increment. If several columns qualified, the last one would be
                        // kept.
                        if (row["IsAutoIncrement"] is bool && (bool)row["IsAutoIncrement"])
                        {
                            columns.IdentityColumn = name;
                            continue;
                        }
                        columns.Names.Add(name);
                        columns.Types.Add((Type)row["DataType"]);
                    }
                    rdr.Close();
                }
                tableColumns[tableName] = columns;
            }
            return columns;
        }

        private static object ToColumnValue(string value, Type type)
        {
            // Strings pass through unchanged, including empty ones.
            if (type == typeof(string)) return value;
            // For other types, an empty value becomes NULL: "" for an int column gives DBNull,
            // while "12" gives 12. Text that cannot be converted, such as "abc", makes
            // Convert.ChangeType throw.
            if (string.IsNullOrEmpty(value)) return DBNull.Value;
            return Convert.ChangeType(value, type);
        }

        //属性中有值的列（标识列除外）及其参数
        private List<string> GetColumnParameters(NameValueCollection attributes, TableColumns columns, List<IDbDataParameter> parameters)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < columns.Names.Count; i++)
            {
                string value = attributes[columns.Names[i]];
                // A column with no entry is left out of the statement, but an empty string is
                // still written.
                if (value == null) continue;
                names.Add(columns.Names[i]);
                parameters.Add(GetParameter("@" + columns.Names[i], ToColumnValue(value, columns.Types[i])));
            }
            return names;
        }

        public string GetInsertSqlString(NameValueCollection attributes, string tableName, out IDbDataParameter[] parms)
        {
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();
            List<string> names = GetColumnParameters(attributes, GetTableColumns(tableName), parameters);
            parms = parameters.ToArray();
            // For columns A and B of table T this gives "INSERT INTO T (A, B) VALUES (@A, @B)".
            return string.Format("INSERT INTO {0} ({1}) VALUES (@{2})", tableName, string.Join(", ", names), string.Join(", @", names));
        }

        public string GetUpdateSqlString(NameValueCollection attributes, string tableName, out IDbDataParameter[] parms)
        {
            TableColumns columns = GetTableColumns(tableName);
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();
            List<string> names = GetColumnParameters(attributes, columns, parameters);
            // The key value is read from the attributes under the identity column name; a missing
            // value gives 0.
            parameters.Add(GetParameter("@" + columns.IdentityColumn, TranslateUtils.ToInt(attributes[columns.IdentityColumn])));
            parms = parameters.ToArray();
            // For example "UPDATE T SET A = @A, B = @B WHERE ID = @ID".
            return string.Format("UPDATE {0} SET {1} WHERE {2} = @{2}", tableName, string.Join(", ", names.ConvertAll(name => name + " = @" + name)), columns.IdentityColumn);
        }

        public string GetSelectSqlString(string tableName, string columns, string whereString)
        {
            return GetSelectSqlString(tableName, 0, columns, whereString, string.Empty);
        }

        public string GetSelectSqlString(string tableName, int totalNum, string columns, string whereString, string orderByString)
        {
            // A totalNum of 0 or less means no TOP. whereString and orderByString are inserted as
            // given, so they must carry their own WHERE and ORDER BY keywords.
            string top = totalNum > 0 ? string.Format("TOP {0} ", totalNum) : string.Empty;
            return string.Format("SELECT {0}{1} FROM {2} {3} {4}", top, columns, tableName, whereString, orderByString);
        }
    }
}
