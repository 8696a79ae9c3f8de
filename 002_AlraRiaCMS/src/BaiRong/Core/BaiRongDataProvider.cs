/*
 * Reads the web.config connection string named ConnectionString and derives the provider factory
 * and database type from its providerName. It also exposes shared instances of the table-structure
 * and database DAOs.
 */
using System.Configuration;
using System.Data.Common;
using BaiRong.Core.Data.Provider;
using BaiRong.Model;

namespace BaiRong.Core
{
    //数据库设置：web.config 中名为 ConnectionString 的连接字符串及其 providerName
    public class BaiRongDataProvider
    {
        private static ConnectionStringSettings Settings
        {
            get { return ConfigurationManager.ConnectionStrings["ConnectionString"]; }
        }

        public static string ConnectionString
        {
            get { return Settings.ConnectionString; }
        }

        private static DbProviderFactory factory;

        public static DbProviderFactory Factory
        {
            // Created on first access and cached in the static field.
            get { return factory ?? (factory = DbProviderFactories.GetFactory(Settings.ProviderName)); }
        }

        public static EDatabaseType DatabaseType
        {
            // Any provider name containing "oracle", in any case, counts as Oracle; everything
            // else counts as SQL Server.
            get { return Settings.ProviderName.ToLower().Contains("oracle") ? EDatabaseType.Oracle : EDatabaseType.SqlServer; }
        }

        public static readonly TableStructureDAO TableStructureDAO = new TableStructureDAO();

        public static readonly DatabaseDAO DatabaseDAO = new DatabaseDAO();
    }
}
