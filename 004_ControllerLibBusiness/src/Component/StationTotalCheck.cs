/*
 * Adds a re-weigh (total check) stage to the station PLC flow. When a batch leaves the measuring
 * tank without error, StationMove appends a copy of its parameters to TotalWeightChecksWorkBatchs.
 * Each re-weigh reading passed to TotalCheckUpLoad takes the oldest queued entry and turns the
 * reading into a net weight. It then compares that weight with the summed set values plus or minus
 * the summed tolerances and sets IsCheckingError. TotalCheck_0_RemoveBatch then starts
 * TotalWeighingRecord, which saves the completion record on a background worker, calls
 * WorkOrderCompletionPrinter and updates the work order after its final batch. RemoveBatch and
 * OutBarrelFlag decide whether a batch ends here and which move flag reaches the base class.
 */
using ControllerDAL;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using ControllerModel;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using static Common.Log;
using System.Runtime.Remoting.Messaging;
using Opc.Ua.Reference.Client.Device;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// MachineAttribute, SystemState, ArrStation, LastStationParameter, TotalWeightChecksWorkBatchs
    /// and BarcodeSchedules all come from StationsPLC, so this class shares that state with the
    /// base logic.
    /// </summary>
    public class StationTotalCheck: StationsPLC
        {

        /// <summary>
        /// Passes every argument unchanged to StationsPLC and adds no state of its own.
        /// </summary>
        public StationTotalCheck(int Number, int Each, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, RedisDatabaseEx redis14, RedisDatabaseEx redis15, Dictionary<string, string> AlarmLanguage, Server OpcServer) : base(Number, Each, redisDbEx, redisTIEx, deviceService, systemConfig, loginUser, redis14, redis15, AlarmLanguage, OpcServer)
        {

        }
        /// <summary>
        /// 残料称重复称
        /// </summary>
        /// <param name="WorkOrder"></param>
        /// <param name="stationEnum"></param>
        /// <param name="IsError"></param>
        /// <returns></returns>
        public override bool RemoveBatch(WorkOrderBatch WorkOrder, StationEnum stationEnum, bool IsError, ActionStationsEnum ActionEnum = ActionStationsEnum.StationsTotalCheck)
        {
            // Any action other than StationsManual ends the batch as an error through
            // AlLMeasuringComplate and returns false, whatever IsError is.
            if (ActionEnum == ActionStationsEnum.StationsManual)//无操作
            {
                // A manual move with IsError set is also closed as an error.
                if (IsError)
                {
                    AlLMeasuringComplate(WorkOrder, true);//无操作--异常
                    return false;
                }
                else
                {
                    // Without an error, the result is false only when TotalCheck and
                    // TotalCheckLocation are both set. For example, TotalCheck true with
                    // TotalCheckLocation false returns true.
                    if (MachineAttribute.TotalCheck && MachineAttribute.TotalCheckLocation)///残料投料  残料称重
                    {
                        return false;//残料不走残料称
                    }
                    else { return true; }//原料不走残料称
                }
            }
            else//无操作
            {
                AlLMeasuringComplate(WorkOrder, true);//无操作--异常
                return false;
            }
        }
        /// <summary>
        /// 残料称重复称
        /// </summary>
        /// <param name="WorkOrder"></param>
        /// <param name="ActionEnum"></param>
        /// <returns></returns>
        protected virtual bool TotalCheck_0_RemoveBatch(WorkOrderBatch WorkOrder, ActionStationsEnum ActionEnum = ActionStationsEnum.StationsTotalCheck)
        {
            try
            {
                // The result is true only for a manual move with TotalCheck and TotalCheckLocation
                // set and IsCheckingError false. Every other path, including an exception, returns
                // false.
                if (ActionEnum == ActionStationsEnum.StationsManual)
                {//手动移仓
                    if (MachineAttribute.TotalCheck)
                    {
                        if (MachineAttribute.TotalCheckLocation)
                        {//残料位置
                            // In the residue location, a batch that failed the re-weigh is closed
                            // as an error and not re-weighed again.
                            if (WorkOrder.IsCheckingError)
                            {//复秤异常  残料过杠
                                AlLMeasuringComplate(WorkOrder, true);//无操作--异常  
                                return false;//残料过杠
                            }
                            return true;//残料照常复秤
                        }
                        else
                        {//原料位置，复称数据
                            // Copies only these five fields. TotalWeighingRecord writes the record
                            // on a background worker, so this method returns false before the
                            // record is saved.
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                            workOrderCompletionBarcodeModel.WorkOrderNo = WorkOrder.WorkOrderNo;
                            workOrderCompletionBarcodeModel.FinishBatch = WorkOrder.FinishBatch;
                            workOrderCompletionBarcodeModel.Batch = WorkOrder.Batch;
                            workOrderCompletionBarcodeModel.CurrentBatch = WorkOrder.CurrentBatch;
                            workOrderCompletionBarcodeModel.CheckWeight = WorkOrder.CheckWeight;

                            TotalWeighingRecord(workOrderCompletionBarcodeModel);
                            return false;//原料不走残料称            
                        }
                    }
                    else//生料称  。直接走骤停溜管
                    {
                        // With TotalCheck off, a manual move never goes to the residue scale, and
                        // nothing is recorded.
                        return false;//待预览   不走残料称
                    }
                }
                else
                {
                    //发送数据到床称，完成复称
                    //原料位置，复称数据
                    WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                    // TotalCheckUpLoad always passes StationsTotalCheck, so every re-weigh result
                    // lands here. A completion record is written whether or not IsCheckingError is
                    // set.
                    workOrderCompletionBarcodeModel.WorkOrderNo = WorkOrder.WorkOrderNo;
                    workOrderCompletionBarcodeModel.FinishBatch = WorkOrder.FinishBatch;
                    workOrderCompletionBarcodeModel.Batch = WorkOrder.Batch;
                    workOrderCompletionBarcodeModel.CurrentBatch = WorkOrder.CurrentBatch;
                    workOrderCompletionBarcodeModel.CheckWeight = WorkOrder.CheckWeight;

                    TotalWeighingRecord(workOrderCompletionBarcodeModel);
                    return false;//01数据集队列判断空，无数据。骤停镐
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers only ever see false.
                Log.GetIns().WriteErrorLog(ex, LogType.Operate);
                return false;
            }
        }

        protected override void OutBarrelFlag(StationEnum NextBarrel, int Flag)//移仓模式  0正常 ，10复称 ，101残料称
        {
            try
            {
                // The flag is rewritten only when not in empty run and TotalCheck is on. Flag 0
                // becomes 2 when LastStationParameter, which StationMove fills from the last
                // station, holds MeasuringTank. For example, Flag 0 with MeasuringTank reaches the
                // base as 2. Flag 10 always passes through as 10.
                if (!SystemState.EmptyRun && MachineAttribute.TotalCheck)
                {
                    if (Flag == 0){                     //手动移仓后，切料仓   删除参数
                        if (LastStationParameter.StationTank == StationEnum.MeasuringTank)
                        {
                            base.OutBarrelFlag(NextBarrel, 2);//2 复称中
                        }
                        else
                        {
                            base.OutBarrelFlag(NextBarrel, Flag);//手动点击移仓 ，切料仓到下一步
                        }
                    }
                    else
                    {
                        base.OutBarrelFlag(NextBarrel, Flag);//手动切料仓到下一步
                    }
                }
                else
                {
                    base.OutBarrelFlag(NextBarrel, Flag);//默认切料仓到下一步 
                }
            }
            catch (Exception ex)
            {
                // If the check above throws, the exception is only logged and base.OutBarrelFlag
                // may not run for this move.
                Log.GetIns().WriteErrorLog(ex, LogType.Station);
            }
        }

        /// <summary>
        /// 移仓
        /// </summary>
        /// <param name="IsError"></param>
        protected override void StationMove(bool IsError)
        {
            try
            {
                // Snapshots the last element of ArrStation into LastStationParameter before the
                // base move runs. If ArrStation is empty, LastOrDefault gives null, the exception
                // is caught below, and base.StationMove is skipped.
                LastStationParameter.FormulaModels = XMLConvert.DeepCopy(ArrStation.LastOrDefault().Parameter.FormulaModels);//配方参数
                LastStationParameter.WorkOrderNo = ArrStation.LastOrDefault().Parameter.WorkOrderNo;//工单号
                LastStationParameter.CurrentBatch = ArrStation.LastOrDefault().Parameter.CurrentBatch;//当前批次
                LastStationParameter.FinishBatch = ArrStation.LastOrDefault().Parameter.FinishBatch;//完成批次
                LastStationParameter.Batch = ArrStation.LastOrDefault().Parameter.Batch;//批量
                LastStationParameter.EmptyWeight = ArrStation.LastOrDefault().Parameter.EmptyWeight;//空斗重量
                LastStationParameter.StationTank = ArrStation.LastOrDefault().Parameter.StationTank;//秤斗
                LastStationParameter.IsCheckingError = ArrStation.LastOrDefault().Parameter.IsCheckingError;//复秤错误
                LastStationParameter.IsWeighingError = ArrStation.LastOrDefault().Parameter.IsWeighingError;//投料错误
                // StationAlarm and SetValue are reset rather than copied from the station.
                LastStationParameter.StationAlarm = false;//秤斗报警
                LastStationParameter.SetValue = 0;
                LastStationParameter.FormulaNo = ArrStation.LastOrDefault().Parameter.FormulaNo;
                LastStationParameter.FormulaName = ArrStation.LastOrDefault().Parameter.FormulaName;


                // A batch is queued for re-weighing only when TotalCheck is on, the last station's
                // tank is MeasuringTank, and the move is not an error move.
                if (MachineAttribute.TotalCheck &&
                    ArrStation.LastOrDefault().Parameter.StationTank == StationEnum.MeasuringTank && !IsError)
                {//操作称重完成，------操作称  需要称重完成并解绑    不包含生料配置信息
                    ArrayList arrayList = new ArrayList();
                    arrayList.Add($"最后一个移转至复秤");
                    Log log = new Log();
                    log.WriteReadmeLog(arrayList, LogType.ScaleMsg, $"Station");
                    // Builds a separate StationParameter so that the queued entry is a different
                    // object from LastStationParameter, whose fields the next move overwrites.
                    StationParameter stationParameter = new StationParameter();
                    stationParameter.FormulaModels = XMLConvert.DeepCopy(ArrStation.LastOrDefault().Parameter.FormulaModels);//配方参数
                    stationParameter.WorkOrderNo = ArrStation.LastOrDefault().Parameter.WorkOrderNo;//工单号
                    stationParameter.CurrentBatch = ArrStation.LastOrDefault().Parameter.CurrentBatch;//当前批次
                    stationParameter.FinishBatch = ArrStation.LastOrDefault().Parameter.FinishBatch;//完成批次
                    stationParameter.Batch = ArrStation.LastOrDefault().Parameter.Batch;//批量
                    stationParameter.EmptyWeight = ArrStation.LastOrDefault().Parameter.EmptyWeight;//空斗重量
                    stationParameter.StationTank = ArrStation.LastOrDefault().Parameter.StationTank;//秤斗
                    stationParameter.IsCheckingError = ArrStation.LastOrDefault().Parameter.IsCheckingError;//复秤错误
                    stationParameter.IsWeighingError = ArrStation.LastOrDefault().Parameter.IsWeighingError;//投料错误
                    stationParameter.StationAlarm = false;//秤斗报警
                    stationParameter.SetValue = 0;
                    stationParameter.FormulaNo = ArrStation.LastOrDefault().Parameter.FormulaNo;
                    stationParameter.FormulaName = ArrStation.LastOrDefault().Parameter.FormulaName;
                    // Appended at the end, while TotalCheckUpLoad reads index 0. Re-weigh readings
                    // are therefore matched to batches in the order they moved.
                    TotalWeightChecksWorkBatchs.Add(stationParameter);//残料生料条码信息--具体 数量在复称回调确定
                }
                // The base move runs only after both snapshots are taken. An exception in the
                // lines above skips it.
                base.StationMove(IsError);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Station);
            }
        }


        protected override void TotalCheckUpLoad(double Weight)
        {
            try
            {
                // With a null or empty list, the reading is only logged, and
                // TotalCheckStationParameter is still cleared below.
                if (TotalWeightChecksWorkBatchs!=null&& TotalWeightChecksWorkBatchs.Count>0)
                {
                    StationParameter stationParameter = TotalWeightChecksWorkBatchs.FirstOrDefault();
                    WorkOrderBatch workOrderBatch = new WorkOrderBatch();//传入复称公用方法
                    workOrderBatch.FormulaModels = new List<FormulaModel>();//残料物料数量称称重情况

                    // Net weight is the reading minus the queued empty-bucket weight, divided by
                    // 1000. For example, Weight 25500 with EmptyWeight 500 gives 25.
                    workOrderBatch.CheckWeight = (Weight - stationParameter.EmptyWeight) / 1000;
                    // These defaults hold when FormulaModels is null: the range collapses to
                    // exactly CheckWeight with zero tolerance, so the check passes.
                    double SetVauleSum = (Weight - stationParameter.EmptyWeight) / 1000;
                    double toleranceSum = 0;

                    if (stationParameter.FormulaModels != null)
                    {
                        if (MachineAttribute.TotalCheckLocation)
                        {//残料位置  残料比对 条码-复称量  不比对基础重量
                            // In the residue location, only IsAutoMeasuring models count toward
                            // the expected weight and its tolerance.
                            toleranceSum = stationParameter.FormulaModels.Where(am => am.IsAutoMeasuring).Sum(v => v.Tolerance);//公差累加
                            SetVauleSum = stationParameter.FormulaModels.Where(am => am.IsAutoMeasuring).Sum(v => v.SetValue);//和累加
                        }
                        else
                        {//原料位置  生料比对 条码-复称量   复称基础重量比对--称重值不存储
                            // Otherwise every formula model counts.
                            toleranceSum = stationParameter.FormulaModels.Sum(v => v.Tolerance);//公差累加
                            SetVauleSum = stationParameter.FormulaModels.Sum(v => v.SetValue);//和累加
                        }

                        foreach (FormulaModel model in stationParameter.FormulaModels)
                        {
                            // Only models with a positive SetValue are copied into the batch. Each
                            // copy takes the queued CurrentBatch as its Batch.
                            if (model.SetValue > 0)
                            {
                                //复秤赋值：1.批次赋值  2.比对赋值--残料默认true     生料错误赋值  数量比对 批次比对 格式比对时
                                workOrderBatch.FormulaModels.Add(
                                            new FormulaModel
                                            {
                                                Batch = stationParameter.CurrentBatch,
                                                MaterialNo = model.MaterialNo,
                                                MaterialName = model.MaterialName,
                                                ChannelNo = model.ChannelNo,
                                                SetValue = model.SetValue,
                                                Tolerance = model.Tolerance,
                                                ActualValue = model.ActualValue,
                                                IsError = model.IsError,
                                                IsComplete = model.IsComplete,
                                                TankNo = model.TankNo,
                                                IsAutoMeasuring = model.IsAutoMeasuring,
                                            });
                            }
                        }
                    }

                    workOrderBatch.WorkOrderNo = stationParameter.WorkOrderNo;
                    workOrderBatch.FinishBatch = stationParameter.FinishBatch;
                    workOrderBatch.Batch = stationParameter.Batch;
                    workOrderBatch.CurrentBatch = stationParameter.CurrentBatch;
                    workOrderBatch.FormulaNo = stationParameter.FormulaNo;
                    workOrderBatch.EmptyWeight = stationParameter.EmptyWeight;
                    workOrderBatch.IsWeighingError = stationParameter.IsWeighingError;
                    // The barcode is the work order number followed by the batch as four digits.
                    // For example, "WO12" with batch 7 gives "WO120007". BarcodeSchedules must
                    // already hold an element at index 0.
                    BarcodeSchedules[0].Barcode = stationParameter.WorkOrderNo + stationParameter.CurrentBatch.ToString("0000");
                    // The bounds are inclusive. For example, sums of 25 with a tolerance of 0.2
                    // accept 24.8 to 25.2, so a net 25 passes and 25.3 sets IsCheckingError.
                    double MinSetValue = SetVauleSum - toleranceSum;
                    double MaxSetValue = SetVauleSum + toleranceSum;
                    if (workOrderBatch.CheckWeight >= MinSetValue && workOrderBatch.CheckWeight <= MaxSetValue)//比对复称记录称重异常是否有误   复称投料重量异常比较
                    {
                        stationParameter.IsCheckingError = false;
                    }
                    else
                    {
                        stationParameter.IsCheckingError = true;
                    }
                    workOrderBatch.IsCheckingError = stationParameter.IsCheckingError;//包含补偿和工艺计算
                    // Goes down the non-manual path and records the completion. That method
                    // catches its own exceptions, so RemoveAt still runs after it.
                    TotalCheck_0_RemoveBatch(workOrderBatch, ActionStationsEnum.StationsTotalCheck);//残料复称
                    // Removes the handled entry from the head. An exception earlier in this block
                    // leaves it at the head for the next reading.
                    TotalWeightChecksWorkBatchs.RemoveAt(0);
                }
                else
                {
                    ArrayList arrayList = new ArrayList();
                    arrayList.Add($"无批次需要验证");
                    Log.GetIns().WriteReadmeLog(arrayList, LogType.ScaleMsg, $"TotalCheck");
                }
                // Clears TotalCheckStationParameter after every reading, whether or not an entry
                // was handled.
                TotalCheckStationParameter.Dispose();//数量清空
                if (TotalCheckStationParameter.FormulaModels != null)
                {
                    TotalCheckStationParameter.FormulaModels.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Station);
            }
        }

        //更新完成批次记录
        private void TotalWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                // The database write, printing and work-order update run on a BackgroundWorker, so
                // the caller returns right after RunWorkerAsync.
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            bool result = dboWeighingRecord.TotalWeighingRecord(workOrderCompletionBarcodeModel);

                            WorkOrderCompletionPrinter(workOrderCompletionBarcodeModel);
                           
                            // The work order is updated once the current batch reaches the finish
                            // batch. For example, CurrentBatch 5 with FinishBatch 5 calls
                            // UpdateWorkOrder, while 4 with 5 does not.
                            if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)//更新工单批次     
                            {
                                UpdateWorkOrder();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures inside the worker are logged here and never reach the
                            // caller.
                            Log.GetIns().WriteErrorLog(ex, LogType.Station);
                        }
                    };

                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        // The worker is disposed again when its work completes.
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Operate);
            }
        }

    }     
}
