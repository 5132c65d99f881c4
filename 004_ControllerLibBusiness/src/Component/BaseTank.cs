/*
 * Runs one weighing tank's feeder through a batch. A 100 ms timer samples the weight, fits flow
 * rates for each drive frequency, and in automatic mode picks the next stage so the remaining
 * weight arrives within the configured times. The stages run from fast frequency feeding through
 * frequency-inch and small feed to inch feed, and then stop. Learned rates live in
 * TempFrequencySlopes: [0] is the stored table loaded from the database, and [1] is the working
 * copy for the current run, which a run without anomalies copies back and saves. After Stop, a
 * one-shot report timer waits for the scale to settle, then raises the overweight alarm, resumes
 * slow feeding, or uploads the final weight. Manual and empty runs step the frequency down by time
 * instead, and all samples go to a per-month flow-record database on background workers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using ControllerDAL;
using dbHelper;
using RedisService;
using RedisService.DeviceItem;
using RedisService.Redis;
using ControllerModel;
using Common;
using ControllerLib.MsgBox;
using System.Text;
using ControllerLib.Business.Convert;
using System.ComponentModel;
using ControllerLib.Business.Model;
using System.Diagnostics;
using static Common.Log;
using Timer = System.Timers.Timer;

namespace ControllerLib.Business.Component
{


    public class BaseTank : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Feeding stages, used by the Speed property, the timer switch and SpeedControlAddress. 1
        /// runs the drive at a chosen frequency. 2 sets FrequencyInchRun at the lowest learned
        /// frequency, with FrequencyON written by LowSpeed just before. 3 is small feed and 4 is
        /// inch feed, with InchON written by SpeedSmallInchRun. Speed 0 means idle and reaches the
        /// default branch, which clears every output; StablyWeight tags its settled sample with
        /// Speed 5.
        /// </summary>
        protected const int SpeedFrequency = 1;
        protected const int SpeedFrequencyInch = 2;
        protected const int SpeedSmall = 3;
        protected const int SpeedInch = 4;
        /// <summary>
        /// Stamped on every sample. It stays empty unless ManualRun sets it to a timestamp, which
        /// then also becomes the work order number.
        /// </summary>
        protected string Group = "";
        /// <summary>
        /// Frequency seen on the previous Speed1 sample. When the read frequency differs, Speed1
        /// restarts IntervalWatch so samples at the new frequency are timed from zero.
        /// </summary>
        protected int LastFrequency = 0;
        private int LastSpeed = 0;
        /// <summary>
        /// Counts Speed3 samples, taken after TimeInertia, in which the weight did not rise; any
        /// rise resets it to 0. Past 20, which is about two seconds at the 100 ms tick, the
        /// small-feed rate is stored as zero.
        /// </summary>
        private int Speed3SlopeRealValue = 0;
        DB dbo;
        protected MaterialAndBucket DMaterialAndBucket;
        D_OperationLog D_OperationLog;
        /// <summary>
        /// Only the UserName key is read, by SaveOperationLog; a missing key logs an empty
        /// operator.
        /// </summary>
        Dictionary<string, string> loginUser;
        /// <summary>
        /// Read only in the constructor, for the connstring and DBIP keys.
        /// </summary>
        Dictionary<string, string> systemConfig;
        private RedisDatabaseEx redisDbEx;

        public RelayCommand ClickCommand { get; }
        public RelayCommand ClickCommandStart { get; }
        public RelayCommand ClickCommandStop { get; }
        public RelayCommand ClickCommandManual { get; }
        public RelayCommand ClickErrorContinue { get; }
        public RelayCommand ClickErrorDischarge { get; }



        /// <summary>
        /// Selects this tank's entry in TankControls and its rows in the BucketFrequency and
        /// FrequencySlope tables.
        /// </summary>
        public int TankNo { get; }
        public bool SpeedTank { get; set; }
        /// <summary>
        /// Live station data shared with the rest of the program: read weight and frequency, target
        /// SetValue, Drop, Tolerance and tare. WriteStationAttribute.Frequency is how this class
        /// commands the drive frequency.
        /// </summary>
        public StationParameter Parameter { get; }
        /// <summary>
        /// Every sample of the current run, in time order. Speed1 and Speed3 read the last entry of
        /// the current stage to see whether the weight rose, and SaveTankTimeValue writes the whole
        /// list. Start, ManualRun, EmptyRunStart and BStop clear it.
        /// </summary>
        public List<WeightTimeValues> ListTankTimeValues { get; }
        /// <summary>
        /// Sampling tick, started by the start paths and stopped by Stop, BStop and Dispose.
        /// </summary>
        protected Timer RecordFlowTimer { get; }
        /// <summary>
        /// One-shot timer armed by Stop for MeteringStabilityTime seconds (at least one);
        /// ReportTimer_Elapsed then judges the settled weight.
        /// </summary>
        protected Timer ReportTimer { get; }
        /// <summary>
        /// One-shot timer that Start arms for VibrateON seconds when it vibrates before feeding.
        /// </summary>
        protected Timer StartVibrationTimer { get; }
        /// <summary>
        /// Time since the current stage began; its seconds become each sample's IntervalSecond, the
        /// x axis of the Slope fit. FrequencySpeedChange restarts it, and so does Speed1 on a
        /// frequency change and Speed3 on a stage's first sample.
        /// </summary>
        protected Stopwatch IntervalWatch { get; }
        /// <summary>
        /// Time since the batch began. It feeds BatchSecond and the TotalElapsedMilliseconds
        /// timeout check.
        /// </summary>
        protected Stopwatch TotalIntervalWatch { get; }
        public TankManualParamModel tankManualParams { get; }
        /// <summary>
        /// Two slope tables. [0] is the stored table from GetBucketFrequency, replaced by
        /// TempFrequencySlopes1_0 after a run without anomalies. [1] is the working table: Start
        /// rebuilds it from [0], RealFrequencySlope and ManualRealFrequencySlope update it, and
        /// every frequency choice reads it.
        /// </summary>
        public AsyncObservableCollection<FrequencySlope>[] TempFrequencySlopes { get; set; }

        private List<InchValues> ReaTimeInchValues { get; set; }
        /// <summary>
        /// Tuning values come from ReadControlAddress and every output flag is written to
        /// WriteControlAddress; both come from the TankControls entry for TankNo. Its times are in
        /// seconds: code compares them with stopwatch milliseconds after multiplying by 1000.
        /// </summary>
        public TankControlAddress ReadControlAddress { get; }
        public TankControlAddress WriteControlAddress { get; }
        /// <summary>
        /// ReadTankFrequency holds the frequency range in use, and Start overwrites its
        /// MinFrequency. WriteTankFrequency mirrors the range and carries ClearWeight, which
        /// switches manual runs to stop-at-weight mode.
        /// </summary>
        public TankFrequency ReadTankFrequency { get; }
        public TankFrequency WriteTankFrequency { get; }
        public Group GroupAddress { get; }
        /// <summary>
        /// Shared machine state read here: AM for automatic mode, Scram, EmptyRun, Running,
        /// MeteringStabilityTime, BucketFloor and ManualScaleNO.
        /// </summary>
        public SystemState SystemState { get; }

        private double _ActualValue = 0;
        public double ActualValue
        {
            get { return _ActualValue; }
            // These setters raise PropertyChanged on every assignment, even when the value is
            // unchanged, so bound views refresh on each timer tick.
            set
            {
                if (_ActualValue != value)
                {
                    _ActualValue = value;
                }
                OnPropertyChanged(nameof(ActualValue));
            }
        }
        private double _Flow = 0;
        public double Flow
        {
            get { return _Flow; }
            set
            {
                if (_Flow != value)
                {
                    _Flow = value;
                }
                OnPropertyChanged(nameof(Flow));
            }
        }
        private double _ElapsedMilliseconds = 0;
        public double ElapsedMilliseconds
        {
            get { return _ElapsedMilliseconds; }
            set
            {
                if (_ElapsedMilliseconds != value)
                {
                    _ElapsedMilliseconds = value;
                }
                OnPropertyChanged(nameof(ElapsedMilliseconds));
            }
        }

        private double _TotalElapsedMilliseconds = 0;
        /// <summary>
        /// Holds seconds, not milliseconds: callers assign stopwatch milliseconds divided by 1000,
        /// and the value is compared with MeasuringTimeOut.
        /// </summary>
        public double TotalElapsedMilliseconds
        {
            get { return _TotalElapsedMilliseconds; }
            set
            {
                if (_TotalElapsedMilliseconds != value)
                {
                    _TotalElapsedMilliseconds = value;
                }
                // Each set re-evaluates the timeout alarm. Example: with MeasuringTimeOut 30,
                // setting 31.2 while Running raises AlarmTimeOut, and the next set of 0, or any
                // set after Running turns false, clears it.
                if (ReadControlAddress != null && TotalElapsedMilliseconds > ReadControlAddress.MeasuringTimeOut && Running)
                {
                    if (WriteControlAddress != null)
                        WriteControlAddress.AlarmTimeOut = true;
                }
                else
                {
                    if (WriteControlAddress != null)
                        WriteControlAddress.AlarmTimeOut = false;
                }
                OnPropertyChanged(nameof(TotalElapsedMilliseconds));
            }
        }

        private int _Speed = 0;
        public int Speed
        {
            get
            {
                return _Speed;
            }
            set
            {
                // Only a real change calls FrequencySpeedChange. Assigning the stage already
                // running keeps the current GUID and stage clock, so its samples stay in one fit.
                if (_Speed != value)
                {
                    _Speed = value;
                    FrequencySpeedChange();
                }
                OnPropertyChanged(nameof(Speed));
            }
        }
        private string _FrequencySpeedGUID = Guid.NewGuid().ToString();
        /// <summary>
        /// Tags the samples of one continuous stage. Speed1, Speed3 and their fits filter on it, so
        /// samples from an earlier visit to the same frequency never mix into the current rate.
        /// </summary>
        public string FrequencySpeedGUID
        {
            get
            {
                return _FrequencySpeedGUID;
            }
            set
            {
                if (_FrequencySpeedGUID != value)
                {
                    _FrequencySpeedGUID = value;
                }
                OnPropertyChanged(nameof(FrequencySpeedGUID));
            }
        }

        private bool _Running = false;
        public bool Running
        {
            get
            {
                return _Running;
            }
            set
            {
                if (_Running != value)
                {
                    _Running = value;
                }
                // Clearing Running also clears Speed3Zero. The extra notification for
                // TotalElapsedMilliseconds only makes views re-read it; the alarm flag itself
                // changes only when that property is set.
                if (!value)
                {
                    if (WriteControlAddress != null)
                        WriteControlAddress.Speed3Zero = false;
                }

                OnPropertyChanged(nameof(Running));
                OnPropertyChanged(nameof(TotalElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Starts a new stage: the stage clock runs again from zero and a fresh GUID separates the
        /// new samples. It is called by the Speed setter, by Parameter.FrequencyChange, and
        /// directly by start paths that may keep the same Speed.
        /// </summary>
        protected void FrequencySpeedChange()
        {
            IntervalWatch.Reset();
            IntervalWatch.Restart();
            FrequencySpeedGUID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Order matters here. The stopwatches, lists and TempFrequencySlopes[1] must exist before
        /// GetBucketFrequency fills the slope tables and frequency range. FrequencyChange is
        /// subscribed first, so every frequency change Parameter raises calls FrequencySpeedChange.
        /// </summary>
        public BaseTank(StationParameter Parameter, int TankNo, TankControl[] TankControls, RedisDatabaseEx redisDbEx, Group GroupAddress, SystemState SystemState, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser)
        {
            this.Parameter = Parameter;
            this.SystemState = SystemState;
            this.loginUser = loginUser;
            this.Parameter.FrequencyChange += FrequencySpeedChange;
            this.TankNo = TankNo;
            this.systemConfig = systemConfig;
            // The connstring value is used as a format string, with DBIP at {0} and 15 at {1}.
            // Without both keys, the three data objects use their parameterless constructors.
            if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
            {
                DMaterialAndBucket = new MaterialAndBucket(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                D_OperationLog = new D_OperationLog(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                dbo = new DB(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            }
            else
            {
                DMaterialAndBucket = new MaterialAndBucket();
                D_OperationLog = new D_OperationLog();
                dbo = new DB();
            }
            ListTankTimeValues = new List<WeightTimeValues>();
            IntervalWatch = new Stopwatch();
            TotalIntervalWatch = new Stopwatch();
            ReaTimeInchValues = new List<InchValues>();
            tankManualParams = new TankManualParamModel();
            // Takes the control address pair whose TankNo matches. With no match both stay null:
            // the property setters check for that, while the control methods end in their catch
            // blocks and log.
            var TankControl = TankControls.Where(tankno => tankno.TankNo == TankNo).FirstOrDefault();
            if (TankControl != null)
            {
                ReadControlAddress = TankControl.ReadControlAddress;
                WriteControlAddress = TankControl.WriteControlAddress;
            }
            ReadTankFrequency = new TankFrequency();
            WriteTankFrequency = new TankFrequency();
            this.redisDbEx = redisDbEx;
            this.GroupAddress = GroupAddress;
            // Index 0 is created inside GetBucketFrequency; index 1 starts empty here so
            // GetBucketFrequency can refill it.
            TempFrequencySlopes = new AsyncObservableCollection<FrequencySlope>[2];
            TempFrequencySlopes[1] = new AsyncObservableCollection<FrequencySlope>();

            RecordFlowTimer = new Timer();
            RecordFlowTimer.Enabled = false;
            // The 100 ms period underlies the sample counts elsewhere: 20 stalled Speed3 samples
            // are about two seconds, and a 3-second fit window holds about 30 samples.
            RecordFlowTimer.Interval = 100;//毫秒
            RecordFlowTimer.AutoReset = true;
            RecordFlowTimer.Elapsed += RecordFlowTimer_Elapsed;


            ReportTimer = new Timer();
            ReportTimer.Enabled = false;
            // Stop replaces this interval with MeteringStabilityTime before each use.
            ReportTimer.Interval = 2000;//毫秒
            ReportTimer.AutoReset = false;
            ReportTimer.Elapsed += ReportTimer_Elapsed;

            StartVibrationTimer = new Timer();
            StartVibrationTimer.Enabled = false;
            // Start replaces this interval with VibrateON seconds before starting the timer.
            StartVibrationTimer.Interval = 2000;//毫秒
            StartVibrationTimer.AutoReset = false;
            StartVibrationTimer.Elapsed += StartVibrationTimer_Elapsed;
            // Loads the stored slope table and frequency range. It must run after
            // TempFrequencySlopes[1] exists, because it clears and refills it.
            GetBucketFrequency();


            ClickCommandStart = new RelayCommand(Start);
            ClickCommandStop = new RelayCommand(Stop);
            ClickCommandManual = new RelayCommand(Manual);
            ClickErrorContinue = new RelayCommand(ErrorContinue);
            ClickErrorDischarge = new RelayCommand(ErrorDischarge);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public delegate void ChangeFrequencyEventArgs(int Frequency);

        public event ChangeFrequencyEventArgs ChangeFrequency;
        /// <summary>
        /// Control loop, run by the timer every 100 ms. When not paused and no emergency stop is
        /// active, it records a sample; stages 1 and 3 also learn a rate. It then lets
        /// StopSpeedFrequency choose the next stage in automatic mode, or steps down by time in
        /// manual runs and empty runs. When paused or stopped, it flags every working rate as an
        /// anomaly, so this run's rates are neither copied back nor saved.
        /// </summary>
        protected virtual void RecordFlowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {

                // Pause and Scram suspend control without stopping the timer; a suspended tick
                // writes no outputs and changes no stage.
                if (!InputState.Pause && !SystemState.Scram)
                {
                    if (!SystemState.EmptyRun)
                    {
                        // Until the first sample exists, the else branch below waits for a
                        // positive weight, so a run's history begins at the first nonzero reading.
                        if (ListTankTimeValues.Count > 0)
                        {
                            switch (Speed)
                            {
                                // Stages 1 and 3 record the sample and learn a rate; stages 2 and
                                // 4 only log the sample, with Frequency 0 in stage 4.
                                case SpeedFrequency:
                                    Speed1();
                                    break;
                                case SpeedFrequencyInch:
                                    WeightTimeValues wtv = new WeightTimeValues()
                                    {
                                        Group = Group,
                                        WorkOrderNo = Parameter.WorkOrderNo,
                                        Batch = Parameter.CurrentBatch,
                                        TankNo = TankNo,
                                        SpeedGUID = FrequencySpeedGUID,
                                        Frequency = Parameter.Frequency,
                                        RealTimeValue = Parameter.ActualWeight,
                                        IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                                        BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                                        Speed = Speed,
                                        SetValue = Parameter.SetValue,
                                        ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,
                                        IsRun = false
                                    };
                                    ListTankTimeValues.Add(wtv);

                                    break;
                                case SpeedSmall:
                                    Speed3();
                                    break;
                                case SpeedInch:
                                    WeightTimeValues wtvin = new WeightTimeValues()
                                    {
                                        Group = Group,
                                        WorkOrderNo = Parameter.WorkOrderNo,
                                        Batch = Parameter.CurrentBatch,
                                        TankNo = TankNo,
                                        SpeedGUID = FrequencySpeedGUID,
                                        Frequency = 0,
                                        RealTimeValue = Parameter.ActualWeight,
                                        IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                                        BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                                        Speed = Speed,
                                        SetValue = Parameter.SetValue,
                                        ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,
                                        IsRun = false
                                    };
                                    ListTankTimeValues.Add(wtvin);
                                    break;
                            }
                        }
                        else
                        {
                            // The first sample gets IntervalSecond 0 and Slope 0, and Flow resets
                            // to 0. Its frequency is recorded only in stage 1.
                            if (Parameter.ActualWeight > 0)
                            {
                                WeightTimeValues wtv = new WeightTimeValues()
                                {
                                    Group = Group,
                                    WorkOrderNo = Parameter.WorkOrderNo,
                                    Batch = Parameter.CurrentBatch,
                                    TankNo = TankNo,
                                    SpeedGUID = FrequencySpeedGUID,
                                    Frequency = Speed == SpeedFrequency ? Parameter.Frequency : 0,
                                    RealTimeValue = Parameter.ActualWeight,
                                    IntervalSecond = 0,
                                    BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                                    Slope = 0,
                                    Speed = Speed,
                                    SetValue = Parameter.SetValue,
                                    ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,
                                    IsRun = false
                                };
                                Flow = 0;
                                ListTankTimeValues.Add(wtv);
                            }
                        }

                        LastSpeed = Speed;

                        // In automatic mode StopSpeedFrequency picks the next stage after every
                        // sample. Speed3Zero is held only while in the small stage.
                        if (SystemState.AM)
                        {
                            StopSpeedFrequency();
                            if (Speed != SpeedSmall)
                                WriteControlAddress.Speed3Zero = false;
                        }
                        else
                        {
                            // Manual runs step down on fixed durations, or stop at ClearWeight,
                            // with no rate-based choice.
                            ManualChangeFrequency(false);
                        }
                    }
                    else
                    {
                        // Empty runs use the same time stepping. IsEmpty true keeps the top
                        // frequency from waiting twice the duration.
                        ManualChangeFrequency(true);
                    }

                    // Both values are published in seconds; setting TotalElapsedMilliseconds also
                    // re-checks the timeout alarm.
                    ElapsedMilliseconds = IntervalWatch.ElapsedMilliseconds / (double)1000;
                    TotalElapsedMilliseconds = TotalIntervalWatch.ElapsedMilliseconds / (double)1000;
                }
                else
                {
                    // Flagging Anomaly makes TempFrequencySlopes1_0 and SaveBucketFrequency skip
                    // this run's table.
                    if (TempFrequencySlopes != null && TempFrequencySlopes.Count() > 1)
                    {
                        foreach (FrequencySlope freSlope in TempFrequencySlopes[1])
                        {
                            if (freSlope != null)
                            {

                                freSlope.Anomaly = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the tick ends. The timer auto-resets, so the next tick
                // runs normally.
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Least-squares slope of weight against IntervalSecond: (n·Σxy − Σx·Σy) / (n·Σx² − (Σx)²),
        /// rounded to 9 places. Example: points (0,10), (1,12), (2,14) give n=3, Σx=3, Σy=36,
        /// Σx²=5, Σxy=40, so D=6, Dt=12 and a slope of 2 per second. An empty list, a single point
        /// or identical times give D=0 and a slope of 0.
        /// </summary>
        private double Slope(List<WeightTimeValues> ListFlowValues)
        {
            double value = 0;
            try
            {
                double S_x = ListFlowValues.Select(xy => xy.IntervalSecond).Sum();
                double S_y = ListFlowValues.Select(xy => xy.RealTimeValue).Sum();
                double S_xx = ListFlowValues.Select(xy => xy.IntervalSecond * xy.IntervalSecond).Sum();
                double S_xy = ListFlowValues.Select(xy => xy.IntervalSecond * xy.RealTimeValue).Sum();
                double D = ListFlowValues.Count() * S_xx - S_x * S_x;
                double Dt = ListFlowValues.Count() * S_xy - S_x * S_y;
                if (D == 0)
                {
                    value = 0;
                }
                else
                {
                    value = Math.Round(Dt / D, 9);
                }
            }
            catch
            {

            }
            return value;
        }

        /// <summary>
        /// Automatic decision step after each sample. It stops once the weight reaches SetValue −
        /// Drop; for example SetValue 500 and Drop 3 stop at 497. Otherwise, per stage: stage 1
        /// predicts the time left at the current frequency and moves to another frequency or to
        /// LowSpeed. Stage 2 re-runs LowSpeed. In feed mode, stages 3 and 4 switch between small
        /// and inch feed by the remaining weight.
        /// </summary>
        private void StopSpeedFrequency()
        {
            try
            {
                if (Parameter.SetValue - Parameter.Drop <= Parameter.ActualWeight)
                {
                    Stop();
                }
                else
                {
                    if (Speed == SpeedFrequency)
                    {

                        // Learned entry for the current read frequency. If there is none, the else
                        // branch below chooses afresh with LookingFrequency.
                        FrequencySlope MaxFrequencySpeed1 = TempFrequencySlopes[1].Where(tfs =>
                        tfs.Speed == SpeedFrequency && tfs.Frequency == Parameter.Frequency
                        ).FirstOrDefault();

                        if (MaxFrequencySpeed1 != null)
                        {
                            double CurrentTimes = 0;
                            double Timing = 0;
                            // Both branches use TimeInertia as the limit. When the learned rate is
                            // at most Drop, the prediction uses the raw remaining weight;
                            // otherwise the allowance for later stages is subtracted first.
                            if (MaxFrequencySpeed1.Slope <= Parameter.Drop)
                            {

                                Timing = ReadControlAddress.TimeInertia;
                                CurrentTimes = CurrentFrequencyTimes(true);
                            }
                            else
                            {

                                Timing = ReadControlAddress.TimeInertia;
                                CurrentTimes = CurrentFrequencyTimes(false);
                            }

                            // Example: 20 still to feed at a learned rate of 10 gives 2 s; with
                            // TimeInertia 3 the stage is ending. NextFrequency then picks the
                            // highest frequency whose rate fits the remaining weight, or LowSpeed
                            // takes over when none fits.
                            if (CurrentTimes <= Timing)
                            {
                                int maxFrequency = 0;
                                if (NextFrequency(out maxFrequency))
                                {
                                    Speed = SpeedFrequency;
                                    ChangeFrequencyRun(Speed, maxFrequency);
                                }
                                else
                                {
                                    LowSpeed();
                                }
                            }
                            else if (CurrentTimes + IntervalWatch.ElapsedMilliseconds / 1000 > ReadControlAddress.TimeOut + ReadControlAddress.Duration + ReadControlAddress.TimeInertia && IntervalWatch.ElapsedMilliseconds > ReadControlAddress.Duration * 1000)
                            {
                                // Reached when the predicted time plus the stage time exceeds
                                // TimeOut + Duration + TimeInertia, and the stage has run longer
                                // than Duration. Only frequencies above the current one are
                                // considered. The elapsed part is long division by 1000, so it
                                // counts whole seconds: 4900 ms adds 4.
                                int maxFrequency = 0;
                                if (PreFrequency(out maxFrequency))
                                {
                                    Speed = SpeedFrequency;
                                    ChangeFrequencyRun(Speed, maxFrequency);
                                }
                                else
                                {

                                }
                            }
                            else
                            {

                            }
                        }
                        else
                        {
                            // No learned rate at the current frequency: choose from the whole
                            // working table, as at start.
                            int maxFrequency = 0;
                            if (LookingFrequency(out maxFrequency))
                            {
                                Speed = SpeedFrequency;
                                ChangeFrequencyRun(Speed, maxFrequency);
                            }
                            else
                            {
                                LowSpeed();
                            }
                        }
                    }
                    else if (Speed == SpeedFrequencyInch)
                    {

                        // FrequencyInch true lets LowSpeed move up to stage 1 or over to
                        // small/inch feed, but it does not enter stage 2 again from here.
                        LowSpeed(true);
                    }
                    else if (Speed == SpeedSmall && ReadControlAddress.FeedMode)
                    {

                        // Small stage, feed mode only. It reads the first small-feed entry in the
                        // working table; without one the rate is 0 and is treated as not yet
                        // measured.
                        FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double Speed3Slope = 0;
                        bool Speed3IsRun = false;
                        if (MaxFrequencySpeed3Slope != null)
                        {
                            Speed3Slope = MaxFrequencySpeed3Slope.Slope;
                            Speed3IsRun = MaxFrequencySpeed3Slope.IsRun;
                        }
                        // Switch point to inch feed: rate × TimeInch + Drop, capped at 40.
                        // Example: rate 2, TimeInch 3 and Drop 1.5 give 7.5; with 10 still to feed
                        // the small stage continues, and with 7 left it switches to inch.
                        double RealSpeed3Slope = Speed3Slope * ReadControlAddress.TimeInch + Parameter.Drop > 40 ? 40 : Speed3Slope * ReadControlAddress.TimeInch + Parameter.Drop;

                        // Once the small-feed rate has been measured in this run, Speed3Zero
                        // follows whether it is below 0.5. When Drop exceeds a nonzero rate, the
                        // switch point becomes the rate alone: rate 1 and Drop 2 switch at 1.
                        if (Speed3IsRun)
                        {
                            WriteControlAddress.Speed3Zero = Speed3Slope < 0.5 ? true : false;
                            if (Parameter.Drop > Speed3Slope && Speed3Slope != 0)
                            {
                                RealSpeed3Slope = MaxFrequencySpeed3Slope.Slope;
                            }
                        }
                        else
                        {

                        }
                        if ((Parameter.SetValue - Parameter.ActualWeight) > RealSpeed3Slope)
                        {
                            // Still far from the target, after TimeSpeed3 seconds with a measured
                            // rate: LowSpeed re-evaluates and may return to a frequency stage.
                            if (IntervalWatch.ElapsedMilliseconds >= ReadControlAddress.TimeSpeed3 * 1000 & Speed3IsRun)
                            {
                                LowSpeed();
                            }
                            else
                            {


                            }
                        }
                        else
                        {
                            // Close enough: enter inch feed. InchON is written only by
                            // SpeedSmallInchRun, not on this path.
                            Speed = SpeedInch;
                            ChangeFrequencyRun(Speed, 0);

                        }
                    }
                    else if (Speed == SpeedInch && ReadControlAddress.FeedMode)
                    {

                        // Inch stage: the switch point is rate × TimeInch + Drop, capped at 40, or
                        // 40 when no small-feed entry exists. If more than that remains, small
                        // feed resumes, so stages 3 and 4 can alternate as the estimate changes.
                        FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double RealSpeed3Slope = MaxFrequencySpeed3Slope != null ? MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch + Parameter.Drop : 40;
                        RealSpeed3Slope = RealSpeed3Slope > 40 ? 40 : RealSpeed3Slope;
                        if ((Parameter.SetValue - Parameter.ActualWeight) > RealSpeed3Slope)
                        {
                            Speed = SpeedSmall;
                            ChangeFrequencyRun(Speed, 0);

                        }
                        else
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// With VibrateEnableRun true, it only reports whether any learned frequency fits and
        /// changes nothing. With false, it enters stage 1 at the chosen frequency or hands over to
        /// LowSpeed, and always returns false.
        /// </summary>
        private bool StartSpeedFrequency(bool VibrateEnableRun)
        {
            bool value = false;
            try
            {

                if (VibrateEnableRun)
                {
                    int maxFrequency = 0;
                    value = LookingFrequency(out maxFrequency);
                }
                else
                {
                    int maxFrequency = 0;
                    if (LookingFrequency(out maxFrequency))
                    {
                        Speed = SpeedFrequency;
                        ChangeFrequencyRun(Speed, maxFrequency);
                    }
                    else
                    {

                        // No learned frequency fits the remaining weight, so LowSpeed chooses
                        // among the slow stages.
                        LowSpeed();
                    }
                    value = false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
            return value;
        }

        /// <summary>
        /// Chooses the highest learned stage-1 frequency whose rate is at most RequiredSlope, the
        /// weight left for the fast stages divided by (Duration + TimeInertia). Example: SetValue
        /// 500, weight 100, Drop 2, small rate 1, TimeSpeed3 5, TimeInch 3 give an allowance of 10
        /// and RealSetValue 390. With Duration 10 and TimeInertia 3, RequiredSlope is 30, so the
        /// highest frequency with a rate of at most 30 wins.
        /// </summary>
        private bool LookingFrequency(out int maxFrequency)
        {
            bool LookingFrequencyResult = false;
            try
            {
                double RealSetValue = Parameter.SetValue - Parameter.ActualWeight;
                if (ReadControlAddress.FeedMode)
                {
                    double RealDrop = Parameter.Drop;
                    FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                    if (MaxFrequencySpeed3Slope != null)
                    {
                        // In feed mode the allowance is Drop + small rate × (TimeSpeed3 +
                        // TimeInch), rounded to 0.1. Speed3FixedValue is added when the small-feed
                        // rate is zero and not yet measured in this run.
                        RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                        RealDrop = Math.Round(RealDrop, 1);
                        if (MaxFrequencySpeed3Slope.Slope == 0 && !MaxFrequencySpeed3Slope.IsRun)
                        {
                            RealDrop += ReadControlAddress.Speed3FixedValue;
                        }
                    }
                    RealSetValue -= RealDrop;
                }
                else
                {
                    // Without feed mode, the lowest stage-1 rate stands in: it subtracts min ×
                    // TimeSpeed3 and adds min × TimeInch. Min throws when no stage-1 entry exists;
                    // the catch then returns false with frequency 0.
                    double TempSpeedFrequency3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).Min(tfs => tfs.Slope);
                    RealSetValue = RealSetValue - TempSpeedFrequency3Slope * ReadControlAddress.TimeSpeed3 + TempSpeedFrequency3Slope * ReadControlAddress.TimeInch;

                }
                double RequiredSlope = RealSetValue / (ReadControlAddress.Duration + ReadControlAddress.TimeInertia);
                // Without feed mode, frequencies at or below MinFrequency are excluded; feed mode
                // allows every stage-1 entry.
                if (TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Count() > 0)
                {
                    LookingFrequencyResult = true;
                    maxFrequency = TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Max(m => m.Frequency);
                }
                else
                {
                    maxFrequency = 0;
                }
            }
            catch (Exception ex)
            {
                maxFrequency = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
            return LookingFrequencyResult;
        }

        /// <summary>
        /// Same selection as LookingFrequency, used by StopSpeedFrequency when the current stage is
        /// ending. It can return any fitting frequency, including the current one, or false so
        /// LowSpeed takes over.
        /// </summary>
        private bool NextFrequency(out int maxFrequency)
        {
            bool NextFrequencyResult = false;
            try
            {
                double RealSetValue = Parameter.SetValue - Parameter.ActualWeight;
                if (ReadControlAddress.FeedMode)
                {
                    FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                    double RealDrop = Parameter.Drop;
                    if (MaxFrequencySpeed3Slope != null)
                    {
                        RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                        RealDrop = Math.Round(RealDrop, 1);
                        if (MaxFrequencySpeed3Slope.Slope == 0 && !MaxFrequencySpeed3Slope.IsRun)
                        {
                            RealDrop += ReadControlAddress.Speed3FixedValue;
                        }
                    }

                    RealSetValue -= RealDrop;
                }
                else
                {
                    double TempSpeedFrequency3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).Min(tfs => tfs.Slope);
                    RealSetValue = RealSetValue - TempSpeedFrequency3Slope * ReadControlAddress.TimeSpeed3 + TempSpeedFrequency3Slope * ReadControlAddress.TimeInch;

                }

                double RequiredSlope = RealSetValue / (ReadControlAddress.Duration + ReadControlAddress.TimeInertia);

                if (TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Count() > 0)
                {
                    NextFrequencyResult = true;
                    maxFrequency = TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Max(m => m.Frequency);

                }
                else
                {
                    maxFrequency = 0;
                }
            }
            catch (Exception ex)
            {
                maxFrequency = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
            return NextFrequencyResult;
        }

        /// <summary>
        /// Seconds needed to feed the remaining weight at the current frequency's learned rate:
        /// remaining ÷ rate. With drop false the later-stage allowance is subtracted first.
        /// Example: 60 left, allowance 10 and rate 5 give 10 s, or 12 s with drop true. No entry
        /// gives 0, which StopSpeedFrequency treats as the stage ending; a zero rate yields
        /// infinity.
        /// </summary>
        private double CurrentFrequencyTimes(bool drop)
        {
            double value = 0;
            try
            {
                double RealSetValue = Parameter.SetValue - Parameter.ActualWeight;
                if (!drop)
                {
                    if (ReadControlAddress.FeedMode)
                    {
                        FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double RealDrop = Parameter.Drop;
                        if (MaxFrequencySpeed3Slope != null)
                        {
                            RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                            RealDrop = Math.Round(RealDrop, 1);
                            if (MaxFrequencySpeed3Slope.Slope == 0 && !MaxFrequencySpeed3Slope.IsRun)
                            {
                                RealDrop += ReadControlAddress.Speed3FixedValue;
                            }
                        }
                        RealSetValue -= RealDrop;
                    }
                    else
                    {
                        double TempSpeedFrequency3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).Min(tfs => tfs.Slope);
                        RealSetValue = RealSetValue - TempSpeedFrequency3Slope * ReadControlAddress.TimeSpeed3 + TempSpeedFrequency3Slope * ReadControlAddress.TimeInch;

                    }
                }

                FrequencySlope CurrentFrequencySlope = TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Frequency == Parameter.Frequency
                                            ).FirstOrDefault();

                if (CurrentFrequencySlope != null)
                {
                    value = RealSetValue / CurrentFrequencySlope.Slope;
                }
                else
                {
                    value = 0;
                }

            }
            catch (Exception ex)
            {
                value = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
            return value;
        }

        /// <summary>
        /// Like LookingFrequency, but only frequencies above the current read frequency qualify. A
        /// stage that is running late can therefore only speed up, and false leaves the stage
        /// unchanged.
        /// </summary>
        private bool PreFrequency(out int maxFrequency)
        {
            bool PreFrequencyResult = false;
            try
            {
                double RealSetValue = Parameter.SetValue - Parameter.ActualWeight;
                if (ReadControlAddress.FeedMode)
                {
                    FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                    double RealDrop = Parameter.Drop;
                    if (MaxFrequencySpeed3Slope != null)
                    {
                        RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                        RealDrop = Math.Round(RealDrop, 1);
                        if (MaxFrequencySpeed3Slope.Slope == 0 && !MaxFrequencySpeed3Slope.IsRun)
                        {
                            RealDrop += ReadControlAddress.Speed3FixedValue;
                        }
                    }

                    RealSetValue -= RealDrop;
                }
                else
                {
                    double TempSpeedFrequency3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).Min(tfs => tfs.Slope);
                    RealSetValue = RealSetValue - TempSpeedFrequency3Slope * ReadControlAddress.TimeSpeed3 + TempSpeedFrequency3Slope * ReadControlAddress.TimeInch;

                }
                double RequiredSlope = RealSetValue / (ReadControlAddress.Duration + ReadControlAddress.TimeInertia);
                if (TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            tfs.Frequency > Parameter.Frequency &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Count() > 0)
                {
                    PreFrequencyResult = true;
                    maxFrequency = TempFrequencySlopes[1].Where(tfs =>
                                            tfs.Speed == SpeedFrequency &&
                                            tfs.Slope <= RequiredSlope &&
                                            tfs.Frequency > Parameter.Frequency &&
                                            (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency)
                                            ).Max(m => m.Frequency);

                }
                else
                {
                    maxFrequency = 0;
                }
            }
            catch (Exception ex)
            {
                maxFrequency = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
            return PreFrequencyResult;
        }



        /// <summary>
        /// Picks among the slow stages once the fast frequencies no longer fit; it acts only while
        /// weight is still below SetValue. In feed mode it computes RealDrop, the weight left for
        /// small and inch feeding, and temptime, the seconds needed to feed the rest at the lowest
        /// learned frequency. Then it chooses stage 1 at that frequency, stage 2, or the small/inch
        /// pair.
        /// </summary>
        private void LowSpeed(bool FrequencyInch = false)
        {
            try
            {
                double RealSetValue = Parameter.SetValue - Parameter.ActualWeight;
                if (RealSetValue > 0)
                {
                    // Lowest learned stage-1 frequency, found by sorting, so the table's stored
                    // order does not matter.
                    FrequencySlope MinFrequencySpeed1 = TempFrequencySlopes[1].Where(tfs =>
                tfs.Speed == SpeedFrequency
                ).OrderBy(m => m.Frequency).FirstOrDefault();

                    if (ReadControlAddress.FeedMode)
                    {


                        FrequencySlope MaxFrequencySpeed3Slope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double RealDrop = Parameter.Drop;
                        double Speed3Slope = 0;
                        bool Speed3IsRun = false;
                        // Speed3IsRun here decides whether small feeding counts. An unmeasured
                        // zero rate or a missing entry reserves Speed3FixedValue. A measured rate
                        // under 0.5 reserves the fixed value if Speed3Continue is set; otherwise
                        // it rules small feed out and reserves its rate instead. Any other rate
                        // reserves rate × (TimeSpeed3 + TimeInch).
                        if (MaxFrequencySpeed3Slope != null)
                        {
                            if (!MaxFrequencySpeed3Slope.IsRun && MaxFrequencySpeed3Slope.Slope == 0)
                            {
                                Speed3IsRun = true;
                                RealDrop += ReadControlAddress.Speed3FixedValue;
                            }
                            else if (MaxFrequencySpeed3Slope.IsRun && MaxFrequencySpeed3Slope.Slope < 0.5)
                            {
                                if (ReadControlAddress.Speed3Continue)
                                {
                                    Speed3IsRun = true;
                                    RealDrop += ReadControlAddress.Speed3FixedValue;
                                }
                                else
                                {
                                    Speed3IsRun = false;
                                    Speed3Slope = MaxFrequencySpeed3Slope.Slope;
                                    RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                                }
                            }
                            else
                            {
                                Speed3IsRun = true;
                                Speed3Slope = MaxFrequencySpeed3Slope.Slope;
                                RealDrop += MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeSpeed3 + MaxFrequencySpeed3Slope.Slope * ReadControlAddress.TimeInch;
                            }
                        }
                        else
                        {
                            Speed3IsRun = true;
                            RealDrop += ReadControlAddress.Speed3FixedValue;
                        }
                        RealSetValue -= RealDrop;

                        // FrequencyInchOnPC is RealDrop ÷ lowest rate, clamped to 0.4–1, and stays
                        // 0.4 when no stage-1 entry exists. Example: RealDrop 3 at rate 6 gives
                        // 0.5; RealDrop 12 at rate 6 gives 2, which is clamped to 1.
                        double FrequencyInchOnPC = 0.4;
                        double temptime = 0;
                        if (MinFrequencySpeed1 != null)
                        {
                            temptime = RealSetValue / MinFrequencySpeed1.Slope;
                            FrequencyInchOnPC = RealDrop / MinFrequencySpeed1.Slope;
                        }
                        FrequencyInchOnPC = FrequencyInchOnPC > 1 ? 1 : FrequencyInchOnPC;
                        FrequencyInchOnPC = FrequencyInchOnPC < 0.4 ? 0.4 : FrequencyInchOnPC;
                        // Example: 30 left after the allowance at rate 5 gives temptime 6; with
                        // FrequencyInchStartTime 4 the drive stays at the lowest frequency with
                        // vibration off. With no stage-1 entry temptime stays 0 and this branch is
                        // skipped.
                        if (temptime > ReadControlAddress.FrequencyInchStartTime)
                        {
                            Speed = SpeedFrequency;
                            ChangeFrequencyRun(Speed, MinFrequencySpeed1.Frequency, false);

                        }
                        else if (ReadControlAddress.FrequencyInchEnable && ((temptime > FrequencyInchOnPC * ReadControlAddress.FrequencyInchOnSpeed3) || !Speed3IsRun))
                        {
                            // Stage 2 applies when enabled and the remaining time exceeds
                            // FrequencyInchOnPC × FrequencyInchOnSpeed3, or when small feed was
                            // ruled out. FrequencyON is rewritten even when already in stage 2,
                            // but the stage itself changes only when entering from another one.
                            WriteControlAddress.FrequencyON = FrequencyInchOnPC;
                            if (!FrequencyInch)
                            {
                                Speed = SpeedFrequencyInch;
                                ChangeFrequencyRun(Speed, MinFrequencySpeed1.Frequency);
                            }

                        }
                        else
                        {
                            // Otherwise the small/inch pair takes over. When already small,
                            // StopSpeedFrequency handles the small/inch switching itself.
                            if (Speed != SpeedSmall)
                            {
                                SpeedSmallInchRun(MaxFrequencySpeed3Slope);
                            }
                        }
                    }
                    else
                    {
                        // Without feed mode there is no small stage. The allowance uses the lowest
                        // frequency's rate over TimeSpeed3 + TimeInch, and the time estimate uses
                        // the lowest frequency above MinFrequency.
                        FrequencySlope MinFrequencySpeed1Invert = TempFrequencySlopes[1].Where(tfs =>
                tfs.Speed == SpeedFrequency && tfs.Frequency > ReadTankFrequency.MinFrequency
                ).OrderBy(m => m.Frequency).FirstOrDefault();
                        double RealDrop = Parameter.Drop;
                        double temptime = 0;
                        if (MinFrequencySpeed1 != null && MinFrequencySpeed1Invert != null)
                        {
                            RealDrop += MinFrequencySpeed1.Slope * ReadControlAddress.TimeSpeed3 + MinFrequencySpeed1.Slope * ReadControlAddress.TimeInch;
                            double TempSetValue = RealSetValue;
                            TempSetValue -= RealDrop;
                            temptime = TempSetValue / MinFrequencySpeed1Invert.Slope;
                        }


                        // If either entry is absent, temptime stays 0 and the else branch runs.
                        if (temptime > ReadControlAddress.FrequencyInchStartTime)
                        {
                            Speed = SpeedFrequency;
                            ChangeFrequencyRun(Speed, MinFrequencySpeed1Invert.Frequency, false);
                        }
                        else
                        {
                            double TempDrop = Parameter.Drop;
                            // The reserve is Drop, or the lowest rate when that rate is at most
                            // Drop.
                            if (MinFrequencySpeed1.Slope <= Parameter.Drop)
                            {
                                TempDrop = MinFrequencySpeed1.Slope;
                            }
                            RealSetValue -= TempDrop;

                            // Converts the rest to seconds at the lowest rate. Example: 20 left,
                            // Drop 2, rate 4 give 4.5 s; with TimeInch 3 stage 1 continues at the
                            // lowest frequency, and below TimeInch stage 2 starts.
                            RealSetValue = RealSetValue / MinFrequencySpeed1.Slope;
                            if (RealSetValue > ReadControlAddress.TimeInch)
                            {
                                Speed = SpeedFrequency;
                                ChangeFrequencyRun(Speed, MinFrequencySpeed1.Frequency);
                            }
                            else
                            {
                                if (!FrequencyInch)
                                {
                                    // FrequencyON = Drop ÷ lowest rate, clamped to 0.4–1; for
                                    // example Drop 2 at rate 4 gives 0.5.
                                    double TempValue = Parameter.Drop / MinFrequencySpeed1.Slope;
                                    TempValue = TempValue > 1 ? 1 : TempValue;
                                    WriteControlAddress.FrequencyON = TempValue < 0.4 ? 0.4 : TempValue;
                                    Speed = SpeedFrequencyInch;
                                    ChangeFrequencyRun(Speed, MinFrequencySpeed1.Frequency);
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Enters small or inch feed from another stage. The switch point is Drop + small rate ×
        /// TimeInch, capped at 40, or just Drop when no entry exists. Above it, small feed runs; at
        /// or below it, inch feed starts with InchON = Drop ÷ rate, at least 0.4. Example: Drop 2,
        /// rate 1, TimeInch 3 switch at 5, so 4 left enters inch with InchON 2.
        /// </summary>
        private void SpeedSmallInchRun(FrequencySlope RealSlopeSpeed3)
        {
            try
            {
                double RealSetValue = Parameter.Drop;
                double ContinueSlope = 0;
                if (RealSlopeSpeed3 != null)
                {
                    ContinueSlope = RealSlopeSpeed3.Slope;
                    RealSetValue += RealSlopeSpeed3.Slope * ReadControlAddress.TimeInch;
                }

                RealSetValue = RealSetValue > 40 ? 40 : RealSetValue;

                if ((Parameter.SetValue - Parameter.ActualWeight) > RealSetValue)
                {
                    if (Speed != SpeedSmall)
                    {
                        Speed = SpeedSmall;
                        ChangeFrequencyRun(Speed, 0);
                    }
                }
                else
                {
                    if (Speed != SpeedInch)
                    {
                        Speed = SpeedInch;
                        double tempstar = 0.4;

                        // A zero or absent rate keeps InchON at 0.4, which avoids dividing by
                        // zero.
                        if (ContinueSlope != 0)
                        {
                            tempstar = Parameter.Drop / ContinueSlope;
                        }

                        WriteControlAddress.InchON = tempstar < 0.4 ? 0.4 : tempstar;
                        ChangeFrequencyRun(Speed, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Records a stage-1 sample and learns the flow at the current frequency. A sample heavier
        /// than the stage's last one is marked IsChange and gets a local rate fitted over its last
        /// 3 seconds of rising samples. Once more than three rising samples past TimeInertia have
        /// positive local rates, their average becomes Flow and is stored for this frequency.
        /// Samples that do not rise are logged with IsChange false and never enter a fit.
        /// </summary>
        private void Speed1()
        {
            try
            {

                // A changed read frequency restarts the stage clock, so IntervalSecond counts from
                // the new frequency.
                if (LastFrequency != Parameter.Frequency)
                {
                    IntervalWatch.Reset();
                    IntervalWatch.Restart();
                }
                LastFrequency = Parameter.Frequency;
                // The previous samples of this stage are matched by speed, frequency and GUID. The
                // stage's first sample takes the else branch, with slope 0 and Flow reset.
                if (ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedFrequency && aa.Frequency == LastFrequency && aa.SpeedGUID == FrequencySpeedGUID).Count() > 0)
                {
                    double lastRealTimeValue = ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedFrequency && aa.Frequency == LastFrequency && aa.SpeedGUID == FrequencySpeedGUID).LastOrDefault().RealTimeValue;
                    if (Parameter.ActualWeight > lastRealTimeValue)
                    {
                        WeightTimeValues wtv = new WeightTimeValues()
                        {
                            SpeedGUID = FrequencySpeedGUID,
                            Group = Group,
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = LastFrequency,
                            RealTimeValue = Parameter.ActualWeight,
                            TableValueDateTime = Parameter.TableValueDateTime,
                            IsChange = true,

                            IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                            BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                            Speed = Speed,
                            SetValue = Parameter.SetValue,
                            ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency
                        };
                        ListTankTimeValues.Add(wtv);
                        // Fit window: rising samples within 3 s of this one. At 7.4 s it uses
                        // samples after 4.4 s, about 30 at the 100 ms tick.
                        List<WeightTimeValues> ListFlowValues = ListTankTimeValues.Where(ris =>
                         ris.Frequency == LastFrequency &&
                         ris.SpeedGUID == FrequencySpeedGUID &&
                         ris.Speed == SpeedFrequency &&
                         ris.IsChange &&
                         ris.IntervalSecond > (wtv.IntervalSecond - 3)
                         ).ToList();
                        wtv.Slope = Slope(ListFlowValues);
                        // Samples from the first TimeInertia seconds of the stage, and any with a
                        // non-positive local rate, stay out of the average.
                        List<WeightTimeValues> ListAvgFlowValues = ListTankTimeValues.Where(ris =>
                        ris.Frequency == LastFrequency &&
                        ris.SpeedGUID == FrequencySpeedGUID &&
                        ris.Slope > 0 &&
                        ris.IsChange &&
                        ris.Speed == SpeedFrequency &&
                        ris.IntervalSecond > ReadControlAddress.TimeInertia
                        ).ToList();

                        // More than three qualifying samples are required. After that the average
                        // is re-stored on every later rising sample, so the table value follows
                        // the stage.
                        if (ListAvgFlowValues.Count > 3)
                        {
                            Flow = ListAvgFlowValues.Average(sf => sf.Slope);

                            // Automatic runs store through RealFrequencySlope, which counts Time
                            // against the stored table, and mark the sample IsRun; manual runs
                            // store without a count.
                            if (SystemState.AM)//分批自动
                            {
                                wtv.IsRun = true;
                                RealFrequencySlope(Speed, Parameter.Frequency, Flow);
                            }
                            else
                            {
                                ManualRealFrequencySlope(Speed, Parameter.Frequency, Flow);
                            }

                        }
                    }
                    else
                    {
                        WeightTimeValues wtv = new WeightTimeValues()
                        {
                            SpeedGUID = FrequencySpeedGUID,
                            Group = Group,
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = LastFrequency,
                            RealTimeValue = Parameter.ActualWeight,
                            TableValueDateTime = Parameter.TableValueDateTime,
                            IsChange = false,
                            IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                            BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                            Speed = Speed,
                            SetValue = Parameter.SetValue,
                            ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency
                        };
                        ListTankTimeValues.Add(wtv);

                    }
                }
                else
                {
                    WeightTimeValues wtv = new WeightTimeValues()
                    {
                        Group = Group,
                        WorkOrderNo = Parameter.WorkOrderNo,
                        Batch = Parameter.CurrentBatch,
                        TankNo = TankNo,
                        SpeedGUID = FrequencySpeedGUID,
                        Frequency = LastFrequency,
                        RealTimeValue = Parameter.ActualWeight,
                        TableValueDateTime = Parameter.TableValueDateTime,
                        IsChange = true,
                        IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                        BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                        Slope = 0,
                        Speed = Speed,
                        SetValue = Parameter.SetValue,
                        ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,
                        IsRun = false
                    };
                    Flow = 0;
                    ListTankTimeValues.Add(wtv);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same learning as Speed1 for the small stage, keyed only by speed and GUID and stored
        /// with frequency 0. After TimeInertia it also counts samples that do not rise. Past 20 in
        /// a row it stores a rate of 0 on every further such sample; StopSpeedFrequency then raises
        /// Speed3Zero and LowSpeed changes its choice.
        /// </summary>
        private void Speed3()
        {
            try
            {

                if (ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedSmall && aa.SpeedGUID == FrequencySpeedGUID).Count() > 0)
                {

                    double lastRealTimeValue = ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedSmall && aa.SpeedGUID == FrequencySpeedGUID).LastOrDefault().RealTimeValue;
                    if (Parameter.ActualWeight > lastRealTimeValue)
                    {
                        // Any rise ends a stall, so the stall count starts again.
                        Speed3SlopeRealValue = 0;
                        WeightTimeValues wtv = new WeightTimeValues()
                        {
                            Group = Group,
                            SpeedGUID = FrequencySpeedGUID,
                            Frequency = 0,
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            RealTimeValue = Parameter.ActualWeight,
                            TableValueDateTime = Parameter.TableValueDateTime,
                            IsChange = true,
                            IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                            BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                            Speed = Speed,
                            SetValue = Parameter.SetValue,
                            ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency
                        };
                        ListTankTimeValues.Add(wtv);
                        List<WeightTimeValues> ListFlowValues = ListTankTimeValues.Where(ris =>
                         ris.Speed == SpeedSmall &&
                         ris.IsChange &&
                         ris.SpeedGUID == FrequencySpeedGUID &&
                         ris.IntervalSecond > (wtv.IntervalSecond - 3)
                         ).ToList();
                        // Local rate over the last 3 seconds of rising small-feed samples,
                        // computed as in Speed1.
                        wtv.Slope = Slope(ListFlowValues);

                        List<WeightTimeValues> ListAvgFlowValues = ListTankTimeValues.Where(ris =>
                         ris.Speed == SpeedSmall &&
                         ris.IsChange &&
                         ris.SpeedGUID == FrequencySpeedGUID &&
                         ris.IntervalSecond > ReadControlAddress.TimeInertia
                         ).ToList();
                        // Unlike Speed1, samples with a zero or negative local rate still count
                        // toward this average.
                        if (ListAvgFlowValues.Count > 3)
                        {
                            Flow = ListAvgFlowValues.Average(sf => sf.Slope);

                            if (SystemState.AM)
                            {
                                wtv.IsRun = true;
                                RealFrequencySlope(Speed, 0, Flow);
                            }
                            else
                            {
                                ManualRealFrequencySlope(Speed, 0, Flow);
                            }


                        }
                    }
                    else
                    {
                        // Before TimeInertia seconds of the stage, a sample that does not rise is
                        // only logged and not counted as a stall.
                        if (IntervalWatch.ElapsedMilliseconds >= ReadControlAddress.TimeInertia * 1000)
                        {
                            Speed3SlopeRealValue++;
                            // The 21st consecutive stall and every later one store rate 0,
                            // replacing any learned small-feed rate for the rest of the run.
                            if (Speed3SlopeRealValue > 20)
                            {
                                if (SystemState.AM)
                                {
                                    RealFrequencySlope(Speed, 0, 0);
                                }
                                else
                                {
                                    ManualRealFrequencySlope(Speed, 0, 0);
                                }
                            }

                            WeightTimeValues wtv = new WeightTimeValues()
                            {
                                Group = Group,
                                SpeedGUID = FrequencySpeedGUID,
                                Frequency = 0,
                                WorkOrderNo = Parameter.WorkOrderNo,
                                Batch = Parameter.CurrentBatch,
                                TankNo = TankNo,
                                RealTimeValue = Parameter.ActualWeight,
                                TableValueDateTime = Parameter.TableValueDateTime,
                                IsChange = false,
                                IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                                BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                                Speed = Speed,
                                SetValue = Parameter.SetValue,
                                ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency
                            };
                            ListTankTimeValues.Add(wtv);
                        }
                        else
                        {
                            WeightTimeValues wtv = new WeightTimeValues()
                            {
                                Group = Group,
                                SpeedGUID = FrequencySpeedGUID,
                                Frequency = 0,
                                WorkOrderNo = Parameter.WorkOrderNo,
                                Batch = Parameter.CurrentBatch,
                                TankNo = TankNo,
                                RealTimeValue = Parameter.ActualWeight,
                                TableValueDateTime = Parameter.TableValueDateTime,
                                IsChange = false,
                                IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                                BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                                Speed = Speed,
                                SetValue = Parameter.SetValue,
                                ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency
                            };
                            ListTankTimeValues.Add(wtv);
                        }
                    }
                }
                else
                {
                    // The stage's first sample restarts the clock, so its IntervalSecond is 0.
                    IntervalWatch.Restart();
                    Speed3SlopeRealValue = 0;
                    WeightTimeValues wtv = new WeightTimeValues()
                    {
                        Group = Group,
                        WorkOrderNo = Parameter.WorkOrderNo,
                        Batch = Parameter.CurrentBatch,
                        TankNo = TankNo,
                        SpeedGUID = FrequencySpeedGUID,
                        Frequency = 0,
                        RealTimeValue = Parameter.ActualWeight,
                        TableValueDateTime = Parameter.TableValueDateTime,
                        IsChange = true,
                        IntervalSecond = IntervalWatch.ElapsedMilliseconds / (double)1000,
                        BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / (double)1000,
                        Slope = 0,
                        Speed = Speed,
                        SetValue = Parameter.SetValue,
                        ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,
                        IsRun = false
                    };
                    Flow = 0;
                    ListTankTimeValues.Add(wtv);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores a learned rate in the working table during automatic runs. The entry is marked
        /// IsRun, and its Time becomes the stored table's Time for the same entry plus one, or 1
        /// when the stored table has none. Example: a stored Time of 4 becomes 5 after this run.
        /// </summary>
        private void RealFrequencySlope(int Speed, int Frequency, double Slope)
        {
            try
            {
                FrequencySlope FrequencySlopeUp = null;
                FrequencySlope FrequencySlopeDown = null;
                FrequencySlope FrequencySlopeUpUp = null;
                FrequencySlope FrequencySlopeDownDown = null;
                FrequencySlope CurrentFrequencySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (Frequency >= ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval)
                    FrequencySlopeUp = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency - ReadTankFrequency.FrequencyInterval).FirstOrDefault();
                if (Frequency >= ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * 2)
                    FrequencySlopeUpUp = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency - ReadTankFrequency.FrequencyInterval * 2).FirstOrDefault();

                if (Frequency <= ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength - ReadTankFrequency.FrequencyInterval)
                    FrequencySlopeDown = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency + ReadTankFrequency.FrequencyInterval).FirstOrDefault();
                if (Frequency <= ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength - ReadTankFrequency.FrequencyInterval * 2)
                    FrequencySlopeDownDown = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency + ReadTankFrequency.FrequencyInterval * 2).FirstOrDefault();

                if (Speed == SpeedFrequency)
                {
                    // Stored entry for the same speed and frequency, read only for its Time count.
                    FrequencySlope CurrentFrequencySlopeInver = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();

                    if (CurrentFrequencySlope != null)
                    {
                        double SlopePercent = 0;
                        // Existing stage-1 entries also take the current work order, batch and
                        // tank, and Percent is reset to 0.
                        CurrentFrequencySlope.WorkOrderNo = Parameter.WorkOrderNo;
                        CurrentFrequencySlope.Batch = Parameter.CurrentBatch;
                        CurrentFrequencySlope.TankNo = TankNo;
                        CurrentFrequencySlope.IsRun = true;
                        CurrentFrequencySlope.Slope = Slope;
                        CurrentFrequencySlope.Percent = SlopePercent;
                        CurrentFrequencySlope.Time = CurrentFrequencySlopeInver == null ? 1 : CurrentFrequencySlopeInver.Time + 1;
                    }
                    else
                    {

                        // Frequencies not yet in the table, such as one reached by a manual run,
                        // get a new entry.
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {

                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = Frequency,
                            Speed = Speed,
                            IsRun = true,
                            Percent = 0,
                            Slope = Slope,
                            Time = CurrentFrequencySlopeInver == null ? 1 : CurrentFrequencySlopeInver.Time + 1
                        });
                    }
                }
                else if (Speed == SpeedSmall)
                {
                    // For small feed, the first small entry of the stored table provides the Time
                    // count. Existing entries keep their work order and batch.
                    FrequencySlope CurrentFrequencySlopeInver = TempFrequencySlopes[0].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                    if (CurrentFrequencySlope != null)
                    {
                        CurrentFrequencySlope.Slope = Slope;
                        CurrentFrequencySlope.IsRun = true;
                        CurrentFrequencySlope.Time = CurrentFrequencySlopeInver == null ? 1 : CurrentFrequencySlopeInver.Time + 1;
                    }
                    else
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {

                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = Frequency,
                            Speed = Speed,
                            IsRun = true,
                            Percent = 0,
                            Slope = Slope,
                            Time = CurrentFrequencySlopeInver == null ? 1 : CurrentFrequencySlopeInver.Time + 1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }


        private double CalculateFrequencySlope(int Speed, int Frequency, out double Intercept)
        {
            Intercept = 0;
            double KSlope = 0;
            try
            {
                int MaxFrequency = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed).Max(tfs => tfs.Frequency);
                int MinFrequency = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed).Min(tfs => tfs.Frequency);
                int CutFrequency = (int)Math.Ceiling((MaxFrequency + MinFrequency) * 2 / 3.0);

                FrequencySlope FrequencySlopeFrequncyUp = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed && tfs.Frequency < CutFrequency).OrderByDescending(time => time.Time).ThenBy(fre => fre.Frequency).FirstOrDefault();
                FrequencySlope FrequencySlopeFrequncyDown = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed && tfs.Frequency >= CutFrequency).OrderByDescending(time => time.Time).ThenByDescending(fre => fre.Frequency).FirstOrDefault();
                FrequencySlope CurrentFrequncySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (CurrentFrequncySlope != null)
                {
                    if (CurrentFrequncySlope.Frequency > CutFrequency)
                    {
                        if (FrequencySlopeFrequncyUp != null)
                        {
                            double hz = CurrentFrequncySlope.Frequency - FrequencySlopeFrequncyUp.Frequency;
                            double hp = CurrentFrequncySlope.Slope - FrequencySlopeFrequncyUp.Slope;
                            if (hz > 0)
                            {
                                KSlope = hp / hz;
                                Intercept = FrequencySlopeFrequncyUp.Slope - KSlope * FrequencySlopeFrequncyUp.Frequency;
                            }
                            else
                            {
                                KSlope = 0;
                            }
                        }
                        else
                        {
                            KSlope = 0;
                        }
                    }
                    else if (CurrentFrequncySlope.Frequency < CutFrequency)
                    {
                        if (FrequencySlopeFrequncyDown != null)
                        {
                            double hz = FrequencySlopeFrequncyDown.Frequency - CurrentFrequncySlope.Frequency;
                            double hp = FrequencySlopeFrequncyDown.Slope - CurrentFrequncySlope.Slope;
                            if (hz > 0)
                            {
                                KSlope = hp / hz;
                                Intercept = CurrentFrequncySlope.Slope - KSlope * CurrentFrequncySlope.Frequency;
                            }
                            else
                            {
                                KSlope = 0;
                            }
                        }
                        else
                        {
                            KSlope = 0;
                        }
                    }
                    else
                    {
                        KSlope = 0;
                    }
                }
                else
                {
                    KSlope = 0;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
                KSlope = 0;
            }
            return KSlope;
        }

        /// <summary>
        /// Manual-run version of RealFrequencySlope. It overwrites or adds the entry with IsRun
        /// true, but leaves Time unchanged on existing entries and sets 0 on new ones, so manual
        /// runs never add to Time.
        /// </summary>
        private void ManualRealFrequencySlope(int Speed, int Frequency, double Slope)
        {
            try
            {
                FrequencySlope CurrentFrequencySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (CurrentFrequencySlope != null)
                {

                    CurrentFrequencySlope.Slope = Slope;
                    CurrentFrequencySlope.IsRun = true;
                }
                else
                {
                    TempFrequencySlopes[1].Add(new FrequencySlope()
                    {
                        WorkOrderNo = Parameter.WorkOrderNo,
                        Batch = Parameter.CurrentBatch,
                        TankNo = TankNo,
                        Frequency = Frequency,
                        Speed = Speed,
                        IsRun = true,
                        Percent = 0,
                        Slope = Slope,
                        Time = 0
                    });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Starts an empty run. The out parameter returns the tare that was in place, then the
        /// current Weight becomes the new tare, and stage 1 runs at MinFrequency +
        /// FrequencyInterval × FrequencyLength; for example 20 + 5 × 6 = 50. The timer then sends
        /// every sample to ManualChangeFrequency(true).
        /// </summary>
        public virtual void EmptyRunStart(out double TareWeight)
        {
            try
            {
                TareWeight = Parameter.TareWeight;
                Speed = 1;
                // Called explicitly because the Speed setter starts a new stage only when the
                // value changes.
                FrequencySpeedChange();
                ListTankTimeValues.Clear();
                IntervalWatch.Start();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                Running = true;
                Parameter.TareWeight = Parameter.Weight;
                int FastFrequency = ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength;
                ChangeFrequencyRun(Speed, FastFrequency);


            }
            catch (Exception ex)
            {
                TareWeight = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Automatic batch start. It tares on the current Weight and rebuilds the working table
        /// from the stored one, stamping work order and batch and marking every entry not yet run.
        /// If no table exists, it seeds one stage-1 entry per FrequencyInterval from MaxFrequency
        /// down. Then either vibration runs first or feeding starts directly. Unlike EmptyRunStart,
        /// the out parameter returns the new tare.
        /// </summary>
        public virtual void Start(out double TareWeight)
        {
            try
            {
                TotalElapsedMilliseconds = 0;
                TotalIntervalWatch.Reset();
                Parameter.TareWeight = Parameter.Weight;
                TareWeight = Parameter.TareWeight;

                TempFrequencySlopes[1].Clear();
                foreach (FrequencySlope ori in TempFrequencySlopes[0])
                {
                    TempFrequencySlopes[1].Add(
                        new FrequencySlope()
                        {
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            Time = ori.Time,
                            Frequency = ori.Frequency,
                            IsRun = false,
                            Percent = 0,
                            Slope = ori.Slope,
                            TankNo = ori.TankNo,
                            Speed = ori.Speed
                        }
                    );
                }

                ListTankTimeValues.Clear();
                Running = true;
                if (TempFrequencySlopes[1].Count() == 0)
                {
                    // Example: MaxFrequency 50 and interval 10 seed 50, 40, 30, 20 and 10, each
                    // with a placeholder rate equal to its frequency.
                    int CurrentFrequency = ReadTankFrequency.MaxFrequency;
                    while (CurrentFrequency > 0)
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope() { TankNo = TankNo, Frequency = CurrentFrequency, Slope = CurrentFrequency, Speed = 1 });
                        CurrentFrequency -= ReadTankFrequency.FrequencyInterval;
                    }
                }
                // MinFrequency becomes the lowest stage-1 frequency in the working table; small-feed
                // entries, which have frequency 0, are not counted.
                if (TempFrequencySlopes[1].Count(minfre => minfre.Speed == SpeedFrequency) > 0)
                    ReadTankFrequency.MinFrequency = TempFrequencySlopes[1].Where(minfre => minfre.Speed == SpeedFrequency).Min(minfre => minfre.Frequency);
                if (ReadControlAddress.VibrateEnable && ReadControlAddress.VibrateON > 0)
                {
                    // Dry check only: true means a learned frequency already fits, so vibration
                    // before feeding is skipped.
                    bool VibrateEnableRun = StartSpeedFrequency(true);

                    if (!VibrateEnableRun)
                    {
                        // Vibration runs alone for VibrateON seconds; StartVibrationTimer_Elapsed
                        // then starts feeding.
                        WriteControlAddress.Vibrate = true;
                        StartVibrationTimer.Interval = ReadControlAddress.VibrateON * 1000;
                        StartVibrationTimer.Start();

                    }
                    else
                    {
                        // The clocks run and a new stage GUID exists before the timer starts, so
                        // the first sample already belongs to a fresh stage.
                        IntervalWatch.Start();
                        FrequencySpeedChange();
                        TotalIntervalWatch.Start();
                        RecordFlowTimer.Start();
                        StartSpeedFrequency(false);

                    }
                }
                else
                {
                    IntervalWatch.Start();
                    FrequencySpeedChange();
                    TotalIntervalWatch.Start();
                    RecordFlowTimer.Start();
                    StartSpeedFrequency(false);
                }
            }
            catch (Exception ex)
            {
                TareWeight = 0;
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// After the VibrateON delay: stops vibration, then starts feeding the same way Start does
        /// when it skips vibration.
        /// </summary>
        protected virtual void StartVibrationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                WriteControlAddress.Vibrate = false;
                IntervalWatch.Start();
                FrequencySpeedChange();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                StartSpeedFrequency(false);
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        
        /// <summary>
        /// Ends feeding: stops sampling and the clocks, clears every output and sets the commanded
        /// frequency to 0. In a normal run it arms ReportTimer and leaves Running set, so
        /// ReportTimer_Elapsed can judge the settled weight. In an empty run it finishes at once:
        /// tare 0, and weight 0 uploaded through UpLoadWeight.
        /// </summary>
        protected void Stop()
        {
            try
            {
                RecordFlowTimer.Stop();
                IntervalWatch.Reset();
                IntervalWatch.Stop();
                TotalIntervalWatch.Stop();
                SystemState.ManualScaleNO = 0;
                WriteControlAddress.Run = false;
               
                WriteControlAddress.FrequencyInchRun = false;
                WriteControlAddress.LowSpeed = false;
                WriteControlAddress.SmallRun = false;
                WriteControlAddress.Leakproof = false;
                WriteControlAddress.InchRun = false;
                WriteControlAddress.Vibrate = false;
                WriteControlAddress.AlarmOverproof = false;
                Flow = 0;
               
                Parameter.WriteStationAttribute.Frequency = 0;
                
                if (!SystemState.EmptyRun)//非排空阀操作
                {
                    // Example: a MeteringStabilityTime of 0.5 becomes 1 s, and 3 becomes 3000 ms.
                    ReportTimer.Interval = (SystemState.MeteringStabilityTime < 1 ? 1 : SystemState.MeteringStabilityTime) * 1000;
                    ReportTimer.Start();
                }
                else
                {
                    IntervalWatch.Reset();
                    TotalIntervalWatch.Reset();
                    Running = false;
                    Parameter.TareWeight = 0;
                    OnUpLoadWeight(TankNo, 0, false);
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Copies the working table into the stored one after a run. It is skipped when any entry
        /// is flagged Anomaly, and in automatic mode while no stored table exists, so a run started
        /// from seeded placeholder rates is never copied back.
        /// </summary>
        private void TempFrequencySlopes1_0()
        {
            try
            {
                if (!SystemState.AM || (SystemState.AM && TempFrequencySlopes[0].Count() != 0))
                {
                    if (TempFrequencySlopes[1].Count(al => al.Anomaly) == 0)//斜率是否异常
                    {
                        // The copy is rebuilt entry by entry, with IsRun false and Percent 0; work
                        // order and batch are not carried over.
                        TempFrequencySlopes[0].Clear();
                        foreach (FrequencySlope freSlo in TempFrequencySlopes[1])
                        {
                            TempFrequencySlopes[0].Add(
                                    new FrequencySlope()
                                    {
                                        Frequency = freSlo.Frequency,
                                        IsRun = false,
                                        Percent = 0,
                                        Slope = freSlo.Slope,
                                        TankNo = freSlo.TankNo,
                                        Speed = freSlo.Speed,
                                        Time = freSlo.Time
                                    }
                                );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Hard stop from the Stop command: idles the stage, stops and zeroes every clock and
        /// display value, clears the sample list and every output, and copies the range values into
        /// WriteTankFrequency. It arms no report timer itself, so nothing is saved or uploaded from
        /// here.
        /// </summary>
        public void BStop()
        {
            try
            {
                Speed = 0;
                RecordFlowTimer.Stop();
                Running = false;
                IntervalWatch.Reset();
                IntervalWatch.Stop();
                TotalIntervalWatch.Reset();
                TotalIntervalWatch.Stop();

                Flow = 0;
                ElapsedMilliseconds = 0;
                TotalElapsedMilliseconds = 0;
                ListTankTimeValues?.Clear();
               
                WriteControlAddress.Run = false;
                WriteControlAddress.FrequencyInchRun = false;
                WriteControlAddress.LowSpeed = false;
                WriteControlAddress.SmallRun = false;
                WriteControlAddress.Leakproof = false;
                WriteControlAddress.InchRun = false;
                WriteControlAddress.Vibrate = false;
                WriteControlAddress.AlarmOverproof = false;
                // Only MinFrequency, FrequencyInterval and FrequencyLength are copied;
                // MaxFrequency is not.
                WriteTankFrequency.MinFrequency = ReadTankFrequency.MinFrequency;
                WriteTankFrequency.FrequencyInterval = ReadTankFrequency.FrequencyInterval;
                WriteTankFrequency.FrequencyLength = ReadTankFrequency.FrequencyLength;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Applies a stage: the target frequency is written first, then the stage's output flags.
        /// Vibrate false keeps vibration off in stage 1 even when it is enabled.
        /// </summary>
        protected void ChangeFrequencyRun(int Speed, int Frequency, bool Vibrate = true)
        {
            try
            {
                Parameter.WriteStationAttribute.Frequency = Frequency;
                SpeedControlAddress(Speed, Vibrate);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Time-based stepping for manual and empty runs. Without ClearWeight, stage 1 drops one
        /// FrequencyInterval after Duration seconds. At MinFrequency it goes to small feed in feed
        /// mode or stops otherwise, and small feed stops after TimeSpeed3 seconds. With ClearWeight
        /// set, it only stops once the weight exceeds it.
        /// </summary>
        private void ManualChangeFrequency(bool IsEmpty)
        {
            try
            {
                int MaxFrequency = ReadTankFrequency.MaxFrequency;
                int Controlinterval = 1;
                // In a manual run, the top frequency waits twice as long: with Duration 5,
                // MaxFrequency holds for 10 s of stage time and lower frequencies for 5 s.
                if (MaxFrequency == Parameter.Frequency && !IsEmpty)
                {
                    Controlinterval = 2;
                }
                if (WriteTankFrequency.ClearWeight == 0)
                {
                    if (IntervalWatch.ElapsedMilliseconds > ReadControlAddress.Duration * Controlinterval * 1000)
                    {
                        if (Speed == SpeedFrequency)
                        {
                            // Example: at 30 with interval 10 and MinFrequency 20 the next step is
                            // 20; at 20 the run leaves stage 1.
                            int InterNextFrequency = Parameter.Frequency - ReadTankFrequency.FrequencyInterval;
                            if (Parameter.Frequency > ReadTankFrequency.MinFrequency && InterNextFrequency > 0)
                            {

                                ChangeFrequencyRun(Speed, InterNextFrequency);
                            }
                            else
                            {
                                if (ReadControlAddress.FeedMode)
                                {
                                    Speed = SpeedSmall;
                                    ChangeFrequencyRun(Speed, 0);
                                }
                                else
                                {
                                    Stop();
                                }
                            }
                        }
                        else if (ReadControlAddress.FeedMode && Speed == SpeedSmall && IntervalWatch.ElapsedMilliseconds > (ReadControlAddress.TimeSpeed3 * 1000))
                        {
                            Stop();
                        }
                    }
                }
                else
                {
                    // Stop-at-weight mode: only the weight decides, and no frequency stepping
                    // happens.
                    if (Parameter.ActualWeight > WriteTankFrequency.ClearWeight)
                    {
                        Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }

        /// <summary>
        /// Runs once the settle delay after Stop ends. In automatic mode it judges the settled
        /// weight against SetValue. In manual mode it ends the run; unless ClearWeight is set, it
        /// then saves samples and rates and reports through ManualUpLoadWeight.
        /// </summary>
        protected virtual void ReportTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (SystemState.AM)
                {
                    if (Running)
                    {
                        Speed = 0;
                        // Example: SetValue 500, Tolerance 2 and Drop 3 make 502.5 overweight; 496
                        // resumes feeding; anything from 497 to 502 completes the batch.
                        if (Parameter.ActualWeight > Parameter.SetValue + Parameter.Tolerance)
                        {
                            //超重
                            ActualValue = Parameter.ActualWeight;
                            WriteControlAddress.AlarmOverproof = true;
                            // Without ConfirmOverproof, Overproof waits for the alarm to clear and
                            // then uploads an error result. With it set, the operator resolves the
                            // batch through ErrorContinue or ErrorDischarge. Either way
                            // StablyWeight saves the batch now.
                            if (!MachineAttribute.ConfirmOverproof)
                            {
                                Parameter.IsWeighingError = true;
                                Overproof();
                            }
                            StablyWeight();
                        }
                        else if (Parameter.ActualWeight < Parameter.SetValue - Parameter.Drop)
                        {
                            // Underweight after settling: clocks and sampling restart and LowSpeed
                            // picks a slow stage. Speed is already 0, so whichever stage it
                            // selects starts a new GUID and stage clock.
                            FrequencySpeedChange();
                            RecordFlowTimer.Start();
                            IntervalWatch.Reset();
                            TotalIntervalWatch.Start();
                            Speed = 0;
                            LowSpeed();
                        }
                        else
                        {
                            // Within tolerance: the run finishes, the batch is saved, and the
                            // settled weight is uploaded without error.
                            Running = false;
                            StablyWeight();
                            ActualValue = Parameter.ActualWeight;
                            Parameter.TareWeight = 0;
                            TotalElapsedMilliseconds = 0;
                            OnUpLoadWeight(TankNo, ActualValue, false);
                        }
                    }
                }
                else
                {
                    Speed = 0;
                    Running = false;
                    ElapsedMilliseconds = 0;
                    Parameter.TareWeight = 0;
                    // A nonzero ClearWeight marks a stop-at-weight run, which records nothing and
                    // raises no manual upload.
                    if (WriteTankFrequency.ClearWeight == 0)
                    {
                        SaveTankTimeValue();
                        SaveBucketFrequency();
                        TempFrequencySlopes1_0();
                        ActualValue = Parameter.ActualWeight;
                        OnManualUpLoadWeight(TankNo, ActualValue, false);
                    }
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Closes a batch. It appends a settled sample with Speed 5, a fresh GUID, and a time equal
        /// to batch seconds plus the report delay; 12.3 s plus 2000 ms gives 14.3 s. It then queues
        /// samples and rates for saving, promotes the working table, and stops the batch clock at
        /// zero.
        /// </summary>
        private void StablyWeight()
        {
            try
            {
                Speed = 0;
                WeightTimeValues wtv = new WeightTimeValues()
                {
                    Group = Group,
                    WorkOrderNo = Parameter.WorkOrderNo,
                    Batch = Parameter.CurrentBatch,
                    TankNo = TankNo,
                    SpeedGUID = Guid.NewGuid().ToString(),
                    Frequency = 0,
                    RealTimeValue = Parameter.ActualWeight,
                    IntervalSecond = TotalElapsedMilliseconds + (ReportTimer.Interval / (double)1000),
                    BatchSecond = TotalElapsedMilliseconds + (ReportTimer.Interval / (double)1000),
                    Speed = 5,
                    SetValue = Parameter.SetValue,
                    ControlComment = "获取" + Parameter.Frequency + "|写入" + Parameter.WriteStationAttribute.Frequency,

                };
                ListTankTimeValues.Add(wtv);
                // The save workers read ListTankTimeValues and the working table when they run,
                // not when queued, so entries changed in between are what gets written.
                SaveTankTimeValue();
                SaveBucketFrequency();
                TempFrequencySlopes1_0();
                IntervalWatch.Reset();
                TotalIntervalWatch.Restart();
                TotalIntervalWatch.Stop();
                TotalElapsedMilliseconds = 0;
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Polls every 20 ms on a background worker until AlarmOverproof is cleared, for example by
        /// RemoveAlarm, or the system leaves running or automatic mode. If the system is still
        /// running at that point, it ends this tank's run and uploads the weight flagged as an
        /// error.
        /// </summary>
        protected void Overproof()
        {
            using (BackgroundWorker fbw = new BackgroundWorker())
            {
                fbw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    while (WriteControlAddress.AlarmOverproof)
                    {
                        //如果取消
                        if (fbw.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        if (!SystemState.Running || !SystemState.AM)
                            return;
                        Thread.Sleep(20);
                    }
                };
                fbw.RunWorkerCompleted += (send, args) =>
                {
                    if (!SystemState.Running)
                        return;
                    Running = false;
                    Parameter.TareWeight = 0;
                    TotalElapsedMilliseconds = 0 ;
                    OnUpLoadWeight(TankNo, ActualValue, true);
                    fbw.Dispose();
                };
                fbw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Starts a manual run in stage 1 at MaxFrequency. Without ClearWeight it opens a new group
        /// named by the current time, used as the work order with batch 1, and empties the working
        /// table so rates are learned from scratch.
        /// </summary>
        public void ManualRun()
        {
            try
            {
                Speed = 1;
                FrequencySpeedChange();
                
                if (WriteTankFrequency.ClearWeight == 0)
                {
                    Group = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff");
                    Parameter.WorkOrderNo = Group;
                    Parameter.CurrentBatch = 1;
                    TempFrequencySlopes[1].Clear();
                }
                ListTankTimeValues.Clear();
                IntervalWatch.Start();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                Running = true;
                Parameter.TareWeight = Parameter.Weight;
                int FastFrequency = ReadTankFrequency.MaxFrequency;
                ChangeFrequencyRun(Speed, FastFrequency);
            }
            catch (Exception em)
            {
                Log.GetIns().WriteErrorLog(em, LogType.TankControl);
            }
        }

        /// <summary>
        /// Maps a stage to output flags. Leakproof is on in every feeding stage and off only when
        /// idle; SmallRun stays on in stages 1 to 3; Run and LowSpeed are on only in stage 1. Any
        /// other value, including 0, clears every output.
        /// </summary>
        private void SpeedControlAddress(int Speed, bool Vibrate = true)
        {
            switch (Speed)
            {
                case SpeedFrequency:
                    WriteControlAddress.Run = true;
                    WriteControlAddress.LowSpeed = true;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    // Vibration follows the sampling timer, so stage 1 entered while the timer is
                    // stopped leaves vibration off.
                    if (RecordFlowTimer.Enabled && ReadControlAddress.VibrateEnable && Vibrate)
                    {

                        WriteControlAddress.Vibrate = true;
                    }
                    else
                    {
                        WriteControlAddress.Vibrate = false;
                    }
                    break;
                case SpeedFrequencyInch:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = true;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;
                case SpeedSmall:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;
                case SpeedInch:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = false;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = true;
                    WriteControlAddress.Vibrate = false;
                    break;
                default:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = false;
                    WriteControlAddress.Leakproof = false;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;

            }
        }

        /// <summary>
        /// Loads this tank's stored rates, ordered by speed and then frequency descending, into
        /// [0], and copies them into [1] as not yet run. It also reads low and high frequency,
        /// interval and length into both frequency objects. With no rate rows [1] is left as it
        /// was; with no range row both objects keep their defaults. Errors are logged, and whatever
        /// was loaded stays.
        /// </summary>
        private void GetBucketFrequency()
        {
            try
            {
                TempFrequencySlopes[0] = new AsyncObservableCollection<FrequencySlope>();

                #region
                DataSet ds = dbo.Query(string.Format("select * from BucketFrequency where TankNo={0}", TankNo));
                DataSet dhlist = dbo.Query(string.Format("select * from FrequencySlope where TankNo={0}  order by Speed,Frequency desc", TankNo));
                if (dhlist.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dhlist.Tables[0].Rows)
                    {
                        TempFrequencySlopes[0].Add(new FrequencySlope
                        {
                            Frequency = (int.Parse(dr["Frequency"].ToString())),
                            TankNo = TankNo,
                            Slope = (double.Parse(dr["Slope"].ToString())),
                            Speed = (int.Parse(dr["Speed"].ToString())),
                            Time = (int.Parse(dr["Time"].ToString()))
                        });
                    }
                    TempFrequencySlopes[1].Clear();
                    foreach (FrequencySlope fs in TempFrequencySlopes[0])
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {
                            Time = fs.Time,
                            Frequency = fs.Frequency,
                            IsRun = false,
                            Percent = 0,
                            Slope = fs.Slope,
                            TankNo = fs.TankNo,
                            Speed = fs.Speed
                        }
                           );
                    }
                }
                // Only the first BucketFrequency row is read.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ReadTankFrequency.MinFrequency = int.Parse(ds.Tables[0].Rows[0]["LowFrequency"].ToString());
                    ReadTankFrequency.MaxFrequency = int.Parse(ds.Tables[0].Rows[0]["HighFrequency"].ToString());
                    ReadTankFrequency.FrequencyInterval = int.Parse(ds.Tables[0].Rows[0]["Interval"].ToString());
                    ReadTankFrequency.FrequencyLength = int.Parse(ds.Tables[0].Rows[0]["Length"].ToString());
                    WriteTankFrequency.MaxFrequency = ReadTankFrequency.MaxFrequency;
                    WriteTankFrequency.MinFrequency = ReadTankFrequency.MinFrequency;
                    WriteTankFrequency.FrequencyInterval = ReadTankFrequency.FrequencyInterval;
                    WriteTankFrequency.FrequencyLength = ReadTankFrequency.FrequencyLength;
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }

        /// <summary>
        /// On a background worker, replaces this tank's stored rate rows with the working table,
        /// under the same conditions as TempFrequencySlopes1_0. Each entry becomes one
        /// FrequencySlope row and one FrequencySlopeHistory row, which also carries work order and
        /// batch. All statements go to ExecuteSqlTran as one list, with the delete first.
        /// </summary>
        private void SaveBucketFrequency()
        {
            try
            {
                using (BackgroundWorker fbw = new BackgroundWorker())
                {
                    fbw.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            if (!SystemState.AM || (SystemState.AM && TempFrequencySlopes[0].Count() != 0))
                            {
                                #region
                                if (TempFrequencySlopes[1].Count(al => al.Anomaly) == 0)//斜率是否异常
                                {
                                    List<string> sqlIntList = new List<string>();
                                    StringBuilder builderH = new StringBuilder();
                                    builderH.AppendLine(" delete from [dbo].[FrequencySlope] ");
                                    builderH.AppendLine(string.Format(" where TankNo={0}", TankNo));
                                    sqlIntList.Add(builderH.ToString());
                                    // Only manual runs rewrite the range row: an update when a row
                                    // exists for the tank, otherwise an insert.
                                    if (!SystemState.AM)
                                    {
                                        builderH = new StringBuilder();
                                        builderH.AppendLine(" SET XACT_ABORT OFF ");
                                        builderH.AppendLine(" BEGIN TRAN ");
                                        builderH.AppendLine(string.Format(" if((select count(*) from [dbo].[BucketFrequency]  where [TankNo]='{0}' )>0) ", TankNo));
                                        builderH.AppendLine(" \tbegin "); builderH.AppendLine(" \t update [dbo].[BucketFrequency] ");
                                        builderH.AppendLine(string.Format(" \t   set [LowFrequency]={0} ", ReadTankFrequency.MinFrequency));
                                        builderH.AppendLine(string.Format(" \t   ,[Interval]={0} ", ReadTankFrequency.FrequencyInterval));
                                        builderH.AppendLine(string.Format(" \t   ,[HighFrequency]={0} ", ReadTankFrequency.MaxFrequency));
                                        builderH.AppendLine(string.Format(" \t   ,[Length]={0} ", ReadTankFrequency.FrequencyLength));
                                        builderH.AppendLine(string.Format(" \t where  [TankNo]='{0}'", TankNo));
                                        builderH.AppendLine(" \tend ");
                                        builderH.AppendLine(" else ");
                                        builderH.AppendLine(" \tbegin ");
                                        builderH.AppendLine(" INSERT INTO [dbo].[BucketFrequency] ");
                                        builderH.AppendLine("            ([TankNo] ");
                                        builderH.AppendLine("            ,[LowFrequency] ");
                                        builderH.AppendLine("            ,[HighFrequency] ");
                                        builderH.AppendLine("            ,[Interval] ");
                                        builderH.AppendLine("            ,[Length]) ");
                                        builderH.AppendLine("      VALUES ");
                                        builderH.AppendLine(string.Format("            ({0}", TankNo));
                                        builderH.AppendLine(string.Format("            ,{0} ", ReadTankFrequency.MinFrequency));
                                        builderH.AppendLine(string.Format("            ,{0} ", ReadTankFrequency.MaxFrequency));
                                        builderH.AppendLine(string.Format("            ,{0}", ReadTankFrequency.FrequencyInterval));
                                        builderH.AppendLine(string.Format("            ,{0})", ReadTankFrequency.FrequencyLength));
                                        builderH.AppendLine(" \tend  ");
                                        builderH.AppendLine(" COMMIT TRAN ");
                                        sqlIntList.Add(builderH.ToString());
                                    }

                                    foreach (FrequencySlope freSlo in TempFrequencySlopes[1])
                                    {
                                        builderH = new StringBuilder();
                                        builderH.AppendLine(" INSERT INTO [dbo].[FrequencySlope] ");
                                        builderH.AppendLine("            ([Frequency] ");
                                        builderH.AppendLine("            ,[TankNo] ");
                                        builderH.AppendLine("            ,[Slope] ");
                                        builderH.AppendLine("            ,[IsRun] ");
                                        builderH.AppendLine("            ,[SlopePercent] ");
                                        builderH.AppendLine("            ,[Time] ");
                                        builderH.AppendLine("            ,[Speed]) ");
                                        builderH.AppendLine("      VALUES ");
                                        builderH.AppendLine(string.Format("            ({0} ", freSlo.Frequency));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.TankNo));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Slope));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.IsRun ? 1 : 0));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Percent));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Time));
                                        builderH.AppendLine(string.Format("            ,{0}) ", freSlo.Speed));
                                        sqlIntList.Add(builderH.ToString());

                                        builderH = new StringBuilder();
                                        builderH.AppendLine(" INSERT INTO [dbo].[FrequencySlopeHistory] ");
                                        builderH.AppendLine("            ([Frequency] ");
                                        builderH.AppendLine("            ,[WorkOrderNo] ");
                                        builderH.AppendLine("            ,[Batch] ");
                                        builderH.AppendLine("            ,[TankNo] ");
                                        builderH.AppendLine("            ,[Slope] ");
                                        builderH.AppendLine("            ,[IsRun] ");
                                        builderH.AppendLine("            ,[SlopePercent] ");
                                        builderH.AppendLine("            ,[Time] ");
                                        builderH.AppendLine("            ,[Speed]) ");
                                        builderH.AppendLine("      VALUES ");
                                        builderH.AppendLine(string.Format("            ({0} ", freSlo.Frequency));
                                        builderH.AppendLine(string.Format("            ,'{0}' ", SqlText(freSlo.WorkOrderNo)));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Batch));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.TankNo));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Slope));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.IsRun ? 1 : 0));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Percent));
                                        builderH.AppendLine(string.Format("            ,{0} ", freSlo.Time));
                                        builderH.AppendLine(string.Format("            ,{0}) ", freSlo.Speed));
                                        sqlIntList.Add(builderH.ToString());
                                    }
                                    // Nothing is executed when the conditions above fail; the
                                    // stored rows stay unchanged.
                                    dbo.ExecuteSqlTran(sqlIntList);
                                }
                                #endregion
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
                        }

                    };
                    fbw.RunWorkerCompleted += (send, args) =>
                    {
                        fbw.Dispose();
                    };
                    fbw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }

        /// <summary>
        /// On a background worker, writes every sample in ListTankTimeValues as one flowrecord row
        /// in this month's database. Nothing is written when that database name cannot be obtained.
        /// Failures are logged, not retried.
        /// </summary>
        protected void SaveTankTimeValue()
        {
            try
            {
                using (BackgroundWorker fbw = new BackgroundWorker())
                {
                    fbw.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            // Looked up, and created when absent, on every save.
                            string dbname = FlowrecordDBName();
                            if (!string.IsNullOrWhiteSpace(dbname))
                            {
                                List<string> sqlIntList = new List<string>();
                                foreach (WeightTimeValues wtv in ListTankTimeValues)
                                {
                                    StringBuilder builderH = new StringBuilder();
                                    builderH.AppendLine(string.Format(" INSERT INTO {0}.[dbo].[flowrecord] ", dbname));
                                    builderH.AppendLine("            ([WorkOrderNo] ");
                                    builderH.AppendLine("            ,[Batch] ");
                                    builderH.AppendLine("            ,[TankNo] ");
                                    builderH.AppendLine("            ,[SpeedGUID] ");
                                    builderH.AppendLine("            ,[SetValue] ");
                                    builderH.AppendLine("            ,[Speed] ");
                                    builderH.AppendLine("            ,[BatchSecond] ");
                                    builderH.AppendLine("            ,[Frequency] ");
                                    builderH.AppendLine("            ,[IntervalSecond] ");
                                    builderH.AppendLine("            ,[RealTimeValue] ");
                                    builderH.AppendLine("            ,[TableValueDateTime] ");
                                    builderH.AppendLine("            ,[Comment] ");
                                    builderH.AppendLine("            ,[IsRun] ");
                                    builderH.AppendLine("            ,[IsChange] ");
                                    builderH.AppendLine("            ,[Slope]) ");
                                    builderH.AppendLine("      VALUES ");
                                    // Text values pass through SqlText; numbers and flags are
                                    // formatted directly, with booleans as 1 or 0.
                                    builderH.AppendLine(string.Format("            ('{0}' ", SqlText(wtv.WorkOrderNo)));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.Batch));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.TankNo));
                                    builderH.AppendLine(string.Format("            ,'{0}' ", SqlText(wtv.SpeedGUID)));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.SetValue));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.Speed));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.BatchSecond));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.Frequency));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.IntervalSecond));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.RealTimeValue));
                                    builderH.AppendLine(string.Format("            ,'{0}' ", SqlText(wtv.TableValueDateTime)));
                                    builderH.AppendLine(string.Format("            ,'{0}' ", SqlText(wtv.ControlComment)));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.IsRun ? 1 : 0));
                                    builderH.AppendLine(string.Format("            ,{0} ", wtv.IsChange ? 1 : 0));
                                    builderH.AppendLine(string.Format("            ,{0}) ", wtv.Slope));
                                    sqlIntList.Add(builderH.ToString());
                                }
                                dbo.ExecuteSqlTran(sqlIntList);
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
                        }

                    };
                    fbw.RunWorkerCompleted += (send, args) =>
                    {
                        fbw.Dispose();
                    };
                    fbw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }

        /// <summary>
        /// Returns this month's flow-record database name, Flowrecord_ followed by the first day of
        /// the month as yyyyMMdd. When absent, it creates the database in a fixed directory and
        /// then ensures the flowrecord table. Any error returns null, which makes SaveTankTimeValue
        /// skip writing.
        /// </summary>
        private string FlowrecordDBName()
        {
            try
            {
                DateTime time = DateTime.Now;
                // AddDays(1 − Day) moves to day 1, so every day of a month maps to the same name.
                var datetime = time.AddDays(1 - (int)time.Day).ToString("yyyyMMdd");
                string dbName = string.Format("Flowrecord_{0}", datetime);

                string dbsql = string.Format("select COUNT(*) from sys.sysdatabases where name='{0}'", dbName);
                // A count above zero means the database already exists.
                int dbList = (int)dbo.ExecuteScalar(dbsql);//如果结果大于0表示有重复的

                if (dbList <= 0)
                {
                    StringBuilder builderH = new StringBuilder();
                    FilesOperation fileop = new FilesOperation();

                    fileop.CreateDirectory("D:\\Program Files\\DB");
                    //添加
                    builderH.AppendLine(" USE [master] ");
                    builderH.AppendLine(string.Format(" CREATE DATABASE [{0}] ", dbName));
                    builderH.AppendLine("  CONTAINMENT = NONE ");
                    builderH.AppendLine("  ON  PRIMARY  ");
                    builderH.AppendLine(string.Format(" ( NAME = N'{0}', FILENAME = N'D:\\Program Files\\DB\\{0}.mdf' , SIZE = 5120KB , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB ) ", dbName));
                    builderH.AppendLine("  LOG ON  ");
                    builderH.AppendLine(string.Format(" ( NAME = N'{0}_log', FILENAME = N'D:\\Program Files\\DB\\{0}_log.ldf' , SIZE = 9216KB , MAXSIZE = 2048GB , FILEGROWTH = 10%) ", dbName));
                    // Database options applied in the same batch as the creation.
                    builderH.AppendLine(string.Format(@"ALTER DATABASE[{0}] SET COMPATIBILITY_LEVEL = 110
                                                    IF(1 = FULLTEXTSERVICEPROPERTY('IsFullTextInstalled'))
                                                    begin
                                                    EXEC[{0}].[dbo].[sp_fulltext_database] @action = 'enable'
                                                    end
                                                    ALTER DATABASE[{0}] SET ANSI_NULL_DEFAULT OFF
                                                    ALTER DATABASE[{0}] SET ANSI_NULLS OFF
                                                    ALTER DATABASE[{0}] SET ANSI_PADDING OFF
                                                    ALTER DATABASE[{0}] SET ANSI_WARNINGS OFF
                                                    ALTER DATABASE[{0}] SET ARITHABORT OFF
                                                    ALTER DATABASE[{0}] SET AUTO_CLOSE OFF
                                                    ALTER DATABASE[{0}] SET AUTO_CREATE_STATISTICS ON
                                                    ALTER DATABASE[{0}] SET AUTO_SHRINK OFF
                                                    ALTER DATABASE[{0}] SET AUTO_UPDATE_STATISTICS ON
                                                    ALTER DATABASE[{0}] SET CURSOR_CLOSE_ON_COMMIT OFF
                                                    ALTER DATABASE[{0}] SET CURSOR_DEFAULT  GLOBAL
                                                    ALTER DATABASE[{0}] SET CONCAT_NULL_YIELDS_NULL OFF
                                                    ALTER DATABASE[{0}] SET NUMERIC_ROUNDABORT OFF
                                                    ALTER DATABASE[{0}] SET QUOTED_IDENTIFIER OFF
                                                    ALTER DATABASE[{0}] SET RECURSIVE_TRIGGERS OFF
                                                    ALTER DATABASE[{0}] SET DISABLE_BROKER
                                                    ALTER DATABASE[{0}] SET AUTO_UPDATE_STATISTICS_ASYNC OFF
                                                    ALTER DATABASE[{0}] SET DATE_CORRELATION_OPTIMIZATION OFF
                                                    ALTER DATABASE[{0}] SET TRUSTWORTHY OFF
                                                    ALTER DATABASE[{0}] SET ALLOW_SNAPSHOT_ISOLATION OFF
                                                    ALTER DATABASE[{0}] SET PARAMETERIZATION SIMPLE
                                                    ALTER DATABASE[{0}] SET READ_COMMITTED_SNAPSHOT OFF
                                                    ALTER DATABASE[{0}] SET HONOR_BROKER_PRIORITY OFF
                                                    ALTER DATABASE[{0}] SET RECOVERY SIMPLE
                                                    ALTER DATABASE[{0}] SET MULTI_USER
                                                    ALTER DATABASE[{0}] SET PAGE_VERIFY CHECKSUM
                                                    ALTER DATABASE[{0}] SET DB_CHAINING OFF
                                                    ALTER DATABASE[{0}] SET FILESTREAM(NON_TRANSACTED_ACCESS = OFF)
                                                    ALTER DATABASE[{0}] SET TARGET_RECOVERY_TIME = 0 SECONDS
                                                    ALTER DATABASE[{0}] SET READ_WRITE", dbName));
                    dbo.ExecuteNonQuery(builderH.ToString());
                }
                // Runs every time; the script itself checks whether the table exists.
                CreateTableflowrecord(dbName);
                return dbName;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
                return null;
            }

        }
        /// <summary>
        /// Creates dbo.flowrecord in the given database only when object_id finds no such table;
        /// the select 1 and select 0 just give ExecuteScalar a result. CreateTime defaults to the
        /// server time at insert, so SaveTankTimeValue does not supply it.
        /// </summary>
        private void CreateTableflowrecord(string DBName)
        {
            try
            {
                StringBuilder builderH = new StringBuilder();
                builderH.AppendLine(string.Format(" if object_id(N'{0}.dbo.flowrecord',N'U') is not null ", DBName));
                builderH.AppendLine(" begin ");
                builderH.AppendLine("     select 1 ");
                builderH.AppendLine(" end ");
                builderH.AppendLine(" else ");
                builderH.AppendLine(" begin ");
                builderH.AppendLine(string.Format(" USE [{0}] ", DBName));
                builderH.AppendLine(" SET ANSI_NULLS ON ");
                builderH.AppendLine(" SET QUOTED_IDENTIFIER ON ");
                builderH.AppendLine(" CREATE TABLE [dbo].[flowrecord]( ");
                builderH.AppendLine(" \t[ID] [bigint] IDENTITY(1,1) NOT NULL, ");
                builderH.AppendLine(" \t[WorkOrderNo] [nvarchar](100) NOT NULL, ");
                builderH.AppendLine(" \t[Batch] [int] NOT NULL, ");
                builderH.AppendLine(" \t[TankNo] [int] NOT NULL, ");
                builderH.AppendLine(" \t[SpeedGUID] [nvarchar](100) NOT NULL, ");
                builderH.AppendLine(" \t[SetValue] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[Speed] [int] NOT NULL, ");
                builderH.AppendLine(" \t[Frequency] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[BatchSecond] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[IntervalSecond] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[RealTimeValue] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[Slope] [decimal](18, 2) NOT NULL, ");
                builderH.AppendLine(" \t[IsRun] [bit] NOT NULL, ");
                builderH.AppendLine(" \t[IsChange] [bit] NOT NULL, ");
                builderH.AppendLine(" \t[CreateTime] [datetime] NOT NULL, ");
                builderH.AppendLine(" \t[TableValueDateTime] [nvarchar](50) NOT NULL, ");
                builderH.AppendLine(" \t[Comment] [nvarchar](200) NOT NULL, ");
                builderH.AppendLine("  CONSTRAINT [PK_flowrecord] PRIMARY KEY CLUSTERED  ");
                builderH.AppendLine(" ( ");
                builderH.AppendLine(" \t[ID] ASC ");
                builderH.AppendLine(" )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY] ");
                builderH.AppendLine(" ) ON [PRIMARY] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_Batch]  DEFAULT ((0)) FOR [Batch] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_TankNo]  DEFAULT ((0)) FOR [TankNo] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_SetValue]  DEFAULT ((0)) FOR [SetValue] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_Speed]  DEFAULT ((0)) FOR [Speed] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_BatchSecond]  DEFAULT ((0)) FOR [BatchSecond] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_IsRun]  DEFAULT ((0)) FOR [IsRun] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_IsChange]  DEFAULT ((0)) FOR [IsChange] ");
                builderH.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_CreateTime]  DEFAULT (getdate()) FOR [CreateTime] ");
                builderH.AppendLine("     select 0 ");
                builderH.AppendLine(" end ");
                dbo.ExecuteScalar(builderH.ToString());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each single quote, so a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        private void SaveManualInchPC()
        {
            try
            {
                List<string> sqlIntList = new List<string>();

                foreach (InchValues v in ReaTimeInchValues)
                {
                    StringBuilder builderH = new StringBuilder();
                    builderH.AppendLine(" INSERT INTO [dbo].[InchRecord] ");
                    builderH.AppendLine("            ([HGroup] ");
                    builderH.AppendLine("            ,[RNum] ");
                    builderH.AppendLine("            ,[InchOn] ");
                    builderH.AppendLine("            ,[Weight]) ");
                    builderH.AppendLine("      VALUES ");
                    builderH.AppendLine(string.Format("            ('{0}' ", SqlText(v.HGroup)));
                    builderH.AppendLine(string.Format("            ,{0} ", v.RNum));
                    builderH.AppendLine(string.Format("            ,{0} ", v.InchOn));
                    builderH.AppendLine(string.Format("            ,{0}) ", v.Weight));
                    sqlIntList.Add(builderH.ToString());
                }
                dbo.ExecuteSqlTran(sqlIntList);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }

        /// <summary>
        /// On a background worker, logs the operator's overweight decision: the user name, the
        /// batch as WorkOrderNo_CurrentBatch, and one resource key, chosen by isContinue, in the
        /// form, type and field columns.
        /// </summary>
        private void SaveOperationLog(bool isContinue)
        {
            try
            {
                using (BackgroundWorker fbw = new BackgroundWorker())
                {
                    fbw.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            OperationLogModel model = new OperationLogModel();
                            model.Operator = loginUser.ContainsKey("UserName") ? loginUser["UserName"] : "";
                            model.OperatingForm = isContinue ? " W1311" : " W1312";
                            model.OperatingType = isContinue ? " W1311" : " W1312";
                            model.OperatingObject = Parameter.WorkOrderNo + "_" + Parameter.CurrentBatch;
                            model.OperatingTime = DateTime.Now;
                            model.Field = isContinue ? " W1311" : " W1312";
                            model.NewValue = "";

                            D_OperationLog.AddOperationLog(model);

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
                        }

                    };
                    fbw.RunWorkerCompleted += (send, args) =>
                    {
                        fbw.Dispose();
                    };
                    fbw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.MiddleLayer);
            }
        }
        /// <summary>
        /// Clears the overweight alarm only when operator confirmation is off. That ends the
        /// Overproof wait, which then uploads the error result.
        /// </summary>
        public void RemoveAlarm()
        {
            if (!MachineAttribute.ConfirmOverproof)
            {
                WriteControlAddress.AlarmOverproof = false;
                TotalElapsedMilliseconds = 0;
            }
        }


        public void Test()
        {
        }

        /// <summary>
        /// Idles the tank, closes the sampling timer, and zeroes the displayed values and sample
        /// list.
        /// </summary>
        public void Dispose()
        {
            Speed = 0;
            Running = false;
            Parameter.FrequencyChange -= FrequencySpeedChange;
            RecordFlowTimer.Close();
            ReportTimer.Close();
            StartVibrationTimer.Close();
            ListTankTimeValues.Clear();
            Flow = 0;
            ElapsedMilliseconds = 0;
            TotalElapsedMilliseconds = 0;
            Running = false;
        }
        /// <summary>
        /// Command entry for Start; the tare returned through the out parameter is discarded.
        /// </summary>
        public virtual void Start(object obj)
        {
            try
            {
                Start(out _);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Command entry for Stop: clears the tare and the manual scale number, then stops through
        /// BStop, so no report follows.
        /// </summary>
        public virtual void Stop(object obj)
        {
            try
            {
                Parameter.TareWeight = 0;
                SystemState.ManualScaleNO = 0;
                BStop();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Starts a manual run only when no emergency stop is active and Weight exceeds
        /// BucketFloor. It marks this scale as the manual one and resets the batch clock first.
        /// </summary>
        public virtual void Manual(object obj)
        {
            try
            {
                if (!SystemState.Scram)
                {
                    if (Parameter.Weight > SystemState.BucketFloor)
                    {
                        SystemState.ManualScaleNO = Parameter.Number;
                        TotalIntervalWatch.Reset();
                        TotalElapsedMilliseconds = 0;
                        ManualRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }
        }
        /// <summary>
        /// Acts only when operator confirmation of overweight is configured; false asks to
        /// discharge.
        /// </summary>
        public virtual void ErrorDischarge(object obj)
        {
            if (MachineAttribute.ConfirmOverproof)
            {
                ShowALARM(false);
            }
        }
        /// <summary>
        /// Acts only when operator confirmation of overweight is configured; true asks to continue.
        /// </summary>
        public virtual void ErrorContinue(object obj)
        {
            if (MachineAttribute.ConfirmOverproof)
            {
                ShowALARM(true);
            }
        }
        /// <summary>
        /// Shows a modal confirmation on the UI thread, started from a background worker. Its text
        /// comes from the W1311 or W1312 resource, with the literal text as fallback. Confirming
        /// logs the decision, clears the alarm, ends the run and uploads the weight; closing
        /// without confirming changes nothing.
        /// </summary>
        private void ShowALARM(bool isContinue)
        {
            try
            {
                using (BackgroundWorker fbw = new BackgroundWorker())
                {
                    fbw.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        // Dispatcher.Invoke blocks the worker until the dialog closes, so the
                        // worker finishes only after the operator answers.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                     {
                         string tempstr = isContinue ? "继续" : "排错";
                         if (isContinue && Application.Current.TryFindResource("W1311") != null)
                         {
                             tempstr = Application.Current.FindResource("W1311").ToString();
                         }
                         else if (Application.Current.TryFindResource("W1312") != null)
                         {
                             tempstr = Application.Current.FindResource("W1312").ToString();
                         }

                         ConfirmMsgBox confirmMsgBox = new ConfirmMsgBox(tempstr, tempstr);
                         confirmMsgBox.Confirm += () =>
                         {
                             SaveOperationLog(isContinue);
                             WriteControlAddress.AlarmOverproof = false;
                             Running = false;
                             Parameter.TareWeight = 0;
                             TotalElapsedMilliseconds = 0;
                             // Continue uploads the weight as a normal result; discharge uploads
                             // it flagged as an error.
                             OnUpLoadWeight(TankNo, ActualValue, !isContinue);
                         };
                         confirmMsgBox.ShowDialog();
                     }));
                    };
                    fbw.RunWorkerCompleted += (send, args) =>
                    {
                        fbw.Dispose();
                    };
                    fbw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.TankControl);
            }

        }
        protected void OnChangeFrequency(int Frequency)
        {
            ChangeFrequency?.Invoke(Frequency);
        }


        /// <summary>
        /// UpLoadWeight reports automatic and empty-run results, and ManualUpLoadWeight reports
        /// manual ones; IsError marks an overweight batch that was not accepted.
        /// </summary>
        public delegate void UpLoadWeightEventArgs(int TankNo, double ActualValue, bool IsError);
        public event UpLoadWeightEventArgs UpLoadWeight;
        public event UpLoadWeightEventArgs ManualUpLoadWeight;
        protected void OnUpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            UpLoadWeight?.Invoke(TankNo, ActualValue, IsError);
        }
        protected void OnManualUpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            ManualUpLoadWeight?.Invoke(TankNo, ActualValue, IsError);
        }
    }
}
