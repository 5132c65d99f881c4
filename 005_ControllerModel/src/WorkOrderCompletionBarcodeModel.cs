using System.Collections.Generic;

namespace ControllerModel
{
    public class WorkOrderCompletionBarcodeModel
    {
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 配方编号
        /// </summary>
        public string FormulaNo { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 剩余含义已向前移动（生产一页也在使用） （已完成批次+AddASK）
        /// 当前批次执行时，获取已完成批次
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 生产批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 已完成批次
        /// 配方生产完成之后，将生产批次状态改为生产完成。
        /// </summary>
        public int FinishBatch { get; set; }
        /// <summary>
        /// 配方类型（据点）
        /// </summary>
        public string FormulaType { get; set; }
        /// <summary>
        /// 单个批次收料罐条码编号
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 单个收料条码称量重量
        /// </summary>
        public decimal BatchWeight { get; set; }
        /// <summary>
        /// 单条码收料总重
        /// </summary>
        public double CheckWeight { get; set; }
        /// <summary>
        /// 一个批次中的所有称量无任何异常
        /// </summary>
        public bool IsWeighingError { get; set; }
        /// <summary>
        /// 复核异常
        /// </summary>
        public bool IsCheckingError { get; set; }
        /// <summary>
        /// 异常类型
        /// 0、称量异常
        /// 1、复秤异常
        /// </summary>
        public int AlarmType { get; set; }
        /// <summary>
        /// 异常工位
        /// 1、第一层级混料称
        /// 2、第一层级喂料称
        /// 3、第二层级混料称
        /// 4、第二层级喂料称
        /// 5、复秤
        /// </summary>
        public string AlarmStation { get; set; }
        /// <summary>
        /// 配方生产完成
        /// </summary>
        public bool isComplete { get; set; }

        /// <summary>
        /// 是否投料完成
        /// </summary>
        public bool IsPrint { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public string OperatorID { get; set; }
        /// <summary>
        /// 明细记录
        /// </summary>
        public List<WeighingRecordModel> ListWeighingRecordModels { get; set; }
    }
}
