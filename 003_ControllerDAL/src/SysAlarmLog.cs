/*
 * Inserts one alarm row into t_SYS_AlarmLog per AddAlarmLog call, through a dbHelper.DB that the
 * constructor creates. Group, code, message and the model's AlarmNote (stored as Notes) are
 * quote-escaped. AlarmTime comes from the database server's getdate(), not the client clock.
 */
using ControllerModel;
using System.Text;

namespace ControllerDAL
{
    public class SysAlarmLog
    {
        dbHelper.DB dbo;
        public SysAlarmLog()
        {
            dbo = new dbHelper.DB();
        }
        public SysAlarmLog(string connectionString)
        {
            dbo = new dbHelper.DB(connectionString);
        }

        public void AddAlarmLog(SysAlarmModel am)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("insert into t_SYS_AlarmLog(AlarmGroup,AlarmTime,AlarmCode,AlarmMsg,Notes) values('{0}',getdate(),'{1}','{2}','{3}')", SqlText.Escape(am.AlarmGroup), SqlText.Escape(am.AlarmCode), SqlText.Escape(am.AlarmMsg), SqlText.Escape(am.AlarmNote));
                dbo.ExecuteNonQuery(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
