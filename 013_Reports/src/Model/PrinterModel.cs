/*
 * Groups what one batch printout needs: work order, formula, batch counters, barcode, alarm
 * station, operator and weighing time, plus two lists of per-channel weighing results.
 * WeighingRecordModel is one such result.
 */
using System.Collections.Generic;

namespace Reports.Model
{
    public class PrinterModel
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 当前批次
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 总批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 完成任务批次
        /// </summary>
        public int FinishBatch { get; set; }
        /// <summary>
        /// 条码号
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 警报工位
        /// </summary>
        public string AlarmStation { get; set; }

        public string OperatorID { get; set; }
        /// <summary>
        /// WeighingTime is held as text, not as a DateTime.
        /// </summary>
        public string WeighingTime { get; set; }

        /// <summary>
        /// Both lists stay null until they are assigned, so readers must check them before
        /// iterating.
        /// </summary>
        public List<WeighingRecordModel> listWeighingRecordModels { get; set; }
        public List<WeighingRecordModel> listOutsideWeighingRecordModels { get; set; }
    }
    /// <summary>
    /// IsError is an int rather than a bool, so callers decide which values count as an error.
    /// </summary>
    public class WeighingRecordModel
    {
        /// <summary>
        /// 通道号:1--10127
        /// </summary>
        public int ChannelNo_Sort { get; set; }

        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 是否有误差
        /// </summary>
        public int IsError { get; set; }
    }
}
