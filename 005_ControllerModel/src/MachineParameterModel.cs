using System;

namespace ControllerModel
{
    public class MachineParameterModel
    {
        /// <summary>
        /// 料槽号
        /// </summary>
        public int TankNo { get; set; }
        /// <summary>
        /// 二级落料速度
        /// </summary>
        public Double Speed2 { get; set; }

        /// <summary>
        /// 三级落料速度
        /// </summary>
        public Double Speed3 { get; set; }

        /// <summary>
        /// 点动参数
        /// </summary>
        public Double Inching { get; set; }
    }
}
