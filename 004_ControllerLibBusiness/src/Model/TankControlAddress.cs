/*
 * Holds the conveyor, vibrator and feeding settings and the status flags for one tank, and reports
 * every assignment through PropertyChanged so bound views refresh. Every setter follows one
 * pattern: it stores the value when it differs, then raises PropertyChanged unconditionally, so
 * assigning the current value again still notifies. Three flags (AlarmTimeOut, AlarmOverproof and
 * Speed3Zero) also raise ValueChange with a fixed index of 1, 2 or 3 and the new value.
 * ValueChange fires only on a real transition and before PropertyChanged. ControlComment is
 * read-only text that is rebuilt on each read from five run flags.
 */
using System.Windows;
using ControllerLib.Business.Model.CommonEnum;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 罐控制地质实体类
    /// </summary>
    public class TankControlAddress : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // 委托实例化 用以传给显示值改变事件
        public delegate void ValueChangeEventArgs(int AttributeIndex, bool Value);
        // 委托实例化 用以传给显示值改变事件
        public event ValueChangeEventArgs ValueChange;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the notification is dropped, but the setter that called this has
            // already stored its value.
            if (PropertyChanged != null)
            {
                // The sender is this instance, and the argument carries only the name. That name
                // must match the public property name exactly for a WPF binding to pick it up, so
                // a rename has to update the string too.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 大运输机开启
        /// </summary>
        private bool _Run = false;

        /// <summary>
        /// 小运输机开启
        /// </summary>
        private bool _LowSpeed = false;
        /// <summary>
        /// 小运输机低速开启
        /// </summary>
        private bool _SmallRun = false;

        /// <summary>
        /// 防漏料电磁阀开启
        /// </summary>
        private bool _Leakproof = false;

        /// <summary>
        /// 大运输机让步寸动开启
        /// </summary>
        private bool _FrequencyInchRun = false;

        /// <summary>
        /// 小运输机让步寸动开启
        /// </summary>
        private bool _InchRun = false;

        /// <summary>
        /// 振打使能
        /// </summary>
        private bool _VibrateEnable = false;

        /// <summary>
        /// 给料模式
        /// </summary>
        private bool _FeedMode = true;

        /// <summary>
        /// 振打投入
        /// </summary>
        private bool _Vibrate = false;

        /// <summary>
        /// 振打ON值
        /// </summary>
        private double _VibrateON = 20;

        /// <summary>
        /// 振打OFF值
        /// </summary>
        private double _VibrateOFF = 50;

        /// <summary>
        /// 让步给料快慢速ON值
        /// </summary>
        private double _FrequencyON = 0.5;

        /// <summary>
        /// 让步给料快慢速OFF值
        /// </summary>
        private double _FrequencyOFF = 1.5;

        /// <summary>
        /// 让步给料寸动ON值
        /// </summary>
        private double _InchON = 0.5;

        /// <summary>
        /// 让步给料寸动OFF值
        /// </summary>
        private double _InchOFF = 1.5;

        /// <summary>
        /// 计量超时设定值
        /// </summary>
        private double _MeasuringTimeOut = 180;

        /// <summary>
        /// 超时报警
        /// </summary>
        private bool _AlarmTimeOut = false;

        /// <summary>
        /// 称重超重
        /// </summary>
        private bool _AlarmOverproof = false;

        /// <summary>
        /// 第三速归零
        /// </summary>
        private bool _Speed3Zero = false;


        /// <summary>
        /// 共振时间
        /// </summary>
        private double _Duration = 5;

        /// <summary>
        /// 超时转第三速
        /// </summary>
        private double _TimeOut = 0;

        /// <summary>
        /// 第三速时间
        /// </summary>
        private double _TimeSpeed3 = 6;

        /// <summary>
        /// 点用工秒寸动
        /// </summary>
        private double _TimeInch = 2;

        /// <summary>
        /// 计量空走时间
        /// </summary>
        private double _TimeInertia = 2.5;

        /// <summary>
        /// 度工秒摘车后启动时间
        /// </summary>
        private double _FrequencyInchStartTime = 2;

        /// <summary>
        /// 度工秒摘车后启动速度
        /// </summary>
        private double _FrequencyInchOnSpeed3 = 1;

        /// <summary>
        /// 度工秒摘车后启动使能
        /// </summary>
        private bool _FrequencyInchEnable = false;

        /// <summary>
        /// 大运输机转第三速常开关闭
        /// </summary>
        private bool _Speed3Continue = false;

        /// <summary>
        /// 大运输机第三速固定值
        /// </summary>
        private double _Speed3FixedValue = 50;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TankControlAddress()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="TankNo">瓶号</param>
        public TankControlAddress(int TankNo)
        {
            // Only the tank number is set here. Every other member keeps its field default until
            // assigned, for example FeedMode true, VibrateON 20, VibrateOFF 50 and
            // MeasuringTimeOut 180. The parameterless constructor leaves TankNo at 0.
            this.TankNo = TankNo;
        }

        /// <summary>
        /// 瓶号
        /// </summary>
        public int TankNo { get; set; }

        /// <summary>
        /// 控制依据注释
        /// </summary>
        public string ControlComment
        {
            // Built fresh on every read and stored nowhere.
            get
            {
                // Each flag becomes "1" when true and "0" otherwise, in the fixed order Run,
                // FrequencyInchRun, SmallRun, InchRun, Leakproof. For example, Run true and the
                // rest false gives 大螺旋:1,大螺旋寸动:0,小螺旋:0,寸动:0,防漏料电磁阀:0. No setter raises a
                // notification named ControlComment, so a bound view shows a new text only when it
                // reads the property again.
                return string.Format("大螺旋:{0},大螺旋寸动:{1},小螺旋:{2},寸动:{3},防漏料电磁阀:{4}",
                   Run == true ? "1" : "0", FrequencyInchRun == true ? "1" : "0", SmallRun == true ? "1" : "0", InchRun == true ? "1" : "0", Leakproof == true ? "1" : "0");
            }
        }

        /// <summary>
        /// 大运输机开启
        /// </summary>
        public bool Run
        {
            get
            {
                return this._Run;
            }
            set
            {
                // The comparison only guards the store. The notification below runs on every
                // assignment, so writing the same value twice notifies twice.
                if (this._Run != value)
                {
                    this._Run = value;
                }
                // Run feeds the first field of ControlComment, but changing it does not notify
                // under that name.
                OnPropertyChanged("Run");
            }
        }

        /// <summary>
        /// 小运输机开启
        /// </summary>
        public bool LowSpeed
        {
            get
            {
                return this._LowSpeed;
            }
            set
            {
                // LowSpeed is not part of ControlComment; of the two small-conveyor flags, only
                // SmallRun appears there.
                if (this._LowSpeed != value)
                {
                    this._LowSpeed = value;
                }
                OnPropertyChanged("LowSpeed");
            }
        }

        /// <summary>
        /// 小运输机低开启
        /// </summary>
        public bool SmallRun
        {
            get
            {
                return this._SmallRun;
            }
            set
            {
                if (this._SmallRun != value)
                {
                    this._SmallRun = value;
                }
                // SmallRun is the third field of ControlComment.
                OnPropertyChanged("SmallRun");
            }
        }

        /// <summary>
        /// 防漏料电磁阀开启
        /// </summary>
        public bool Leakproof
        {
            get
            {
                return this._Leakproof;
            }
            set
            {
                if (this._Leakproof != value)
                {
                    this._Leakproof = value;
                }
                // Leakproof is the last field of ControlComment.
                OnPropertyChanged("Leakproof");
            }
        }

        /// <summary>
        /// 大运输机让步寸动开启
        /// </summary>
        public bool FrequencyInchRun
        {
            get
            {
                return this._FrequencyInchRun;
            }
            set
            {
                if (this._FrequencyInchRun != value)
                {
                    this._FrequencyInchRun = value;
                }
                // FrequencyInchRun is the second field of ControlComment.
                OnPropertyChanged("FrequencyInchRun");
            }
        }

        /// <summary>
        /// 小运输机寸动开启
        /// </summary>
        public bool InchRun
        {
            get
            {
                return this._InchRun;
            }
            set
            {
                if (this._InchRun != value)
                {
                    this._InchRun = value;
                }
                // InchRun is the fourth field of ControlComment.
                OnPropertyChanged("InchRun");
            }
        }

        /// <summary>
        /// 振打使能
        /// </summary>
        public bool VibrateEnable
        {
            get
            {
                return this._VibrateEnable;
            }
            set
            {
                if (this._VibrateEnable != value)
                {
                    this._VibrateEnable = value;
                }
                OnPropertyChanged("VibrateEnable");
            }
        }

        /// <summary>
        /// 给料模式
        /// </summary>
        public bool FeedMode
        {
            get
            {
                // FeedMode is the only flag that starts true, so a new instance reports true here
                // before anything is assigned.
                return this._FeedMode;
            }
            set
            {
                if (this._FeedMode != value)
                {
                    this._FeedMode = value;
                }
                OnPropertyChanged("FeedMode");
            }
        }

        /// <summary>
        /// 振打投入
        /// </summary>
        public bool Vibrate
        {
            get
            {
                return this._Vibrate;
            }
            set
            {
                if (this._Vibrate != value)
                {
                    this._Vibrate = value;
                }
                OnPropertyChanged("Vibrate");
            }
        }

        /// <summary>
        /// 振打ON值
        /// </summary>
        public double VibrateON
        {
            get
            {
                // Starts at 20, while VibrateOFF starts at 50. The setters accept any double,
                // including negative values or NaN, and no relation between the ON and OFF values
                // is enforced in this class.
                return this._VibrateON;
            }
            set
            {
                // This is an exact double comparison. Because the notification does not depend on
                // it, the comparison only decides whether the field is rewritten.
                if (this._VibrateON != value)
                {
                    this._VibrateON = value;
                }
                OnPropertyChanged("VibrateON");
            }
        }

        /// <summary>
        /// 振打OFF值
        /// </summary>
        public double VibrateOFF
        {
            get
            {
                // Starts at 50.
                return this._VibrateOFF;
            }
            set
            {
                if (this._VibrateOFF != value)
                {
                    this._VibrateOFF = value;
                }
                OnPropertyChanged("VibrateOFF");
            }
        }

        /// <summary>
        /// 度工秒快慢速秤重ON值
        /// </summary>
        public double FrequencyON
        {
            get
            {
                // Starts at 0.5, and FrequencyOFF starts at 1.5. InchON and InchOFF use the same
                // pair of defaults.
                return this._FrequencyON;
            }
            set
            {
                if (this._FrequencyON != value)
                {
                    this._FrequencyON = value;
                }
                OnPropertyChanged("FrequencyON");
            }
        }

        /// <summary>
        /// 度工秒快慢速秤重OFF值
        /// </summary>
        public double FrequencyOFF
        {
            get
            {
                return this._FrequencyOFF;
            }
            set
            {
                if (this._FrequencyOFF != value)
                {
                    this._FrequencyOFF = value;
                }
                OnPropertyChanged("FrequencyOFF");
            }
        }

        /// <summary>
        /// 度工秒寸动ON值
        /// </summary>
        public double InchON
        {
            get
            {
                // Starts at 0.5, and InchOFF starts at 1.5. These are stored separately from
                // FrequencyON and FrequencyOFF, so changing one pair leaves the other unchanged.
                return this._InchON;
            }
            set
            {
                if (this._InchON != value)
                {
                    this._InchON = value;
                }
                OnPropertyChanged("InchON");
            }
        }

        /// <summary>
        /// 度工秒寸动OFF值
        /// </summary>
        public double InchOFF
        {
            get
            {
                return this._InchOFF;
            }
            set
            {
                if (this._InchOFF != value)
                {
                    this._InchOFF = value;
                }
                OnPropertyChanged("InchOFF");
            }
        }

        /// <summary>
        /// 计量超时设定值
        /// </summary>
        public double MeasuringTimeOut
        {
            get
            {
                // Starts at 180. No range is checked, so zero or a negative value is stored as
                // given.
                return this._MeasuringTimeOut;
            }
            set
            {
                if (this._MeasuringTimeOut != value)
                {
                    this._MeasuringTimeOut = value;
                }
                OnPropertyChanged("MeasuringTimeOut");
            }
        }

        /// <summary>
        /// 超时报警
        /// </summary>
        public bool AlarmTimeOut
        {
            get
            {
                // Starts false. Unlike most properties here, it also reports through ValueChange.
                return this._AlarmTimeOut;
            }
            set
            {
                if (this._AlarmTimeOut != value)
                {
                    this._AlarmTimeOut = value;

                    // Index 1 identifies the timeout alarm to ValueChange subscribers. It fires
                    // only on a real transition, so setting true twice raises it once, and it runs
                    // before PropertyChanged.
                    ValueChange?.Invoke(1, value);
                }
                // Unlike ValueChange, this notification fires on every assignment, changed or not.
                OnPropertyChanged("AlarmTimeOut");
            }
        }

        /// <summary>
        /// 称重超重
        /// </summary>
        public bool AlarmOverproof
        {
            get
            {
                return this._AlarmOverproof;
            }
            set
            {
                if (this._AlarmOverproof != value)
                {
                    this._AlarmOverproof = value;

                    // Index 2 identifies the overweight flag, with the same transition-only rule
                    // as AlarmTimeOut.
                    ValueChange?.Invoke(2, value);
                }
                OnPropertyChanged("AlarmOverproof");
            }
        }

        /// <summary>
        /// 第三速归零
        /// </summary>
        public bool Speed3Zero
        {
            get
            {
                return this._Speed3Zero;
            }
            set
            {
                if (this._Speed3Zero != value)
                {
                    this._Speed3Zero = value;
                    // Index 3 identifies Speed3Zero. Indices 1 to 3 are the whole mapping this
                    // class uses. StationAttributeModel also uses 1 and 2 for different flags, so
                    // a handler must know which class raised the event.
                    ValueChange?.Invoke(3, value);
                }
                OnPropertyChanged("Speed3Zero");
            }
        }

        #region 
        /// <summary>
        /// 共振时间
        /// </summary>
        public double Duration
        {
            get
            {
                // Starts at 5.
                return this._Duration;
            }
            set
            {
                if (this._Duration != value)
                {
                    this._Duration = value;
                }
                OnPropertyChanged("Duration");
            }
        }

        /// <summary>
        /// 超时转第三速
        /// </summary>
        public double TimeOut
        {
            get
            {
                // Starts at 0, the only timing value here whose default is zero.
                return this._TimeOut;
            }
            set
            {
                if (this._TimeOut != value)
                {
                    this._TimeOut = value;
                }
                OnPropertyChanged("TimeOut");
            }
        }

        /// <summary>
        /// 第三速时间
        /// </summary>
        public double TimeSpeed3
        {
            get
            {
                // Starts at 6.
                return this._TimeSpeed3;
            }
            set
            {
                if (this._TimeSpeed3 != value)
                {
                    this._TimeSpeed3 = value;
                }
                OnPropertyChanged("TimeSpeed3");
            }
        }

        /// <summary>
        /// 点用工秒寸动
        /// </summary>
        public double TimeInch
        {
            get
            {
                // Starts at 2.
                return this._TimeInch;
            }
            set
            {
                if (this._TimeInch != value)
                {
                    this._TimeInch = value;
                }
                OnPropertyChanged("TimeInch");
            }
        }

        /// <summary>
        /// 计量空走时间
        /// </summary>
        public double TimeInertia
        {
            get
            {
                // Starts at 2.5.
                return this._TimeInertia;
            }
            set
            {
                if (this._TimeInertia != value)
                {
                    this._TimeInertia = value;
                }
                OnPropertyChanged("TimeInertia");
            }
        }

        /// <summary>
        /// 度工秒摘车后启动时间
        /// </summary>
        public double FrequencyInchStartTime
        {
            get
            {
                // Starts at 2, the same default as TimeInch, but the two are stored independently.
                return this._FrequencyInchStartTime;
            }
            set
            {
                if (this._FrequencyInchStartTime != value)
                {
                    this._FrequencyInchStartTime = value;
                }
                OnPropertyChanged("FrequencyInchStartTime");
            }
        }

        /// <summary>
        /// 度工秒摘车后启动速度
        /// </summary>
        public double FrequencyInchOnSpeed3
        {
            get
            {
                // Starts at 1.
                return this._FrequencyInchOnSpeed3;
            }
            set
            {
                if (this._FrequencyInchOnSpeed3 != value)
                {
                    this._FrequencyInchOnSpeed3 = value;
                }
                OnPropertyChanged("FrequencyInchOnSpeed3");
            }
        }

        /// <summary>
        /// 度工秒摘车后启动使能
        /// </summary>
        public bool FrequencyInchEnable
        {
            get
            {
                // Starts false. Like the other switches, it raises no ValueChange, only
                // PropertyChanged.
                return this._FrequencyInchEnable;
            }
            set
            {
                if (this._FrequencyInchEnable != value)
                {
                    this._FrequencyInchEnable = value;
                }
                OnPropertyChanged("FrequencyInchEnable");
            }
        }

        /// <summary>
        /// 大运输机转第三速常开关闭
        /// </summary>
        public bool Speed3Continue
        {
            get
            {
                // Starts false. It is kept separately from Speed3Zero and is not reported through
                // ValueChange.
                return this._Speed3Continue;
            }
            set
            {
                if (this._Speed3Continue != value)
                {
                    this._Speed3Continue = value;
                }
                OnPropertyChanged("Speed3Continue");
            }
        }

        /// <summary>
        /// 大运输机第三速固定值
        /// </summary>
        public double Speed3FixedValue
        {
            get
            {
                // Starts at 50 here, while FrequencySlope starts its own Speed3FixedValue at 0.
                // Nothing in either class links the two values.
                return this._Speed3FixedValue;
            }
            set
            {
                if (this._Speed3FixedValue != value)
                {
                    this._Speed3FixedValue = value;
                }
                OnPropertyChanged("Speed3FixedValue");
            }
        }
        #endregion
    }
}
