/*
 * Lists the completed batches of a work order and prints the weighing records, alarms and trace
 * data of the selected batch. Query and PrintForm both build their filter through Rm, which reads
 * the date range and key box on each call. Query passes batch 0, and PrintForm passes the Batch
 * value of the chosen row. PrintForm also loads the work order header into the report parameters
 * before it opens the batch report form.
 */
using Reports.BLL.Forms;
using Reports.Common;
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Forms;

namespace Reports
{
    /// <summary>
    /// 批次称量报表: 工单的完工批次, 打印选中批次的称量/异常/追溯
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M040")]
    public class frm_Rpt_BatchReport : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_BatchReport([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_BatchReport", "批次称量报表", "工单号", systemConfig, loginUser, languages);
        }

        /// <summary>
        /// 工单的完工批次
        /// </summary>
        protected override DataTable Query()
        {
            return new B_BatchReport().GetCompletedBatch(Rm(0));
        }

        /// <summary>
        /// 选中批次的称量、异常与追溯
        /// </summary>
        protected override Form PrintForm(DataTable dt)
        {
            // Falls back to the first row when the grid has no current row. The base print handler
            // calls this only when the table has rows, so row 0 exists.
            int row = dgvReport.CurrentRow == null ? 0 : dgvReport.CurrentRow.Index;
            B_BatchReport b = new B_BatchReport();
            // Uses the same filter as the query, narrowed to the chosen batch number.
            ReportsModel rm = Rm(Convert.ToInt32(dt.Rows[row]["Batch"]));
            DataTable wo = b.GetWorkOrder(rm);
            RdlcParametersWOModel p = new RdlcParametersWOModel { MachineID = Mtd.MachineID, PrintTime = DateTime.Now.ToString(DateFormatConst.ShowLongDateTimeFormat), LoginUser = Mtd.UserName, WorkOrderNo = rm.WorkOrderNo };
            // With no work order row, the formula and progress parameters stay unset, and only the
            // machine, time, user and work order number reach the report.
            if (wo.Rows.Count > 0)
            {
                DataRow r = wo.Rows[0];
                p.FormulaCode = r["FormulaCode"].ToString();
                p.FormulaName = r["FormulaName"].ToString();
                p.WorkOrderDate = r["FormDate"].ToString();
                p.WOBeginTime = r["StartTime"].ToString();
                p.WOFinishTime = r["FinishTime"].ToString();
                p.BatchSetValue = r["OrderBatchNum"].ToString();
                p.BatchCompleted = r["FinishBatchNum"].ToString();
                p.FormulaCreateTime = r["FormulaCreateTime"].ToString();
                p.FormulaWeight = r["MaterialTotalWeight"].ToString();
                p.WOWeightSetValue = r["OrderWeight"].ToString();
                p.WOWeightCompleted = r["BatchWeight"].ToString();
            }
            return new frm_Rpt_RdlcBatchs(b.GetWeighingRecord(rm), b.GetAlarmMsg(rm), b.GetTraceData(rm), p);
        }

        /// <summary>
        /// Dates are sent as database-format strings, and the formula code is always empty.
        /// </summary>
        private ReportsModel Rm(int batch)
        {
            return new ReportsModel { DateFrom = dtpFrom.Value.ToString(DateFormatConst.DBDateTimeFormat), DateTo = dtpTo.Value.ToString(DateFormatConst.DBDateTimeFormat), WorkOrderNo = txtKey.Text.Trim(), FormulaCode = "", Batch = batch };
        }
    }
}
