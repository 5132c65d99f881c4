/*
 * Fetches product number, customer work order and formula code and name for one work order,
 * joining its formula by GUID.
 */
using System;
using System.Data;
using System.Text;
using Reports.dbHelper;
using Reports.Common;
using Reports.Model;

namespace Reports.DAL.Forms
{
    public class D_WeighingRecord
    {
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            try
            {
                StringBuilder str_SQL = new StringBuilder();
                str_SQL.AppendLine(" select t1.ProductNo,CusWorkOrderNo,t2.FormulaCode,t2.FormulaName  ");
                str_SQL.AppendLine(" from t_MFG_WorkOrder t1");
                // Left join keeps the work order row when no formula matches, with null formula
                // columns.
                str_SQL.AppendLine(" left join t_MFG_Formula t2");
                str_SQL.AppendLine(" on t2.[GUID] = t1.FormulaGUID");
                // Null becomes empty and quotes are doubled, so O'1 becomes 'O''1'.
                str_SQL.AppendLine(string.Format(" where WorkOrderNo='{0}'", (WorkOrderNo ?? string.Empty).Replace("'", "''")));
                if (Mtd.IntegratedDbMode) str_SQL.AppendLine(string.Format(" and t1.BU_Code='{0}' and t1.MachineID='{1}'", Mtd.BU_Code, Mtd.MachineID));
                return new DB().ExecuteDataTable(str_SQL.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
