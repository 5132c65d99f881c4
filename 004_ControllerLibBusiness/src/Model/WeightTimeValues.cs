/*
 * Carries the live values of one quantitative dosing step: work order, batch, tank, drive key, set
 * and actual weight, frequency, slope and timing. They are plain get/set properties with no change
 * notification, so a view must read them again to see updates. No method here computes, ranges or
 * checks any of these values. IsChange starts true on every new instance.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 定量称配料控制
    /// </summary>
    public class WeightTimeValues
    {
        /// <summary>
        /// 工单号.
        /// </summary>
        public string WorkOrderNo { get => _WorkOrderNo; set => _WorkOrderNo = value; }

        /// <summary>
        /// 变频器累积的脉冲数又称为变频器小数据载体(SDC)的计数值.
        /// </summary>
        private double _batchsecond = 0;
        /// <summary>
        /// 定量给料的变频周期.
        /// </summary>
        private double _intervalsecond = 0;

        /// <summary>
        /// All backing fields start at zero. Nothing here validates them, so a zero or negative
        /// value passes through exactly as given.
        /// </summary>
        private double _realtimevalue = 0;
        private int _frequency = 0;
        private double _slope = 0;
        /// <summary>
        /// This is an auto-property defaulting to true, so it has no backing field among those
        /// declared around it.
        /// </summary>
        public bool IsChange { get; set; } = true;
        private double _setValue = 0;
        /// <summary>
        /// 1速.
        /// </summary>
        private int _speed = 0;

        /// <summary>
        /// SpeedGuid主键.
        /// </summary>
        private string _SpeedGUID = "";
        /// <summary>
        /// Initialised to an empty string, so WorkOrderNo reads null only if a caller assigns null.
        /// </summary>
        private string _WorkOrderNo = "";
        private int _Batch = 0;
        /// <summary>
        /// 仓口号.
        /// </summary>
        private int _TankNo = 0;

        /// <summary>
        /// 要求加料量(KG).
        /// </summary>
        public double SetValue { get => _setValue; set => _setValue = value; }

        public int Batch { get => _Batch; set => _Batch = value; }
        /// <summary>
        /// 仓口号.
        /// </summary>
        public int TankNo { get => _TankNo; set => _TankNo = value; }
        /// <summary>
        /// 变频器主键.
        /// </summary>
        public string SpeedGUID { get => _SpeedGUID; set => _SpeedGUID = value; }
        /// <summary>
        /// 写VSD的频率.
        /// </summary>
        public double IntervalSecond { get => _intervalsecond; set => _intervalsecond = value; }
        /// <summary>
        /// 读取VSD的脉冲累积数.
        /// </summary>
        public double BatchSecond { get => _batchsecond; set => _batchsecond = value; }

        /// <summary>
        /// 秤实际重量.
        /// </summary>
        public double RealTimeValue { get => _realtimevalue; set => _realtimevalue = value; }

        /// <summary>
        /// 要求加料频率.
        /// </summary>
        public int Frequency { get => _frequency; set => _frequency = value; }
        /// <summary>
        /// 实际计算的斜率.
        /// </summary>
        public double Slope { get => _slope; set => _slope = value; }
        public int Speed { get => _speed; set => _speed = value; }

        /// <summary>
        /// 工单系统数据.
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 数据表取数据时间.
        /// </summary>
        public string TableValueDateTime { get; set; }
        /// <summary>
        /// 步骤执行状态.
        /// </summary>
        public string ControlComment { get; set; }
        /// <summary>
        /// RNum starts at 0 and IsRun at false. Group, TableValueDateTime and ControlComment start
        /// null, unlike WorkOrderNo and SpeedGUID, which start as empty strings.
        /// </summary>
        public int RNum { get; set; }
        /// <summary>
        /// 是否正在加料.
        /// </summary>
        public bool IsRun { get; set; }
    }
}
