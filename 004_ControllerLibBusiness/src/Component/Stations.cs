/*
 * Runs a weighing line of Number stations, each with Each tanks. The constructor builds stations,
 * tank controls and station parameters from configuration and device groups. Three background
 * loops then copy scale, tank, alarm and setting values from Redis hashes into shared state.
 * Automatic production advances through callbacks: a confirmed Running write enters the first
 * bucket, handshakes lead to zeroing, and a raised scale starts measuring. When all stations are
 * complete the scales are lowered, the last station is saved, station data shifts one place along
 * and a new batch enters station one. Manual calibration steps CalibratingScaleNO through the
 * scales in a similar chain.
 */
namespace ControllerLib.Business.Component
{
    using ControllerDAL;
    using ControllerLib.Business.Convert;
    using ControllerLib.Business.Join;
    using ControllerLib.Business.Model;
    using ControllerLib.Business.Model.CommonEnum;
    using ControllerModel;
    using Common;
    using Opc.Ua.Reference.Client;
    using RedisService;
    using RedisService.DeviceItem;
    using RedisService.Redis;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Device = RedisService.DeviceItem.Device;
    using Group = RedisService.DeviceItem.Group;
    using LogType = Common.Log.LogType;
    using OpcDevice = Opc.Ua.Reference.Client.Device;

    public class Stations : IDisposable
    {
        /// <summary>
        /// Count of stations at the exit end that are treated as empty scales. It stays 0 unless
        /// the EmptyScaleNum setting is all digits. It shrinks the tank arrays to (Number -
        /// EmptyScaleNum) * Each and marks the last EmptyScaleNum stations as EmptyScale, which
        /// measuring, alarm lookup and calibration then skip.
        /// </summary>
        public int EmptyScaleNum = 0; 
        public bool Mode = true;
        #region 属性
          
        /// <summary>
        /// Order being fed into the first station. GetWorkOrder overwrites its fields in place,
        /// WorkBatchIntoBarrel advances CurrentBatch, and the UpdateWorkOrderBatch overloads
        /// shorten it from a background worker. The completed-batch path works from copies taken
        /// out of station parameters instead, because this object may already have moved on to a
        /// later batch.
        /// </summary>
        public WorkOrderBatch CurrentWorkOrder { get; set; }
        /// <summary>
        /// Maps labels such as "NO.01" to tank numbers 1..N and is filled once in the constructor.
        /// GetWorkOrder builds one FormulaModel per key, so every tank gets a formula entry even
        /// when the order uses only a few channels.
        /// </summary>
        public Dictionary<string, int> DicTankChannelNo { get; set; }
        /// <summary>
        /// Six display rows for the upcoming order list. Their serial numbers are fixed at 1 to 6,
        /// and UpdateWorkOrder rewrites all other fields on every refresh.
        /// </summary>
        public ScheduleModel[] ScheduleModels { get; }
        /// <summary>
        /// Four barcode slots. Slot 0 holds the barcode of the most recently saved batch, and slots
        /// 1 to 3 keep a newest-first history of batches saved with errors.
        /// </summary>
        public BarcodeSchedule[] BarcodeSchedules { get; }
        /// <summary>
        /// One display entry per tank, numbered from 1. Redis_MaterialAndBucket replaces the
        /// material text, and UpdateBucketsQty sets stock and low-level flags.
        /// </summary>
        public TankShowAttributeModel[] TankShowAttributes { get; }
        /// <summary>
        /// One control per tank, sharing its index with TankShowAttributes. Example: Number 6, Each
        /// 4 and EmptyScaleNum 1 give 20 tanks. The whole array is handed to every Station, and
        /// GetGroupSetBucket refreshes its read and write values from Redis.
        /// </summary>
        public TankControl[] TankControls { get; }
        /// <summary>
        /// One parameter object per station. Index i belongs to station i + 1 and is the same
        /// object as ArrStation[i].Parameter, so changes made through either are visible to both.
        /// </summary>
        public StationParameter[] StationParameters { get; }
        /// <summary>
        /// Parameter objects numbered 100 and 99, built on the same station groups. Both are
        /// disposed on Reset. The one numbered 100 is also handed to StationActionN and is disposed
        /// when AM is switched.
        /// </summary>
        public StationParameter TotalCheckStationParameter { get; }
        public StationParameter LastStationParameter { get; }
        /// <summary>
        /// Parameter numbered 101, built without any device groups.
        /// </summary>
        public ManualStationParameter ManualScaleStationParameter { get; set; }
        public DeviceService deviceService { get; }
        /// <summary>
        /// List whose insert and delete-all events are wired to handlers that do nothing in this
        /// class.
        /// </summary>
        public PList<StationParameter> TotalWeightChecksWorkBatchs { get; set; }
        public OpcDevice.Server OpcServer { get; }
        /// <summary>
        /// Stations ordered from the entry (index 0) to the exit (last index). A batch enters at
        /// index 0, moves one index per cycle in StationMove, and is saved when it sits at the last
        /// index.
        /// </summary>
        public Station[] ArrStation { get; set; }
        /// <summary>
        /// Station count. Together with Each (tanks per station) it sets the calibration walk
        /// length and the mapping from alarm handles to stations.
        /// </summary>
        public int Number { get; }
        public int Each { get; }
        public AlarmNotify AlarmMsg { get; }
        /// <summary>
        /// Shared machine state. The polling loops write Running, AM and the numeric settings, and
        /// the same object is passed to every Station, the calibration helper and StationActionN,
        /// so its values are read across several threads.
        /// </summary>
        public SystemState SystemState { get; }
        /// <summary>
        /// OutputState is passed on as the reported outputs and WriteOutputState as the requested
        /// ones. This class sets requests such as UpDown, ConveyerValve and CheckUpDown on
        /// WriteOutputState, and only reads OutputState (UpDown, ConveyerRun).
        /// </summary>
        public OutputState OutputState { get; }
        public OutputState WriteOutputState { get; }
        /// <summary>
        /// Step machine for raising, lowering and zeroing. Each finished step comes back through
        /// StationActionN_ActionComplete, which chooses the next action.
        /// </summary>
        protected StationsActionN StationActionN { get; }
        private CalibratingScale CalibratingScale { get; }
        /// <summary>
        /// Readings from automatic calibration (SystemState.CalibratingScale true).
        /// calibrationModels holds readings from manual checking, and SaveCalibration writes
        /// whichever list matches the current mode.
        /// </summary>
        public AsyncObservableCollection<CalibratingModel> calibratingModels { get; }
        public AsyncObservableCollection<CalibratingModel> calibrationModels { get; }
        protected PList<WorkOrderBatch> ManualWorkOrderBatchs { get; set; }
        public AsyncObservableCollection<WorkOrderBatch> ManualShowWorkOrderBatchs { get; set; }
        /// <summary>
        /// Converts DataTable rows to FormulaDetailModel objects in GetWorkOrder.
        /// </summary>
        protected Common.ConvertHelper<FormulaDetailModel> chFormulaDetailModel = new Common.ConvertHelper<FormulaDetailModel>();

        /// <summary>
        /// Two state values with indexes 1 and 2. Both route their changes to the
        /// StateValue_ValueChange hook, which is empty in this class.
        /// </summary>
        protected StateValueModel SmallWeightConfirm { get; }
        protected StateValueModel ManualPrintBarcode { get; }

        /// <summary>
        /// Redis write groups with fixed values. GroupReset writes 0 to every Reset device.
        /// GroupRunning writes 1 and GroupStopRunning writes 0 to the same Running devices. GroupAM
        /// gets its value just before each write in AM. Separate groups let each write keep its own
        /// value and completion handler.
        /// </summary>
        private RedisGroup GroupReset;
        private RedisGroup GroupRunning;
        private RedisGroup GroupStopRunning;
        private RedisGroup GroupAM;
        /// <summary>
        /// Alarm group 1 is polled for value changes. Group 2 carries the PC-side Light value,
        /// which is read and written on each fast polling pass.
        /// </summary>
        private Group GAlarms, GPCAlarms;
        private Group GPropertyParameters;
        private Group GScanBarcodes;
        private List<Group> GroupSetBuckets;
        private List<Group> GroupSetStations;
        /// <summary>
        /// OPC groups found with FirstOrDefault, so either may be null when the server has no
        /// matching group. They are only passed on to tank controls and station parameters.
        /// </summary>
        protected OpcDevice.Group RealTimeBucketGroup;
        protected OpcDevice.Group RealTimeStationGroup;
        /// <summary>
        /// Database access objects, all built from the same connection string in the constructor.
        /// </summary>
        protected WorkOrder dboWorkOrder;
        protected WeighingRecord dboWeighingRecord;
        private MaterialAndBucket MaterialAndBucket;
        private SysAlarmLog dboSysAlarmLog;
        private D_AppConfig dbAppConfig;

        /// <summary>
        /// Display and print switches read once from configuration. Only the exact value "Y" turns
        /// them on.
        /// </summary>
        private bool ShowFormulaName = false;
        private bool ShowPartName = false;
        private bool PrintBarcode = false;

