/*
 * Case-insensitive name-value store for a record's fields. It can be filled from a data reader row
 * or a DataRowView, and its typed getters fall back to defaults. Setting null removes the name, so
 * a missing field and a NULL field both read back as empty. Subclasses list default attribute
 * names, which BeforeExecuteNonQuery and AfterExecuteReader fill with empty strings when absent.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using BaiRong.Core;

namespace BaiRong.Model
{
    //以名称（不区分大小写）保存的属性集合，名称与数据表的列对应
    public class ExtendedAttributes
    {
        /// <summary>
        /// With the OrdinalIgnoreCase comparer, "Title" and "title" are the same key.
        /// </summary>
        private readonly NameValueCollection attributes = new NameValueCollection(StringComparer.OrdinalIgnoreCase);

        public ExtendedAttributes()
        {
        }

        //由数据行（IDataRecord 或 DataRowView）得到各列的值
        public ExtendedAttributes(object dataItem)
        {
            // Both row shapes are tried; an object of neither kind leaves the collection empty.
            IDataRecord record = dataItem as IDataRecord;
            if (record != null)
            {
                for (int i = 0; i < record.FieldCount; i++)
                {
                    SetExtendedAttribute(record.GetName(i), record.IsDBNull(i) ? null : record.GetValue(i).ToString());
                }
            }
            DataRowView row = dataItem as DataRowView;
            if (row != null)
            {
                foreach (DataColumn column in row.Row.Table.Columns)
                {
                    SetExtendedAttribute(column.ColumnName, row[column.ColumnName] == DBNull.Value ? null : row[column.ColumnName].ToString());
                }
            }
        }

        public NameValueCollection Attributes
        {
            get { return attributes; }
        }

        public string GetExtendedAttribute(string name)
        {
            // A missing name gives an empty string, not null.
            return attributes[name] ?? string.Empty;
        }

        public void SetExtendedAttribute(string name, string value)
        {
            if (value == null)
            {
                // Storing nothing for null keeps "absent" and "NULL" identical for the getters.
                attributes.Remove(name);
            }
            else
            {
                attributes[name] = value;
            }
        }

        public string GetString(string name)
        {
            return GetExtendedAttribute(name);
        }

        public int GetInt(string name)
        {
            // A missing or non-numeric value gives 0.
            return TranslateUtils.ToInt(attributes[name]);
        }

        public bool GetBool(string name)
        {
            return TranslateUtils.ToBool(attributes[name]);
        }

        public DateTime GetDateTime(string name, DateTime defaultValue)
        {
            return TranslateUtils.ToDateTime(attributes[name], defaultValue);
        }

        //数据表中保存的属性名称（小写）
        protected virtual ArrayList GetDefaultAttributesNames()
        {
            return new ArrayList();
        }

        //写入数据库前：未赋值的默认属性以空值写入
        public virtual void BeforeExecuteNonQuery()
        {
            FillDefaultAttributes();
        }

        //读出数据库后：为 NULL 的默认属性取空值
        public virtual void AfterExecuteReader()
        {
            FillDefaultAttributes();
        }

        private void FillDefaultAttributes()
        {
            foreach (string name in GetDefaultAttributesNames())
            {
                // Only missing names are filled; existing values, including empty strings, are
                // kept.
                if (attributes[name] == null)
                {
                    attributes[name] = string.Empty;
                }
            }
        }
    }
}
