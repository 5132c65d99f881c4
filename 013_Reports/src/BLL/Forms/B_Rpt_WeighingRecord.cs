/*
 * Each public method creates a fresh D_Rpt_WeighingRecord, forwards its arguments unchanged and
 * returns that object's DataTable or DataSet. Nothing is cached or checked here, and every call
 * reaches the data layer anew. Most catch blocks rethrow with a bare throw, keeping the original
 * stack trace for the calling report form. Time bounds arrive as strings in GetWeighingRecord, as
 * nullable DateTime in GetPrintBarcode and as DateTime elsewhere, and each is passed on in that
 * form.
 */
using System;
using System.Data;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{
    public class B_Rpt_WeighingRecord
    {
        /// <summary>
        /// 获取称量明细、物料明细
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetWeighingRecord(string WorkOrderNo, string FromTime, string ToTime, ref DataTable dt)
        {
            try
            {
                // dt is passed on by ref, so if the data layer assigns a new table to it, the
                // caller's variable sees that table. The caller thus gets two results, one
                // returned and one through dt, matching the weighing-detail and material-detail
                // pair named in the summary.
                return new D_Rpt_WeighingRecord().GetWeighingRecord(WorkOrderNo, FromTime, ToTime, ref dt);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取料包数据
        /// </summary>
        /// <param name="WorkOrderNo">生产工单</param>
        /// <param name="FromTime">开始时间</param>
        /// <param name="ToTime">结束时间</param>
        /// <param name="FormulaCode">配方</param>
        /// <returns></returns>
        public DataSet GetWeighingRecord2(string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                // Unlike GetWeighingRecord, this method takes DateTime bounds plus a formula code
                // and returns a whole DataSet, so one call can hand back several tables.
                return new D_Rpt_WeighingRecord().GetWeighingRecord2(WorkOrderNo, FromTime, ToTime, FormulaCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取微量称记录
        /// </summary>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetManualWeighingRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // Only a time range is passed; no work order filter applies to the manual weighing
                // records.
                return new D_Rpt_WeighingRecord().GetManualWeighingRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 5.4.0.0 按条码，称量批次不同显示的单据方式--刷卡称量或扫描第一个
        /// </summary>
        /// <param name="batchBarcode"></param>
        /// <returns></returns>
        public DataSet GetWeighingBarcode(string batchBarcode)
        {
            try
            {
                // Looks up by a single batch barcode; the DataSet shape is whatever the data layer
                // returns for that barcode.
                return new D_Rpt_WeighingRecord().GetWeighingBarcode(batchBarcode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取配方加工费用
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWordOrderCost(string WorkOrderNo)
        {
            try
            {
                // Only the work order number narrows this query; no time range is applied here.
                return new D_Rpt_WeighingRecord().GetWordOrderCost(WorkOrderNo);
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// 材料来源记录
        /// </summary>
        /// <param name="MaterialNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetStockInRecord(string MaterialNo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetStockInRecord(MaterialNo, FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 微量原料记录
        /// </summary>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="iType"></param>
        /// <param name="MaterialNo"></param>
        /// <returns></returns>
        public DataTable GetMicroMaterialRecord(DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                // iType is handed on unchanged and is not checked or interpreted in this class.
                return new D_Rpt_WeighingRecord().GetMicroMaterialRecord(FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取电子手动校秤日志
        /// </summary>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetScaleCheckRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetScaleCheckRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取电子自动校秤记录
        /// </summary>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetAutoCheckScaleRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // Manual and automatic scale check logs come from two separate data-layer calls
                // that share the same time-range signature.
                return new D_Rpt_WeighingRecord().GetAutoCheckScaleRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取打印条码记录
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <returns></returns>
        public DataTable GetPrintBarcode(string WorkOrderNo, DateTime? FromTime, DateTime? ToTime, string FormulaCode)
        {
            try
            {
                // FromTime and ToTime may be null; they reach the data layer as null rather than
                // being replaced by a default range.
                return new D_Rpt_WeighingRecord().GetPrintBarcode(WorkOrderNo, FromTime, ToTime, FormulaCode);
            }
            catch
            {

                throw;
            }
        }
        /// <summary>
        /// 生产统计
        /// </summary>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetProductionStatistics(DateTime FromTime, DateTime ToTime)
        {

            try
            {
                // catch (Exception) followed by throw behaves like the bare throw used elsewhere:
                // the exception propagates untouched.
                return new D_Rpt_WeighingRecord().GetProductionStatistics(FromTime, ToTime);
            }
            catch (Exception)
            {
                throw;
            }

        }
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                // Takes no arguments, so the caller supplies no date for this lookup.
                return new D_Rpt_WeighingRecord().GetShiftEntryByDate();
            }
            catch
            {
                throw;
            }
        }
    }

}
