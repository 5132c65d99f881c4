/*
 * Runs the weighing cycle of one station on a batching line: it waits for a steady scale, checks
 * the bucket weight, then doses the station's recipe tanks one after another and reports each
 * weighed amount. Start waits for a steady reading and then calls CheckWeight. CheckWeight reviews
 * the empty bucket on station 1, compares the carried-over weight with MeasuringBucketWeight on
 * later stations, or passes the bucket straight on. Dosing is a chain: TankRun or EmptyRunTankRun
 * starts the first unfinished tank, and that tank's UpLoadWeight event reaches
 * Station_UpLoadWeight, which closes the formula and starts the next one until none remain and
 * ScaleStationComplete raises WeighComplete. All steps share state through Parameter, its
 * FormulaModels list and SystemState, and they run on background workers or tasks rather than on
 * the caller's thread.
 */
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using ControllerModel;
using Common;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// FormulaModels can hold tanks of any station, so each dosing query keeps only the range
    /// (Number-1)*Each &lt; TankNo &lt;= Number*Each, while error locking reaches every tank above
    /// a limit.
    /// </summary>
    public class Station : INotifyPropertyChanged
    {
        /// <summary>
        /// Signature of WeighComplete; the argument is the station number.
        /// </summary>
        public delegate void StationEventArgs(int Number);

        /// <summary>
        /// Signature of TankMeasuringComplete; it carries the station number and a record built
        /// from one finished tank, and saving that record is left to subscribers.
        /// </summary>
        public delegate void TankWeighingEventArgs(int Number, WeighingRecordModel weighingRecordModel);

        /// <summary>
        /// Raised from ScaleStationComplete whenever a station pass ends, whether all tanks were
        /// dosed, an error locked the rest, or dosing was skipped.
        /// </summary>
        public event StationEventArgs WeighComplete;

        /// <summary>
        /// Raised once per tank with a weighing record, from automatic dosing outside dry runs and
        /// from manual weighings on a worker thread.
        /// </summary>
        public event TankWeighingEventArgs TankMeasuringComplete;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Device group named "StationState" with this station's number, looked up once in the
        /// constructor; FirstOrDefault leaves it at its default when no group matches.
        /// </summary>
        private Group GroupState;
        /// <summary>
        /// 工站号
        /// </summary>
        public int Number { get; }
        /// <summary>
        /// 每工站贮罐数
        /// </summary>
        public int Each { get; }
        /// <summary>
        /// 贮罐集合
        /// </summary>
        public BaseTank[] Tanks { get; }
        /// <summary>
        /// Live scale and dosing values of the station; set-points are written into it before each
        /// tank starts, and ActualWeight and Steady are read from it throughout.
        /// </summary>
        public StationParameter Parameter { get; }
        private StationAttributeModel StationParameter { get; }

        /// <summary>
        /// Weight of the bucket when the last pass on this instance ended; CheckWeight accepts a
        /// new reading only from ScaleToleranceFloor below to ScaleToleranceCeiling above this
        /// value.
        /// </summary>
        public double MeasuringBucketWeight { get; set; }

        public RedisDatabaseEx redisDbEx { get; }

        /// <summary>
        /// Built from the configured connection string, or through its parameterless constructor
        /// when either key is missing.
        /// </summary>
        protected ControllerDAL.WeighingRecord dboWeighingRecord;

        public SystemState SystemState { get; }

        SpeedControl SpeedChangeControl { get; }

        DeviceService deviceService { get; }

        /// <param name="StationNumber">工站号</param>
        /// <param name="Each">每工站贮罐数</param>
        public Station(int StationNumber, int Each, StationParameter Parameter, TankControl[] TankControls, RedisDatabaseEx redisDbEx,RedisDatabaseEx redisTIEx, DeviceService deviceService, SystemState SystemState,Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser)
        {
            // Parameter.IsComplete is cleared so the station begins as not done, and the
            // SetValueChange subscription relays formula changes as PropertyChanged for
            // "FormulaModels".
            this.Number = StationNumber;
            this.Each = Each;
            this.SystemState = SystemState;
            this.Parameter = Parameter;
            this.Parameter.IsComplete = false;
            this.Parameter.SetValueChange += Parameter_SetValueChange;

            this.redisDbEx = redisDbEx;
            this.deviceService = deviceService;
            // One slot per tank on this station; the loop below fills every slot.
            this.Tanks = new BaseTank[Each];
            SpeedChangeControl = new SpeedControl(redisDbEx);

            //全过程重量设备组
            this.GroupState = this.deviceService.Groups.Where(g => g.Name == "StationState" && g.Num == Number).FirstOrDefault();

            // Tank numbers run across stations without gaps: for station 2 with Each 4, i = 0..3
            // gives tanks 5, 6, 7 and 8.
            for (int i = 0; i < Tanks.Length; i++)
            {
                int tankNumber = (this.Number - 1) * this.Each + i + 1;
                // Membership is tested on the number's decimal text, so SpeedTank entries must
                // match it exactly; listed tanks become ManualTank, all others BaseTank.
                if (MachineAttribute.SpeedTank.Contains(tankNumber.ToString()))
                {
                    Tanks[i] = new ManualTank(Parameter,tankNumber,TankControls, redisDbEx,null, SystemState, systemConfig, loginUser);
                    Tanks[i].SpeedTank = true;
                }
                else
                {
                    Tanks[i] = new BaseTank(Parameter, tankNumber, TankControls, redisDbEx, null, SystemState, systemConfig, loginUser);
                    Tanks[i].SpeedTank = false;
                }

                // These three subscriptions drive the station: frequency requests go to the
                // station outputs, UpLoadWeight continues the automatic sequence, and
                // ManualUpLoadWeight only records.
                Tanks[i].ChangeFrequency += Station_ChangeFrequency;
                Tanks[i].UpLoadWeight += Station_UpLoadWeight;
                Tanks[i].ManualUpLoadWeight += Station_ManualUpLoadWeight;
            }

            // The connection string is formatted with DBIP as argument 0 and 15 as argument 1.
            if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
                this.dboWeighingRecord = new ControllerDAL.WeighingRecord(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            else
            {
                dboWeighingRecord = new ControllerDAL.WeighingRecord();
            }

        }
        
        public void Start()
        {
            try
            {
                // While the system is stopped, Start returns at once and no later step of the
                // cycle runs.
                if (!SystemState.Running) return;
 
                using (BackgroundWorker bgWorker = new BackgroundWorker())
                {
                    bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        int count = 0;
                        // The loop ends only after 20 consecutive steady readings taken 50 ms
                        // apart, so at least one second; any unsteady reading resets the count.
                        // Example: steady, steady, unsteady brings the count back to 0, and 20
                        // more steady polls are needed.
                        while (!Parameter.Steady || count < 20)
                        {
                            if (bgWorker.CancellationPending)
                            {
                                args.Cancel = true;
                                return;
                            }
                            // Stopping the system ends the loop early; the completion handler then
                            // sees Running false and skips CheckWeight.
                            if (!SystemState.Running) return;
                            if (Parameter.Steady)
                            {
                                count++;
                                ArrayList temp = new ArrayList
                                {
                                    $"{Parameter.Steady}_稳定_{count}"
                                };
                                // Each steady poll is logged with its count under a per-station
                                // log name.
                                new Log().WriteReadmeLog(temp, Log.LogType.配料控制器, "StationSteady" + this.Number.ToString());
                            }
                            else
                                count = 0;
                            Thread.Sleep(50);
                        }
                    };
                    bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        if (!SystemState.Running) return;
                        // CheckWeight runs only from this completion handler, after the steady
                        // wait has finished.
                        CheckWeight();
                        bgWorker.Dispose();
                    };
                    bgWorker.RunWorkerAsync();
                };
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 检测重量是否准确，在空斗情况下检查零位是否准确
        /// </summary>
        private void CheckWeight()
        {
            // The path depends on StationTank; for any other value, such as Empty after Reset,
            // nothing starts and WeighComplete is not raised.
            try
            {
                if (Parameter.StationTank == StationEnum.MeasuringTank || Parameter.StationTank == StationEnum.NotMeasuringTank)
                {
                    // Station 1 checks the empty bucket against fixed limits, while later stations
                    // check the weight carried over from earlier ones.
                    if (this.Number == 1)
                        FirstReview();//首次重量复核
                    else
                    {
                        // The error test covers every automatic formula, not only this station's,
                        // so an error locked by an earlier station makes this one pass the bucket
                        // on. A NotMeasuringTank bucket or a null list also goes straight to
                        // completion.
                        if (this.Parameter.FormulaModels != null && Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.IsError > 0).Count() == 0 && this.Parameter.StationTank == StationEnum.MeasuringTank)
                        {
                            // Example: MeasuringBucketWeight 5000 with ceiling 20 and floor 10
                            // accepts readings from 4990 to 5020, while 5021 raises the reweighing
                            // alarm.
                            if (this.Parameter.ActualWeight > MeasuringBucketWeight + this.SystemState.ScaleToleranceCeiling || this.Parameter.ActualWeight < MeasuringBucketWeight - this.SystemState.ScaleToleranceFloor)
                            {
                                Parameter.WriteStationAttribute.ReweighingOverproof = true;
                                ReviewOverproof();//复核超差
                            }
                            else
                            {
                                // In a dry run, later stations call EmptyRunTankRun directly,
                                // whereas station 1 goes through EmptyRunMeasuring first.
                                if (SystemState.EmptyRun)
                                    EmptyRunTankRun();//开始配料
                                else
                                    Measuring();//开始配料
                            }
                        } 
                        else
                        { 
                            ScaleStationComplete();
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
        /// 首次重量复核
        /// </summary>
        private void FirstReview()
        {
            // Waits until the empty bucket lies within BucketFloor..BucketCeiling and sets
            // ReweighingOverproof again every 200 ms while it does not, so RemoveAlarm clears the
            // flag only briefly during this wait.
            using (BackgroundWorker bgWorker = new BackgroundWorker())
            {
                bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                {
                    while (Parameter.ActualWeight > SystemState.BucketCeiling || Parameter.ActualWeight < SystemState.BucketFloor)
                    {
                        if (bgWorker.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        // Stopping the system or AM turning false clears the alarm and ends the
                        // wait; if Running is still true, the completion handler then carries on
                        // as if the bucket were in range.
                        if (!SystemState.Running || !SystemState.AM)
                        {
                            Parameter.WriteStationAttribute.ReweighingOverproof = false;
                            return;
                        }
                        Parameter.WriteStationAttribute.ReweighingOverproof = true;
                        Thread.Sleep(200);
                    }
                };
                bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                {
                    if (!SystemState.Running) return;
                    // After an alarm, the bucket gets one more second before its weight is taken;
                    // a reading that is in range from the start skips this delay.
                    if(Parameter.WriteStationAttribute.ReweighingOverproof) Thread.Sleep(1000);
                    // The reading taken after the alarm is cleared is saved as EmptyWeight, the
                    // empty-bucket value, and dosing then starts.
                    Parameter.WriteStationAttribute.ReweighingOverproof = false;
                    //下到位后，保存空斗值
                    Parameter.EmptyWeight = Parameter.ActualWeight;
                    //开始配料
                    if (SystemState.EmptyRun)
                        EmptyRunMeasuring();//开始空跑配料
                    else
                        Measuring();//开始配料
                    bgWorker.Dispose();
                };
                bgWorker.RunWorkerAsync();
            };
        }

        /// <summary>
        /// 复核超差
        /// </summary>
        private void ReviewOverproof()
        {
            // Holds the station until ReweighingOverproof is cleared, as RemoveAlarm does, or
            // until the system stops or AM turns false.
            using (BackgroundWorker bgWorker = new BackgroundWorker())
            {
                bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                {
                    while (Parameter.WriteStationAttribute.ReweighingOverproof)
                    {
                        if (bgWorker.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        if (!SystemState.Running || !SystemState.AM) return;
                        Thread.Sleep(200);
                    }
                };
                bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                {
                    // Completion follows any exit while the system is running, including an AM
                    // exit with the alarm still set, so the alarm is cleared here.
                    if (!SystemState.Running) return;
                    Parameter.WriteStationAttribute.ReweighingOverproof = false;
                    // After IsCheckingError is set, locking marks every automatic formula from
                    // this station's first tank upward with IsError 2 and as complete; for station
                    // 2 with Each 4 that is tank 5 and above. Downstream stations then find
                    // IsError > 0 in CheckWeight and pass the bucket on without dosing.
                    Parameter.IsCheckingError = true;//报警提示正在检勘差值
                    //锁料仓
                    Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each).ToList().ForEach(ie => ie.IsError = 2);
                    Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each).ToList().ForEach(ie => ie.IsComplete = true);
                    ScaleStationComplete();
                    bgWorker.Dispose();
                };
                bgWorker.RunWorkerAsync();
            };
        }

        /// <summary>
        /// Dry-run entry for station 1: dosing starts only if some automatic, error-free,
        /// unfinished formula lies in this station's tank range, otherwise the station completes at
        /// once; a task keeps this off the caller's thread.
        /// </summary>
        private void EmptyRunMeasuring()
        {
            Task task = new Task(() =>
            {
                if (Parameter.FormulaModels != null && Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && tk.IsError == 0 && !tk.IsComplete).Count() > 0)
                    EmptyRunTankRun();//开始配料
                else
                    ScaleStationComplete();
            });
            task.Start();
        }

        private void EmptyRunTankRun()
        {
            try
            {
                Task task = new Task(() =>
                {
                    // The outer test ignores IsError while the pick below requires IsError 0, so a
                    // range holding only errored formulas reaches completion through the inner
                    // else branch.
                    if (Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && !tk.IsComplete).Count() > 0)
                    {
                        FormulaModel TankFormula = Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && tk.IsError == 0 && !tk.IsComplete).FirstOrDefault();
                        if (TankFormula != null)
                        {
                            // Formula values are multiplied by 1000 into scale units, so SetValue
                            // 2.5 becomes 2500, and Station_UpLoadWeight divides the reported
                            // value back; a dry run writes only set-point, drop and tolerance.
                            Parameter.SetValue = TankFormula.SetValue * 1000;
                            Parameter.Drop = TankFormula.Drop * 1000;
                            Parameter.Tolerance = TankFormula.Tolerance * 1000;

                            foreach (BaseTank BaseTankItem in this.Tanks)
                            {
                                // Only the tank with the matching number is started; if no tank of
                                // this station carries that number, nothing starts and no
                                // completion follows.
                                if (BaseTankItem.TankNo == TankFormula.TankNo)
                                {
                                    //进料
                                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                                    {
                                        bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                                        {
                                            while (!Parameter.Steady)
                                            {
                                                if (bgWorker.CancellationPending)
                                                {
                                                    args.Cancel = true;
                                                    return;
                                                }
                                                if (!SystemState.Running) return;
                                                Thread.Sleep(20);
                                            }
                                        };
                                        bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                                        {
                                            if (!SystemState.Running) return;
                                            double TareWeight;
                                            // EmptyRunStart hands back the tare weight, which is
                                            // kept on the formula; the tank later reports through
                                            // UpLoadWeight, and that continues the chain.
                                            BaseTankItem.EmptyRunStart(out TareWeight);
                                            TankFormula.TareWeight = TareWeight;
                                            bgWorker.Dispose();
                                        };
                                        bgWorker.RunWorkerAsync();
                                    };
                                    break;
                                }
                            }
                        }
                        else
                            ScaleStationComplete();
                    }
                    else
                        ScaleStationComplete();
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 开始称重，检测配方中物料
        /// </summary>
        private void Measuring()
        {
            // Entry for real dosing; it works like EmptyRunMeasuring but also requires SetValue >
            // 0, so zero-amount formulas are never dosed and stay incomplete.
            Task task = new Task(() =>
            {
                if (Parameter.FormulaModels != null && Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete).Count() > 0)
                    TankRun();//开始配料
                else
                    ScaleStationComplete();
            });
            task.Start();
        }

        private void TankRun()
        {
            try
            {
                Task task = new Task(() =>
                {
                    if (Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete).Count() > 0)
                    {
                        // The first match in list order is dosed, so the order of FormulaModels
                        // sets the dosing order within the station.
                        FormulaModel TankFormula = Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > (Number - 1) * Each && tk.TankNo <= this.Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete).FirstOrDefault();
                        if (TankFormula != null && TankFormula.SetValue > 0)
                        {
                            // Besides set-point, drop and tolerance, a real run also writes
                            // Speed2, Speed3 and Inching, each scaled by 1000.
                            Parameter.SetValue = TankFormula.SetValue * 1000;
                            Parameter.Drop = TankFormula.Drop * 1000;
                            Parameter.Tolerance = TankFormula.Tolerance * 1000;
                            Parameter.Speed2 = TankFormula.Speed2 * 1000;
                            Parameter.Speed3 = TankFormula.Speed3 * 1000;
                            Parameter.Inching = TankFormula.Inching * 1000;

                            foreach (BaseTank BaseTankItem in this.Tanks)
                            {
                                if (BaseTankItem.TankNo == TankFormula.TankNo)
                                {
                                    //进料
                                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                                    {
                                        bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                                        {
                                            while (!Parameter.Steady)
                                            {
                                                if (bgWorker.CancellationPending)
                                                {
                                                    args.Cancel = true;
                                                    return;
                                                }
                                                if (!SystemState.Running) return;
                                                Thread.Sleep(20);
                                            }
                                        };

                                        bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                                        {
                                            if (!SystemState.Running) return;
                                            // Once the scale is steady, one more second passes
                                            // before the tank starts and its tare is taken.
                                            Thread.Sleep(1000);
                                            double TareWeight;
                                            BaseTankItem.Start(out TareWeight);
                                            TankFormula.TareWeight = TareWeight;
                                            bgWorker.Dispose();
                                        };
                                        bgWorker.RunWorkerAsync();
                                    };
                                    break;
                                }
                            }
                        }
                        else
                            ScaleStationComplete();
                    }
                    else
                        ScaleStationComplete();
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 工站称重完毕
        /// </summary>
        private void ScaleStationComplete()
        {
            // Marks the pass as done; every route through the cycle that reaches an end comes
            // here, including error locking and skipped dosing.
            Parameter.IsComplete = true;
            // The final reading becomes the reference that the next CheckWeight on this instance
            // compares against, unless it is changed through the public setter.
            MeasuringBucketWeight = Parameter.ActualWeight;//复核斗组合重量
            this.WeighComplete?.Invoke(this.Number);
        }

        /// <summary>
        /// A tank calls this when its dose ends; it closes that tank's formula and then either
        /// starts the next tank or ends the pass.
        /// </summary>
        private void Station_UpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            try
            {
                if (Parameter.FormulaModels != null)
                {
                    // The formula is looked up among all automatic formulas by tank number, not
                    // only within this station's range.
                    FormulaModel TankFormulaModel = Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo == TankNo).FirstOrDefault();
                    if (TankFormulaModel != null)
                    {

                        // Set-point, drop and tolerance are zeroed between tanks, while speeds and
                        // inching keep their last values until the next TankRun writes them.
                        Parameter.SetValue = 0;
                        Parameter.Drop = 0;
                        Parameter.Tolerance = 0;
                        TankFormulaModel.IsComplete = true;
                        TankFormulaModel.IsError = IsError ? 1 : 0;
                        // Example: a reported 2503 is stored as 2.503, and an error sets IsError
                        // to 1, so filters that require IsError 0 skip this formula from now on.
                        TankFormulaModel.ActualValue = ActualValue / 1000;
                        

                        // A dry run produces no weighing record.
                        if (!SystemState.EmptyRun)
                        {
                            #region 称重完成保存称重记录

                            WeighingRecordModel weighingRecordModel;
                            //组织数据 
                            weighingRecordModel = new WeighingRecordModel
                            {
                                WorkOrderNo = Parameter.WorkOrderNo,
                                Batch = Parameter.CurrentBatch,
                                ChannelNo = TankFormulaModel.ChannelNo,
                                MaterialNo = TankFormulaModel.MaterialNo,
                                WeighingValue = (decimal)TankFormulaModel.ActualValue
                            };

                            //保存称重数据到数据库
                            TankMeasuringComplete?.Invoke(Number, weighingRecordModel);
                            #endregion
                        }
                    }
                    // This step runs even when no formula matched TankNo, so the chain still moves
                    // on.
                    if (!SystemState.EmptyRun)
                    {
                        if (IsError == true)
                        {
                            // An error locks every automatic formula with a higher tank number, on
                            // this station and later ones, with IsError 2 and ends the pass;
                            // downstream CheckWeight then skips dosing.
                            Parameter.FormulaModels.Where(tk => tk.IsAutoMeasuring && tk.TankNo > TankNo).ToList().ForEach(ie => ie.IsError = 2);
                            ScaleStationComplete();
                        }
                        else
                            TankRun();//开始下一个贮罐的的重量配置
                    }
                    else
                    {
                        // A dry run goes on to the next tank even when the tank reported an error.
                        EmptyRunTankRun();//开始下一个贮罐的的重量配置
                    }
                }
                else
                    ScaleStationComplete();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Raises the station's own PropertyChanged for "FormulaModels", so bindings to the station
        /// refresh when the parameter reports a set-value change.
        /// </summary>
        private void Parameter_SetValueChange()
        {
            OnPropertyChanged("FormulaModels");
        }

        private void Station_ChangeFrequency(int Frequency)
        {
            try
            {
                // A frequency requested by a tank is written straight to the station's output
                // attribute.
                Parameter.WriteStationAttribute.Frequency = Frequency;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void Station_ManualUpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            try
            {
                // Only records a manual weighing; the formula list, set-points and dosing chain
                // stay untouched. ChannelNo is two-digit, so tank 5 gives "NO.05" with 5 as sort
                // key, and no material number is set. The event runs on a worker thread, and its
                // exceptions are logged there without reaching the caller.
                using (BackgroundWorker bgWorker = new BackgroundWorker())
                {
                    bgWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            //保存称重数据到数据库
                            WeighingRecordModel weighingRecordModel;
                            //组织数据 
                            weighingRecordModel = new WeighingRecordModel
                            {
                                WorkOrderNo = Parameter.WorkOrderNo,
                                Batch = Parameter.CurrentBatch,
                                ChannelNo = String.Format("NO.{0:00}", TankNo),
                                ChannelNo_Sort = TankNo,
                                WeighingValue = (decimal)(ActualValue / 1000)
                            };
                            TankMeasuringComplete?.Invoke(Number, weighingRecordModel);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.配料控制器);
                        }
                    };
                    bgWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        bgWorker.Dispose();
                    };
                    bgWorker.RunWorkerAsync();
                };
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        public void Reset()
        {
            // With StationTank set to Empty, a later CheckWeight does nothing, and clearing
            // ReweighingOverproof lets a waiting ReviewOverproof leave its loop. The new empty
            // formula list leaves TankRun and Station_UpLoadWeight nothing to dose, so they go
            // straight to completion.
            Parameter.StationTank = StationEnum.Empty;
            Parameter.IsComplete = true;
            MeasuringBucketWeight = 0;
            Parameter.WriteStationAttribute.ReweighingOverproof = false;
            Parameter.FormulaModels = new List<FormulaModel>();
            Parameter.FormulaNo = "";
            Parameter.Dispose();
            // Each tank is stopped through BStop only after the parameter has been disposed.
            foreach (BaseTank tank in this.Tanks)
            {
                tank.BStop();
            }
        }

        public void RemoveAlarm()
        {
            // Clearing the flag ends a ReviewOverproof wait, which then locks the formulas of this
            // and later stations and completes; during FirstReview the flag is set again within
            // 200 ms while the bucket stays out of range.
            Parameter.WriteStationAttribute.ReweighingOverproof = false;
            foreach (BaseTank tank in this.Tanks)
            {
                tank.RemoveAlarm();
            }
        }
    }

    /// <summary>
    /// Alarm flags for one station; each setter raises PropertyChanged on every assignment, even
    /// when the value does not change.
    /// </summary>
    public class StationAlarm : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region DEMO1 专用区域定义

        /// <summary>
        /// The backing fields are public, and writing them directly changes the value without
        /// raising PropertyChanged.
        /// </summary>
        public bool _ReweighingOverproof = false;

        public bool ReweighingOverproof
        {
            get
            {
                return _ReweighingOverproof;
            }
            set
            {
                if (_ReweighingOverproof != value)
                {
                    _ReweighingOverproof = value;
                }
                OnPropertyChanged("ReweighingOverproof");
            }
        }

        public bool _MotorOverload = false;

        public bool MotorOverload
        {
            get
            {
                return _MotorOverload;
            }
            set
            {
                if (_MotorOverload != value)
                {
                    _MotorOverload = value;
                }
                OnPropertyChanged("MotorOverload");
            }
        }

        public bool _ScaleAbnormal = false;

        public bool ScaleAbnormal
        {
            get
            {
                return _ScaleAbnormal;
            }
            set
            {
                if (_ScaleAbnormal != value)
                {
                    _ScaleAbnormal = value;
                }
                OnPropertyChanged("ScaleAbnormal");
            }
        }
        #endregion

    }
}
