/*
 * Holds the machine's output signal states on an instance that notifies bound listeners through
 * INotifyPropertyChanged. Each property pairs a private bool with a setter that stores the value
 * and then raises PropertyChanged under the property's own name, and all outputs start false.
 * Unlike the static InputState, every OutputState instance carries its own set of outputs, so
 * writers and listeners must share the same instance to see each other's changes.
 */
using System.ComponentModel;

namespace ControllerLib.Business.Component
{
    public class OutputState : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is attached. The string passed must equal the property
        /// name for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 皮带机运行 true=运行 false=皮带停止
        /// </summary>
        private bool _ConveyerRun = false;
        public bool ConveyerRun
        {
            get
            {
                return this._ConveyerRun;
            }
            set
            {
                // The comparison only guards the store. PropertyChanged is raised on every
                // assignment, so writing true twice notifies twice, and every other setter here
                // follows the same pattern.
                if (this._ConveyerRun != value)
                {
                    this._ConveyerRun = value;
                }
                this.OnPropertyChanged("ConveyerRun");
            }
        }

        /// <summary>
        /// 上下料控制 true=插板 false=提板
        /// </summary>
        private bool _UpDown = false;
        /// <summary>
        /// True here means the plate is inserted, whereas CheckUpDown true means it is lifted; the
        /// two properties use opposite senses for the same action.
        /// </summary>
        public bool UpDown
        {
            get
            {
                return this._UpDown;
            }
            set
            {
                if (this._UpDown != value)
                {
                    this._UpDown = value;
                }
                this.OnPropertyChanged("UpDown");
            }
        }

        /// <summary>
        /// 调试锁死阀 true=锁死 false=解除锁死
        /// </summary>
        private bool _DebugLockingValve = false;
        public bool DebugLockingValve
        {
            get
            {
                return this._DebugLockingValve;
            }
            set
            {
                if (this._DebugLockingValve != value)
                {
                    this._DebugLockingValve = value;
                }
                this.OnPropertyChanged("DebugLockingValve");
            }
        }

        /// <summary>
        /// 流量模式气动阀 true=切换到外部电机 false=切换到内部电机
        /// </summary>
        private bool _ConveyerValve = false;
        /// <summary>
        /// The default false leaves the flow-mode valve on the internal motor.
        /// </summary>
        public bool ConveyerValve
        {
            get
            {
                return this._ConveyerValve;
            }
            set
            {
                if (this._ConveyerValve != value)
                {
                    this._ConveyerValve = value;
                }
                this.OnPropertyChanged("ConveyerValve");
            }
        }

        /// <summary>
        /// 复归报警指示器 true=打开警示灯 false=关闭警示灯
        /// </summary>
        private bool _CautionLight = false;
        /// <summary>
        /// CautionLight and WarningIndicator are independent flags; turning one on does not change
        /// the other.
        /// </summary>
        public bool CautionLight
        {
            get
            {
                return this._CautionLight;
            }
            set
            {
                if (this._CautionLight != value)
                {
                    this._CautionLight = value;
                }
                this.OnPropertyChanged("CautionLight");
            }
        }

        /// <summary>
        /// 报警指示讯响器 true=打开报警讯响器 false=关闭报警讯响器
        /// </summary>
        private bool _WarningIndicator = false;
        public bool WarningIndicator
        {
            get
            {
                return this._WarningIndicator;
            }
            set
            {
                if (this._WarningIndicator != value)
                {
                    this._WarningIndicator = value;
                }
                this.OnPropertyChanged("WarningIndicator");
            }
        }

        /// <summary>
        /// 物料漏检讯响器 true=打开物料漏检讯响器 false=关闭物料漏检讯响器
        /// </summary>
        private bool _WeightConfirmIndicate = false;
        public bool WeightConfirmIndicate
        {
            get
            {
                return this._WeightConfirmIndicate;
            }
            set
            {
                if (this._WeightConfirmIndicate != value)
                {
                    this._WeightConfirmIndicate = value;
                }
                this.OnPropertyChanged("WeightConfirmIndicate");
            }
        }

        /// <summary>
        /// 成品桶检测 true=开启检测 false=关闭检测
        /// </summary>
        private bool _BucketDetection = false;
        public bool BucketDetection
        {
            get
            {
                return this._BucketDetection;
            }
            set
            {
                if (this._BucketDetection != value)
                {
                    this._BucketDetection = value;
                }
                this.OnPropertyChanged("BucketDetection");
            }
        }

        /// <summary>
        /// 检验控制 true=提板 false=插板
        /// </summary>
        private bool _CheckUpDown = false;
        public bool CheckUpDown
        {
            get
            {
                return this._CheckUpDown;
            }
            set
            {
                if (this._CheckUpDown != value)
                {
                    this._CheckUpDown = value;
                }
                this.OnPropertyChanged("CheckUpDown");
            }
        }

        /// <summary>
        /// 检验锁死阀  true=锁死 false=解除锁死
        /// </summary>
        private bool _TotalCheckLockingValve = false;
        /// <summary>
        /// TotalCheckLockingValve and TotalCheckIntoLockingValve are separate outputs, so locking
        /// and feeding are set independently and nothing here keeps them consistent.
        /// </summary>
        public bool TotalCheckLockingValve
        {
            get
            {
                return this._TotalCheckLockingValve;
            }
            set
            {
                if (this._TotalCheckLockingValve != value)
                {
                    this._TotalCheckLockingValve = value;
                }
                this.OnPropertyChanged("TotalCheckLockingValve");
            }
        }

        /// <summary>
        /// 进料换向阀 true=进料 false=不进料
        /// </summary>
        private bool _TotalCheckIntoLockingValve = false;
        /// <summary>
        /// With the default false, no material is fed through the reversing valve until this is
        /// set.
        /// </summary>
        public bool TotalCheckIntoLockingValve
        {
            get
            {
                return this._TotalCheckIntoLockingValve;
            }

            set
            {
                if (this._TotalCheckIntoLockingValve != value)
                {
                    this._TotalCheckIntoLockingValve = value;
                }
                this.OnPropertyChanged("TotalCheckIntoLockingValve");
            }
        }
    }
}
