using System;

namespace ControllerModel
{
    /// <summary>
    /// 操作日志信息
    /// </summary>
    public class OperationLogModel
    {
        /// <summary>
        /// 操作窗体
        /// 电子秤自动校称
        /// 配方称量明细修改
        /// 设置中心-参数设置-料槽落料参数修改
        /// 设置中心-报警信息新增/修改/删除
        /// Modbus设备启动/停止
        /// </summary>
        public string OperatingForm { get; set; }
        /// <summary>
        /// 操作类型
        /// 新增、修改、删除
        /// </summary>
        public string OperatingType { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 操作对象
        /// 备注：子操作窗体
        /// </summary>
        public string OperatingObject { get; set; }
        /// <summary>
        /// 操作字段
        /// </summary>
        public string Field { get; set; }
        /// <summary>
        /// 旧值
        /// </summary>
        public string OldValve { get; set; }
        /// <summary>
        /// 新值
        /// </summary>
        public string NewValue { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatingTime { get; set; }
    }
}
