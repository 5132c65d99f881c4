using System;

namespace ControllerModel
{
    public class AutoCalibrateScaleModel
    {
        /// <summary>
        /// 校称类型
        /// </summary>
        public int CalibrateType { get; set; }

        /// <summary>
        /// 称台位置
        /// </summary>
        public int ScaleNo { get; set; }

        /// <summary>
        /// 设定值
        /// </summary>
        public double SetValue { get; set; }

        /// <summary>
        /// 公差
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>
        /// 校称实际值
        /// </summary>
        public double CalibrateRealValue { get; set; }

        /// <summary>
        /// 校称开始时间
        /// </summary>
        public DateTime CalibrateStartTime { get; set; }

        /// <summary>
        /// 校称结束时间
        /// </summary>
        public DateTime CalibrateEndTime { get; set; }

        /// <summary>
        /// 校称是否异常
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 是否正在校称
        /// </summary>
        public bool IsCalibrate { get; set; }

        /// <summary>
        /// 称机ID
        /// </summary>
        public int MachineID { get; set; }

        /// <summary>
        /// 事业部编码
        /// </summary>
        public string BU_Code { get; set; }
    }
}
