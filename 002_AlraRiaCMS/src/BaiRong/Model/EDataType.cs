/*
 * Enumerations of column data types and of supported database kinds;
 * BaiRongDataProvider.DatabaseType picks the database kind.
 */
namespace BaiRong.Model
{
    public enum EDataType
    {
        Integer,
        VarChar,
        NVarChar
    }

    public enum EDatabaseType
    {
        SqlServer,
        Oracle
    }
}
