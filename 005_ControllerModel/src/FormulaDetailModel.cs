namespace ControllerModel
{
    public class FormulaDetailModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 按任务单出库通知单汇总的物料顺序
        /// </summary>
        public long DenseRank { get; set; }

        /// <summary>
        /// 事业部编码
        /// </summary>
        public string BU_Code { get; set; }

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
        /// 物料编码
        /// </summary>
        public string ProductNo { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public int Batch { get; set; }

        /// <summary>
        /// 剩余批次（生产一页显示用）
        /// </summary>
        public int CurrentBatch { get; set; }

        /// <summary>
        /// 剩余批次起点（用于完成比较）
        /// </summary>
        public int StartBatch { get; set; }

        /// <summary>
        /// 是否允许强行小批投料
        /// </summary>
        public bool IsJump { get; set; }

        /// <summary>
        /// 料罐位置
        /// </summary>
        public string ChannelNo { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialNo { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 设定量
        /// </summary>
        public decimal SetValue { get; set; }

        /// <summary>
        /// 公差
        /// </summary>
        public decimal Tolerance { get; set; }

        /// <summary>
        /// 一级快加误差
        /// </summary>
        public decimal Drop { get; set; }

        /// <summary>
        /// 二级慢加误差
        /// </summary>
        public decimal Speed2 { get; set; }

        /// <summary>
        /// 三级点动误差
        /// </summary>
        public decimal Speed3 { get; set; }

        /// <summary>
        /// 点动参数
        /// </summary>
        public decimal Inching { get; set; }

        /// <summary>
        /// 实际称量值
        /// </summary>
        public decimal ActualValue { get; set; }

        /// <summary>
        /// 明细行号
        /// </summary>
        public int LineNo { get; set; }
    }
}
