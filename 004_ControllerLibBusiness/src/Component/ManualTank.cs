/*
 * Runs the tank's weighing cycle when SystemState.AM is true and falls back to BaseTank otherwise.
 * Start records the tare and optionally vibrates first; StartSpeed then starts the stopwatches and
 * RecordFlowTimer. Each RecordFlowTimer tick logs a weight sample, and SpeedChange picks a speed
 * band from the remaining weight. ReportTimer judges the result: overweight raises an alarm,
 * underweight restarts feeding, and an in-range weight ends the run and is uploaded. Outside AM,
 * ReportTimer instead turns learned flow slopes into new Inching, Speed3 and Speed2 thresholds and
 * saves them in the background.
 */
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// Manual, Stop and EmptyRunStart only forward to BaseTank. The overrides below change
    /// start-up, both timer handlers and how speed is chosen.
    /// </summary>
    public class ManualTank : BaseTank
    {
        /// <summary>
        /// ManualTank 构造函数
        /// </summary>
        /// <param name="Parameter"></param>
        /// <param name="TankNo"></param>
        /// <param name="TankControls"></param>
        /// <param name="redisDbEx"></param>
        /// <param name="GroupAddress"></param>
        /// <param name="SystemState"></param>
        public ManualTank(Model.StationParameter Parameter, int TankNo, Model.TankControl[] TankControls, RedisDatabaseEx redisDbEx, Group GroupAddress, SystemState SystemState, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser) : base(Parameter, TankNo, TankControls, redisDbEx, GroupAddress, SystemState, systemConfig, loginUser)
        {
        }

        #region 公开函数：Manual(object obj)

        /// <summary>
        /// 皮带点动
        /// </summary>
        /// <param name="obj"></param>
        public override void Manual(object obj)
        {
            base.Manual(obj);
        }

        #endregion

        #region 公开函数：Stoop(object obj)。料斗停止称重动作

        /// <summary>
        /// 料斗停止称重动作
        /// </summary>
        /// <param name="obj"></param>
        public override void Stop(object obj)
        {
            base.Stop(obj);
        }

        #endregion

        #region 公开函数：EmptyRunStart(out double TareWeight)。料斗空运行

        /// <summary>
        /// 料斗空运行
        /// </summary>
        /// <param name="TareWeight"></param>
        public override void EmptyRunStart(out double TareWeight)
        {
            base.EmptyRunStart(out TareWeight);
        }

        #endregion

        #region 公开函数：Start(out double TareWeight)。料斗开始动作

        /// <summary>
        /// 料斗开始动作
        /// </summary>
        /// <param name="TareWeight"></param>
        public override void Start(out double TareWeight)
        {
            try
            {
                // Clears the previous cycle's timing and samples before Running is set, so the
                // first tick after start sees an empty list and zero totals.
                this.TotalElapsedMilliseconds = 0;
                this.TotalIntervalWatch.Reset();
                // The current Weight becomes the tare for this cycle and is also handed back to
                // the caller.
                this.Parameter.TareWeight = this.Parameter.Weight;
                TareWeight = this.Parameter.TareWeight;
                this.ListTankTimeValues.Clear();
                this.Running = true;
                //振动电子称功能开始
                if (this.ReadControlAddress.VibrateEnable && this.ReadControlAddress.VibrateON > 0)
                {
                    // Vibration is used only when the remaining weight is already inside the
                    // inching band. Example: SetValue 1000, ActualWeight 990 and Inching 20 give
                    // 10 < 20, so the tank vibrates for VibrateON seconds (3 becomes a 3000 ms
                    // interval) and StartVibrationTimer_Elapsed then calls StartSpeed; otherwise
                    // feeding starts at once.
                    if ((this.Parameter.SetValue - this.Parameter.ActualWeight) < this.Parameter.Inching)
                    {
                        this.WriteControlAddress.Vibrate = true;//开启振动
                        this.StartVibrationTimer.Interval = this.ReadControlAddress.VibrateON * 1000;
                        this.StartVibrationTimer.Start();
                    }
                    else
                    {
                        //开始料斗动作
                        StartSpeed();
                    }
                }
                else
                {
                    //开始料斗动作
                    StartSpeed();
                }
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on every path, so a failed start reports a
                // tare of 0.
                TareWeight = 0;
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 保护函数：RecordFlowTimer_Elapsed(object sender, ElapsedEventArgs e)。

        /// <summary>
        /// 秤斗换速定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void RecordFlowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                #region 料斗换速

                // No sample or speed change happens while InputState.Pause or SystemState.Scram is
                // true; the tick is simply dropped.
                if (InputState.Pause == false && SystemState.Scram == false)
                {
                    //若非空运行
                    if (this.SystemState.EmptyRun == false)
                    {
                        //若满足开启手调条件
                        if (this.SystemState.AM)
                        {
                            //判断说明：除锁死操作外，手调的变频值都会反馈驱动器的变频值，如若发生变频值变化，则重新计算料速并开始新一轮采值
                            if (this.LastFrequency != this.Parameter.Frequency)
                            {
                                // Restarting IntervalWatch makes IntervalSecond measure only the
                                // time spent at the current frequency.
                                this.IntervalWatch.Reset();
                                this.IntervalWatch.Restart();
                            }

                            // One sample per tick records weight, frequency and timing. Slope
                            // stays 0 and Flow is cleared, and StablyWeight later saves the list
                            // through SaveTankTimeValue.
                            Model.WeightTimeValues wtv = new Model.WeightTimeValues();
                            wtv.Group = this.Group;
                            wtv.WorkOrderNo = this.Parameter.WorkOrderNo;
                            wtv.Batch = this.Parameter.CurrentBatch;
                            wtv.TankNo = this.TankNo;
                            wtv.SpeedGUID = this.FrequencySpeedGUID;
                            wtv.Frequency = this.Parameter.Frequency;
                            wtv.RealTimeValue = this.Parameter.ActualWeight;
                            wtv.TableValueDateTime = this.Parameter.TableValueDateTime;
                            wtv.IsChange = true;
                            // Dividing stopwatch milliseconds by 1000d keeps the fraction, so 2500
                            // ms is stored as 2.5 seconds.
                            wtv.IntervalSecond = this.IntervalWatch.ElapsedMilliseconds / 1000d;
                            wtv.BatchSecond = this.TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                            wtv.Slope = 0;
                            wtv.Speed = this.Speed;
                            this.Flow = 0;
                            wtv.SetValue = this.Parameter.SetValue;
                            // Keeps the frequency read back next to the frequency last written, so
                            // any mismatch shows in the saved sample.
                            wtv.ControlComment = "获取" + this.Parameter.Frequency + "|写入" + this.Parameter.WriteStationAttribute.Frequency;
                            wtv.IsRun = false;
                            this.ListTankTimeValues.Add(wtv);
                            // Called after the sample is added, so the logged Speed is the band in
                            // force during this tick, before SpeedChange picks the next one.
                            SpeedChange();
                        }
                        else
                        {
                            // Ticks outside AM, and empty runs, use BaseTank's own handling.
                            base.RecordFlowTimer_Elapsed(sender, e);
                        }
                    }
                    else
                    {
                        base.RecordFlowTimer_Elapsed(sender, e);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 空桶检测

        /// <summary>
        /// 空料测试
        /// </summary>
        private void EmptyBarrelTest()
        {
            try
            {
                // Timed mode: after Duration seconds (Multiple is 1) at speed 1, the frequency
                // drops by FrequencyInterval, so 55 with an interval of 10 becomes 45. Once the
                // frequency is not above MinFrequency, or the step would reach 0 or below,
                // FeedMode switches to speed 3 at frequency 0; without FeedMode the tank stops.
                int ActualMaxFrequency = this.ReadTankFrequency.MaxFrequency;
                int Multiple = 1;
                //等于0的情况表示不使用空桶定重功能
                if (this.WriteTankFrequency.ClearWeight == 0)
                {
                    //计时超过料斗换速时间
                    if (this.IntervalWatch.ElapsedMilliseconds > this.ReadControlAddress.Duration * Multiple * 1000)
                    {
                        if (this.Speed == 1)
                        {
                            int TestFrequency = this.Parameter.Frequency - this.ReadTankFrequency.FrequencyInterval;
                            //当前变频值减变频间隔 并且结果需要大于0
                            if (this.Parameter.Frequency > this.ReadTankFrequency.MinFrequency && TestFrequency > 0)
                            {
                                ChangeFrequencyRun(this.Speed, TestFrequency, true);
                            }
                            else
                            {
                                if (this.ReadControlAddress.FeedMode)
                                {
                                    this.Speed = 3;
                                    ChangeFrequencyRun(this.Speed, 0, true);
                                }
                                else
                                {
                                    this.Stop();
                                }
                            }
                        }
                        else if (this.ReadControlAddress.FeedMode && this.Speed == 3)
                        {
                            // In FeedMode, speed 3 ends the test after TimeSpeed3 seconds on
                            // IntervalWatch.
                            if (this.IntervalWatch.ElapsedMilliseconds > this.ReadControlAddress.TimeSpeed3 * 1000)
                            {
                                this.Stop();
                            }
                        }
                    }
                }
                else
                {
                    // Weight mode: any nonzero ClearWeight stops the tank as soon as the actual
                    // weight exceeds it.
                    if (this.Parameter.ActualWeight > this.WriteTankFrequency.ClearWeight)
                    {
                        this.Stop();
                    }
                }
            }
            catch (Exception Error)
            {
                Common.Log.GetIns().WriteErrorLog(Error, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 私有方法：SpeedChange()。向料斗写入变频值方法

        /// <summary>
        /// 向料斗写入变频值方法
        /// </summary>
        private void SpeedChange()
        {
            try
            {
                // Bands are checked from nearest the target outward and the first match wins, so
                // they assume Drop < Inching < Speed3 < Speed2. Example: SetValue 1000, Drop 5,
                // Inching 20, Speed3 60, Speed2 200. Weight 996 stops, 985 inches, 950 falls in
                // the Speed3 band, 850 in the Speed2 band, and 700 runs at MaxFrequency.
                if (this.Parameter.SetValue - this.Parameter.Drop <= this.Parameter.ActualWeight)
                {
                    // A stop is also written to the Stoop log named after the tank number.
                    ArrayList Stp = new ArrayList();
                    Stp.Add("停止");
                    new Common.Log().WriteReadmeLog(Stp, Common.Log.LogType.Stoop, "Stop" + this.TankNo);
                    Stop();
                }
                else if (this.Parameter.SetValue - this.Parameter.Inching <= this.Parameter.ActualWeight)
                {
                    // FeedMode inches as speed 4 at frequency 0 with InchON 0.4. Without FeedMode,
                    // inching is speed 2 at MinFrequency with FrequencyON 0.4.
                    if (this.ReadControlAddress.FeedMode)
                    {
                        WriteControlAddress.InchON = 0.4; //点动动作
                        this.Speed = 4;
                        ChangeFrequencyRun(this.Speed, 0, true);
                    }
                    else
                    {
                        WriteControlAddress.FrequencyON = 0.4;//点动动作
                        this.Speed = 2;
                        ChangeFrequencyRun(this.Speed, this.ReadTankFrequency.MinFrequency, true);
                    }
                }
                else if (this.Parameter.SetValue - this.Parameter.Speed3 <= this.Parameter.ActualWeight)
                {
                    //若开启高低料速功能
                    if (this.ReadControlAddress.FeedMode)
                    {
                        // In the Speed3 band, FeedMode switches to speed 3 at frequency 0. Without
                        // FeedMode, the tank stays at speed 1 but drops to MinFrequency.
                        this.Speed = 3;
                        ChangeFrequencyRun(this.Speed, 0, true);
                    }
                    else
                    {
                        this.Speed = 1;
                        ChangeFrequencyRun(this.Speed, this.ReadTankFrequency.MinFrequency, true);
                    }
                }
                else if (this.Parameter.SetValue - this.Parameter.Speed2 <= this.Parameter.ActualWeight)
                {
                    // In the Speed2 band, FeedMode already slows to MinFrequency; without
                    // FeedMode, speed 1 keeps MaxFrequency until the Speed3 band.
                    if (this.ReadControlAddress.FeedMode)
                    {
                        this.Speed = 1;
                        ChangeFrequencyRun(this.Speed, this.ReadTankFrequency.MinFrequency, true);
                    }
                    else
                    {
                        this.Speed = 1;
                        ChangeFrequencyRun(this.Speed, this.ReadTankFrequency.MaxFrequency, true);
                    }
                }
                else
                {
                    this.Speed = 1;
                    ChangeFrequencyRun(this.Speed, this.ReadTankFrequency.MaxFrequency, true);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region StartVibrationTimer_Elapsed(object sender, ElapsedEventArgs e)

        /// <summary>
        /// 开始振动计时器
        /// </summary>
        protected override void StartVibrationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Runs when the vibration delay set in Start elapses.
                StartSpeed();
            }
            catch(Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region StartSpeed()。开始料斗动作

        /// <summary>
        /// 开始料斗动作
        /// </summary>
        private void StartSpeed()
        {
            try
            {
                // Vibration is switched off before feeding starts. Both stopwatches are running
                // before RecordFlowTimer starts, so the first tick reads nonzero elapsed times.
                this.WriteControlAddress.Vibrate = false;//关闭振动                
                this.IntervalWatch.Start();//秤斗定时器开始
                FrequencySpeedChange();
                //总计时器开始
                this.TotalIntervalWatch.Start();
                //加减速计时器开始
                this.RecordFlowTimer.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 料量上传检查定时器

        /// <summary>
        /// 料量检查定时器
        /// </summary>
        protected override void ReportTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (this.SystemState.AM)
                {
                    //判断本料斗是否正在称料
                    if (this.Running)
                    {
                        // Speed is cleared first, so each outcome below begins with no active
                        // band.
                        this.Speed = 0;
                        // Example with SetValue 1000, Tolerance 3 and Drop 5: 1004 is overweight,
                        // 994 restarts feeding, and anything from 995 to 1003 ends the run.
                        if (this.Parameter.ActualWeight > this.Parameter.SetValue + this.Parameter.Tolerance)
                        {
                            this.ActualValue = this.Parameter.ActualWeight;
                            this.WriteControlAddress.AlarmOverproof = true;
                            // The alarm output is always set on overweight. The weighing-error
                            // flag and Overproof run only while MachineAttribute.ConfirmOverproof
                            // is false.
                            if (MachineAttribute.ConfirmOverproof == false)
                            {
                                this.Parameter.IsWeighingError = true;
                                Overproof();
                            }
                            StablyWeight();
                        }
                        else if (this.Parameter.ActualWeight < this.Parameter.SetValue - this.Parameter.Drop)
                        {
                            // Underweight resumes feeding: timers and stopwatches restart, and
                            // SpeedChange picks the band for the remaining weight, which for a
                            // shortfall under Inching is the inching step.
                            FrequencySpeedChange();
                            this.RecordFlowTimer.Start();
                            this.IntervalWatch.Restart();
                            this.TotalIntervalWatch.Start();
                            Speed = 0;
                            SpeedChange();
                        }
                        else
                        {
                            // Running is cleared before StablyWeight and the upload, since later
                            // ticks judge a cycle only while Running is true.
                            this.Running = false;
                            StablyWeight();
                            this.ActualValue = this.Parameter.ActualWeight;
                            this.Parameter.TareWeight = 0;
                            this.TotalElapsedMilliseconds = 0;
                            OnUpLoadWeight(TankNo, ActualValue, false);
                        }
                    }
                }
                else
                {
                    // Learning runs only when slope set 1 exists and none of its entries is marked
                    // Anomaly.
                    if (TempFrequencySlopes[1] != null)
                    {
                        if (TempFrequencySlopes[1].Count(al => al.Anomaly) == 0)
                        {
                            // Among speed-1 slopes, B95Speed2 is the one with the highest
                            // Frequency and B15Speed3 the one with the lowest; B15Speed1 is the
                            // first speed-3 slope.
                            Model.FrequencySlope B95Speed2 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == 1).OrderBy(f => f.Frequency).LastOrDefault();
                            Model.FrequencySlope B15Speed3 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == 1).OrderBy(f => f.Frequency).FirstOrDefault();

                            if (this.ReadControlAddress.FeedMode)
                            {
                                Model.FrequencySlope B15Speed1 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == 3).FirstOrDefault();
                                if (B15Speed1 != null)
                                    this.tankManualParams.Inching = Math.Round(B15Speed1.Slope * (this.ReadControlAddress.TimeInch + 1), 1);
                                if (B15Speed1 != null && B15Speed3 != null)
                                    this.tankManualParams.Speed3 = Math.Round((B15Speed3.Slope * this.ReadControlAddress.TimeInertia) + (B15Speed1.Slope * this.ReadControlAddress.TimeSpeed3) + this.tankManualParams.Inching, 1);
                                if (B95Speed2 != null && B15Speed1 != null && B15Speed3 != null)
                                    this.tankManualParams.Speed2 = Math.Round((B95Speed2.Slope * this.ReadControlAddress.TimeInertia) + (B15Speed3.Slope * this.ReadControlAddress.Duration) + this.tankManualParams.Speed3, 1);
                            }
                            else
                            {
                                // Each threshold builds on the previous one. Example without
                                // FeedMode, with B15Speed3.Slope 2, B95Speed2.Slope 10, TimeInch
                                // 1, TimeInertia 2, TimeSpeed3 3 and Duration 5: Inching = 2*(1+1)
                                // = 4, Speed3 = 10*2 + 2*3 + 4 = 30, Speed2 = 10*2 + 2*5 + 30 =
                                // 60, each rounded to one decimal.
                                if (B15Speed3 != null)
                                    this.tankManualParams.Inching = Math.Round(B15Speed3.Slope * (this.ReadControlAddress.TimeInch + 1), 1);
                                if (B15Speed3 != null)
                                    this.tankManualParams.Speed3 = Math.Round((B95Speed2.Slope * this.ReadControlAddress.TimeInertia) + (B15Speed3.Slope * this.ReadControlAddress.TimeSpeed3) + this.tankManualParams.Inching, 1);
                                if (B95Speed2 != null && B15Speed3 != null)
                                    this.tankManualParams.Speed2 = Math.Round((B95Speed2.Slope * this.ReadControlAddress.TimeInertia) + (B15Speed3.Slope * this.ReadControlAddress.Duration) + this.tankManualParams.Speed3, 1);
                            }

                            // The saved model holds each threshold divided by 1000, so 60, 30 and
                            // 4 are stored as 0.06, 0.03 and 0.004. This is recomputed and saved
                            // on every tick in this branch while the slopes stay valid.
                            ControllerModel.MachineParameterModel machineParameterModel = new ControllerModel.MachineParameterModel();
                            machineParameterModel.TankNo = this.TankNo;
                            machineParameterModel.Speed2 = this.tankManualParams.Speed2 / 1000;
                            machineParameterModel.Speed3 = this.tankManualParams.Speed3 / 1000;
                            machineParameterModel.Inching = this.tankManualParams.Inching / 1000;
                            SaveMachineParameter(machineParameterModel);
                        }
                    }
                    // BaseTank's handler still runs after the thresholds are updated.
                    base.ReportTimer_Elapsed(sender, e);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 私有方法：StablyWeight()。记录料斗液压平稳时数据

        /// <summary>
        /// 记录料斗液压平稳时数据
        /// </summary>
        private void StablyWeight()
        {
            try
            {
                // Closes the cycle with a final sample at Speed 5 and frequency 0 under a fresh
                // SpeedGUID, kept apart from the feeding samples.
                this.Speed = 0;
                Model.WeightTimeValues wtv = new Model.WeightTimeValues();
                wtv.Group = this.Group;
                wtv.WorkOrderNo = this.Parameter.WorkOrderNo;
                wtv.Batch = this.Parameter.CurrentBatch;
                wtv.TankNo = this.TankNo;
                wtv.SpeedGUID = Guid.NewGuid().ToString();
                wtv.Frequency = 0;
                wtv.RealTimeValue = this.Parameter.ActualWeight;
                // Dividing the report interval by 1000 adds it in seconds, so a 2000 ms interval
                // adds 2.
                wtv.IntervalSecond = this.TotalElapsedMilliseconds + (this.ReportTimer.Interval / 1000);//通知结束间隔时间为检验间隔时间
                wtv.BatchSecond = this.TotalElapsedMilliseconds + (this.ReportTimer.Interval / 1000);
                wtv.Speed = 5;
                wtv.SetValue = this.Parameter.SetValue;
                wtv.ControlComment = "获取" + this.Parameter.Frequency + "|写入" + this.Parameter.WriteStationAttribute.Frequency;
                this.ListTankTimeValues.Add(wtv);
                // Samples are saved before the stopwatches are cleared.
                SaveTankTimeValue();
                this.IntervalWatch.Reset();
                // Restart followed by Stop leaves TotalIntervalWatch at zero and not running until
                // StartSpeed or a refeed starts it again.
                this.TotalIntervalWatch.Restart();
                this.TotalIntervalWatch.Stop();
                this.TotalElapsedMilliseconds = 0;
            }
            catch (Exception Error)
            {
                Common.Log.GetIns().WriteErrorLog(Error, Common.Log.LogType.Service);
            }
        }

        #endregion

        #region 私有方法：SaveMachineParameter()。保存料斗参数

        /// <summary>
        /// 保存料斗参数
        /// </summary>
        private void SaveMachineParameter(ControllerModel.MachineParameterModel machineParameterModel)
        {
            try
            {
                // The database update runs on a BackgroundWorker so the timer thread returns
                // without waiting. Failures are logged as Exception entries and not retried.
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            this.DMaterialAndBucket.UpdateMachineParameter(machineParameterModel);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Exception);
                        }
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Exception);
            }
        }

        #endregion
    }
}
