/*
 * Loads the alarm groups from the word bank, ordered by SortID, and replaces each description with
 * its localised text where one is found before returning the table.
 */
using Reports.Common;
using Reports.dbHelper;
using System.Linq;
using System.Text;
using System.Data;

namespace Reports.DAL.Forms
{
    public class D_Rpt_ErrorLog
    {
        /// <summary>
        /// 获取警报组
        /// </summary>
        public DataTable GetAlarmGroup()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select WordCode AlarmGroup,WordName GroupDescription,LanguageWordCode from t_SYS_WordBank where WordGroup='AlarmGroup' order by SortID");
                DataTable dtSta = new DB().ExecuteDataTable(sb.ToString());
                foreach (DataRow row in dtSta.Rows)
                {
                    // Uses the Mtd.GetWordByCode result for the row's LanguageWordCode when it is
                    // non-null; otherwise the stored WordName stays as the description.
                    row["GroupDescription"] = Mtd.GetWordByCode(row["LanguageWordCode"].ToString(), null) ?? row["GroupDescription"];
                }
                return dtSta;
            }
            catch
            {
                throw;
            }
        }
    }
}
