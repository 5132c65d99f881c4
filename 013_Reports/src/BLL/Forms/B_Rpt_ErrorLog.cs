/*
 * Returns the alarm grouping table from a new D_Rpt_ErrorLog created for each call, and rethrows
 * any exception unchanged.
 */
using System.Data;
using System.Data.SqlClient;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{ 
    public class B_Rpt_ErrorLog
    {
        /// <summary>
        /// 报警分组
        /// </summary>
        /// <returns></returns>
        public DataTable GetAlarmGroup()
        {
            try
            {
                return new D_Rpt_ErrorLog().GetAlarmGroup();
            }
            catch
            {
                throw;
            }
        }
    }
}
