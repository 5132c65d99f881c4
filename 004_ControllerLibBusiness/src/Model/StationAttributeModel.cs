/*
 * Holds a small set of status values for one weighing station: a reweighing out-of-tolerance flag,
 * motor overload, a scale fault, a frequency-hold fault, a frequency value and a write-enable
 * flag. ReweighingOverproof raises ValueChange with index 1, and FrequencyCommunicationAnomaly
 * raises it with index 2. Frequency raises FrequencyChange. Each of these fires only when the
 * stored value actually changes, and before PropertyChanged. StationParameter keeps one instance
 * for reading and one for writing, and forwards the write instance's events tagged with its
 * station number.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 工位属性实体类
    /// </summary>
    public class StationAttributeModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// ValueChange 用以地址写属性变化
        /// </summary>
        /// <param name="AttributeIndex"></param>
        /// <param name="Value"></param>
        public delegate void ValueChangeEventArgs(int AttributeIndex, bool Value);

        // 委托实例化 
        public event ValueChangeEventArgs ValueChange;

        /// <summary>
        /// FrequencyChange 用以让度工秒改变时 写频率值
        /// </summary>
        /// <param name="Frequency"></param>
        public delegate void FrequencyChangeEventArgs(int Frequency);

        // 委托实例化 用以传给显示值改变事件
        public event FrequencyChangeEventArgs FrequencyChange;

        // 再计量超差
        public bool _ReweighingOverproof = false;

        /// <summary>
        /// 再计量超差
        /// </summary>
        public bool ReweighingOverproof
        {
            get
            {
                // _ReweighingOverproof is public, so writing the field directly skips both
                // ValueChange and PropertyChanged.
                return this._ReweighingOverproof;
            }
            set
            {
                if (this._ReweighingOverproof != value)
                {
                    this._ReweighingOverproof = value;

                    // Here index 1 means ReweighingOverproof, while in TankControlAddress the same
                    // number means AlarmTimeOut. It fires only on a transition, so setting true
                    // twice raises it once.
                    ValueChange?.Invoke(1, value);
                }
                OnPropertyChanged("ReweighingOverproof");
            }
        }

        // 电机过载
        public bool _MotorOverload = false;
        public bool MotorOverload
        {
            get
            {
                return this._MotorOverload;
            }
            set
            {
                if (this._MotorOverload != value)
                {
                    // MotorOverload raises no ValueChange, so a ValueChange subscriber never sees
                    // it; only PropertyChanged reports it.
                    this._MotorOverload = value;
                }
                OnPropertyChanged("MotorOverload");
            }
        }

        // 仪表异常
        public bool _ScaleAbnormal = false;
        public bool ScaleAbnormal
        {
            get
            {
                return this._ScaleAbnormal;
            }
            set
            {
                if (this._ScaleAbnormal != value)
                {
                    // ScaleAbnormal, like MotorOverload, is reported only through PropertyChanged.
                    this._ScaleAbnormal = value;
                }
                OnPropertyChanged("ScaleAbnormal");
            }
        }

        // 度工秒低速保持异常
        public bool _FrequencyCommunicationAnomaly = false;
        public bool FrequencyCommunicationAnomaly
        {
            get
            {
                return this._FrequencyCommunicationAnomaly;
            }
            set
            {
                if (this._FrequencyCommunicationAnomaly != value)
                {
                    this._FrequencyCommunicationAnomaly = value;

                    // Index 2 marks FrequencyCommunicationAnomaly, with the same transition-only
                    // rule as index 1.
                    ValueChange?.Invoke(2, value);
                }
                OnPropertyChanged("FrequencyCommunicationAnomaly");
            }
        }

        /// <summary>
        /// 频率值 Number==0时在度工秒温度系数调校时读取到的值 Number==1时为FIX1或者F0 Number==2时为FIX2或者F1 Number==3时为F2的触发频率 
        /// </summary>
        private int _Frequency = 0;

        /// <summary>
        /// 频率值 Number==0时在度工秒温度系数调校时读取到的值 Number==1时为FIX1或者F0 Number==2时为FIX2或者F1 Number==3时为F2的触发频率 
        /// </summary>
        public int Frequency
        {
            get
            {
                return this._Frequency;
            }
            set
            {
                if (this._Frequency != value)
                {
                    this._Frequency = value;
                    // Raised only when the integer actually differs: 0 to 50 fires, but 50 to 50
                    // does not. PropertyChanged below fires either way.
                    FrequencyChange?.Invoke(value);
                }
                OnPropertyChanged("Frequency");
            }
        }

        /// <summary>
        /// 写度工秒值使能
        /// </summary>
        private bool _WriteFlag = false;

        /// <summary>
        /// 写度工秒值使能
        /// </summary>
        public bool WriteFlag
        {
            get
            {
                return this._WriteFlag;
            }
            set
            {
                if (this._WriteFlag != value)
                {
                    // WriteFlag raises no ValueChange or FrequencyChange, only PropertyChanged.
                    this._WriteFlag = value;
                }
                OnPropertyChanged("WriteFlag");
            }
        }
    }
}
