/*
 * Reads the product, customer order and formula data for a work order from the database chosen by
 * the formatted connection string.
 */
using System.Data;
using System.Data.SqlClient;
using dbHelper;

namespace Printer.DAL
{
    public class D_WeighingRecord
    {
        private DB db;

        public D_WeighingRecord(string connStr, string dbIP)
        {
            db = new DB(string.Format(connStr, dbIP, 15));
        }

        /// <summary>
        /// 工单的成品代码、销售订单、配方 (二维码内容)
        /// </summary>
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            // The left join keeps the work order when no formula matches, leaving FormulaCode and
            // FormulaName null. A null work order number is queried as empty text.
            return db.ExecuteDataTable("select t1.ProductNo,t1.CusWorkOrderNo,t2.FormulaCode,t2.FormulaName from t_MFG_WorkOrder t1 left join t_MFG_Formula t2 on t2.[GUID]=t1.FormulaGUID where t1.WorkOrderNo=@WorkOrderNo",
                CommandType.Text, new[] { new SqlParameter("@WorkOrderNo", WorkOrderNo ?? string.Empty) });
        }
    }
}
