/*
 * Runs one manual weighing cycle against a serial scale: each text reading from the port is parsed
 * into a signed number, first to prove the empty scale holds a stable zero and then to drive the
 * in-tolerance indicator while the operator loads material. MaterialWeighingRun starts a
 * background zero check, and its completion sets Parameter.MaterialMetering, starts LightJudge
 * polling and, when configured, the stability countdown in stWeighingTimes. MaterialMetering is
 * the shared flag that keeps the light loop running, and whichever confirmation clears it first
 * (the countdown or WeightConformFinish) raises UpLoadWeight. Timing and zero limits come from the
 * static ManualWeightingParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ControllerLib.Business.Model;
using System.Threading;
using System.ComponentModel;

using Common;
using System.Collections;
using PCManualScale;
using ControllerLib.Business.Component;

namespace ControllerLib.Business.Scales
{
    public class ManualScale
    {
        #region 委托、事件
        /// <summary>
        /// 上传手动计量数据
        /// </summary>
        /// <param name="ActualValue">实际重量</param>
        public delegate void UpLoadWeightEventArgs(double ActualValue);
        /// <summary>
        /// Raised with Parameter.ActualWeight when a metering cycle is confirmed, either by the
        /// stability countdown or by WeightConformFinish.
        /// </summary>
        public event UpLoadWeightEventArgs UpLoadWeight;
        #endregion

        #region 成员字段
        #endregion

        #region 公共属性

        public ManualStationParameter Parameter { get; }
        public OutputState WriteOutputState { get; }

        /// <summary>
        /// Assigned only when the ScaleCOM setting splits into exactly five fields; otherwise it
        /// stays null and no readings arrive.
        /// </summary>
        public ScalePort netGetWeight;
        #endregion

        #region 称重、信号
        /// <summary>
        /// Countdown for automatic confirmation; its period is set in milliseconds from
        /// WeightStableTimes each time metering starts.
        /// </summary>
        protected StableTimesClass stWeighingTimes;
        protected StableTimesClass stSignalTimes;
        #endregion

        #region Log

        /// <summary>
        /// Shared message buffer that is cleared and refilled before each log write;
        /// MaterialWeighingRun replaces it with a new list.
        /// </summary>
        public ArrayList arrLog;

        #endregion
        /// <summary>
        /// Any failure here, such as a missing ScaleCOM key or a non-numeric field, is logged and
        /// leaves the port unopened.
        /// </summary>
        public ManualScale(Dictionary<string, string> systemConfig, ManualStationParameter Parameter, OutputState WriteOutputState)
        {
            try
            {
                this.Parameter = Parameter;
                this.WriteOutputState = WriteOutputState;
                //开启与称通讯
                #region 通讯
                stWeighingTimes = new PCManualScale.StableTimesClass
                {
                    stableTimesModel = new PCManualScale.StableTimesModel()
                };
                // The handler is attached before the port opens, so the countdown is wired even
                // when no scale is configured.
                stWeighingTimes.StableTimesReadCompleted += new System.Action<Object>(stWeighingTimes_StableTimesCompleted);
                // ScaleCOM is read as five comma-separated fields: port name, an integer, an
                // integer Parity value, an integer and an integer StopBits value; for example
                // "COM3,9600,0,8,1" gives Parity.None and StopBits.One.
                string[] netscaleCom = systemConfig["ScaleCOM"].ToString().Split(',');
                if (netscaleCom.Count() == 5)
                {
                    netGetWeight = new PCManualScale.ScalePort(netscaleCom[0], int.Parse(netscaleCom[1]), (System.IO.Ports.Parity)int.Parse(netscaleCom[2]),
                    int.Parse(netscaleCom[3]), (System.IO.Ports.StopBits)int.Parse(netscaleCom[4]));
                    netGetWeight.DataReceived += netGetWeight_DataReceived;
                    netGetWeight.Open();
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        /// <summary>
        /// Last unit text seen after the number in a reading; it keeps its previous value when a
        /// reading has no separate unit.
        /// </summary>
        public string ScaleUnit = "kg";
        /// <summary>
        /// True while the zero check runs; set by MaterialWeighingRun and cleared when the check
        /// passes or the light loop ends.
        /// </summary>
        public bool IsZeroing = false;
        /// <summary>
        /// 称重槽中称量结果从磅秤读取后通过事件转与槽对应的称对象经过事件传给称对象设置好当前值之后通知通讯流程继续处理通讯标志
        /// </summary>
        /// <param name="data"></param>
        protected virtual void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                // A reading that cannot be parsed yields 0, so the stored weight is reset rather
                // than left at its last value.
                double Weight = GetScaleWeightData(data);
                this.Parameter.Weight = Weight;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }

        #region 称重稳定
        private void stWeighingTimes_StableTimesCompleted(Object StableTimesFlag)
        {
            try
            {
                // The flag is a bool; only true counts as a completed stable period.
                if ((bool)StableTimesFlag)
                {
                    if (this.Parameter.MaterialMetering == true)
                    {
                        // Outside the tolerance band the countdown starts again, as the manual
                        // confirmation also refuses such a weight.
                        if (!WeightInRange)
                        {
                            stWeighingTimes.Start();
                            return;
                        }
                        arrLog.Clear();
                        arrLog.Add(string.Format("重量稳定{0}秒后自动确认", ManualWeightingParameter.WeightStableTimes));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                        // Clearing the flag before raising the upload ends the LightJudge loop and
                        // makes a later WeightConformFinish see no active cycle.
                        this.Parameter.MaterialMetering = false;
                        UpLoadWeight(this.Parameter.ActualWeight);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        #endregion

        #region 写P值
        /// <summary>
        /// 向磅秤中写入P值
        /// </summary>
        protected virtual void WriteT()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        #endregion

        /// <summary>
        /// 处理单位
        /// 去除无意义的特殊字符
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public double GetScaleWeightData(string data)
        {
            // Example: "-  12.5 kg" loses the minus and the text before it, is trimmed to "12.5
            // kg", sets ScaleUnit to "kg", keeps "12.5" and returns -12.5.
            double Weight = 0;
            try
            {
                //认为正数
                bool IsPositive = true;
                //去除前后无意义的空格
                data = data.Trim();
                // Empty input and input with no sign and no kg or lb marker both give 0.
                if (string.IsNullOrWhiteSpace(data))
                    return 0;

                //不包含_+kg，磅秤没通电或者是PLC没有通电
                if (!data.Contains("-") && !data.Contains("+") && !data.Contains("kg") && !data.Contains("lb"))
                    return 0;
                // Everything up to and including the first minus is dropped, and the sign is
                // applied after parsing.
                if (data.Contains("-"))
                {
                    IsPositive = false;
                    //去除-之前的空格
                    data = data.Substring(data.IndexOf("-") + 1);
                }

                if (data.Contains("+") && data.IndexOf("+") < data.Length)
                    data = data.Substring(data.IndexOf("+") + 1);

                //去除后面的空格
                data = data.Trim();

                // Because the text was trimmed, the last space lies inside the string, and the
                // word after it becomes the unit.
                if (data.LastIndexOf(" ") > 0 && data.LastIndexOf(" ") < data.Length - 1)
                    ScaleUnit = data.Substring(data.LastIndexOf(" ") + 1);

                // The unit is cut off only when a space separates it; "0.35lb" keeps its letters,
                // fails TryParse and returns 0.
                if (data.LastIndexOf(" ") > 0)
                    data = data.Substring(0, data.LastIndexOf(" "));

                if (!double.TryParse(data, out Weight))
                    return 0;

                Weight = IsPositive ? Weight : -Weight;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
            // After a caught exception, whatever Weight held at that point is returned.
            return Weight;
        }

        #region 计量流程
        /// <summary>
        /// 开始1号料称重
        /// </summary>
        public void MaterialWeighingRun()
        {
            try
            {
                // A fresh list is created here, so a new cycle does not share the previous cycle's
                // buffer.
                arrLog = new ArrayList();
                arrLog.Add("原料计量开始");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                // WriteT is called only for communication type 1 when tare is not set to manual.
                if (ManualWeightingParameter.MSCommunicationType == 1
                    && !ManualWeightingParameter.IsManualTare)
                {
                    //磅秤类型为EW520和EW500 
                    WriteT();
                }
                GreenLightOff();
                // Stays true until the zero check below finishes.
                IsZeroing = true;
                using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                {
                    bw.DoWork += (System.ComponentModel.DoWorkEventHandler)((send, args) =>
                    {
                        try
                        {
                            arrLog.Clear();
                            arrLog.Add("零点确认");
                            arrLog.Add(string.Format("磅秤值{0}", Parameter.ActualWeight));
                            arrLog.Add(string.Format("上限{0}", ManualWeightingParameter.ZeroUpperlimit));
                            arrLog.Add(string.Format("下限{0}", ManualWeightingParameter.ZeroLowerlimit));
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                            int times = 0;
                            // The band must hold for ZeroStableTimes × 10 consecutive samples
                            // taken 100 ms apart; with ZeroStableTimes = 3 that is 30 samples,
                            // about 3 s. The loop ends only when the count is reached or
                            // cancellation is requested, and a value of 0 skips it entirely.
                            while (times < (ControllerLib.Business.Model.ManualWeightingParameter.ZeroStableTimes * 10))
                            {
                                if (bw.CancellationPending)
                                {
                                    args.Cancel = true;
                                    return;
                                }
                                // Both limits are inclusive.
                                if (Parameter.ActualWeight >= ControllerLib.Business.Model.ManualWeightingParameter.ZeroLowerlimit
                                    && Parameter.ActualWeight <= ControllerLib.Business.Model.ManualWeightingParameter.ZeroUpperlimit)
                                {
                                    times += 1;
                                    ArrayList arrs = new ArrayList();
                                    arrs.Add(string.Format("磅秤值{0}", Parameter.ActualWeight));
                                    arrs.Add(string.Format("稳定_{0}", times));
                                    new Log().WriteReadmeLog(arrs, Log.LogType.MS, "MS");
                                }
                                else
                                {
                                    // A single reading outside the band restarts the count, so the
                                    // zero must hold without interruption.
                                    times = 0;
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                            IsZeroing = false;
                            arrLog.Clear();
                            arrLog.Add("零点确认成功");
                            arrLog.Add(string.Format("磅秤值{0}", Parameter.ActualWeight));
                            arrLog.Add(string.Format("上限{0}", ManualWeightingParameter.ZeroUpperlimit));
                            arrLog.Add(string.Format("下限{0}", ManualWeightingParameter.ZeroLowerlimit));
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.ERR);
                        }
                    });
                    // This handler also runs when DoWork caught and logged an exception, so
                    // metering starts in that case as well.
                    bw.RunWorkerCompleted += (System.ComponentModel.RunWorkerCompletedEventHandler)((send, args) =>
                    {
                        // Set before LightJudge starts, because that loop runs only while this
                        // flag is true.
                        Parameter.MaterialMetering = true;

                        RedLightOn();

                        //是否在误差范围内）
                        LightJudge();

                        //是否自动确认
                        if (Parameter.MaterialMetering == true
                                && ManualWeightingParameter.WeightStableTimes > 0)
                        {
                            //启动称稳定计时
                            //磅秤稳定自动确认
                            arrLog.Clear();
                            arrLog.Add("进入重量按时间自动确认判断");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                            stWeighingTimes.Stop();
                            // WeightStableTimes is in seconds; 5 becomes 5000 ms. Stop is called
                            // first so that a countdown left from earlier restarts from the full
                            // period.
                            stWeighingTimes.stableTimesModel.StableTimes = (int)ManualWeightingParameter.WeightStableTimes * 1000;
                            stWeighingTimes.Start();
                        }
                        bw.Dispose();
                    });
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        #endregion

        protected void RedLightOn()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        protected void RedLightOff()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        protected void GreenLightOn()
        {
            try
            {
                // Each call logs through its own new list.
                ArrayList arrs = new ArrayList();
                arrs.Add("计量正常指示灯开");
                Log.GetIns().WriteReadmeLog(arrs, Log.LogType.MS, "MS");
                WriteGreenLight(true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        protected void GreenLightOff()
        {
            try
            {
                ArrayList arrs = new ArrayList();
                arrs.Add("计量正常指示灯关");
                Log.GetIns().WriteReadmeLog(arrs, Log.LogType.MS, "MS");
                WriteGreenLight(false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }
        private void WriteGreenLight(bool IsOn)
        {
        }

        #region 重量确认  重量是否在范围内
        /// <summary>
        /// 重量是否在范围内判断，触发指示灯
        /// </summary>
        private void LightJudge()
        {
            try
            {
                using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                {
                    bw.DoWork += (System.ComponentModel.DoWorkEventHandler)((send, args) =>
                    {
                        try
                        {
                            ArrayList arrs = new ArrayList();
                            arrs.Add("重量是否在范围内判断，触发指示灯");
                            Log.GetIns().WriteReadmeLog(arrs, Log.LogType.MS, "MS");
                            // Polls every 100 ms until a confirmation clears MaterialMetering. The
                            // band is inclusive: SetValue 10 and Tolerance 0.2 give 9.8 to 10.2.
                            while (Parameter.MaterialMetering)
                            {
                                //指示灯亮
                                WeightInRange = (Parameter.ActualWeight >= Parameter.SetValue - Parameter.Tolerance
                                                && Parameter.ActualWeight <= Parameter.SetValue + Parameter.Tolerance) ? true : false;
                                // Written on every cycle, unlike the lights, which change only
                                // when WeightInRange changes.
                                WriteOutputState.WeightConfirmIndicate = WeightInRange;
                                System.Threading.Thread.Sleep(100);
                            }
                            IsZeroing = false;
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.ERR);
                        }
                    });
                    // Once metering ends, both lights are switched off, whatever the last in-range
                    // state was.
                    bw.RunWorkerCompleted += (System.ComponentModel.RunWorkerCompletedEventHandler)((send, args) =>
                    {
                        RedLightOff();
                        GreenLightOff();
                        bw.Dispose();
                    });
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }

        private bool _WeightInRange = false;
        public bool WeightInRange
        {
            get { return _WeightInRange; }
            set
            {
                // The lights are switched only on a change, so the 100 ms loop does not rewrite
                // them on every pass.
                if (value != _WeightInRange)
                {
                    _WeightInRange = value;
                    if (value)
                    {
                        //在误差范围内
                        GreenLightOn();
                        RedLightOff();

                    }
                    else
                    {
                        RedLightOn();
                        GreenLightOff();
                    }
                }
            }
        }

        #endregion

        #region 重量手动确认
        /// <summary>
        /// 手动确认
        /// </summary>
        public void WeightConformFinish()
        {
            // Uses the same inclusive band as LightJudge; a confirmation outside the band is only
            // logged, and metering continues.
            try
            {
                if (!this.Parameter.MaterialMetering)
                    return;
                //当前重量是否是在范围内
                if (Parameter.ActualWeight >= Parameter.SetValue - Parameter.Tolerance
                    && Parameter.ActualWeight <= Parameter.SetValue + Parameter.Tolerance)
                {
                    arrLog.Clear();
                    arrLog.Add("重量手动确认成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                    // Stopping the countdown keeps the automatic confirmation from raising a
                    // second upload for the same cycle.
                    stWeighingTimes.Stop();
                    // Clearing the flag ends the LightJudge loop, and its completion then switches
                    // both lights off.
                    this.Parameter.MaterialMetering = false;
                    UpLoadWeight(Parameter.ActualWeight);
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("重量不在范围内");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, "MS");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MS);
            }
        }

        #endregion
    }
}
