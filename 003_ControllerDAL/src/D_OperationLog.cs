/*
 * Writes one row to t_SYS_OperationLog per AddOperationLog call by building an INSERT as text and
 * running it through a dbHelper.DB that the constructor creates. The seven text fields are
 * quote-escaped. The operating time is formatted with the fixed pattern yyyy-MM-dd HH:mm:ss.
 */
using System.Text;

namespace ControllerDAL
{
    public class D_OperationLog
    {
        dbHelper.DB dbo;
        public D_OperationLog()
        {
            dbo = new dbHelper.DB();
        }
        public D_OperationLog(string connectionString)
        {
            dbo = new dbHelper.DB(connectionString);
        }

        public void AddOperationLog(ControllerModel.OperationLogModel operationlog)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                // The eight values follow the column list order and are all quoted, the time
                // included. A null field is escaped to null, which string.Format writes as an
                // empty literal ''.
                sb.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText.Escape(operationlog.OperatingForm), SqlText.Escape(operationlog.OperatingType), SqlText.Escape(operationlog.Operator), SqlText.Escape(operationlog.OperatingObject), SqlText.Escape(operationlog.Field), SqlText.Escape(operationlog.OldValve), SqlText.Escape(operationlog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                dbo.ExecuteNonQuery(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
