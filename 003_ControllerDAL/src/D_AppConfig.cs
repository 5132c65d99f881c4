/*
 * Reads configuration rows from t_SYS_AppConfig through a dbHelper.DB that the constructor
 * creates, using either its default connection or a given connection string. GetAppConfig returns
 * every group when the code is blank.
 */
using System.Linq;
using System.Text;

namespace ControllerDAL
{
    public class D_AppConfig
    {
        dbHelper.DB dbo;
        public D_AppConfig()
        {
            dbo = new dbHelper.DB();
        }
        public D_AppConfig(string connectionString)
        {
            dbo = new dbHelper.DB(connectionString);
        }

        public System.Data.DataTable GetAppConfig(string GroupCode)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(@" select id,GroupCode,ConfigItem,ConfigValue,ConfigTitle,[SerialNumber],[LanguageWordCode] ");
                sb.AppendLine(@" from t_SYS_AppConfig");
                if (!string.IsNullOrWhiteSpace(GroupCode))
                    sb.AppendLine(string.Format(@" where GroupCode='{0}'", SqlText.Escape(GroupCode)));
                var dt = dbo.ExecuteDataTable(sb.ToString());
                return dt;
            }
            catch
            {
                throw;
            }
        }
    }
}
