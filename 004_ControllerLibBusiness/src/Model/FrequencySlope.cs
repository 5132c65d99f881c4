/*
 * Holds one frequency calibration record for a tank: work order, batch, frequency, slope, the
 * third-speed fixed value, a run flag, a Percent value, sample time and speed, and an Anomaly
 * flag. Every member except Anomaly writes through to a public backing field and raises
 * PropertyChanged on each assignment, changed or not. Anomaly is a plain auto-property with no
 * notification. Dispose only clears Anomaly, so an instance keeps its last readings after disposal
 * and can be reused as it is.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// IDisposable is implemented only to reset Anomaly; Dispose touches no other member.
    /// </summary>
    public class FrequencySlope : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber, nothing is raised, but the value is still stored.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        private string _WorkOrderNo = "";

        /// <summary>
        /// 工单编号
        /// </summary>
        public string WorkOrderNo
        {
            get
            {
                return this._WorkOrderNo;
            }

            set
            {
                // Starts as an empty string rather than null, so string operations on a new
                // instance do not need a null check.
                if (this._WorkOrderNo != value)
                    this._WorkOrderNo = value;
                this.OnPropertyChanged("WorkOrderNo");
            }
        }

        /// <summary>
        /// 批量
        /// </summary>
        private int _Batch = 0;

        /// <summary>
        /// 批量
        /// </summary>
        public int Batch
        {
            get
            {
                return this._Batch;
            }

            set
            {
                // Starts at 0, and the int type means no fractional batch can be held.
                if (this._Batch != value)
                    this._Batch = value;
                this.OnPropertyChanged("Batch");
            }
        }

        /// <summary>
        /// 瓶号
        /// </summary>
        public int _tankNo = 0;

        /// <summary>
        /// 瓶号
        /// </summary>
        public int TankNo
        {
            get
            {
                return this._tankNo;
            }

            set
            {
                // _tankNo is public, so code that writes the field directly skips the
                // notification. The same holds for _frequency, _Slope, _Speed3FixedValue, _isRun,
                // _percent, _Time and _speed.
                if (this._tankNo != value)
                    this._tankNo = value;
                this.OnPropertyChanged("TankNo");
            }
        }

        /// <summary>
        /// 频率
        /// </summary>
        public int _frequency = 0;

        /// <summary>
        /// 频率
        /// </summary>
        public int Frequency
        {
            get
            {
                return this._frequency;
            }

            set
            {
                // Frequency is an int, so any fractional reading must be converted before it is
                // assigned here.
                if (this._frequency != value)
                    this._frequency = value;
                this.OnPropertyChanged("Frequency");
            }
        }

        /// <summary>
        /// 温度系数
        /// </summary>
        public double _Slope = 0;

        /// <summary>
        /// 温度系数
        /// </summary>
        public double Slope
        {
            get
            {
                return this._Slope;
            }

            set
            {
                // This is an exact double comparison. Because the notification runs regardless,
                // the comparison only decides whether the field is rewritten.
                if (this._Slope != value)
                    this._Slope = value;
                this.OnPropertyChanged("Slope");
            }
        }

        /// <summary>
        /// 大运输机第三速固定值
        /// </summary>
        public double _Speed3FixedValue = 0;

        /// <summary>
        /// 大运输机第三速固定值
        /// </summary>
        public double Speed3FixedValue
        {
            get
            {
                return this._Speed3FixedValue;
            }
            set
            {
                if (this._Speed3FixedValue != value)
                {
                    // Starts at 0 here, while TankControlAddress starts its own Speed3FixedValue
                    // at 50.
                    this._Speed3FixedValue = value;
                }
                OnPropertyChanged("Speed3FixedValue");
            }
        }

        /// <summary>
        /// 在库
        /// </summary>
        public bool _isRun = false;

        /// <summary>
        /// 在库
        /// </summary>
        public bool IsRun
        {
            get
            {
                // Starts false.
                return this._isRun;
            }

            set
            {
                if (this._isRun != value)
                    this._isRun = value;
                this.OnPropertyChanged("IsRun");
            }
        }

        /// <summary>
        /// 归一化值 读到后价格小数按照0.5 0.6 0.7 0.8 0.9的标准转化 例如0.5 = 0.5 0.57 = 0.6”“ 0.66 = 0.7"0.83 =0.8" "0.95 =0.9" "1"0
        /// </summary>
        public double _percent = 0;

        /// <summary>
        /// 归一化值 读到后价格小数按照0.5 0.6 0.7 0.8 0.9的标准转化 例如0.5 = 0.5 0.57 = 0.6”“ 0.66 = 0.7"0.83 =0.8" "0.95 =0.9" "1"0
        /// </summary>
        public double Percent
        {
            get
            {
                return this._percent;
            }

            set
            {
                // The value is stored exactly as given. No rounding to the steps listed in the
                // comment above happens anywhere in this class.
                if (this._percent != value)
                    this._percent = value;
                this.OnPropertyChanged("Percent");
            }
        }

        /// <summary>
        /// 采样时间
        /// </summary>
        public int _Time = 0;

        /// <summary>
        /// 采样时间
        /// </summary>
        public int Time
        {
            get
            {
                return this._Time;
            }

            set
            {
                // Time is held as an int, like Frequency.
                if (this._Time != value)
                    this._Time = value;
                this.OnPropertyChanged("Time");
            }
        }

        /// <summary>
        /// 采样重量
        /// </summary>
        public int _speed = 0;

        /// <summary>
        /// 采样重量
        /// </summary>
        public int Speed
        {
            get
            {
                return this._speed;
            }

            set
            {
                // Speed is held as an int as well, so it carries no fractional part.
                if (this._speed != value)
                    this._speed = value;
                this.OnPropertyChanged("Speed");
            }
        }

        /// <summary>
        /// 表示当前归一化计算频率异常导致未知变化,停止下料，当下一批次开始读取温度系数进行修正,下一批次读到新的系数回复正常下料
        /// </summary>
        public bool Anomaly { get; set; }
        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
            // Only Anomaly is reset. WorkOrderNo, Batch, Frequency and the other readings keep
            // their values after Dispose. Because Anomaly raises no notification, bound views are
            // not told of the reset.
            Anomaly = false;//将异常状态还原
        }
    }
}
