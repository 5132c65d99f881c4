/*
 * Carries one manual scale-check record: which scale, the standard, tolerance and measured values,
 * start and end times, machine and business unit. Every property passes straight through to its
 * own private field with no checks. The readings are kept as strings, so any parsing or comparison
 * against the tolerance happens outside this class.
 */
using System;

namespace ControllerModel
{
    /// <summary>
    /// 手动校称
    /// </summary>
    public class ScaleCheckModel
    {
        /// <summary>
        /// Held as a string even though the documented positions are the numbers 1 to 3; nothing
        /// here limits it to those values.
        /// </summary>
        private string _ScaleNo;

        /// <summary>
        /// 称台位置
        /// 1、主称
        /// 2、副称
        /// 3、喂料称
        /// </summary>
        public string ScaleNo
        {
            get { return _ScaleNo; }
            set { _ScaleNo = value; }
        }

        private string _StandardValue;

        /// <summary>
        /// 标准值
        /// </summary>
        public string StandardValue
        {
            get { return _StandardValue; }
            set { _StandardValue = value; }
        }

        private string _Tolerance;

        /// <summary>
        /// 公差
        /// </summary>
        public string Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        private string _RealValue;

        /// <summary>
        /// 实际值
        /// </summary>
        public string RealValue
        {
            get { return _RealValue; }
            set { _RealValue = value; }
        }

        /// <summary>
        /// Start and end times stay DateTime.MinValue until set, and nothing here keeps EndTime
        /// after StartTime.
        /// </summary>
        private DateTime _StartTime;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

        private DateTime _EndTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        private int _MachineID;

        /// <summary>
        /// 机器ID
        /// </summary>
        public int MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }

        private string _BU_Code;

        /// <summary>
        /// 事业部编码
        /// </summary>
        public string BU_Code
        {
            get { return _BU_Code; }
            set { _BU_Code = value; }
        }
    }
}
