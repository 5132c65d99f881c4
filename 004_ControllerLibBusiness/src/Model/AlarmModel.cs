namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 报警信息模型
    /// </summary>
    public class AlarmModel
    {
        /// <summary>
        /// 控制类型 0为设备级报警 其他为工位 对应设备数据中的ChannelType
        /// </summary>
        public int ControlType { get; set; }

        /// <summary>
        /// 报警ID 对应设备数据ResultID字段取值
        /// </summary>
        public int ClientHandle { get; set; }

        /// <summary>
        /// 语言编号
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// 报警类型 区分警告和报警
        /// </summary>
        public string AlarmType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
