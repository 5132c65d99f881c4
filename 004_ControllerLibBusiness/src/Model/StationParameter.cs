/*
 * Models one weighing station: its recipe list, target, drop, tolerance, speeds, inching,
 * frequency, weights, batch counters, work order and state flags, all reported to the interface
 * through PropertyChanged. The full constructor filters the shared Redis device configuration and
 * the OPC UA real-time group down to the entries for this station number and copies them into
 * lists the station owns. It then creates separate read and write StationAttributeModel instances.
 * Events from the write instance are forwarded with the station number through AlarmValueChange
 * and FrequencyFlagChange, while SetValue and Frequency raise their own parameterless events.
 * Dispose resets the batch-level values and marks the station empty.
 */
using System.Collections.Generic;

using ControllerLib.Business.Model.CommonEnum;

using OpcModel = Opc.Ua.Reference.Client.Device;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 工位模型
    /// </summary>
    public class StationParameter : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The method is protected, so a derived class can raise notifications under its own
            // property names.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region 委托管理
        /// <summary>
        /// SetValueChange 用以让状态栏值显示改变
        /// </summary>
        public delegate void ValueChangeEventArgs();

        // 委托实例化 用以传给显示值改变事件
        public event ValueChangeEventArgs SetValueChange;

        /// <summary>
        /// FrequencyChange 用以让状态栏度工秒温度系数改变 改变字体颜色
        /// </summary>
        public delegate void FrequencyValueChangeEventArgs(int Number,int Frequency,bool isWrite);

        // 委托实例化 用以让状态栏字体颜色改变
        public event ValueChangeEventArgs FrequencyChange;

        // 委托实例化 用以让状态栏字体颜色改变
        public event FrequencyValueChangeEventArgs FrequencyFlagChange;

        /// <summary>
        /// AlarmValueChange 用以让报警颜色改变
        /// </summary>
        public delegate void AlarmValueChangeEventArgs(int Number,int AttributeIndex, bool Value);
        /// <summary>
        /// Handlers receive the station Number first, then the index from
        /// WriteStationAttribute.ValueChange (1 for ReweighingOverproof, 2 for
        /// FrequencyCommunicationAnomaly), then the new value.
        /// </summary>
        public event AlarmValueChangeEventArgs AlarmValueChange;
        #endregion

        /// <summary>
        /// 工位配方列表
        /// </summary>
        public List<FormulaModel> _FormulaModels = null;

        /// <summary>
        /// 完成
        /// </summary>
        public bool _IsComplete = false;
        /// <summary>
        /// 核重时异常暂停
        /// </summary>
        public bool _IsCheckingError = false;

        /// <summary>
        /// 精加料异常暂停
        /// </summary>
        public bool _IsWeighingError = false;

        /// <summary>
        /// 设定值 给料重量 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        public double _SetValue = 0;

        /// <summary>
        /// 落差
        /// </summary>
        public double _Drop = 0;

        /// <summary>
        /// 实际使用的落差存储值
        /// </summary>
        public double _CalculateDrop = 0;

        /// <summary>
        /// 公差
        /// </summary>
        public double _Tolerance = 0;

        /// <summary>
        /// 第二速
        /// </summary>
        public double _Speed2 = 0;

        /// <summary>
        /// 第三速
        /// </summary>
        public double _Speed3 = 0;

        /// <summary>
        /// 寸动
        /// </summary>
        public double _Inching = 0;

        /// <summary>
        /// 度工秒
        /// </summary>
        private int _Frequency = 0;

        /// <summary>
        /// 空罐重 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        private double _EmptyWeight = 0;

        /// <summary>
        /// 核重重量 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        private double _CheckWeight = 0;

        /// <summary>
        /// 重量 罐重 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        private double _Weight = 0;

        /// <summary>
        /// 表肩重量 包含罐重
        /// </summary>
        private double _TareWeight = 0;

        /// <summary>
        /// 实际可读重量
        /// </summary>
        /// 2019.0520 调整可读实际重量
        public double ActualWeight
        {
            // Computed on every read as Weight minus TareWeight; for example, Weight 125.5 and
            // TareWeight 25.5 give 100. There is no clamping, so a tare above the weight yields a
            // negative result. Both source setters raise ActualWeight so bound views refresh it.
            get { return this.Weight - this.TareWeight; }
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        private string _WorkOrderNo = "";

        /// <summary>
        /// 配方编号
        /// </summary>
        private string _FormulaNo = "";

        /// <summary>
        /// 配方名称
        /// </summary>
        private string _FormulaName = "";

        /// <summary>
        /// 完成批量数
        /// </summary>
        private int _FinishBatch = 0;

        /// <summary>
        /// 计划批量数
        /// </summary>
        private int _Batch = 0;

        /// <summary>
        /// 当前批量数
        /// </summary>
        private int _CurrentBatch = 0;

        /// <summary>
        /// 完成时的表肩参数“动量”
        /// </summary>
        public bool _Steady = false;

        /// <summary>
        /// 空瓶表肩
        /// </summary>
        private bool _EmptyScale = false;

        /// <summary>
        /// 调校中
        /// </summary>
        private bool _Calibrating = false;

        /// <summary>
        /// 工位级报警
        /// </summary>
        public bool _StationAlarm = false;

        /// <summary>
        /// Created once by the full constructor. No handler is attached to it there, so its
        /// ValueChange and FrequencyChange reach nobody unless other code subscribes.
        /// </summary>
        public StationAttributeModel ReadStationAttribute { get; }

        /// <summary>
        /// Get-only, and the only inner model whose ValueChange and FrequencyChange this class
        /// forwards.
        /// </summary>
        public StationAttributeModel WriteStationAttribute { get; }

        /// <summary>
        /// 根据工位获取对应设备组
        /// </summary>
        public List<RedisService.DeviceItem.Device> Devices { get; }

        /// <summary>
        /// 根据工位获取对应实时数据组
        /// </summary>
        public List<OpcModel.Item> Items { get; }


        /// <summary>
        /// Leaves Devices, Items, ReadStationAttribute, WriteStationAttribute and FormulaModels
        /// null and Number at 0, and wires no event forwarding. Code that reads those members must
        /// handle null on instances built this way.
        /// </summary>
        public StationParameter()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="StationNumber">工位ClientHandle</param>
        /// <param name="Groups">Redis中设备配置组</param>
        /// <param name="RealTimeStationGroup">Plc实时读取组</param>
        public StationParameter(int StationNumber, List<RedisService.DeviceItem.Group> Groups, OpcModel.Group RealTimeStationGroup)
        {
            // Any exception during construction is logged and swallowed, so the object can come
            // back partly built. For example, a failure inside the Redis loop leaves Items empty
            // and both attribute models null.
            try
            {
                // Number is set first, so it is in place even if a later step throws.
                Number = StationNumber;

                Devices = new List<RedisService.DeviceItem.Device>();

                Items = new List<OpcModel.Item>();

                // A null Groups list, or a group whose Devices is null, is skipped. In that case
                // Devices stays an empty list rather than null.
                if (Groups != null)
                {
                    foreach (var group in Groups)
                    {
                        if (group.Devices != null)
                        {
                            // Matching is by ClientHandle equal to the station number across all
                            // groups. Every match is copied and nothing is deduplicated, so an
                            // address listed in two groups appears twice.
                            foreach (var controlAddress in group.Devices)
                            {
                                //重新构造工位参数 读取和写入时无需去判断驱动类型 ModbusTCP和Bool不相同 
                                if (controlAddress.ClientHandle == StationNumber)
                                {
                                    // A new Device is built member by member instead of holding
                                    // the shared object. Assignments to these copies' properties
                                    // therefore leave the source objects untouched, and any Device
                                    // member not listed here keeps its default.
                                    Devices.Add(new RedisService.DeviceItem.Device
                                    {
                                        Address = controlAddress.Address,
                                        ClientHandle = controlAddress.ClientHandle,
                                        ComAddr = controlAddress.ComAddr,
                                        ComCode = controlAddress.ComCode,
                                        DataType = controlAddress.DataType,
                                        DecimalDigit = controlAddress.DecimalDigit,
                                        Description = controlAddress.Description,
                                        Key = controlAddress.Key,
                                        LanguageCode = controlAddress.LanguageCode,
                                        Name = controlAddress.Name,
                                        PLCAddr = controlAddress.PLCAddr,
                                        ReadMillisecond = controlAddress.ReadMillisecond,
                                        RealTime = controlAddress.RealTime,
                                        ResultID = controlAddress.ResultID,
                                        SystemFlag = controlAddress.SystemFlag,
                                        Value = controlAddress.Value,
                                        WriteMillisecond = controlAddress.WriteMillisecond,
                                    });
                                }
                            }
                        }
                    }
                }

                //根据运行参数加载工位参数
                if (RealTimeStationGroup != null&& RealTimeStationGroup.Items!=null)
                {
                    // Runs only when both the group and its Items are non-null; otherwise Items
                    // stays an empty list.
                    foreach (OpcModel.Item item in RealTimeStationGroup.Items)
                    {
                        // Real-time items are matched on ServerHandle, not on ClientHandle as the
                        // devices are. For station 3, only items whose ServerHandle is 3 are
                        // copied.
                        if (item.ServerHandle == StationNumber)
                        {
                            //重新构造工位参数 读取和写入时无需去判断驱动类型 ModbusTCP和Bool不相同 
                            Items.Add(new OpcModel.Item
                            {
                                Path = item.Path,
                                NodeId = item.NodeId,
                                ClientHandle = item.ClientHandle,
                                DecimalDigit = item.DecimalDigit,
                                Description = item.Description,
                                LanguageCode = item.LanguageCode,
                                Name = item.Name,
                                ResultID = item.ResultID,
                                Byte = item.Byte,
                                SamplingInterval = item.SamplingInterval,
                                ServerHandle = item.ServerHandle,
                                Type = item.Type,
                            });
                        }
                    }
                }

                // Both attribute models are created after the copying, so an exception above
                // leaves them null.
                ReadStationAttribute = new StationAttributeModel();

                // Only this write model is subscribed. Its ValueChange feeds AlarmValueChange and
                // its FrequencyChange feeds FrequencyFlagChange, each tagged with Number.
                WriteStationAttribute = new StationAttributeModel();

                //地质未通讯上写为True 通讯连接时写为false
                WriteStationAttribute.ValueChange += WriteStationAttribute_ValueChange;

                //频率变化 F5
                WriteStationAttribute.FrequencyChange += WriteStationAttribute_FrequencyChange;
            }
            catch (System.Exception ex)
            {
                // The exception is logged and not rethrown, so the caller receives the object with
                // no sign that construction stopped early.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.string5);
            }
        }

        /// 频率变化
        private void WriteStationAttribute_FrequencyChange(int Frequency)
        {
            // isWrite is always true on this path. For example, station 4's write model changing
            // to 50 raises FrequencyFlagChange(4, 50, true).
            FrequencyFlagChange?.Invoke(this.Number, Frequency,true);
        }

        private void WriteStationAttribute_ValueChange(int AttributeIndex, bool Value)
        {
            // The write model's index is passed through unchanged. For example, station 2's write
            // model setting ReweighingOverproof to true raises AlarmValueChange(2, 1, true).
            AlarmValueChange?.Invoke(this.Number, AttributeIndex, Value);
        }

        /// <summary>
        /// 工位编号
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// 工位实时状态
        /// </summary>
        public StationEnum StationTank { get; set; }

        /// <summary>
        /// 配方列表
        /// </summary>
        public List<FormulaModel> FormulaModels
        {
            get
            {
                // Null until assigned, since neither constructor sets it.
                return _FormulaModels;
            }
            set
            {
                // This compares list references, not contents. Adding items to the list already
                // assigned raises nothing for those additions.
                if (this._FormulaModels != value)
                {
                    this._FormulaModels = value;
                }
                OnPropertyChanged("FormulaModels");
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return this._IsComplete;
            }
            set
            {
                if (this._IsComplete != value)
                {
                    // Stored only on change, but notified on every assignment like the other
                    // flags. Dispose does not reset it.
                    this._IsComplete = value;
                }
                OnPropertyChanged("IsComplete");
            }
        }

        /// <summary>
        /// 核重时异常暂停
        /// </summary>
        public bool IsCheckingError
        {
            get
            {
                return this._IsCheckingError;
            }
            set
            {
                if (this._IsCheckingError != value)
                {
                    // Dispose does not reset this flag, so it stays set across batches until
                    // assigned again.
                    this._IsCheckingError = value;
                }
                OnPropertyChanged("IsCheckingError");
            }
        }

        /// <summary>
        /// 精加料异常暂停
        /// </summary>
        public bool IsWeighingError
        {
            get
            {
                return this._IsWeighingError;
            }
            set
            {
                if (this._IsWeighingError != value)
                {
                    // Like IsCheckingError, this flag survives Dispose.
                    this._IsWeighingError = value;
                }
                OnPropertyChanged("IsWeighingError");
            }
        }

		/// <summary>
		/// 设定值 给料重量 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
		/// </summary>
		public double SetValue
        {
            get
            {
                // _SetValue is public, so a direct field write skips both PropertyChanged and
                // SetValueChange.
                return this._SetValue;
            }
            set
            {
                if (this._SetValue != value)
                {
                    this._SetValue = value;
                }
                OnPropertyChanged("SetValue");

                // SetValueChange fires after PropertyChanged on every assignment, even an
                // unchanged one. This differs from FrequencyChange, which fires only on a real
                // change.
                SetValueChange?.Invoke();
            }
        }

        /// <summary>
        /// 落差
        /// </summary>
        public double Drop
        {
            get
            {
                return this._Drop;
            }
            set
            {
                // Dispose resets Drop to 0, but CalculateDrop keeps its value.
                if (this._Drop != value)
                {
                    this._Drop = value;
                }
                OnPropertyChanged("Drop");
            }
        }

        /// <summary>
        /// 实际使用的落差存储值
        /// </summary>
        public double CalculateDrop
        {
            get
            {
                return this._CalculateDrop;
            }
            set
            {
                // Kept separately from Drop; nothing in this class copies one into the other or
                // derives one from the other.
                if (this._CalculateDrop != value)
                {
                    this._CalculateDrop = value;
                }
                OnPropertyChanged("CalculateDrop");
            }
        }

        /// <summary>
        /// 公差
        /// </summary>
        public double Tolerance
        {
            get
            {
                return this._Tolerance;
            }
            set
            {
                // Dispose does not reset Tolerance, so the previous recipe's tolerance remains
                // after a reset.
                if (this._Tolerance != value)
                {
                    this._Tolerance = value;
                }
                OnPropertyChanged("Tolerance");
            }
        }

        /// <summary>
        /// 第二速
        /// </summary>
        public double Speed2
        {
            get
            {
                return this._Speed2;
            }
            set
            {
                if (this._Speed2 != value)
                {
                    this._Speed2 = value;
                }
                OnPropertyChanged("Speed2");
            }
        }

        /// <summary>
        /// 第三速
        /// </summary>
        public double Speed3
        {
            get
            {
                return this._Speed3;
            }
            set
            {
                if (this._Speed3 != value)
                {
                    this._Speed3 = value;
                }
                OnPropertyChanged("Speed3");
            }
        }

        /// <summary>
        /// 寸动
        /// </summary>
        public double Inching
        {
            get
            {
                return this._Inching;
            }
            set
            {
                if (this._Inching != value)
                {
                    this._Inching = value;
                }
                OnPropertyChanged("Inching");
            }
        }

        /// <summary>
        /// 度工秒 只有本地值和保存值一致时才让下料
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

                    // This is the station's own parameterless FrequencyChange, distinct from
                    // FrequencyFlagChange, which comes from WriteStationAttribute. It fires only
                    // on a real change: 40 to 45 fires, but 45 to 45 does not.
                    FrequencyChange?.Invoke();
                }
                OnPropertyChanged("Frequency");
            }
        }

        /// <summary>
        /// 空罐重(备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        public double EmptyWeight
        {
            get
            {
                return this._EmptyWeight;
            }
            set
            {
                // Neither EmptyWeight nor CheckWeight affects ActualWeight, and Dispose resets
                // neither.
                if (this._EmptyWeight != value)
                {
                    this._EmptyWeight = value;
                }
                OnPropertyChanged("EmptyWeight");
            }
        }

        /// <summary>
        /// 核重重量 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        public double CheckWeight
        {
            get
            {
                return this._CheckWeight;
            }
            set
            {
                if (this._CheckWeight != value)
                {
                    this._CheckWeight = value;
                }
                OnPropertyChanged("CheckWeight");
            }
        }

        /// <summary>
        /// 重量 罐重 (备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        public double Weight
        {
            get
            {
                return this._Weight;
            }
            set
            {
                if (this._Weight != value)
                {
                    this._Weight = value;
                }
                OnPropertyChanged("Weight");
                // ActualWeight is raised too because it is derived from Weight. Without this call,
                // bound ActualWeight displays would not refresh when the weight changes.
                OnPropertyChanged("ActualWeight");
            }
        }

		/// <summary>
		/// 表肩重量 包含罐重
		/// </summary>
		public double TareWeight
        {
            get
            {
                return this._TareWeight;
            }
            set
            {
                if (this._TareWeight != value)
                {
                    this._TareWeight = value;
                }
                OnPropertyChanged("TareWeight");
                // TareWeight also feeds ActualWeight, so both names are raised here as well.
                OnPropertyChanged("ActualWeight");
            }
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // String comparison is by value, and null is accepted. Dispose sets an empty
                // string rather than null.
                if (_WorkOrderNo != value)
                    _WorkOrderNo = value;
                OnPropertyChanged("WorkOrderNo");
            }
        }

        /// <summary>
        /// 配方编号(备注：进行PLC操作时的 物理重量 在进行界面等操作前一定要减去本次的表肩)
        /// </summary>
        public string FormulaNo
        {
            get { return _FormulaNo; }
            set
            {
                if (_FormulaNo != value)
                    _FormulaNo = value;
                // FormulaNo survives Dispose, unlike WorkOrderNo.
                OnPropertyChanged("FormulaNo");
            }
        }

        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName
        {
            get { return _FormulaName; }
            set
            {
                if (_FormulaName != value)
                    _FormulaName = value;
                OnPropertyChanged("FormulaName");
            }
        }

        /// <summary>
        /// 完成批量数
        /// </summary>
        public int FinishBatch
        {
            get
            {
                return _FinishBatch;
            }
            set
            {
                if (this._FinishBatch != value)
                {
                    this._FinishBatch = value;
                }
                // Dispose sets this to 0, along with Batch and CurrentBatch.
                OnPropertyChanged("FinishBatch");
            }
        }

        /// <summary>
        /// 计划批量数
        /// </summary>
        public int Batch
        {
            get
            {
                return _Batch;
            }
            set
            {
                if (this._Batch != value)
                {
                    this._Batch = value;
                }
                OnPropertyChanged("Batch");
            }
        }

        /// <summary>
        /// 当前批量数
        /// </summary>
        public int CurrentBatch
        {
            get
            {
                return _CurrentBatch;
            }
            set
            {
                if (this._CurrentBatch != value)
                {
                    this._CurrentBatch = value;
                }
                OnPropertyChanged("CurrentBatch");
            }
        }

        /// <summary>
        /// 完成时的表肩参数“动量”
        /// </summary>
        public bool Steady
        {
            get
            {
                return _Steady;
            }
            set
            {
                // Stored only on change, notified on every assignment, and not reset by Dispose.
                if (this._Steady != value)
                {
                    this._Steady = value;
                }
                OnPropertyChanged("Steady");
            }
        }

        /// <summary>
        /// 空瓶表肩
        /// </summary>
        public bool EmptyScale
        {
            get
            {
                return _EmptyScale;
            }
            set
            {
                if (this._EmptyScale != value)
                {
                    this._EmptyScale = value;
                }
                OnPropertyChanged("EmptyScale");
            }
        }

        /// <summary>
        /// 调校中
        /// </summary>
        public bool Calibrating
        {
            get
            {
                return _Calibrating;
            }
            set
            {
                // Calibrating is not reset by Dispose either.
                if (this._Calibrating != value)
                {
                    this._Calibrating = value;
                }
                OnPropertyChanged("Calibrating");
            }
        }

        /// <summary>
        /// 工位级报警
        /// </summary>
        public bool StationAlarm
        {
            get
            {
                return _StationAlarm;
            }
            set
            {
                // Dispose sets this back to false.
                if (this._StationAlarm != value)
                {
                    this._StationAlarm = value;
                }
                OnPropertyChanged("StationAlarm");
            }
        }

        /// <summary>
        /// 表肩参数返回时间
        /// </summary>
        public string TableValueDateTime { get; set; }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Resets the batch-level values through their setters, so each raises PropertyChanged.
            // Because TareWeight goes to 0, ActualWeight then reads the full Weight: a Weight of
            // 125.5 reads 125.5 afterwards. Weight, EmptyWeight, CheckWeight, CalculateDrop,
            // Tolerance, Frequency, FormulaNo, FormulaName, FormulaModels, the error and
            // completion flags and both attribute models keep their values. No handler is
            // detached, so the instance stays wired for reuse.
            TareWeight = 0;
            WorkOrderNo = "";
            CurrentBatch = 0;
            Batch = 0;
            FinishBatch = 0;
            // Raises SetValueChange even when SetValue was already 0.
            SetValue = 0;
            Speed2 = 0;
            Speed3 = 0;
            Inching = 0;
            Drop = 0;
            StationAlarm = false;
            // StationTank is a plain auto-property, so this reset to Empty is not pushed to bound
            // views through PropertyChanged.
            StationTank = StationEnum.Empty;
        }
    }
}
