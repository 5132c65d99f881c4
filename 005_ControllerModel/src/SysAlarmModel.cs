namespace ControllerModel
{
    public class SysAlarmModel
    {
        /// <summary>
        /// 报警代码
        /// </summary>
        public string AlarmCode { get; set; }
        /// <summary>
        /// 报警信息
        /// </summary>
        public string AlarmMsg { get; set; }
        /// <summary>
        /// 报警组别
        /// 1、电子秤报警
        /// 2、下料系统报警
        /// 3、数量统计系统报警
        /// 4、配料机报警
        /// </summary>
        public string AlarmGroup { get; set; }
        /// <summary>
        /// 英文报警信息
        /// </summary>
        public string AlarmMsgEn { get; set; }
        /// <summary>
        /// 英文备注
        /// </summary>
        public string AlarmNote { get; set; }
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 当前任意生产批次
        /// 用于前端在生产完成层1进行批次完成提示设置、完成时修改批次状态等。
        /// </summary>
        public int Batch { get; set; }
    }
}
