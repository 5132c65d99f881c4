/*
 * Holds the text values for one batch printout: machine, print time, logged-in user, formula, work
 * order and batch, planned and actual weight, feed start, finish and elapsed time, barcode and
 * operator. Every member is a string with no logic, so weights and times must arrive already
 * formatted and nothing here checks them.
 */
namespace Reports.Model
{
    /// <summary>
    /// BatchUseTime is set on its own; nothing here derives it from BatchStartTime and
    /// BatchFinishTime.
    /// </summary>
    public class RdlcParametersBatchModel
    {
        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineID { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        public string PrintTime { get; set; }
        /// <summary>
        /// 当前配料员
        /// </summary>
        public string LoginUser { get; set; }
        /// <summary>
        /// 配方代码
        /// </summary>
        public string FormulaCode { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string Batch { get; set; }
        /// <summary>
        /// 配方重量
        /// </summary>
        public string FormulaWeight { get; set; }
        /// <summary>
        /// 实际重量
        /// </summary>
        public string ActualWeight { get; set; }
        /// <summary>
        /// 投料开始时间
        /// </summary>
        public string BatchStartTime { get; set; }
        /// <summary>
        /// 投料完成时间
        /// </summary>
        public string BatchFinishTime { get; set; }
        /// <summary>
        /// 投料耗时
        /// </summary>
        public string BatchUseTime { get; set; }
        /// <summary>
        /// 条码号
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }
    }
}
