/*
 * Forwards batch-report queries, export and report-parameter lookups to one D_BatchReport created
 * with each B_BatchReport instance. Most queries take a ReportsModel as their filter and return
 * the DataTable the data layer builds, while GetFormula takes no filter. Any data-layer exception
 * is rethrown to the caller unchanged.
 */
using System.Data;
using Reports.DAL.Forms;
using Reports.Model;

namespace Reports.BLL.Forms
{
    public class B_BatchReport
    {
        /// <summary>
        /// Every method of this instance shares this one data-access object, unlike the per-call
        /// objects in B_WordBank, so it lives as long as the B_BatchReport that owns it.
        /// </summary>
        D_BatchReport db = new D_BatchReport();

        public DataTable GetFormula()
        {
            try
            {
                return db.GetFormula();
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrder(ReportsModel rm)
        {
            try
            {
                return db.GetWorkOrder(rm);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetCompletedBatch(ReportsModel rm)
        {
            try
            {
                return db.GetCompletedBatch(rm);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWeighingRecord(ReportsModel rm)
        {
            try
            {
                return db.GetWeighingRecord(rm);
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetAlarmMsg(ReportsModel rm)
        {
            try
            {
                return db.GetAlarmMsg(rm);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetTraceData(ReportsModel rm)
        {
            try
            {
                return db.GetTraceData(rm);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderFormula(ReportsModel rm)
        {
            try
            {
                return db.GetWorkOrderFormula(rm);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the flag D_BatchReport.Export gives for writing pSourceDt to pSaveToFilePath;
        /// any exception thrown there reaches the caller rather than becoming a result here.
        /// </summary>
        public bool Export(string pSaveToFilePath, System.Data.DataTable pSourceDt)
        {
            try
            {
                return db.Export(pSaveToFilePath, pSourceDt);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Results come back only through the three ref strings. C# requires callers to pass
        /// assigned variables, which D_BatchReport.GetRdlcParameters may overwrite, so callers
        /// should read them after the call returns.
        /// </summary>
        public void GetRdlcParameters(string WorkOrderNo, string FormulaCode, ref string WOBeginTime, ref string WOFinishTime, ref string FormulaCreateTime)
        {
            try
            {
                db.GetRdlcParameters(WorkOrderNo, FormulaCode, ref WOBeginTime, ref WOFinishTime, ref FormulaCreateTime);
            }
            catch
            {
                throw;
            }
        }
    }
}
