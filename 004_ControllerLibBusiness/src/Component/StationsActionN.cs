/*
 * Drives a weighing station through one multi-step action at a time, each action being an
 * ActionStepsN value chosen by the caller. Callers set CurrentStep first and then call Action with
 * the same step. Action runs the matching routine on a worker thread, blocks re-entry through
 * isAction, and raises ActionComplete when the routine ends. Each routine writes a command into
 * WriteOutputState and then polls, every 20 ms, a confirmation from SGroupJudge or a station
 * weight. CurrentStep is both the requested step and the abort signal shared between the caller
 * and the running routine.
 */
using Common;
using ControllerDAL;
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Threading.Tasks;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 站点执行动作管理(需要多步执行)N版本
    /// </summary>
    public class StationsActionN
    {
        /// <summary>
        /// 当前执行动作
        /// </summary>
        ActionStepsN _CurrentStep = ActionStepsN.Default;
        /// <summary>
        /// 当前执行动作
        /// </summary>
        public ActionStepsN CurrentStep
        {
            get
            {
                return _CurrentStep;
            }
            set
            {
                // Only a real change is logged, so assigning the same step again writes nothing.
                // Changing the value while a routine runs makes its polling loop return at its
                // next 20 ms check.
                if (_CurrentStep != value)
                {
                    _CurrentStep = value;

                    // arrLog is one field reused by every log call in the class, including calls
                    // on the worker thread, so each message builds a new list instead of appending
                    // to the old one.
                    arrLog = new ArrayList();
                    arrLog.Add("需要执行的步" + this._CurrentStep.ToString());
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                }
            }
        }
        /// <summary>
        /// 记录日志专用
        /// </summary>
        ArrayList arrLog;
        /// <summary>
        /// 是否正在执行
        /// </summary>
        public Boolean isAction = false;
        /// <summary>
        /// 站点动作执行完成委托
        /// </summary>
        /// <param name="obj"></param>
        public delegate void ActionCompleteEventArgs(ActionStepsN Step, object obj);
        /// <summary>
        /// Raised from the cancellation callback in Action with the step that ran and the caller's
        /// obj, after isAction has been cleared. It is not raised when Action returns early because
        /// it is busy or the step does not match.
        /// </summary>
        public event ActionCompleteEventArgs ActionComplete;
        #region 初始化
        /// <summary>
        /// 系统相关全局状态
        /// </summary>
        SystemState SystemState { get; }
        /// <summary>
        /// 输出状态
        /// </summary>
        OutputState WriteOutputState { get; }
        /// <summary>
        /// 输出状态
        /// </summary>
        OutputState OutputState { get; }
        /// <summary>
        /// 站点
        /// </summary>
        Station[] ArrStation { get; }

        /// <summary>
        /// 整体称重动作使用的参数
        /// </summary>
        public StationParameter TotalCheckStationParameter { get; }

        /// <summary>
        /// 状态判断
        /// </summary>
        StateGroupJudge SGroupJudge;
        /// <summary>
        /// 站点执行动作管理(需要多步执行)
        /// </summary>
        /// <param name="systemState">系统相关全局状态</param>
        /// <param name="WriteOutputState">输出状态</param>
        /// <param name="OutputState">输出状态</param>
        /// <param name="ArrStation">站点</param>
        public StationsActionN(SystemState systemState, OutputState WriteOutputState, OutputState OutputState, Station[] ArrStation,StationParameter TotalCheckStationParameter)
        {
            this.SystemState = systemState;
            // The judge reads confirmations through OutputState, while the routines write commands
            // to WriteOutputState, so the two OutputState arguments serve separate directions.
            SGroupJudge = new StateGroupJudge(systemState, OutputState);
            this.WriteOutputState = WriteOutputState;
            this.OutputState = OutputState;
            // Testing_01_ZeroComplete reads index 0, so the zero check needs at least one station
            // here.
            this.ArrStation = ArrStation;
            this.TotalCheckStationParameter = TotalCheckStationParameter;

        }
        #endregion
        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="obj"></param>
        public async void Action(ActionStepsN Step, object obj)
        {
            try
            {
                //不要多次执行
                if (isAction)
                {
                    // A call made while another is running is logged and dropped. It is not
                    // queued, and no completion event fires for it.
                    arrLog = new ArrayList();
                    arrLog.Add("正在当前执行动作......." + Step.ToString());
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                    return;
                }
                // Cleared either just below on a step mismatch or in the cancellation callback
                // once the routine has finished.
                isAction = true;
                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("当前执行动作" + Step.ToString());
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                    // Only the step that CurrentStep already names is run. For example, with
                    // CurrentStep ScaleDown and Step ScaleUp, the mismatch is logged, the busy
                    // flag is cleared and Action returns without raising ActionComplete.
                    if (CurrentStep != Step)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("当前执行动作{0}和执行动{1}作不相同", CurrentStep.ToString(), Step.ToString()));
                        new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                        isAction = false;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex);
                }

                // 线程监控
                System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
                System.Threading.CancellationToken ct = cts.Token;
                // This callback is the completion path. It runs when cts.Cancel is called below,
                // after the routine and the 100 ms pause have finished.
                ct.Register(new Action(() =>
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("当前步执行完成" + Step.ToString());
                        new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                        isAction = false;
                        try
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("调用返回事件" + Step.ToString());
                            new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                            // Handler exceptions are caught and logged here, so a failing
                            // subscriber does not escape through Cancel.
                            ActionComplete?.Invoke(Step, obj);
                            cts.Dispose();
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex);
                        }
                    })
                );

                //执行动作
                await Task.Run(() =>
                {
                    try
                    {
                        // A step value not listed here runs no routine, but completion is still
                        // signalled.
                        switch (Step)
                        {
                            //默认项
                            case ActionStepsN.Default:
                                // Default does nothing but still leads to ActionComplete after the
                                // 100 ms pause.
                                break;
                            //称位上升
                            case ActionStepsN.ScaleUp:
                                ScaleUp(Step);
                                break;
                            //称位下降
                            case ActionStepsN.ScaleDown:
                                ScaleDown(Step);
                                break;
                            //第一称位称量正常，测试归零
                            case ActionStepsN.Testing_01_Zero:
                                Testing_01_ZeroComplete(Step);
                                break;
                        }

                        // This is also reached when a routine returned early because CurrentStep
                        // changed, so it logs that abort. The completion event still follows.
                        if (CurrentStep != Step)
                        {
                            ArrayList arrLog = new ArrayList();
                            arrLog.Add(string.Format("执行完成后,当前执行动作{0}和执行动{1}作不相同", CurrentStep.ToString(), Step.ToString()));
                            new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex);
                    }
                }, ct).ContinueWith(t =>
                {
                    // Adds a 100 ms pause after the routine before completion is signalled. ct is
                    // only cancelled after this chain is awaited, so the continuation is not
                    // skipped.
                    Task.Delay(100).Wait();
                }, ct);
                //在需要的时候取消表示的那任务
                arrLog = new ArrayList();
                arrLog.Add("调用取消线程" + Step.ToString());
                new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                // Cancel runs the registered callback synchronously on this thread, so isAction is
                // cleared and ActionComplete raised before Action returns. Passing true lets a
                // callback exception propagate at once to the catch below.
                cts.Cancel(true);
            }
            catch (Exception ex)
            {
                // Action is async void, so its exceptions are only logged here; callers cannot
                // await or observe them.
                Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 称位上升
        /// </summary>
        /// <param name="Step"></param>
        private void ScaleUp(ActionStepsN Step)
        {
            try
            {
                try
                {
                    // true commands the scale position up; ScaleDown writes false to the same
                    // output.
                    WriteOutputState.UpDown = true;
                    arrLog = new ArrayList();
                    arrLog.Add("执行称位上升");
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位上升到位");
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");

                    // 判断称位上升到位
                    while (!SGroupJudge.ScaleUpConfirm)
                    {

                        // Checked on each 20 ms poll, so a changed CurrentStep ends the wait
                        // within about 20 ms. The loop has no time limit and waits until either
                        // the confirmation arrives or the step changes.
                        if (CurrentStep != Step)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("执行称位上升,当前执行动作{0}和执行动{1}作不相同", CurrentStep.ToString(), Step.ToString()));
                            new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                            return;
                        }
                        Task.Delay(20).Wait();
                    }
                    // After confirmation the routine waits another 500 ms, so completion comes at
                    // least 600 ms after ScaleUpConfirm turns true (500 here plus the 100 ms in
                    // Action).
                    Task.Delay(500).Wait();
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 称位下降
        /// </summary>
        /// <param name="Step"></param>
        private void ScaleDown(ActionStepsN Step)
        {
            try
            {
                // false commands the scale position down. Unlike ScaleUp, there is no settling
                // delay after confirmation, so completion follows it by about 100 ms.
                WriteOutputState.UpDown = false;
                arrLog = new ArrayList();
                arrLog.Add("执行称位下降");
                new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");

                // 判断称位下降到位
                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位下降到位");
                    new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");
                    while (!SGroupJudge.ScaleDownConfirm)
                    {
                        // Same abort rule as ScaleUp: a change of CurrentStep ends the wait at the
                        // next poll.
                        if (CurrentStep != Step)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("执行称位下降,当前执行动作{0}和执行动{1}作不相同", CurrentStep.ToString(), Step.ToString()));
                            new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                            return;
                        }
                        Task.Delay(20).Wait();
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 第一称位称量正常，测试归零
        /// </summary>
        /// <param name="Step"></param>
        private void Testing_01_ZeroComplete(ActionStepsN Step)
        {
            try
            {
                //判断天平是否在0点
                arrLog = new ArrayList();
                arrLog.Add("第一称位零点判断");
                new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");


                // The comparison is strictly greater. With Zero at 0.5, a weight of 0.7 keeps the
                // loop waiting, while exactly 0.5 ends it.
                while (ArrStation[0].Parameter.Weight > this.SystemState.Zero)
                {
                    // BucketDetection is written true on every poll while the first station reads
                    // above Zero.
                    WriteOutputState.BucketDetection = true;
                    if (CurrentStep != Step)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("第一称位零点判断，当前执行动作{0}和执行动{1}作不相同", CurrentStep.ToString(), Step.ToString()));
                        new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Step");
                        // Returning here skips the reset after the loop, so BucketDetection stays
                        // true after an abort.
                        return;
                    }
                    Task.Delay(20).Wait();
                }
                // Also written when the weight was already at or below Zero and the loop never
                // ran.
                WriteOutputState.BucketDetection = false;
                arrLog = new ArrayList();
                arrLog.Add("第一称位在零点");
                new Log().WriteReadmeLog(arrLog, Log.LogType.Debug, "Station");
            }
            catch (Exception ex)
            {
                // Errors, including an empty or null ArrStation, are logged and the step ends;
                // Action still signals completion afterwards.
                Common.Log.GetIns().WriteErrorLog(ex);
            }

        }
    }
}
