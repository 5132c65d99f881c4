/*
 * Forwards each of the three analysis report queries to one shared D_Rpt_DataAnalyse instance and
 * returns the DataTable it builds, adding no checks of its own. The time bounds pass through as
 * unparsed strings. The optional flags keep their defaults (no void-value rows, sort by percent)
 * unless the caller sets them.
 */
using System.Data;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{
    public class B_Rpt_DataAnalyse
    {
        /// <summary>
        /// Created with each B_Rpt_DataAnalyse, so all calls on one object reuse this data-access
        /// instance.
        /// </summary>
        D_Rpt_DataAnalyse drd = new D_Rpt_DataAnalyse();

        /// <summary>
        /// 逐日生产量统计
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="FinishTime"></param>
        /// <param name="IsAddVoidValueData"></param>
        /// <returns></returns>
        public DataTable GetDayCrop(string StartTime, string FinishTime,bool IsAddVoidValueData=false)
        {
            // The bare throw rethrows the data-layer exception with its original stack trace; all
            // three methods use the same pattern.
            try
            {
                return drd.GetDayCrop(StartTime, FinishTime, IsAddVoidValueData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 逐时生产量统计
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="FinishTime"></param>
        /// <param name="IsAddVoidValueData"></param>
        /// <returns></returns>
        public DataTable GetHourCrop(string StartTime, string FinishTime, bool IsAddVoidValueData = false)
        {
            try
            {
                return drd.GetHourCrop(StartTime, FinishTime, IsAddVoidValueData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 材料使用分析
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="FinishTime"></param>
        /// <param name="SortByPercent"></param>
        /// <returns></returns>
        public DataTable GetMaterialUseAnalyse(string StartTime, string FinishTime,bool SortByPercent=true)
        {
            try
            {
                return drd.GetMaterialUseAnalyse(StartTime, FinishTime, SortByPercent);
            }
            catch
            {
                throw;
            }
        }
    }
}
