namespace ControllerModel
{
    public class WeighingRecordModel
    {
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 生产批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 配方类型
        /// </summary>
        public string FormulaType { get; set; }
        /// <summary>
        /// 投料位置
        /// </summary>
        public string ChannelNo { get; set; }
        /// <summary>
        /// 投料位置排序
        /// </summary>
        public int ChannelNo_Sort { get; set; }
        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 设定值
        /// </summary>
        public decimal SetValue { get; set; }
        /// <summary>
        /// 称量值
        /// </summary>
        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 称量是否异常
        /// 0、否
        /// 1、是
        /// </summary>
        public int IsError { get; set; }
        /// <summary>
        /// 是否手动称量
        /// </summary>
        public bool IsAutoMeasuring { get; set; }
        /// <summary>
        /// 单条码打印异常
        /// 0、否
        /// 1、是
        /// </summary>
        public int PrintError { get; set; }
        /// <summary>
        /// 称量工位
        /// 主称、混料称1
        /// 副称、喂料称2
        /// 喂料称3
        /// </summary>
        public int ScaleStation { get; set; }
    }
}
