/*
 * Searches material barcode records created within a time window for a text fragment in their
 * number, name or type, and returns every column of the matching rows.
 */
using Reports.Common;
using Reports.dbHelper;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Reports.DAL.Forms
{
    public class D_Rpt_MaterialBarcode
    {
        /// <summary>
        /// 获取物料条码记录
        /// </summary>
        public DataTable GetBarcodeRecord(string BarcodeInfo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                DB db = new DB();
                StringBuilder sb = new StringBuilder();
                // Both bounds are rendered with DateFormatConst.DBDateTimeFormat and compared
                // inclusively, so records stamped exactly at FromTime or ToTime are included.
                string FromTimeStr = FromTime.ToString(DateFormatConst.DBDateTimeFormat);
                string ToTimeStr = ToTime.ToString(DateFormatConst.DBDateTimeFormat);
                string safeInfo = BarcodeInfo == null ? null : BarcodeInfo.Replace("'", "''");


                // The quote-doubled fragment fills all three LIKE patterns, each matching it
                // anywhere in its column; a row matches if any one column does.
                sb.AppendFormat(@"
    select * from t_BAS_MaterialBarcode
    where CreateTime >= '{0}' and CreateTime <= '{1}' and( MaterialNo like '%{2}%' or MaterialName like '%{3}%' or MaterialType like '%{4}%')
", FromTimeStr, ToTimeStr, safeInfo, safeInfo, safeInfo);
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
