/*
 * Reads rows from t_SYS_AppConfig through the DB helper, optionally narrowed to one configuration
 * group, and returns them as a DataTable.
 */
using Reports.dbHelper;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Reports.DAL.Forms
{
    public class D_AppConfig
    {
        DB db = new DB();
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="GroupCode"></param>
        /// <returns></returns>
        public DataTable GetAppConfig(string GroupCode)
        {
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine(" select id,GroupCode,ConfigItem,ConfigValue,ConfigTitle,[SerialNumber],[LanguageWordCode] ");
                sb.AppendLine(" from t_SYS_AppConfig");
                // A null, empty or whitespace GroupCode adds no WHERE clause, so every group is
                // returned; otherwise single quotes are doubled so that a value like a'b stays
                // inside the literal.
                if (!string.IsNullOrWhiteSpace(GroupCode))
                    sb.AppendLine(string.Format(" where GroupCode='{0}'", GroupCode.Replace("'", "''")));
                var dt = db.ExecuteDataTable(sb.ToString());
                return dt;
            }
            catch
            {
                throw;
            }
        }
    }
}
