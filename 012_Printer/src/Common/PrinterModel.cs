using System.Collections.Generic;

namespace Printer.Common
{
    /// <summary>
    /// 打印请求 (Redis db14 PrintBarCode/content 中 JSON 列表的一项;
    /// 由 004 Stations.WorkOrderCompletionPrinter 与 013 frm_PrintBarcode 写入)
    /// </summary>
    public class PrinterModel
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        /// <summary>
        /// 当前批次
        /// </summary>
        public int CurrentBatch { get; set; }
        public int Batch { get; set; }
        public string Barcode { get; set; }
        public string WeighingTime { get; set; }
        /// <summary>
        /// 称量误差 / 复秤误差 (有则加印缺陷标签)
        /// </summary>
        public bool IsWeighingError { get; set; }
        public bool IsCheckingError { get; set; }
        public List<WeighingRecordModel> listWeighingRecordModels { get; set; }
        public List<WeighingRecordModel> listOutsideWeighingRecordModels { get; set; }
    }

    /// <summary>
    /// 批次内各通道称量结果
    /// </summary>
    public class WeighingRecordModel
    {
        public int ChannelNo_Sort { get; set; }
        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 1: 超差 2: 未称
        /// </summary>
        public int IsError { get; set; }
        public decimal SetValue { get; set; }
    }
}