        public delegate void BarcodeTankNoEventArgs(int TankNo, TankChangeTypeEnum tankChangeTypeEnum, string Value);
        public event BarcodeTankNoEventArgs BarcodeTankNo;
        public delegate void StationWeighCompleteEventArgs();
        private object LockArrStation = new object();
        private Thread threadStationTank;
        private Thread threadSystemState;
        /// <summary>
        /// Cycle counter for ReadStationTankState. Tank settings are read only when it is 0, and it
        /// wraps back to 0 once it passes 50. Tank settings therefore refresh once every 51 passes
        /// (about 1.5 s of sleeps), while station values refresh on every pass.
        /// </summary>
        private int bucket = 0;
        private Thread threadWorkOrder;
        /// <summary>
        /// Set by Dispose. It is volatile so the three polling loops see the change and exit after
        /// their current pass.
        /// </summary>
        private volatile bool isDisposed = false;
        private Dictionary<string, string> systemConfig;
        /// <summary>
        /// redisDbEx holds device values under H-prefixed keys. redisTIEx holds the per-station
        /// frequency and weight hashes (HI_n_HZ, HT_n_12) and the shared HT001 clock. redisDb14
        /// holds the order, material, stock and print exchange hashes.
        /// </summary>
        protected RedisDatabaseEx redisTIEx;
        protected RedisDatabaseEx redisDbEx;
        private RedisDatabaseEx redisDb14;
        private BarcodeScanning barcodeScanning;
        protected Dictionary<string, string> LoginUser;
        /// <summary>
        /// Last seen values of the Redis change markers for the order list, the material mapping
        /// and bucket stock. A reload runs only when the stored marker differs. Starting at "0"
        /// means a stored "0" does not cause a first load, while a missing marker (null) causes one
        /// load and then matches.
        /// </summary>
        string WOnum = "0";
        string MABnum = "0";
        string BSnum = "0";
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds the whole line in dependency order. Configuration comes first because
        /// EmptyScaleNum sizes the tank arrays. Tank controls come before stations because every
        /// Station receives the TankControls array. All groups and helpers exist before InitLoad
        /// starts the polling threads that read them. Any exception is logged and rethrown, so no
        /// partly built instance is returned.
        /// </summary>
        public Stations(int Number, int Each, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, RedisDatabaseEx redis14, RedisDatabaseEx redis15, Dictionary<string, string> AlarmLanguage, OpcDevice.Server OpcServer)
        {
            try
            {
                this.deviceService = deviceService;
                this.redisTIEx = redisTIEx;
                this.redisDbEx = redisDbEx;
                this.redisDb14 = redis14;
                LoginUser = loginUser;
                OutputState = new OutputState();
                WriteOutputState = new OutputState();
                this.OpcServer = OpcServer;
                this.systemConfig = systemConfig;

                // EmptyScaleNum is accepted only when its text is all digits; blank, signed or
                // decimal text leaves it at 0.
                if (systemConfig.ContainsKey("EmptyScaleNum"))
                {
                    Regex reg = new Regex(@"^[0-9]+$");
                    if (!string.IsNullOrWhiteSpace(systemConfig["EmptyScaleNum"]))
                    {
                        if (reg.Match(systemConfig["EmptyScaleNum"]).Success)
                        {
                            EmptyScaleNum = int.Parse(systemConfig["EmptyScaleNum"]);
                        }
                    }
                }

                if (systemConfig.ContainsKey("TotalCheck"))
                {
                    // These settings go into the shared MachineAttribute type. Each is true only
                    // for an exact "Y" and is left untouched when its key is missing.
                    MachineAttribute.TotalCheck = systemConfig["TotalCheck"] == "Y";
                }
                if (systemConfig.ContainsKey("TotalCheckLocation"))
                {
                    MachineAttribute.TotalCheckLocation = systemConfig["TotalCheckLocation"] == "Y";
                }
                if (systemConfig.ContainsKey("ConfirmOverproof"))
                {
                    MachineAttribute.ConfirmOverproof = systemConfig["ConfirmOverproof"] == "Y";
                }


                if (systemConfig.ContainsKey("MachineID"))
                {
                    // Parsed without a digit check, so non-numeric text throws here; the catch at
                    // the end logs and rethrows, and construction fails.
                    MachineAttribute.MachineID = int.Parse(systemConfig["MachineID"]);
                }
                if (systemConfig.ContainsKey("ContinuousProduction"))
                {
                    MachineAttribute.ContinuousProduction = systemConfig["ContinuousProduction"] == "Y";
                }

                if (systemConfig.ContainsKey("Manual"))
                {
                    // Comma list with empty entries dropped; for example, "3,,5," gives "3" and
                    // "5".
                    MachineAttribute.SpeedTank = systemConfig["Manual"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (systemConfig.ContainsKey("ShowFormulaName"))
                    ShowFormulaName = systemConfig["ShowFormulaName"] == "Y" ;
                if (systemConfig.ContainsKey("ShowPartName"))
                    ShowPartName = systemConfig["ShowPartName"] == "Y";
                if (systemConfig.ContainsKey("PrintBarcode"))
                    PrintBarcode = systemConfig["PrintBarcode"] == "Y";
                // connstring is a format string: {0} gets DBIP and {1} gets 15. Without both keys,
                // the DAL objects use their parameterless constructors.
                if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
                {
                    dboWorkOrder = new WorkOrder(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    dboWeighingRecord = new WeighingRecord(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    MaterialAndBucket = new MaterialAndBucket(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    dbAppConfig = new D_AppConfig(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    dboSysAlarmLog = new SysAlarmLog(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                }
                else
                {
                    dboWorkOrder = new WorkOrder();
                    dboWeighingRecord = new WeighingRecord();
                    MaterialAndBucket = new MaterialAndBucket();
                    dbAppConfig = new D_AppConfig();
                    dboSysAlarmLog = new SysAlarmLog();
                }
                SmallWeightConfirm = new StateValueModel(1);
                ManualPrintBarcode = new StateValueModel(2);
                SmallWeightConfirm.ValueChange += new StateValueModel.ValueChangeEventArgs(StateValue_ValueChange);
                ManualPrintBarcode.ValueChange += new StateValueModel.ValueChangeEventArgs(StateValue_ValueChange);
                CurrentWorkOrder = new WorkOrderBatch();
                DicTankChannelNo = new Dictionary<string, int>();
                AlarmMsg = new AlarmNotify(AlarmLanguage, systemConfig);
                this.SystemState = new SystemState();
                this.SystemState.ValueChange += new SystemState.ValueChangeEventArgs(SystemState_ValueChange);

                ScheduleModels = new ScheduleModel[6];
                for (int i = 0; i < ScheduleModels.Length; i++)
                {
                    ScheduleModels[i] = new ScheduleModel();
                    ScheduleModels[i].SerialNo = (i + 1).ToString();
                }
                BarcodeSchedules = new BarcodeSchedule[4];
                for (int i = 0; i < BarcodeSchedules.Length; i++)
                {
                    BarcodeSchedules[i] = new BarcodeSchedule();
                }

                this.Number = Number;
                this.Each = Each;
                // Tanks exist only for stations that are not empty scales, hence (Number -
                // EmptyScaleNum) * Each entries.
                TankShowAttributes = new TankShowAttributeModel[(Number - EmptyScaleNum)*Each];
                TankControls = new TankControl[(Number - EmptyScaleNum) * Each];

                GroupSetBuckets = deviceService.Groups.Where(g => g.Name == "SetBucket").ToList();
                RealTimeBucketGroup = OpcServer.Groups.Where(n => n.Name == "RealTimeBucket" && n.Num == 1).FirstOrDefault();
                RealTimeStationGroup = OpcServer.Groups.Where(n => n.Name == "RealTimeStation" && n.Num == 1).FirstOrDefault();
                if (GroupSetBuckets != null)
                {
                    for (int i = 0; i < (Number - EmptyScaleNum)*Each; i++)
                    {
                        // MaterialNo starts as the tank number in text and is replaced later from
                        // the material table.
                        TankShowAttributes[i] = new TankShowAttributeModel { TankNo = i + 1, MaterialNo = (i + 1).ToString() };
                        TankControls[i] = new TankControl(i + 1, GroupSetBuckets, RealTimeBucketGroup);
                        TankControls[i].AlarmValueChange += new TankControl.AlarmValueChangeEventArgs(Tanks_AlarmValueChange);
                        // Keys use two-digit labels: tank 7 gives "NO.07" and tank 12 gives
                        // "NO.12". The same format matches BucketNo in the material and stock
                        // tables and ChannelNo in work-order rows.
                        DicTankChannelNo.Add(string.Format("NO.{0:00}", i + 1), i + 1);
                    }
                }

                ArrStation = new Station[Number];
                StationParameters = new StationParameter[Number];
                GroupSetStations = deviceService.Groups.Where(g => g.Name == "SetStation").ToList();
                for (int i = 0; i < ArrStation.Length; i++)
                {
                    // The last EmptyScaleNum stations are empty scales. Example: Number 6 and
                    // EmptyScaleNum 2 make i = 4 (6 - 4 = 2) and i = 5 true, and i = 3 (3 > 2)
                    // false, so stations 5 and 6 are empty.
                    StationParameters[i] = new StationParameter(i + 1, GroupSetStations, RealTimeStationGroup)
                    {
                        EmptyScale = Number - i <= EmptyScaleNum
                    };
                    StationParameters[i].AlarmValueChange += new StationParameter.AlarmValueChangeEventArgs(Stations_AlarmValueChange);
                    StationParameters[i].FrequencyFlagChange += new StationParameter.FrequencyValueChangeEventArgs(Stations_FrequencyFlagChange);
                    // Each station gets its own parameter but shares TankControls, SystemState and
                    // the Redis connections with the others. Its WeighComplete and
                    // TankMeasuringComplete events drive the measuring flow in this class.
                    ArrStation[i] = new Station(i + 1, Each, StationParameters[i], TankControls, redisDbEx, redisTIEx, deviceService, SystemState, systemConfig, LoginUser);
                    ArrStation[i].WeighComplete += new Station.StationEventArgs(Stations_WeighComplete);
                    ArrStation[i].TankMeasuringComplete += new Station.TankWeighingEventArgs(Stations_TankMeasuringComplete);
                }
                LastStationParameter = new StationParameter(99, GroupSetStations, RealTimeStationGroup);
                TotalCheckStationParameter = new StationParameter(100, GroupSetStations, RealTimeStationGroup);
                TotalWeightChecksWorkBatchs = new PList<StationParameter>();
                TotalWeightChecksWorkBatchs.OnInsert += TotalWeightChecksWorkBatchs_OnInsert;
                TotalWeightChecksWorkBatchs.OnDeleteALL += TotalWeightChecksWorkBatchs_OnDeleteALL;
                ManualScaleStationParameter = new ManualStationParameter(101, null, null);
                
                GAlarms = deviceService.Groups.Where(g => g.Name == "Alarm" && g.Num == 1).FirstOrDefault();
                GPCAlarms = deviceService.Groups.Where(g => g.Name == "Alarm" && g.Num == 2).FirstOrDefault();
                GPropertyParameters = deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault();
                GScanBarcodes = deviceService.Groups.Where(g => g.Name == "ScanBarcode").FirstOrDefault();

                // Reset devices are set to 0 once here, and the same list is written by every
                // Reset call.
                GroupReset = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "Reset").FirstOrDefault(), 10);
                GroupReset.Devices.ForEach(v => v.Value = Convert.ToString(0));
                GroupReset.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(GroupReset_AsyncWriteComplete);

                // Both the AM and Running groups need a PropertyParameter group. If it is missing,
                // FirstOrDefault returns null, the Devices access throws, and the constructor
                // rethrows.
                GroupAM = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "AM").ToList(), 10);
                GroupAM.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(GroupAM_AsyncWriteComplete);

                GroupRunning = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "Running").ToList(), 10);
                GroupRunning.Devices.ForEach(v => v.Value = Convert.ToString(1));
                GroupRunning.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(GroupRunning_AsyncWriteComplete);

                GroupStopRunning = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "Running").ToList(), 10);
                GroupStopRunning.Devices.ForEach(v => v.Value = Convert.ToString(0));
                GroupStopRunning.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(GroupStopRunning_AsyncWriteComplete);

                CalibratingScale = new CalibratingScale(redisTIEx, SystemState);
                CalibratingScale.ZeroComplete += new CalibratingScale.CalibratingEventArgs(CalibratingScale_ZeroComplete);
                CalibratingScale.ScaleNoComplete += new CalibratingScale.CalibratingEventArgs(CalibratingScale_ScaleNoComplete);
                CalibratingScale.SpanComplete += new CalibratingScale.CalibratingEventArgs(CalibratingScale_SpanComplete);

                calibratingModels = new AsyncObservableCollection<CalibratingModel>();
                calibrationModels = new AsyncObservableCollection<CalibratingModel>();

                // Created only after ArrStation and TotalCheckStationParameter exist, because it
                // receives both.
                StationActionN = new StationsActionN(SystemState, WriteOutputState, OutputState, ArrStation, TotalCheckStationParameter);
                StationActionN.ActionComplete += new StationsActionN.ActionCompleteEventArgs(StationActionN_ActionComplete);

                // Starts the polling threads; everything they read has been built above.
                // barcodeScanning is created afterwards, and none of the polling loops use it.
                InitLoad();
                if (systemConfig.ContainsKey("FoolProofing") && systemConfig["FoolProofing"] == "Y")
                {
                    // Fool-proofing adds barcode scanning. A finished scan calls the
                    // BarcodeBucketNo hook, and a finished material add refreshes bucket stock.
                    barcodeScanning = new BarcodeScanning(TankShowAttributes, systemConfig, loginUser);
                    barcodeScanning.ScanBarcodeComplete += new BarcodeScanning.ScanBarcodeCompleteEventArgs(BarcodeScanning_ScanBarcodeComplete);
                    barcodeScanning.AddBarcodeComplete += new Action(BarcodeScanning_AddBarcodeComplete);
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                throw;
            }
        }
        #endregion


        /// <summary>
        /// Starts three background threads, which do not keep the process alive. WorkThread polls
        /// the order list, materials and stock with 500 ms sleeps. ReadStationTankState polls
        /// station, tank and PC alarm values with 30 ms sleeps. ReadSystemState polls alarms,
        /// settings and batch-change requests with 500 ms sleeps. Because this method is virtual
        /// and called from the base constructor, an override runs before the derived constructor
        /// body.
        /// </summary>
        protected virtual void InitLoad()
        {
            try
            {
                threadWorkOrder = new Thread(new ParameterizedThreadStart(WorkThread));
                threadWorkOrder.IsBackground = true;
                threadWorkOrder.Start();
                threadStationTank = new Thread(ReadStationTankState);
                threadStationTank.IsBackground = true;
                threadStationTank.Start();
                threadSystemState = new Thread(ReadSystemState);
                threadSystemState.IsBackground = true;
                threadSystemState.Start();

                //初始化加载Modbus进程
                if (systemConfig.ContainsKey("UseModbusInterface"))
                {
                    if (systemConfig["UseModbusInterface"] == "Y")
                    {
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("加载Modbus");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        ModbusServer.CustomFunCodeRefreshWOEvent += new ModbusServer.CustomFunCodeRefreshWOArgs(ModbusServer_CustomFunCodeRefreshWOEvent);
                        ModbusServer.StartModbusTcpServer(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Remote dispatch handler: it logs the request and refreshes the six schedule rows from
        /// the database.
        /// </summary>
        private void ModbusServer_CustomFunCodeRefreshWOEvent()
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("远程派工");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                UpdateWorkOrder();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Only two properties are handled. CurrentStep changes are logged, and an emergency stop
        /// while Running calls Pause(true); a null Scram value counts as not pressed. The base
        /// Pause only logs, so any stop action comes from an override of Pause.
        /// </summary>
        private void SystemState_ValueChange(string propertyName, object Value)
        {
            try
            {
                switch (propertyName)
                {
                    case "CurrentStep":
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("需要执行的步" + (Value == null ? null : Value.ToString()));
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Step");
                        break;
                    case "Scram":
                        var bScram = Value == null ? false : (bool)Value;
                        if (SystemState.Running && bScram)
                        {
                            try
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("计量过程中按下急停");
                                arrLog.Add("执行暂停");
                                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                                Pause(true);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Central step handler of the automatic cycle; every branch acts beyond logging only when
        /// AM is on, and most also need Running. ScaleUp starts measuring, or lowers the scales
        /// again when not Running. ScaleDown saves the exit station, shifts the stations and feeds
        /// the next batch. Testing_01_Zero calls the Zero hook.
        /// </summary>
        private void StationActionN_ActionComplete(ActionStepsN Step, object obj)
        {
            try
            {
                ArrayList arrLog;
                bool IsError = false;
                switch (Step)
                {
                    case ActionStepsN.Default:

                        break;
                    case ActionStepsN.ScaleUp:
                        arrLog = new ArrayList();
                        arrLog.Add("称位已经上升到位");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        if (SystemState.AM)
                        {
                            if (SystemState.Running)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("执行计量");
                                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                                StartMeasuring();
                            }
                            else
                            {
                                // Auto mode but not Running, so the scales are requested down
                                // instead of measuring.
                                WriteOutputState.UpDown = false;
                            }
                        }
                        break;
                    case ActionStepsN.ScaleDown:
                        arrLog = new ArrayList();
                        arrLog.Add("称位下降已到位");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        if (SystemState.AM)
                        {
                            if (SystemState.Running)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("执行最后一个称位保存");
                                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                                // Order matters here. The exit station is saved before StationMove
                                // overwrites it with its neighbour's data. WorkBatchIntoBarrel
                                // runs last because it fills station 0, which StationMove has just
                                // cleared. The error result is passed to both.
                                IsError = SaveEndStation(ArrStation.LastOrDefault().Parameter);
                                arrLog = new ArrayList();
                                arrLog.Add("执行称位移动");
                                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");

                                StationMove(IsError);
                                WorkBatchIntoBarrel(IsError);
                            }
                        }
                        break;
                    case ActionStepsN.Testing_01_Zero:
                        if (SystemState.AM)
                        {
                            if (SystemState.Running)
                            {
                                Zero();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        #region 进出桶信号

        /// <summary>
        /// 进桶标记（用于全自动投料）
        /// </summary>
        /// <param name="WorkOrder"></param>
        /// <param name="stationEnum"></param>
        public virtual void AddBatch(WorkOrderBatch WorkOrder, StationEnum stationEnum)
        {
            try
            {
                switch (stationEnum)
                {
                    case StationEnum.Empty:
                    case StationEnum.NotMeasuringWeight:
                        ArrStation[0].Parameter.FormulaModels = new List<FormulaModel>();
                        ArrStation[0].Parameter.WorkOrderNo = "";
                        ArrStation[0].Parameter.CurrentBatch = 0;
                        ArrStation[0].Parameter.Batch = 0;
                        ArrStation[0].Parameter.FinishBatch = 0;
                        ArrStation[0].Parameter.StationAlarm = false;
                        ArrStation[0].MeasuringBucketWeight = 0;
                        ArrStation[0].Parameter.IsComplete = false;
                        ArrStation[0].Parameter.SetValue = 0;
                        ArrStation[0].Parameter.FormulaNo = "";
                        break;
                    case StationEnum.MeasuringTank:
                        ArrStation[0].Parameter.FormulaModels = XMLConvert.DeepCopy<List<FormulaModel>>(WorkOrder.FormulaModels);
                        ArrStation[0].Parameter.WorkOrderNo = WorkOrder.WorkOrderNo;
                        ArrStation[0].Parameter.CurrentBatch = WorkOrder.CurrentBatch;
                        ArrStation[0].Parameter.Batch = WorkOrder.Batch;
                        ArrStation[0].Parameter.FinishBatch = WorkOrder.FinishBatch;
                        ArrStation[0].MeasuringBucketWeight = 0;
                        ArrStation[0].Parameter.StationAlarm = false;
                        ArrStation[0].Parameter.IsComplete = false;
                        ArrStation[0].Parameter.SetValue = 0;
                        ArrStation[0].Parameter.FormulaNo = WorkOrder.FormulaNo;
                        ArrStation[0].Parameter.FormulaName = WorkOrder.FormulaName;

                        // GetWorkOrder sets StartBatch equal to CurrentBatch, and later batches
                        // increment CurrentBatch before coming here. Only the first batch entered
                        // after loading an order therefore matches. Example: an order read at
                        // CurrentBatch 3 enters batch 3 and sets state 2; the next cycle enters
                        // batch 4 and does not.
                        if (WorkOrder.CurrentBatch == WorkOrder.StartBatch)
                        {
                            UpdateWorkOrderState(WorkOrder.WorkOrderNo, 2);
                        }
                        break;
                    default:
                        break;
                }
                // Set for every stationEnum, including values that have no case above.
                ArrStation[0].Parameter.StationTank = stationEnum;
                ArrayList arrLog = new ArrayList();
                arrLog.Add(string.Format("进桶标记{0},工单{1},批次{2}", stationEnum.ToString(), ArrStation[0].Parameter.WorkOrderNo, ArrStation[0].Parameter.CurrentBatch));
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "WorkOrderBatch");

                // A null WorkOrder writes an empty order number and batch 0 to Redis.
                UpdateRealTimeWorkOrder(WorkOrder);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 出桶信号（用于全自动投料）
        /// </summary>
        /// <param name="WorkOrder">工单</param>
        /// <param name="stationEnum">出桶的类型</param>
        /// <param name="IsError">OPC出桶信号</param>
        public virtual bool RemoveBatch(ControllerLib.Business.Model.WorkOrderBatch WorkOrder, StationEnum stationEnum, bool IsError, ActionStationsEnum ActionEnum = ActionStationsEnum.Staions)
        {
            try
            {
                AlLMeasuringComplate(WorkOrder, true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
            return true;
        }

        /// <summary>
        /// Publishes the entry station's order and batch to the RealTimeWorkOrder hash in
        /// redisDb14; a null order clears them to "" and "0".
        /// </summary>
        private void UpdateRealTimeWorkOrder(WorkOrderBatch WorkOrder)
        {
            try
            {
                if (WorkOrder != null)
                {
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "WorkOrderNo", WorkOrder.WorkOrderNo);
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "CurrentBatch", WorkOrder.CurrentBatch.ToString());
                }
                else
                {
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "WorkOrderNo", "");
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "CurrentBatch", "0");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 计量动作
        /// <summary>
        /// Called one second after the scales report up. Non-empty stations holding a MeasuringTank
        /// or NotMeasuringTank bucket start measuring. Every other station is marked complete at
        /// once and reported through Stations_WeighComplete, so the all-complete check can still
        /// reach zero. Example with 4 stations where only station 1 measures: stations 2 to 4
        /// complete immediately, and station 1's own WeighComplete lowers the scales. If no station
        /// starts, the last skipped station triggers ScaleDown inside this loop.
        /// </summary>
        private void StartMeasuring()
        {
            try
            {
                Thread.Sleep(1000);
                foreach (Station c in ArrStation)
                {
                    if ((c.Parameter.StationTank == StationEnum.MeasuringTank || c.Parameter.StationTank == StationEnum.NotMeasuringTank) && c.Parameter != null && !c.Parameter.EmptyScale)
                    {
                        c.Start();
                    }
                    else
                    {
                        c.Parameter.IsComplete = true;
                        Stations_WeighComplete(c.Number);
                    }
                }                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Runs for each station completion, both from Station events and from StartMeasuring. When
        /// no station still has IsComplete false, the scales are lowered, and the resulting
        /// ScaleDown step returns through StationActionN_ActionComplete.
        /// </summary>
        private void Stations_WeighComplete(int Number)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(string.Format("{0}计量完成", Number));
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                if (ArrStation.Count(ic => ic.Parameter.IsComplete == false) == 0)
                {//所有称位计量完成
                    arrLog = new ArrayList();
                    arrLog.Add("所有称位计量完成");
                    arrLog.Add("执行称位下降");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    StationActionN.CurrentStep = ActionStepsN.ScaleDown;
                    StationActionN.Action(ActionStepsN.ScaleDown, false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// In auto mode, only the real-time record is stored. In manual mode the tank result is
        /// also wrapped as a one-batch record under the order name ManualWeighed. Its MaterialNo is
        /// taken from the tank display entry whose TankNo equals ChannelNo_Sort, and is left as is
        /// when none matches. Both writes run on background workers and refresh bucket stock when
        /// done.
        /// </summary>
        private void Stations_TankMeasuringComplete(int Number, WeighingRecordModel weighingRecordModel)
        {
            try
            {
                if (SystemState.AM)
                {
                    AddRealTimeWeighingRecord(weighingRecordModel);
                }
                else
                {
                    WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                    workOrderCompletionBarcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                    workOrderCompletionBarcodeModel.FormulaNo = "";
                    workOrderCompletionBarcodeModel.WorkOrderNo = "ManualWeighed";
                    workOrderCompletionBarcodeModel.Barcode = "";
                    workOrderCompletionBarcodeModel.Batch = 1;
                    if (TankShowAttributes != null)
                    {
                        TankShowAttributeModel tankShowAttributeModel = TankShowAttributes.Where(tn => tn.TankNo == weighingRecordModel.ChannelNo_Sort).FirstOrDefault();
                        if (tankShowAttributeModel != null)
                        {
                            weighingRecordModel.MaterialNo = tankShowAttributeModel.MaterialNo;
                        }
                    }
                    workOrderCompletionBarcodeModel.ListWeighingRecordModels.Add(weighingRecordModel);
                    AddRealTimeWeighingRecord(weighingRecordModel);
                    AddManualWeighingRecord(workOrderCompletionBarcodeModel);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        #endregion

        #region 生产操作

        /// <summary>
        /// Decides what enters station 0 after a shift. Example with FinishBatch 5: CurrentBatch 3
        /// becomes 4 and a measuring bucket enters. CurrentBatch 5 disposes the order, and a
        /// NotMeasuringTank bucket enters. With FinishBatch 0, or CurrentBatch above it, the next
        /// order is loaded; it enters at the CurrentBatch read from the database without
        /// incrementing, or an Empty bucket enters when no order is found.
        /// </summary>
        private void WorkBatchIntoBarrel(bool IsError)
        {
            try
            {
                StationEnum stationEnum = StationEnum.Empty;
                if (CurrentWorkOrder.FinishBatch != 0 && CurrentWorkOrder.CurrentBatch < CurrentWorkOrder.FinishBatch)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("有生产工单，进桶");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    CurrentWorkOrder.CurrentBatch++;
                    stationEnum = StationEnum.MeasuringTank;
                    AddBatch(CurrentWorkOrder, stationEnum);
                    
                }
                else if (CurrentWorkOrder.FinishBatch != 0 && CurrentWorkOrder.CurrentBatch == CurrentWorkOrder.FinishBatch)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("无生产工单，进空桶");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    // The finished order is disposed and null is passed, so AddBatch only sets
                    // StationTank and clears the Redis real-time order.
                    CurrentWorkOrder.Dispose();
                    stationEnum = StationEnum.NotMeasuringTank;
                    AddBatch(null, stationEnum);
                }
                else
                {
                    if (GetWorkOrder())
                    {
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("有生产工单，进桶");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        stationEnum = StationEnum.MeasuringTank;
                        AddBatch(CurrentWorkOrder, stationEnum);
                    }
                    else
                    {
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("无生产工单，移链条");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        stationEnum = StationEnum.Empty;
                        AddBatch(null, stationEnum);
                    }
                }

                // Flag is 1 when the saved exit batch had an error; the base OutBarrelFlag only
                // logs it.
                OutBarrelFlag(stationEnum, IsError ? 1 : 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }

        }

        /// <summary>
        /// A batch counts as failed only for a MeasuringTank whose formulas include an
        /// auto-measured entry with IsError above 0. Manual entries, other tank states and an
        /// exception all give false.
        /// </summary>
        private bool ErrorBatchJudge(StationParameter stationParameter)
        {
            bool IsError = false;
            StationEnum stationEnum = StationEnum.Empty;
            try
            {

                stationEnum = stationParameter.StationTank;
                if (stationParameter.StationTank == StationEnum.MeasuringTank)
                {
                    if (stationParameter.FormulaModels != null)
                    {
                        if (stationParameter.FormulaModels.Count(fm => fm.IsAutoMeasuring && fm.IsError > 0) > 0)
                        {
                            IsError = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
            return IsError;
        }

        /// <summary>
        /// 称位最后一个称位处理
        /// </summary>
        /// <param name="stationParameter"></param>
        private bool SaveEndStation(StationParameter stationParameter)
        {
            bool IsError = false;
            StationEnum stationEnum = StationEnum.Empty;
            try
            {
                stationEnum = stationParameter.StationTank;
                if (stationParameter.StationTank == StationEnum.MeasuringTank)
                {
                    if (stationParameter.FormulaModels != null)
                    {
                        if (stationParameter.FormulaModels.Count(fm => fm.IsAutoMeasuring && fm.IsError > 0) > 0)
                        {
                            IsError = true;
                        }
                    }
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add(string.Format("出桶标记{0},工单{1},批次{2}", stationParameter.StationTank.ToString(), stationParameter.WorkOrderNo, stationParameter.CurrentBatch));
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "WorkOrderBatch");
                }
                if (stationEnum == StationEnum.MeasuringTank)
                    GetWorkOrderCompletionMsg(IsError, stationParameter);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
            return IsError;
        }

        /// <summary>
        /// 获取工单进桶信息
        /// </summary>
        /// <param name="IsError"></param>
        private void GetWorkOrderCompletionMsg(bool IsError, StationParameter stationParameter)
        {
            try
            {
                WorkOrderBatch WorkOrder = new WorkOrderBatch();
                WorkOrder.FormulaModels = new List<FormulaModel>();
                WorkOrder.WorkOrderNo = stationParameter.WorkOrderNo;
                WorkOrder.FinishBatch = stationParameter.FinishBatch;
                WorkOrder.Batch = stationParameter.Batch;
                WorkOrder.CurrentBatch = stationParameter.CurrentBatch;
                WorkOrder.FormulaNo = stationParameter.FormulaNo;
                WorkOrder.FormulaName = stationParameter.FormulaName;
                WorkOrder.EmptyWeight = stationParameter.EmptyWeight;
                WorkOrder.CheckWeight = stationParameter.CheckWeight;
                WorkOrder.IsCheckingError = stationParameter.IsCheckingError;
                WorkOrder.IsWeighingError = stationParameter.IsWeighingError;
                // The barcode is the order number followed by a four-digit batch; for example,
                // "WO12" with batch 7 gives "WO120007".
                BarcodeSchedules[0].Barcode = stationParameter.WorkOrderNo + stationParameter.CurrentBatch.ToString("0000");
                if (IsError)
                {
                    // On error the history shifts down one slot and the new barcode goes into slot
                    // 1. With four slots, slot 3 takes slot 2, slot 2 takes slot 1, and slot 1
                    // takes slot 0, so the oldest error in slot 3 is dropped.
                    for (int i = BarcodeSchedules.Length - 1; i > 1; i--)
                    {
                        BarcodeSchedules[i].Barcode = BarcodeSchedules[i - 1].Barcode;
                    }
                    BarcodeSchedules[1].Barcode = BarcodeSchedules[0].Barcode;
                }

                if (stationParameter.FormulaModels != null)
                {
                    foreach (FormulaModel formulaModel in stationParameter.FormulaModels)
                    {
                        if (formulaModel.SetValue > 0)
                        {
                            WorkOrder.FormulaModels.Add(new FormulaModel
                            {
                                Batch = stationParameter.CurrentBatch,
                                MaterialNo = formulaModel.MaterialNo,
                                MaterialName = formulaModel.MaterialName,
                                ChannelNo = formulaModel.ChannelNo,
                                SetValue = formulaModel.SetValue,
                                Tolerance = formulaModel.Tolerance,
                                ActualValue = formulaModel.ActualValue,
                                IsError = formulaModel.IsError,
                                IsComplete = formulaModel.IsComplete,
                                TankNo = formulaModel.TankNo,
                                IsAutoMeasuring = formulaModel.IsAutoMeasuring
                            });
                        }
                    }
                }

                ArrayList arrLog = new ArrayList();
                arrLog.Add(string.Format("执行移转保存整理完成..."));
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");

                RemoveBatch(WorkOrder, stationParameter.StationTank, IsError, ActionStationsEnum.Staions);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Stores a completed batch on a background worker. The insert runs first, then the print
        /// request, then a schedule refresh once CurrentBatch has reached FinishBatch, so the
        /// display shows the ended order. Exceptions inside DoWork are logged, and the worker
        /// disposes itself when done.
        /// </summary>
        private void AddWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, bool IsPrint)
        {
            try
            {
                BackgroundWorker MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        workOrderCompletionBarcodeModel.IsPrint = IsPrint;
                        bool AddResult = dboWeighingRecord.AddWeighingRecord(workOrderCompletionBarcodeModel);
                        if (IsPrint)
                        {
                            WorkOrderCompletionPrinter(workOrderCompletionBarcodeModel);
                        }
                        if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)
                        {
                            UpdateWorkOrder();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Stores a manual result on a background worker. The completion handler refreshes bucket
        /// stock even when the insert failed, because DoWork catches its own exceptions and always
        /// completes.
        /// </summary>
        private void AddManualWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                BackgroundWorker MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        bool AddResult = dboWeighingRecord.AddWeighingRecord(workOrderCompletionBarcodeModel);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {

                    UpdateBucketsQty();
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Stores the real-time record for a single tank result, followed by the same stock refresh
        /// as the manual path.
        /// </summary>
        private void AddRealTimeWeighingRecord(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                BackgroundWorker MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        dboWeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {

                    UpdateBucketsQty();
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Writes an order state on a background worker, then refreshes the schedule rows so the
        /// display picks up the change. Callers pass 2 for the first batch entered, 1 or 3 from
        /// EndWorkOrder, and an empty order with 1 from RestartComplete; the codes go to the
        /// database unchanged.
        /// </summary>
        protected void UpdateWorkOrderState(string strWorkOrderNo, int OrderState)
        {
            try
            {
                BackgroundWorker MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        dboWeighingRecord.UpdateWorkOrderState(strWorkOrderNo, OrderState);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    UpdateWorkOrder();
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Loads the next order into CurrentWorkOrder in place. Rows of the first table are grouped
        /// by their order-level columns, and the first group in table order is used. FinishBatch
        /// and Batch both take the group's Batch. CurrentBatch and StartBatch both take its
        /// CurrentBatch, so AddBatch can recognise the first batch. It returns false for no data,
        /// no rows or any exception.
        /// </summary>
        public virtual bool GetWorkOrder()
        {
            try
            {
                bool IsSucceed;
                DataSet Data = dboWorkOrder.GetWorkOrder();

                if (Data != null && Data.Tables.Count > 0)
                {
                    List<FormulaDetailModel> WorkOrders = chFormulaDetailModel.ConvertToList(Data.Tables[0]);

                    // Rows of one order share every key column and form one group holding one row
                    // per channel the order uses. Example: three rows for order A with channels
                    // NO.01, NO.04 and NO.07 give one group of three rows.
                    var Works = WorkOrders.GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.FormulaNo, w.FormulaName, w.Batch, w.IsJump, w.DenseRank, w.CurrentBatch ,w.BU_Code }).ToList();
                    if (Works.Count > 0)
                    {
                        CurrentWorkOrder.BU_Code = Works.FirstOrDefault().Key.BU_Code;
                        CurrentWorkOrder.WorkOrderNo = Works.FirstOrDefault().Key.WorkOrderNo;
                        CurrentWorkOrder.FormulaNo = Works.FirstOrDefault().Key.FormulaNo;
                        CurrentWorkOrder.FormulaName = Works.FirstOrDefault().Key.FormulaName;
                        CurrentWorkOrder.FinishBatch = Works.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.Batch = Works.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.CurrentBatch = Works.FirstOrDefault().Key.CurrentBatch;
                        CurrentWorkOrder.StartBatch = Works.FirstOrDefault().Key.CurrentBatch;
                        CurrentWorkOrder.IsJump = Works.FirstOrDefault().Key.IsJump;
                        CurrentWorkOrder.FormulaModels = new List<FormulaModel>();
                        
                        // One FormulaModel is built per tank label. A label found in the group's
                        // rows gets its material and dosing values; other labels keep whatever
                        // FormulaModel defaults to. Saved records later include only entries with
                        // SetValue above 0.
                        foreach (string ChannelNo in DicTankChannelNo.Keys)
                        {
                            FormulaModel formulaModel = new FormulaModel();
                            formulaModel.TankNo = DicTankChannelNo[ChannelNo];
                            formulaModel.ChannelNo = ChannelNo;
                            formulaModel.IsComplete = false;
                            formulaModel.WorkOrdrNo = CurrentWorkOrder.WorkOrderNo;
                            formulaModel.FinishBatch = CurrentWorkOrder.FinishBatch;
                            formulaModel.Batch = CurrentWorkOrder.Batch;
                            foreach (FormulaDetailModel WorkOrder in Works.FirstOrDefault().ToList())
                            {
                                if (WorkOrder.ChannelNo == ChannelNo)
                                {
                                    formulaModel.MaterialNo = WorkOrder.MaterialNo;
                                    formulaModel.MaterialName = WorkOrder.MaterialName;
                                    formulaModel.SetValue = (double)WorkOrder.SetValue;
                                    formulaModel.Tolerance = (double)WorkOrder.Tolerance;
                                    formulaModel.Drop = (double)WorkOrder.Drop;
                                    formulaModel.Speed2 = (double)WorkOrder.Speed2;
                                    formulaModel.Speed3 = (double)WorkOrder.Speed3;
                                    formulaModel.Inching = (double)WorkOrder.Inching;
                                    break;
                                }
                            }
                            CurrentWorkOrder.FormulaModels.Add(formulaModel);
                        }
                        IsSucceed = true;
                    }
                    else
                        IsSucceed = false;
                }
                else
                {
                    IsSucceed = false;
                }
                return IsSucceed;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                return false;
            }
        }
        #endregion

        #region 流程动作
        /// <summary>
        /// 机台归零
        /// </summary>
        protected virtual void Zero()
        {

        }

        /// <summary>
        /// 取消归零
        /// </summary>
        protected virtual void CancelZero()
        {

        }

        /// <summary>
        /// Continuation after zeroing. In auto mode it raises the scales through StationActionN,
        /// whose ScaleUp completion starts measuring. In manual mode it raises only while a
        /// calibration number is set, passing GetWeight true so GroupUp2 takes a reading after
        /// rising.
        /// </summary>
        protected void CancelZeroComplete()
        {
            try
            {
                if (SystemState.AM)
                {
                    StationActionN.CurrentStep = ActionStepsN.ScaleUp;
                    StationActionN.Action(ActionStepsN.ScaleUp, false);
                }
                else
                {
                    if (SystemState.CalibratingScaleNO == 0)
                        return;
                    GroupUp2(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 控制按钮事件
        
        /// <summary>
        /// 启动自动操作和自动生产
        /// </summary>
        public virtual void SystemRun()
        {
            try
            {
                if (!SystemState.Scram && !InputState.UnderPressure)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("点击启动");
                    arrLog.Add("写入启动旗标Running");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    if (GetWorkOrder())
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("获取到可生产的工单");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        arrLog = new ArrayList();
                        arrLog.Add("写入启动旗标Running");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        GroupRunning.AsyncWrite(GroupRunning.Devices);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 暂停正在运行的自动作业
        /// </summary>
        public virtual void Pause(bool Value)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("点击暂停");
                arrLog.Add(string.Format("Pause:{0}", Value));
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        
        /// <summary>
        /// Manual-mode lowering used by calibration. It requests the scales down, then a background
        /// worker polls DeclineConfirm every 20 ms and gives up if AM comes on. After a one-second
        /// settle in manual mode, automatic calibration continues with CalibratingJudge when
        /// Conveyor is true (after a reading) and with CalibrationGetWeight when it is false (after
        /// a span). Manual checking always continues with CalibratingJudge.
        /// </summary>
        private void GroupDown2(bool Conveyor)
        {
            try
            {
                WriteOutputState.UpDown = false;
                ArrayList arrLog = new ArrayList();
                arrLog.Add("执行称位下降");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位下降到位");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    while (!InputState.DeclineConfirm)
                    {
                        if (MyBackGroundM.CancellationPending)
                        {
                            args.Cancel = true;
                            break;
                        }
                        // Returning still fires RunWorkerCompleted, which does nothing further
                        // because AM is on.
                        if (SystemState.AM)
                            return;
                        Thread.Sleep(20);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("称位下降已到位");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    if (!SystemState.AM)
                    {
                        Thread.Sleep(1000);
                        if (SystemState.CalibratingScale)
                        {
                            if (Conveyor)
                            {
                                CalibratingJudge();
                            }
                            else
                            {
                                CalibrationGetWeight();
                            }
                        }
                        else
                        {
                            CalibratingJudge();
                        }
                    }
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
       
        /// <summary>
        /// Manual-mode raise for the scale named by CalibratingScaleNO. If no station has that
        /// number, it logs and returns, leaving the rise requested. Otherwise it waits until the
        /// scales report up and that station is steady, aborting if AM comes on or the number is
        /// reset to 0. After 2.5 s, automatic calibration takes a reading when GetWeight is true
        /// and runs the span otherwise; manual checking always takes a reading.
        /// </summary>
        private void GroupUp2(bool GetWeight)
        {
            try
            {
                WriteOutputState.UpDown = true;
                ArrayList arrLog = new ArrayList();
                arrLog.Add("执行称位上升");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();
                if (spSteady == null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("未找到桶");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    return;
                }
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位上升到位");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    // Both the rise confirmation and a steady reading from the selected station
                    // are needed before moving on.
                    while (!InputState.RiseConfirm || !spSteady.Steady)
                    {
                        if (MyBackGroundM.CancellationPending)
                        {
                            args.Cancel = true;
                            break;
                        }
                        if (SystemState.AM || SystemState.CalibratingScaleNO == 0)
                            return;
                        Thread.Sleep(20);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("称位已经上升到位");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    if (!SystemState.AM)
                    {
                        Thread.Sleep(2500);
                        if (SystemState.CalibratingScale)
                        {
                            if (GetWeight)
                            {
                                CalibratingWeigh();
                            }
                            else
                            {
                                CalibratingScaleSpan(SystemState.CalibratingScaleNO);
                            }
                        }
                        else
                        {
                            CalibratingWeigh();
                        }
                    }
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 报警
        /// <summary>
        /// Forwards a station alarm to the light handler as a device whose Type names the station
        /// with two digits (station 3 gives "Station03") and whose ClientHandle is the attribute
        /// index.
        /// </summary>
        private void Stations_AlarmValueChange(int Number, int AttributeIndex, bool Value)
        {
            try
            {
                AlarmMsg.LightAlarmsChange(new Device { Value = Value ? "1" : "0", ClientHandle = AttributeIndex, Type = string.Format("Station{0:00}", Number) });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Same for tanks; for example, tank 12 gives Type "Tank12".
        /// </summary>
        private void Tanks_AlarmValueChange(int TankNo, int AttributeIndex, bool Value)
        {
            try
            {
                AlarmMsg.LightAlarmsChange(new Device { Value = Value ? "1" : "0", ClientHandle = AttributeIndex, Type = string.Format("Tank{0:00}", TankNo) });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        public void ChangeLanguage()
        {
            try
            {
                if (AlarmMsg != null)
                {
                    AlarmMsg.ChangeLanguage();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Clears the step machine, calibration state and output requests, resets every station and
        /// writes 0 to the Reset devices. The calibration selection goes back to 0 both in
        /// SystemState and on the calibration helper. ResetComplete stays false until
        /// RestartComplete sets it.
        /// </summary>
        public virtual void Reset()
        {
            try
            {
                StationActionN.isAction = false;
                SystemState.ResetComplete = false;
                ArrayList arrLog = new ArrayList();
                arrLog.Add("点击复位按钮");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                StationActionN.CurrentStep = ActionStepsN.Default;
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                WriteOutputState.BucketDetection = false;
                SystemState.CalibratingScaleNO = 0;
                SystemState.ManualScaleNO = 0;
                SystemState.CalibratingScale = false;
                CalibratingScale.ScaleNo(0);

                LastStationParameter.Dispose();
                TotalCheckStationParameter.Dispose();
                calibratingModels.Clear();
                calibrationModels.Clear();
                foreach (Station s in ArrStation)
                {
                    s.Reset();
                }
                GroupReset.AsyncWrite(GroupReset.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        #region OPC任务
        private void GroupReset_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
        }

        /// <summary>
        /// Polling loop for alarms, machine settings and batch-change requests, with 500 ms sleeps.
        /// The first FromUpdateBatch call only records the current Action marker, so a request
        /// already present at start-up is not applied. The inner catch keeps the loop running after
        /// a failed pass.
        /// </summary>
        private void ReadSystemState(object obj)
        {
            try
            {
                FromUpdateBatch(true);
                while (!isDisposed)
                {
                    try
                    {
                        GroupAlarmRealTime();
                        GroupPropertyParameterRealTime();
                        FromUpdateBatch(false);
                    }
                    catch(Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                    }
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Applies a batch-count change requested through the RealTimeWorkOrder hash. A new Action
        /// value marks a request, and TargetBatchNum gives the new count. Example: Action changes
        /// from "5" to "6" with TargetBatchNum "12" while an order is loaded, so the order and its
        /// stations get Batch and FinishBatch 12. The marker is stored even when the target is
        /// blank or non-numeric or no order is loaded, so each request is considered once.
        /// </summary>
        private void FromUpdateBatch(bool Init)
        {
            try
            {

                string Action = redisDb14.GetHashValue("RealTimeWorkOrder", "Action");
                if (Init)
                {
                    SystemState.FormUpdateBatch = Action;
                }
                else
                {
                    if (SystemState.FormUpdateBatch != Action)
                    {
                        string TargetBatchNum = redisDb14.GetHashValue("RealTimeWorkOrder", "TargetBatchNum");
                        Regex reg = new Regex(@"^[0-9]+$");
                        if (!string.IsNullOrWhiteSpace(TargetBatchNum))
                        {
                            if (reg.Match(TargetBatchNum).Success)
                            {
                                if (!string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                                {
                                    UpdateWorkOrderBatch(int.Parse(TargetBatchNum));
                                }
                            }
                        }
                        SystemState.FormUpdateBatch = Action;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Copies machine settings into SystemState, choosing the field by casting each device's
        /// ClientHandle to PropertyParameterEnum; handles without a case are ignored. Flags are
        /// true only for "1". Numbers are raw values divided by 10 to the DecimalDigit power; for
        /// example, "1250" with DecimalDigit 2 gives 12.5. A missing value counts as 0, while
        /// non-numeric text throws and ends the current pass.
        /// </summary>
        private void GroupPropertyParameterRealTime()
        {
            try
            {
                if (GPropertyParameters != null)
                {
                    foreach (Device d in GPropertyParameters.Devices)
                    {
                        switch ((PropertyParameterEnum)(d.ClientHandle))
                        {
                            case PropertyParameterEnum.Running:
                                SystemState.Running = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                break;
                            case PropertyParameterEnum.AM:
                                SystemState.AM = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                break;
                            case PropertyParameterEnum.EmptyRun:
                                SystemState.EmptyRun = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                break;
                            case PropertyParameterEnum.MeteringStabilityTime:
                                SystemState.MeteringStabilityTime = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                            case PropertyParameterEnum.BucketCeiling:
                                SystemState.BucketCeiling = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                            case PropertyParameterEnum.BucketFloor:
                                SystemState.BucketFloor = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                            case PropertyParameterEnum.Zero:
                                SystemState.Zero = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                            case PropertyParameterEnum.ScaleToleranceCeiling:
                                SystemState.ScaleToleranceCeiling = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                            case PropertyParameterEnum.ScaleToleranceFloor:
                                SystemState.ScaleToleranceFloor = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / (Math.Pow(10, d.DecimalDigit));
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Reports only changes. Each device caches its last value, and a non-blank Redis value
        /// that differs replaces it, notifies AlarmMsg and goes to AddAlarm. Blank or missing
        /// values are skipped, so they never clear an alarm.
        /// </summary>
        private void GroupAlarmRealTime()
        {
            try
            {
                if (GAlarms != null)
                {
                    var Alarms = new List<Device>();

                    foreach (Device d in GAlarms.Devices)
                    {
                        string Value = redisDbEx.GetHashValue("H" + d.Key, "Value");

                        if (!string.IsNullOrWhiteSpace(Value) && !Value.Equals(d.Value))
                        {
                            d.Value = Value;
                            AlarmMsg.AlarmChange(d);
                            AddAlarm(d);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Confirms that Running was written as 0; it only logs.
        /// </summary>
        private void GroupStopRunning_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("系统启动旗标复位成功");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 启动系统执行的过程
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupRunning_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("启动旗标Running成功");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                AddBatch(CurrentWorkOrder, StationEnum.MeasuringTank);
                arrLog = new ArrayList();
                arrLog.Add("执行第一次进桶交握");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");

                HandshakeFirstIntoBarrel(0);

                foreach (BarcodeSchedule b in BarcodeSchedules)
                {
                    b.Barcode = "";
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 工单操作

        /// <summary>
        /// 更新工单
        /// </summary>
        /// <param name="WorkOrder"></param>
        /// <param name="Batch"></param>
        public void UpdateWorkOrder(string WorkOrder, int Batch)
        {
            try
            {
                dboWorkOrder.UpdateWorkOrder(WorkOrder, Batch);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// 更新插单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        public void UpdateJumpState(string WorkOrderNo, string jWorkOrderNo)
        {
            try
            {
                dboWorkOrder.UpdateJumpState(WorkOrderNo, jWorkOrderNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// 可以执行中的插单
        /// </summary>
        /// <returns></returns>
        public string GetJumpWorkOrderNo()
        {
            try
            {
                return dboWorkOrder.GetJumpWorkOrderNo();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                return "";
            }
        }
        /// <summary>
        /// 有运行中插单
        /// </summary>
        /// <returns></returns>
        public bool CanJumpOrderQueue()
        {
            try
            {
                return dboWorkOrder.CanJumpOrderQueue();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                return false;
            }
        }

        /// <summary>
        /// 获取当前工单信息
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="CurrentBatch"></param>
        public void GetCurrentWorkOrder(out string WorkOrderNo, out int CurrentBatch)
        {
            try
            {
                if (CurrentWorkOrder != null)
                {
                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    CurrentBatch = CurrentWorkOrder.CurrentBatch;
                }
                else
                {
                    WorkOrderNo = "";
                    CurrentBatch = 0;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                WorkOrderNo = "";
                CurrentBatch = 0;
            }
        }

        /// <summary>
        /// 更新工单加批
        /// </summary>
        public int UpdateWorkOrderBatch(bool WorkOrderEnd)
        {
            try
            {
                // With no order loaded, nothing changes and 0 is returned.
                if (CurrentWorkOrder != null && !string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                {
                    var MyBackGroundM = new BackgroundWorker();
                    MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            if (WorkOrderEnd)
                            {
                                CurrentWorkOrder.Batch = CurrentWorkOrder.CurrentBatch;
                            }
                            CurrentWorkOrder.FinishBatch = CurrentWorkOrder.CurrentBatch;
                            for (int i = 0; i < ArrStation.Length; i++)
                            {
                                if (ArrStation[i].Parameter.StationTank == StationEnum.MeasuringTank && ArrStation[i].Parameter.WorkOrderNo == CurrentWorkOrder.WorkOrderNo)
                                {
                                    if (WorkOrderEnd)
                                    {
                                        ArrStation[i].Parameter.Batch = CurrentWorkOrder.CurrentBatch;
                                    }
                                    ArrStation[i].Parameter.FinishBatch = CurrentWorkOrder.CurrentBatch;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                        }
                    };
                    MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        MyBackGroundM.Dispose();
                    };
                    MyBackGroundM.RunWorkerAsync();
                    return CurrentWorkOrder.CurrentBatch;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                return 0;
            }
        }

        /// <summary>
        /// 更新工单加批
        /// </summary>
        public void UpdateWorkOrderBatch(int Batch)
        {
            try
            {
                if (CurrentWorkOrder != null && !string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                {
                    var MyBackGroundM = new BackgroundWorker();
                    MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {

                            CurrentWorkOrder.Batch = Batch;
                            CurrentWorkOrder.FinishBatch = Batch;
                            for (int i = 0; i < ArrStation.Length; i++)
                            {
                                if (ArrStation[i].Parameter.StationTank == StationEnum.MeasuringTank && ArrStation[i].Parameter.WorkOrderNo == CurrentWorkOrder.WorkOrderNo)
                                {
                                    ArrStation[i].Parameter.Batch = Batch;
                                    ArrStation[i].Parameter.FinishBatch = Batch;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                        }
                    };
                    MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        MyBackGroundM.Dispose();
                    };
                    MyBackGroundM.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 操作

        /// <summary>
        /// Toggles automatic mode and is refused while Running. Calibration and step state are
        /// cleared and the stations reset first. The value written is the inverse of the current AM
        /// ("0" when on, "1" when off). SystemState.AM itself changes only when the polling loop
        /// reads the device back.
        /// </summary>
        public void AM()
        {
            try
            {
                if (SystemState.Running)
                    return;
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                SystemState.CalibratingScaleNO = 0;
                SystemState.ManualScaleNO = 0;
                SystemState.CalibratingScale = false;
                StationActionN.isAction = false;
                StationActionN.CurrentStep = ActionStepsN.Default;
                TotalCheckStationParameter.Dispose();
                calibratingModels.Clear();
                foreach (Station s in ArrStation)
                {
                    s.Reset();
                }
                List<Device> ds = GroupAM.Devices;
                ds.ForEach(v => v.Value = SystemState.AM ? "0" : "1");
                GroupAM.AsyncWrite(ds);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        private void GroupAM_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
        }

        /// <summary>
        /// Clears alarms on every non-empty station on a background worker.
        /// </summary>
        protected void RemoveAlarm()
        {
            try
            {
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    foreach (Station s in ArrStation)
                    {
                        if (!s.Parameter.EmptyScale)
                            s.RemoveAlarm();
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Manual conveyor move, refused in auto mode or during an emergency stop. It acts only
        /// with the scales down and the conveyor not running, and then calls OutBarrelFlag with an
        /// Empty bucket, which only logs in this class.
        /// </summary>
        public void MConveyor()
        {
            try
            {
                if (SystemState.AM || SystemState.Scram)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add(string.Format(" 上升下降AM:{0},Scram{1}", SystemState.AM, SystemState.Scram));
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    return;
                }
                if (InputState.DeclineConfirm && !OutputState.ConveyerRun)
                {
                    OutBarrelFlag(StationEnum.Empty, 0);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Manual toggle of the station scales through StationActionN: scales reported up are
        /// lowered and scales reported down are raised. It is refused in auto mode or during an
        /// emergency stop.
        /// </summary>
        public void ScaleUpDown()
        {
            try
            {
                if (SystemState.AM || SystemState.Scram)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add(string.Format(" 上升下降AM:{0},Scram{1}", SystemState.AM, SystemState.Scram));
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    return;
                }
                if (InputState.RiseConfirm)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("执行称位下降");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    StationActionN.CurrentStep = ActionStepsN.ScaleDown;
                    StationActionN.Action(ActionStepsN.ScaleDown, false);
                }
                if (InputState.DeclineConfirm)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("执行称位上升");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    StationActionN.CurrentStep = ActionStepsN.ScaleUp;
                    StationActionN.Action(ActionStepsN.ScaleUp, false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Same toggle for the total-check scale, but written straight to CheckUpDown without going
        /// through the step machine.
        /// </summary>
        public void TotalScaleUpDown()
        {
            try
            {
                if (SystemState.AM || SystemState.Scram)
                    return;
                if (InputState.CheckRiseConfirm)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("执行总重称位下降");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    WriteOutputState.CheckUpDown = false;
                }
                if (InputState.CheckDeclineConfirm)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add("执行总重称位上升");
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    WriteOutputState.CheckUpDown = true;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }


        #region 复位交握
        protected virtual void HandshakeRestart(int handle)
        {

        }

        /// <summary>
        /// Marks the reset as finished. It passes an empty order number with state 1 to the
        /// database, sets ResetComplete and clears the same output requests as Reset.
        /// </summary>
        protected void RestartComplete(int handle)
        {
            try
            {
                UpdateWorkOrderState("", 1);
                SystemState.ResetComplete = true;
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                WriteOutputState.BucketDetection = false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 进桶交握
        protected virtual void HandshakeIntoBarrel(int handle)
        {

        }

        /// <summary>
        /// Both entry handshakes finish in IntoBarrel.
        /// </summary>
        protected void IntoBarrelComplete(int handle)
        {
            IntoBarrel();
        }
        #endregion

        #region 移链条交握
        protected virtual void HandshakeConveyor(int handle)
        {

        }

        /// <summary>
        /// Runs after a conveyor move. In auto mode while Running, the run stops when no station
        /// holds a bucket; otherwise the zero step starts the next cycle. In manual mode, a
        /// calibration in progress continues in ConveyorHandShakeComplete. With CalibratingScaleNO
        /// at 0, which is also the case after the last scale, it only logs.
        /// </summary>
        protected void ConveyorComplete(int handle)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("移链条交握完成");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                if (SystemState.AM)
                {
                    if (SystemState.Running)
                    {
                        // Counts stations whose StationTank is anything but Empty, so
                        // NotMeasuringTank buckets keep the run going.
                        if (ArrStation.Count(ic => ic.Parameter.StationTank != StationEnum.Empty) == 0)
                        {
                            SystemStop();
                        }
                        else
                        {
                            StationActionN.CurrentStep = ActionStepsN.Testing_01_Zero;
                            StationActionN.Action(ActionStepsN.Testing_01_Zero, false);
                        }
                    }
                }
                else
                {
                    if (SystemState.CalibratingScaleNO != 0)
                    {
                        ConveyorHandShakeComplete();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("手动链条移动");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 第一次进桶交握
        protected virtual void HandshakeFirstIntoBarrel(int handle)
        {

        }

        protected void FirstIntoBarrelComplete(int handle)
        {
            IntoBarrel();
        }

        /// <summary>
        /// Runs after a bucket enters. In auto mode while Running, the zero step starts. In
        /// automatic calibration, an eligible station (not an empty scale, with Calibrating set) is
        /// selected on the calibration helper, and any other station is skipped to the next scale.
        /// Manual checking goes straight to CalibrationGetWeight. With no calibration number, it
        /// only logs.
        /// </summary>
        private void IntoBarrel()
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("进桶交握完成");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                if (SystemState.AM)
                {
                    if (SystemState.Running)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("称位中有称量的桶");
                        arrLog.Add("交握完成后，执行所有磅秤归零");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                        StationActionN.CurrentStep = ActionStepsN.Testing_01_Zero;
                        StationActionN.Action(ActionStepsN.Testing_01_Zero, false);
                    }
                }
                else
                {
                    if (SystemState.CalibratingScaleNO != 0)
                    {
                        if (SystemState.CalibratingScale)
                        {
                            StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();
                            if (spSteady != null && !spSteady.EmptyScale && spSteady.Calibrating)
                            {
                                CalibratingScale.ScaleNo(SystemState.CalibratingScaleNO);
                            }
                            else
                            {
                                CalibratingJudge();
                            }
                        }
                        else
                        {
                            CalibrationGetWeight();
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("手动进桶");
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        #endregion

        #region 出桶信号
        /// <summary>
        /// 桶出信号启用
        /// </summary>
        /// <param name="NextBarrel"></param>
        /// <param name="Flag"></param>
        protected virtual void OutBarrelFlag(StationEnum NextBarrel, int Flag)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(string.Format("进桶旗标{0}", NextBarrel.ToString()));
                arrLog.Add(string.Format("错误{0}", Flag));
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        protected void OutBarrelFlagComplete(int Flag)
        {

        }
        #endregion

        #region 扫描感应
        /// <summary>
        /// Scan result from the fool-proofing scanner, passed on to the BarcodeBucketNo hook, which
        /// is empty here.
        /// </summary>
        private void BarcodeScanning_ScanBarcodeComplete(int BucketNO, bool Open)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(string.Format("机台1->桶号{0},扫描完成信号{1}", BucketNO, Open));
                Log.GetIns().WriteReadmeLog(arrLog, LogType.SysMessage, "Barcode");
                BarcodeBucketNo(BucketNO, Open);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        protected virtual void BarcodeBucketNo(int BucketNo, bool Open)
        {

        }
        #endregion

        #region 进料操作
        /// <summary>
        /// Shifts all station data one place toward the exit, running from the last index down so
        /// each station copies its neighbour before that neighbour is overwritten. Example with
        /// three stations holding A, B and C: index 2 takes B, index 1 takes A, then index 0 is
        /// cleared, giving empty, A, B. C was saved beforehand by SaveEndStation. Per-cycle results
        /// (IsComplete, StationAlarm, SetValue) are reset instead of copied, and EmptyScale stays
        /// with the position.
        /// </summary>
        protected virtual void StationMove(bool IsError)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("执行称位信息移转Start....");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                try
                {
                    for (int i = ArrStation.Length - 1; i > 0; i--)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("称位{0},桶{1},工单{2},批次{3}", i + 1, ArrStation[i].Parameter.StationTank.ToString(), ArrStation[i].Parameter.WorkOrderNo, ArrStation[i].Parameter.CurrentBatch));
                        new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "StationsMsg");
                        // Deep copy, so no two stations share a formula list. This is also why
                        // station 0's list can be cleared in place below without touching station
                        // 1.
                        ArrStation[i].Parameter.FormulaModels = XMLConvert.DeepCopy<List<FormulaModel>>(ArrStation[i - 1].Parameter.FormulaModels);
                        ArrStation[i].Parameter.WorkOrderNo = ArrStation[i - 1].Parameter.WorkOrderNo;
                        ArrStation[i].Parameter.CurrentBatch = ArrStation[i - 1].Parameter.CurrentBatch;
                        ArrStation[i].Parameter.FinishBatch = ArrStation[i - 1].Parameter.FinishBatch;
                        ArrStation[i].Parameter.Batch = ArrStation[i - 1].Parameter.Batch;
                        ArrStation[i].Parameter.EmptyWeight = ArrStation[i - 1].Parameter.EmptyWeight;
                        ArrStation[i].Parameter.StationTank = ArrStation[i - 1].Parameter.StationTank;
                        ArrStation[i].Parameter.IsCheckingError = ArrStation[i - 1].Parameter.IsCheckingError;
                        ArrStation[i].Parameter.IsWeighingError = ArrStation[i - 1].Parameter.IsWeighingError;
                        ArrStation[i].MeasuringBucketWeight = ArrStation[i - 1].MeasuringBucketWeight;
                        ArrStation[i].Parameter.IsComplete = false;
                        ArrStation[i].Parameter.StationAlarm = false;
                        ArrStation[i].Parameter.SetValue = 0;
                        ArrStation[i].Parameter.FormulaNo = ArrStation[i - 1].Parameter.FormulaNo;
                        ArrStation[i].Parameter.FormulaName = ArrStation[i - 1].Parameter.FormulaName;
                    }
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("称位{0},桶{1},工单{2},批次{3}", 1, ArrStation[0].Parameter.StationTank.ToString(), ArrStation[0].Parameter.WorkOrderNo, ArrStation[0].Parameter.CurrentBatch));
                    new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "StationsMsg");
                    ArrStation[0].Parameter.FormulaModels?.Clear();
                    ArrStation[0].Parameter.SetValue = 0;
                    ArrStation[0].Parameter.WorkOrderNo = "";
                    ArrStation[0].Parameter.CurrentBatch = 0;
                    ArrStation[0].Parameter.FinishBatch = 0;
                    ArrStation[0].Parameter.Batch = 0;
                    ArrStation[0].Parameter.EmptyWeight = 0;
                    ArrStation[0].MeasuringBucketWeight = 0;
                    ArrStation[0].Parameter.StationAlarm = false;
                    ArrStation[0].Parameter.IsComplete = false;
                    ArrStation[0].Parameter.StationTank = StationEnum.Empty;
                    ArrStation[0].Parameter.IsCheckingError = false;
                    ArrStation[0].Parameter.IsWeighingError = false;
                    ArrStation[0].Parameter.FormulaNo = "";
                    ArrStation[0].Parameter.FormulaName = "";
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                }

                arrLog = new ArrayList();
                arrLog.Add("执行移转End....");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion
        #endregion

        private void TotalWeightChecksWorkBatchs_OnDeleteALL(object sender, EventArgs e)
        {

        }

        private void TotalWeightChecksWorkBatchs_OnInsert(object sender, NListEventArgs<StationParameter> e)
        {

        }

        /// <summary>
        /// Requests a new frequency for a station. NewValue is the frequency times 100 (35 gives
        /// "3500"), and WriteFlag 1 marks it for writing. GetGroupSetStation reads the value back
        /// divided by 100.
        /// </summary>
        private void Stations_FrequencyFlagChange(int Number, int Frequency, bool isWrite)
        {
            try
            {
                redisTIEx.UpdateHashValue(string.Format("HI_{0}_HZ", Number), "NewValue", (Frequency * 100).ToString());
                redisTIEx.UpdateHashValue(string.Format("HI_{0}_HZ", Number), "WriteFlag", "1");

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Pushes the wanted PC light state only when it differs from the state just read back by
        /// GetGroupSetPCAlarm. It writes WriteValue and two string values, one of them a
        /// millisecond count since the Unix epoch computed from the local clock.
        /// </summary>
        private void SetGroupSetPCAlarm()
        {
            try
            {
                if (TankControls != null)
                {
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long TotalMilliseconds = (long)ts.TotalMilliseconds;
                    foreach (Device d in GPCAlarms.Devices)
                    {
                        switch (d.Name)
                        {
                            case "Light":
                                if (AlarmMsg.PCReadLight != AlarmMsg.PCWriteLight)
                                {
                                    redisDbEx.UpdateHashValue(string.Format("H{0}", d.Key), "WriteValue", AlarmMsg.PCWriteLight ? "1" : "0");
                                    redisDbEx.UpdateStringValue(d.Key, TotalMilliseconds.ToString(),90,13);
                                    redisDbEx.UpdateStringValue(d.Key, "1", 2, 1);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        #region 状态循环读取 称位和料桶状态
        /// <summary>
        /// Fast polling loop with 30 ms sleeps. Station values and the PC light are handled on
        /// every pass, and tank settings on every 51st pass. The read runs before the write, so
        /// SetGroupSetPCAlarm compares against a fresh value.
        /// </summary>
        private void ReadStationTankState(object obj)
        {
            try
            {
                while (!isDisposed)
                {
                    try
                    {
                        if (bucket > 50)
                        {
                            bucket = 0;
                        }
                        if (bucket == 0)
                        {
                            GetGroupSetBucket();
                        }
                        bucket++;
                        GetGroupSetStation();
                        GetGroupSetPCAlarm(); SetGroupSetPCAlarm();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                    }
                    System.Threading.Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Copies each tank's settings from Redis, choosing the target by device name; unknown
        /// names are ignored. Flags are true for "1". Numbers are divided by 10 to the DecimalDigit
        /// power; for example, "15" with DecimalDigit 1 gives 1.5, and a missing value counts as 0.
        /// The vibrate on and off times go to WriteControlAddress, and everything else goes to
        /// ReadControlAddress.
        /// </summary>
        private void GetGroupSetBucket()
        {
            try
            {
                if (TankControls != null)
                {
                    foreach (TankControl t in TankControls)
                    {
                        foreach (Device d in t.Devices)
                        {
                            switch (d.Name)
                            {
                                case "FeedMode":
                                    t.ReadControlAddress.FeedMode = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "SetVibrate":
                                    t.ReadControlAddress.VibrateEnable = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "SetVibrateON":
                                    t.WriteControlAddress.VibrateON = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "SetVibrateOFF":
                                    t.WriteControlAddress.VibrateOFF = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "MeasuringTimeOut":
                                    t.ReadControlAddress.MeasuringTimeOut = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "FrequencyInchOnSpeed3":
                                    t.ReadControlAddress.FrequencyInchOnSpeed3 = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "Duration":
                                    t.ReadControlAddress.Duration = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "FrequencyInchStartTime":
                                    t.ReadControlAddress.FrequencyInchStartTime = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "TimeInertia":
                                    t.ReadControlAddress.TimeInertia = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "TimeSpeed3":
                                    t.ReadControlAddress.TimeSpeed3 = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "TimeInch":
                                    t.ReadControlAddress.TimeInch = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                                case "AlarmOverproof":
                                    t.ReadControlAddress.AlarmOverproof = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "AlarmTimeOut":                                                                
                                    t.ReadControlAddress.AlarmTimeOut = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "Speed3Zero":                                                                
                                    t.ReadControlAddress.Speed3Zero = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "Speed3Continue":                                                                
                                    t.ReadControlAddress.Speed3Continue = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "FrequencyInchEnable":
                                    t.ReadControlAddress.FrequencyInchEnable = redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") == "1";
                                    break;
                                case "Speed3FixedValue":
                                    t.ReadControlAddress.Speed3FixedValue = double.Parse(redisDbEx.GetHashValue(string.Format("H{0}", d.Key), "Value") ?? "0") / Math.Pow(10, d.DecimalDigit);
                                    break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Refreshes every non-empty station from the scale hashes. Frequency uses integer division
        /// by 100, so "3550" gives 35. Weight is the raw integer divided by 10, so "1234" gives
        /// 123.4. A non-integer raw value throws and ends the current pass. The communication check
        /// uses a limit of 400.
        /// </summary>
        private void GetGroupSetStation()
        {
            try
            {
                if (StationParameters != null)
                {
                    foreach (StationParameter sp in StationParameters)
                    {
                        if (!sp.EmptyScale)
                        {
                            sp.Frequency = int.Parse(redisTIEx.GetHashValue(string.Format("HI_{0}_HZ", sp.Number), "Value") ?? "0") / 100;
                            sp.ReadStationAttribute.Frequency = sp.Frequency;
                            sp.ReadStationAttribute.WriteFlag = (redisTIEx.GetHashValue(string.Format("HI_{0}_HZ", sp.Number), "WriteFlag") ?? "0") == "1";
                            sp.Weight = double.Parse(((int.Parse(redisTIEx.GetHashValue(string.Format("HT_{0}_12", sp.Number), "Value") ?? "0")) / 10d).ToString());                            
                            sp.TableValueDateTime = redisTIEx.GetHashValue(string.Format("HT_{0}_12", sp.Number), "DateTime");
                            sp.WriteStationAttribute.FrequencyCommunicationAnomaly = GetFrequencyCommunicationAbnormal(sp.Number, 400);
                            foreach (Device d in sp.Devices)
                            {
                                switch (d.Name)
                                {
                                    case "FrequencyCommunicationAnomaly":                                        
                                        sp.ReadStationAttribute.FrequencyCommunicationAnomaly = redisDbEx.GetHashValue("H" + d.Key, "Value") == "1";
                                        break;
                                }
                            }
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// true异常 false正常
        /// </summary>
        /// <param name="Number">机号</param>
        /// <param name="TimeOut">超时时间</param>
        /// <returns></returns>
        public bool GetFrequencyCommunicationAbnormal(int Number,int TimeOut)
        {
            try
            {
                Regex reg = new Regex(@"^[0-9]+$");
                string TimeBase = redisTIEx.GetHashValue(string.Format("HI_{0}_HZ", Number), "TimeBase");
                string TimeNow = redisTIEx.GetStringValue("HT001");
                if (!string.IsNullOrWhiteSpace(TimeBase) && !string.IsNullOrWhiteSpace(TimeNow))
                {
                    if (reg.Match(TimeBase.Trim()).Success && reg.Match(TimeNow.Trim()).Success)
                    {
                        if (long.Parse(TimeNow) - long.Parse(TimeBase) > TimeOut)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                return true;
            }
        }

        /// <summary>
        /// Reads the PC light state back into AlarmMsg.PCReadLight for the comparison in
        /// SetGroupSetPCAlarm.
        /// </summary>
        private void GetGroupSetPCAlarm()
        {
            try
            {
                if (TankControls != null)
                {
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long TotalMilliseconds = (long)ts.TotalMilliseconds;
                    foreach (Device d in GPCAlarms.Devices)
                    {
                        switch (d.Name)
                        {
                            case "Light":
                                AlarmMsg.PCReadLight = redisDbEx.GetHashValue("H" + d.Key, "Value") == "1";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 工单队列操作
        /// <summary>
        /// Slow polling loop with 500 ms sleeps for the order list, the material mapping and bucket
        /// stock. Each step catches its own errors, so one failure does not stop the loop.
        /// </summary>
        private void WorkThread(object obj)
        {
            try
            {
                while (!isDisposed)
                {
                    WorkOrderThread();
                    Redis_MaterialAndBucket();
                    Redis_BucketStock();
                    System.Threading.Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Reloads the schedule only when the RefreshWorkOrderList marker in Redis changes.
        /// </summary>
        private void WorkOrderThread()
        {
            try
            {
                string rwo = redisDb14.GetHashValue("RefreshWorkOrderList", "RefreshWorkOrderList");
                if (rwo != WOnum)
                {
                    WOnum = rwo;
                    UpdateWorkOrder();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Refills the six schedule rows from the order list query, whose arguments 2 and 6 are
        /// passed through unchanged. Each row is blanked first, so rows past the end of the result
        /// stay empty. ShowFormulaName selects whether the formula name or code is shown.
        /// </summary>
        public void UpdateWorkOrder()
        {
            try
            {
                DataTable dt = dboWorkOrder.GetWorkOrderList(2, 6);                
                for (int i = 0; i < ScheduleModels.Length; i++)
                {
                    ScheduleModels[i].OrderState = "0";
                    ScheduleModels[i].FormulaNo = "";
                    ScheduleModels[i].WorkOrderNo = "";
                    ScheduleModels[i].Batch = "";
                    if (dt.Rows.Count > i)
                    {
                        ScheduleModels[i].OrderState = dt.Rows[i]["OrderState"].ToString();
                        if(ShowFormulaName)
                            ScheduleModels[i].FormulaNo = dt.Rows[i]["FormulaName"].ToString();
                        else
                            ScheduleModels[i].FormulaNo = dt.Rows[i]["FormulaCode"].ToString();
                        ScheduleModels[i].WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString();
                        ScheduleModels[i].Batch = dt.Rows[i]["BatchNum"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Reloads material text for every tank when the MaterialAndBucket marker changes. Tanks
        /// match rows by BucketNo label (tank 3 matches "NO.03"), and a tank with no row gets a
        /// null MaterialNo. ShowPartName picks the PartName column over PartNo.
        /// </summary>
        public void Redis_MaterialAndBucket()
        {
            try
            {
                string MaterialAndBucketNum = redisDb14.GetHashValue("MaterialAndBucket", "MaterialAndBucket");
                if(MaterialAndBucketNum != MABnum)
                {
                    MABnum = MaterialAndBucketNum;
                    DataSet ds = MaterialAndBucket.GetMaterialBuckets();
                    for (int i = 0; i< TankShowAttributes.Length;i++)
                    {
                        TankShowAttributeModel tsa = TankShowAttributes[i];
                        string tankNo = string.Format("NO.{0:00}", tsa.TankNo);
                        if(ShowPartName)
                            tsa.MaterialNo = ds.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<string>("PartName")).FirstOrDefault();
                        else
                            tsa.MaterialNo = ds.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<string>("PartNo")).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Refreshes bucket stock when the BucketStock marker changes.
        /// </summary>
        public void Redis_BucketStock()
        {
            try
            {
                string BucketStockNum = redisDb14.GetHashValue("MaterialAndBucket", "BucketStock");
                if(BucketStockNum != BSnum)
                {
                    BSnum = BucketStockNum;
                    UpdateBucketsQty();
                }
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Recomputes stock and low-level flags for every tank. The threshold comes from
        /// BucketLowGaugeValue when it is an unsigned decimal such as "12.5"; otherwise it is 0,
        /// and only a negative quantity counts as low. A tank with no stock row gets Qty 0.
        /// Example: with threshold 10, Qty 8 is low and Qty 10 is not. One combined BucketsQty
        /// light alarm is set only when fool-proofing is on and at least one tank is low, and
        /// cleared otherwise.
        /// </summary>
        private void UpdateBucketsQty()
        {
            try
            {
                bool AlarmLowLevelValue = false;
                bool FoolProofing = systemConfig.ContainsKey("FoolProofing") && systemConfig["FoolProofing"] == "Y";
                decimal BucketLowGaugeValue = 0;
                if (systemConfig.ContainsKey("BucketLowGaugeValue"))
                {
                    if (!string.IsNullOrWhiteSpace(systemConfig["BucketLowGaugeValue"]))
                    {
                        Regex reg = new Regex(@"^\d+(\.\d+)?$");
                        if (reg.IsMatch(systemConfig["BucketLowGaugeValue"]))
                        {
                            BucketLowGaugeValue = decimal.Parse(systemConfig["BucketLowGaugeValue"]);
                        }
                    }
                }

                DataSet ds = MaterialAndBucket.GetBucketsQty();
                for (int i = 0; i < TankShowAttributes.Count(); i++)
                {
                    TankShowAttributeModel tsa = TankShowAttributes[i];
                    string tankNo = string.Format("NO.{0:00}", tsa.TankNo);
                    decimal Qty = ds.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<decimal>("Qty")).FirstOrDefault();
                    if (BucketLowGaugeValue > Qty)
                    {
                        tsa.LowLevel = true;
                        if (FoolProofing)
                        {
                            AlarmLowLevelValue = true;
                        }
                    }
                    else
                    {
                        tsa.LowLevel = false;
                    }
                    if (tsa.Stock != Qty)
                        tsa.Stock = Qty;
                }

                AlarmMsg.LightAlarmsChange(new Device { Value = AlarmLowLevelValue ? "1" : "0", ClientHandle = 1, Type = "BucketsQty" });

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        private void BarcodeScanning_AddBarcodeComplete()
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("原料入桶完成,更新界面显示料桶存量");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Barcode");
                UpdateBucketsQty();
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        /// <summary>
        /// Queues a print job through the PrintBarCode hash, only when PrintBarcode is configured
        /// and the hash's isPrint field is "Y". The JSON list is written to content before num
        /// changes. num counts from 1 to 255 and wraps: a missing value gives 1, 254 gives 255, and
        /// 255 gives 1.
        /// </summary>
        protected void WorkOrderCompletionPrinter(WorkOrderCompletionBarcodeModel model)
        {
            try
            {
                if (PrintBarcode && IsPrint())//是否启动打印
                {
                    List<WorkOrderCompletionBarcodeModel> lists = new List<WorkOrderCompletionBarcodeModel>();
                    lists.Add(model);
                    string num = redisDb14.GetHashValue("PrintBarCode", "num");
                    if (string.IsNullOrEmpty(num))
                        num = "1";
                    else
                        num = (Convert.ToInt32(num) + 1) > 255 ? "1" : (Convert.ToInt32(num) + 1).ToString();
                    redisDb14.UpdateHashValue("PrintBarCode", "content", Newtonsoft.Json.JsonConvert.SerializeObject(lists));
                    redisDb14.UpdateHashValue("PrintBarCode", "num", num);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Returns false when there is no Redis connection, the flag is missing or empty, or
        /// reading fails; returns true only for "Y".
        /// </summary>
        private bool IsPrint()
        {
            try
            {
                if (redisDb14 == null)
                    return false;
                string isPrint = redisDb14.GetHashValue("PrintBarCode", "isPrint");
                if (string.IsNullOrEmpty(isPrint))
                    return false;
                return isPrint == "Y";
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
                return false;
            }
        }

        #region 报警数据库
        /// <summary>
        /// PLC报警
        /// </summary>
        /// <param name="AlarmItem"></param>
        protected void AddAlarm(OpcDevice.Item AlarmItem)
       {
            try
            {
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        AlarmEnum alarm = AlarmEnum.None;
                        SysAlarmModel sysAlarmModel = new SysAlarmModel();
                        sysAlarmModel.AlarmMsg = AlarmItem.LanguageCode;
                        // Without a matching station, the record keeps an empty order number and
                        // batch 0.
                        sysAlarmModel.WorkOrderNo = "";
                        sysAlarmModel.Batch = 0;
                        if (AlarmItem.ClientHandle < 100)
                        {
                            sysAlarmModel.AlarmGroup = "E1";
                            alarm = AlarmEnum.TimeOut;
                            int Group = (int)Math.Ceiling((decimal)AlarmItem.ClientHandle / Each);
                            // Only stations that carry tanks (Count - EmptyScaleNum) can be
                            // matched; higher numbers leave the station fields as defaulted.
                            if (StationParameters.Count() - EmptyScaleNum >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if ((bool)(object)AlarmItem.Value)
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle < 200)
                        {
                            sysAlarmModel.AlarmGroup = "E1";
                            alarm = AlarmEnum.MeasuringSurplus;
                            int Group = (int)Math.Ceiling((decimal)(AlarmItem.ClientHandle - 100) / Each);
                            if (StationParameters.Count() - EmptyScaleNum >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if ((bool)(object)AlarmItem.Value)
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle < 300)//校核称量超重
                        {
                            sysAlarmModel.AlarmGroup = "E1";
                            alarm = AlarmEnum.ScaleWeightChecking;

                            int Group = (int)(AlarmItem.ClientHandle - 200);
                            if (StationParameters.Count() - EmptyScaleNum >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if ((bool)(object)AlarmItem.Value)
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle < 400)
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.MotorOverload;
                            int Group = (int)(AlarmItem.ClientHandle - 300);
                            if (StationParameters.Count() - EmptyScaleNum >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if ((bool)(object)AlarmItem.Value)
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle < 500)
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.Abnormal;
                            int Group = (int)(AlarmItem.ClientHandle - 400);
                            if (StationParameters.Count() - EmptyScaleNum >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if ((bool)(object)AlarmItem.Value)
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle < 600)
                        {
                            // From 500 upward, no station is looked up.
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.StableTimeOut;
                        }
                        else if (AlarmItem.ClientHandle < 700)
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.Low_Level;
                        }
                        else
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.OtherAlarm; 
                        }
                        if ((bool)(object)AlarmItem.Value)
                        {
                            sysAlarmModel.AlarmCode = ((int)alarm).ToString();
                            dboSysAlarmLog.AddAlarmLog(sysAlarmModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// PLC报警
        /// </summary>
        /// <param name="AlarmItem"></param>
        protected void AddAlarm(Device AlarmItem)
        {
            try
            {
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        AlarmEnum alarm = AlarmEnum.None;
                        SysAlarmModel sysAlarmModel = new SysAlarmModel();
                        sysAlarmModel.AlarmMsg = AlarmItem.LanguageCode;
                        sysAlarmModel.WorkOrderNo = "";
                        sysAlarmModel.Batch = 0;
                        if (AlarmItem.ClientHandle < 800&& AlarmItem.ClientHandle > 700)//小异常
                        {
                            sysAlarmModel.AlarmGroup = "E1";
                            alarm = AlarmEnum.SmallAbnormal;
                            int Group = (int)Math.Ceiling((decimal)(AlarmItem.ClientHandle-700) / Each);
                            if (StationParameters.Count() >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else if (AlarmItem.ClientHandle > 800 && AlarmItem.ClientHandle < 900)
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.FrequencyAbnormalCommunication;                            
                            int Group = (int)(AlarmItem.ClientHandle - 800);
                            if (StationParameters.Count() >= Group)
                            {
                                if (StationParameters[Group - 1] != null)
                                {
                                    sysAlarmModel.WorkOrderNo = StationParameters[Group - 1].WorkOrderNo;
                                    sysAlarmModel.Batch = StationParameters[Group - 1].CurrentBatch;//料桶报警不需要判断状态
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[Group - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[Group - 1].StationAlarm = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            sysAlarmModel.AlarmGroup = "E2";
                            alarm = AlarmEnum.OtherAlarm;
                        }
                        if (AlarmItem.Value == "1")
                        {
                            sysAlarmModel.AlarmCode = ((int)alarm).ToString();
                            dboSysAlarmLog.AddAlarmLog(sysAlarmModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        #region 校核和校准

        /// <summary>
        /// 校核和校准 链条或进桶判断机台状态，秤台位置,排错感应
        /// </summary>
        /// <param name="checkConveyorEnum">校核和校准 传送带或者进料</param>
        public void CalibratingConveyor(CheckConveyorEnum checkConveyorEnum)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("校准和较秤 链条或进桶判断机台状态，秤台位置,排错感应");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                WriteOutputState.UpDown = false;
                var MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    // OutputState.UpDown must also be off, so the wait covers the output switching
                    // as well as the sensor.
                    while (!InputState.DeclineConfirm || OutputState.UpDown)
                    {
                        if (MyBackGroundM.CancellationPending)
                        {
                            args.Cancel = true;
                            break;
                        }
                        if (SystemState.AM)
                            return;
                        Thread.Sleep(20);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    if (SystemState.AM)
                        return;
                    switch (checkConveyorEnum)
                    {
                        case CheckConveyorEnum.Conveyor:
                            HandshakeConveyor(0);
                            break;
                        case CheckConveyorEnum.FirstIntoBarrel:
                            HandshakeFirstIntoBarrel(0);
                            break;
                        case CheckConveyorEnum.IntoBarrel:
                            HandshakeIntoBarrel(0);
                            break;
                    }
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }

        }

        /// <summary>
        /// 手动校核
        /// </summary>
        public void CalibrationRun()
        {
            try
            {
                //启动时间
                SystemState.CalibratingStartTime = DateTime.Now;
                calibrationModels.Clear();
                SystemState.CalibratingScale = false;
                SystemState.CalibratingScaleNO = 1;

                CalibratingConveyor(CheckConveyorEnum.FirstIntoBarrel);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public void CalibratingRun()
        {
            try
            {
                //启动时间
                SystemState.CalibratingStartTime = DateTime.Now;
                calibratingModels.Clear();
                SystemState.CalibratingScale = true;
                SystemState.CalibratingScaleNO = 1;
                CalibratingConveyor(CheckConveyorEnum.FirstIntoBarrel);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 校核时归0
        /// </summary>
        private void CalibrationGetWeight()
        {
            try
            {
                Zero();//磅秤归零
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 校准时获取界面读数
        /// </summary>
        public void CalibratingWeigh()
        {
            try
            {
                if (SystemState.CalibratingScale)
                {
                    if (StationParameters.Count() >= SystemState.CalibratingScaleNO)
                    {
                        calibratingModels.Add(new CalibratingModel
                        {
                            ScaleNO = SystemState.CalibratingScaleNO,
                            ActualValue = StationParameters[SystemState.CalibratingScaleNO - 1].ActualWeight,
                            SetValue = SystemState.CalibratingValue,
                            Tolerance = SystemState.Tolerance,
                            StartTime = SystemState.CalibratingStartTime,
                            EndTime = DateTime.Now
                        });
                    }
                    GroupDown2(true);
                }
                else
                {
                    if (StationParameters.Count() >= SystemState.CalibratingScaleNO)
                    {
                        calibrationModels.Add(new CalibratingModel
                        {
                            ScaleNO = SystemState.CalibratingScaleNO,
                            ActualValue = StationParameters[SystemState.CalibratingScaleNO - 1].ActualWeight,
                            SetValue = SystemState.CalibratingValue,
                            Tolerance = SystemState.Tolerance,
                            StartTime = SystemState.CalibratingStartTime,
                            EndTime = DateTime.Now
                        });
                    }
                    GroupDown2(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Advances the calibration walk. Below Number, the next scale is selected and the conveyor
        /// moved. At Number the walk ends: the number returns to 0, the conveyor still moves once,
        /// automatic calibration deselects the helper's scale, and the results are saved. Example
        /// with Number 6: after scale 6, ConveyorComplete sees 0 and only logs. At 0, nothing
        /// happens.
        /// </summary>
        public void CalibratingJudge()
        {
            try
            {
                if (SystemState.CalibratingScaleNO > 0 && SystemState.CalibratingScaleNO < Number)
                {
                    SystemState.CalibratingScaleNO++;
                    //判断进料口是否异常
                    CalibratingConveyor(CheckConveyorEnum.Conveyor);
                }
                else if (SystemState.CalibratingScaleNO == Number)
                {
                    SystemState.CalibratingScaleNO = 0;
                    CalibratingConveyor(CheckConveyorEnum.Conveyor);
                    if (SystemState.CalibratingScale)
                    {
                        CalibratingScale.ScaleNo(0);
                    }
                    SaveCalibration();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// Runs after each conveyor move in a calibration walk. An eligible scale is selected on
        /// the helper (automatic calibration) or zeroed (manual check). An ineligible one, such as
        /// an empty scale, is skipped by calling CalibratingJudge again. Example: Number 6 with
        /// EmptyScaleNum 1 reaches scale 6, which is empty, so CalibratingJudge ends the walk.
        /// </summary>
        private void ConveyorHandShakeComplete()
        {
            try
            {
                if (SystemState.CalibratingScale)
                {
                    StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();
                    if (spSteady != null && !spSteady.EmptyScale && spSteady.Calibrating)
                    {
                        CalibratingScale.ScaleNo(SystemState.CalibratingScaleNO);
                    }
                    else
                    {
                        CalibratingScale.ScaleNo(0);
                        CalibratingJudge();
                    }
                }
                else
                {
                    StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();
                    if (spSteady != null && !spSteady.EmptyScale)
                    {
                        CalibrationGetWeight();
                    }
                    else
                    {
                        CalibratingJudge();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }

        /// <summary>
        /// 校准秤台位置
        /// </summary>
        /// <param name="Number"></param>
        public void CalibratingScaleSpan(int Number)
        {
            CalibratingScale.Span(Number, SystemState.CalibratingValue * 10);
        }

        /// <summary>
        /// The helper callbacks chain the automatic calibration of one scale. Selecting the scale
        /// triggers zeroing, zero done raises the scale for the span, and span done lowers it
        /// without moving the conveyor, which leads to CalibrationGetWeight.
        /// </summary>
        private void CalibratingScale_ZeroComplete(int Number)
        {
            GroupUp2(false);
        }

        private void CalibratingScale_SpanComplete(int Number)
        {
            GroupDown2(false);
        }

        /// <summary>
        /// Selection confirmed, so zeroing starts on the same scale.
        /// </summary>
        private void CalibratingScale_ScaleNoComplete(int Number)
        {
            CalibratingScale.Zero(Number);
        }

        /// <summary>
        /// Writes the run's readings on a background worker. Automatic calibration is stored as
        /// AutoCalibrateScaleModel rows, and manual checking as ScaleCheckModel rows with the
        /// values turned into text. BU_Code "A1" and MachineID 1 are fixed values in both.
        /// </summary>
        private void SaveCalibration()
        {
            try
            {
                BackgroundWorker MyBackGroundM = new BackgroundWorker();
                MyBackGroundM.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        if (SystemState.CalibratingScale)
                        {
                            List<AutoCalibrateScaleModel> listModel = new List<AutoCalibrateScaleModel>();
                            foreach (CalibratingModel cm in calibratingModels)
                            {
                                listModel.Add(new AutoCalibrateScaleModel
                                {
                                    BU_Code = "A1",
                                    MachineID = 1,
                                    ScaleNo = cm.ScaleNO,
                                    SetValue = cm.SetValue,
                                    CalibrateRealValue = cm.ActualValue,
                                    Tolerance = cm.Tolerance,
                                    CalibrateStartTime = cm.StartTime,
                                    CalibrateEndTime = cm.EndTime,
                                    CalibrateType = 0,
                                    IsCalibrate = true
                                });
                            }
                            dboWeighingRecord.AddAutoCheckScaleRecord(listModel);
                        }
                        else
                        {
                            List<ScaleCheckModel> listModel = new List<ScaleCheckModel>();
                            foreach (CalibratingModel cm in calibrationModels)
                            {
                                listModel.Add(new ScaleCheckModel
                                {
                                    BU_Code = "A1",
                                    MachineID = 1,
                                    ScaleNo = cm.ScaleNO.ToString(),
                                    StandardValue = cm.SetValue.ToString(),
                                    RealValue = cm.ActualValue.ToString(),
                                    Tolerance = cm.Tolerance.ToString(),
                                    StartTime = cm.StartTime,
                                    EndTime = cm.EndTime
                                });
                            }
                            dboWeighingRecord.AddScaleCheckDataToDB(listModel, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
                    }
                };
                MyBackGroundM.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    MyBackGroundM.Dispose();
                };
                MyBackGroundM.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ComponentsError);
            }
        }
        #endregion

        /// <summary>
        /// Receives changes of SmallWeightConfirm (index 1) and ManualPrintBarcode (index 2); it is
        /// empty in this class.
        /// </summary>
        protected virtual void StateValue_ValueChange(int AttributeIndex, bool Value)
        {

        }

        /// <summary>
        /// Builds the completion record for one batch and queues it for storage. EndWorkOrder runs
        /// first and is told whether any formula is not auto-measured. Only formulas with SetValue
        /// above 0 are recorded: auto-measured ones always, and manual ones only once IsComplete.
        /// OperatorID is the logged-in UserName, or empty when there is none.
        /// </summary>
        protected void AlLMeasuringComplate(WorkOrderBatch WorkOrder, bool IsPrint)
        {
            try
            {
                WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                workOrderCompletionBarcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                workOrderCompletionBarcodeModel.WorkOrderNo = WorkOrder.WorkOrderNo;
                workOrderCompletionBarcodeModel.FinishBatch = WorkOrder.FinishBatch;
                workOrderCompletionBarcodeModel.Batch = WorkOrder.Batch;
                workOrderCompletionBarcodeModel.CurrentBatch = WorkOrder.CurrentBatch;
                // Same barcode format as slot 0 of BarcodeSchedules.
                workOrderCompletionBarcodeModel.Barcode = WorkOrder.WorkOrderNo + WorkOrder.CurrentBatch.ToString("0000");
                workOrderCompletionBarcodeModel.FormulaNo = WorkOrder.FormulaNo;
                workOrderCompletionBarcodeModel.FormulaName = WorkOrder.FormulaName;
                workOrderCompletionBarcodeModel.CheckWeight = WorkOrder.CheckWeight;
                workOrderCompletionBarcodeModel.IsCheckingError = WorkOrder.IsCheckingError;
                workOrderCompletionBarcodeModel.IsWeighingError = WorkOrder.IsWeighingError;
                workOrderCompletionBarcodeModel.OperatorID = LoginUser == null ? "" : LoginUser.ContainsKey("UserName") ? LoginUser["UserName"] : "";
                EndWorkOrder(workOrderCompletionBarcodeModel, WorkOrder.FormulaModels.Count(ia => ia.IsAutoMeasuring == false ) > 0);
                if (WorkOrder.FormulaModels != null)
                {
                        foreach (FormulaModel formulaModel in WorkOrder.FormulaModels)
                        {
                            if (formulaModel.SetValue > 0)
                            {
                                if (formulaModel.IsAutoMeasuring)
                                {
                                    workOrderCompletionBarcodeModel.ListWeighingRecordModels.Add(new WeighingRecordModel
                                    {
                                        Batch = WorkOrder.CurrentBatch,
                                        MaterialNo = formulaModel.MaterialNo,
                                        MaterialName = formulaModel.MaterialName,
                                        ChannelNo = formulaModel.ChannelNo,
                                        SetValue = (decimal)formulaModel.SetValue,
                                        WeighingValue = (decimal)formulaModel.ActualValue,
                                        IsError = formulaModel.IsError,
                                        ChannelNo_Sort = formulaModel.TankNo,
                                        IsAutoMeasuring = formulaModel.IsAutoMeasuring
                                    });
                                }
                                else if (formulaModel.IsComplete)
                                {
                                    workOrderCompletionBarcodeModel.ListWeighingRecordModels.Add(new WeighingRecordModel
                                    {
                                        Batch = WorkOrder.CurrentBatch,
                                        MaterialNo = formulaModel.MaterialNo,
                                        MaterialName = formulaModel.MaterialName,
                                        ChannelNo = formulaModel.ChannelNo,
                                        SetValue = (decimal)formulaModel.SetValue,
                                        WeighingValue = (decimal)formulaModel.ActualValue,
                                        IsError = formulaModel.IsError,
                                        ChannelNo_Sort = formulaModel.TankNo,
                                        IsAutoMeasuring = formulaModel.IsAutoMeasuring
                                    });
                                }
                            }
                        }
                }
                AddWeighingRecord(workOrderCompletionBarcodeModel, IsPrint);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }
        /// <summary>
        /// Closes the order once this batch reaches FinishBatch. State 1 is passed when FinishBatch
        /// is below Batch, meaning the order was stopped before its planned count, and 3 otherwise.
        /// Example: Batch 10, FinishBatch 10 and CurrentBatch 10 give 3; Batch 10, FinishBatch 4
        /// and CurrentBatch 4 give 1.
        /// </summary>
        protected virtual void EndWorkOrder(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, bool isManual)
        {
            try
            {
                if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)
                {
                    UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.FinishBatch < workOrderCompletionBarcodeModel.Batch ? 1 : 3);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Ends automatic running by writing 0 to Running; ConveyorComplete calls it when no
        /// station holds a bucket.
        /// </summary>
        protected virtual void SystemStop()
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add("称位中无计量桶，称量结束");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                arrLog = new ArrayList();
                arrLog.Add("系统启动旗标复位");
                new Log().WriteReadmeLog(arrLog, LogType.SysMessage, "Station");
                GroupStopRunning.AsyncWrite(GroupStopRunning.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SQLExecError);
            }
        }

        /// <summary>
        /// Only sets the stop flag. The polling threads end after their current sleep, and nothing
        /// else is released here.
        /// </summary>
        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
