/*
 * Runs a station that adds manual weighing on top of the total-check station it inherits from. The
 * constructor reads the scale settings and builds the scale driver. Batches that contain materials
 * not measured automatically are queued in ManualWorkOrderBatchs. The handlers on that list's
 * insert and delete events promote the first waiting batch to Measuring, copy its manual materials
 * into ManualScaleStationParameter.ManualFormulaModels and start metering. Each weight the scale
 * reports through UpLoadWeight completes one material and moves on to the next. After the last
 * material, the results are copied back into the work order, a completion record is written and
 * printed in the background, and completed batches leave the queue.
 */
using ControllerDAL;
using ControllerLib.Business.Component;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model;
using ControllerLib.Business.Scales;
using ControllerLib.MsgBox;
using ControllerModel;
using Newtonsoft.Json;
using Opc.Ua.Reference.Client.Device;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using Common;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// Manual-weighing station. OnLineManualScaleType decides when a batch enters the manual queue:
    /// with 3 it is queued as it enters the measuring tank (AddBatch), with 2 as it leaves
    /// (AddSmallBatch). ManualShowWorkOrderBatchs is a separate list of display rows, rebuilt from
    /// the queue or filled from the print-barcode query.
    /// </summary>
    public class StationManual : StationTotalCheck
    {
        /// <summary>
        /// Scale driver chosen in the constructor by communication type. It stays null if parsing
        /// the configuration throws before it is assigned, and later calls on it then end in the
        /// callers' catch blocks.
        /// </summary>
        private ManualScale manualScale;

        /// <summary>
        /// Log buffer shared by several methods. MeterJudge only clears it, so it depends on
        /// MeteringStart or ManualScale_UpLoadWeight having assigned a new ArrayList before calling
        /// it.
        /// </summary>
        private ArrayList arrLog;

        private Thread Conformthread;

        /// <summary>
        /// Parses the manual-scale settings from systemConfig into the static
        /// ManualWeightingParameter and creates the scale driver. Any exception is logged rather
        /// than thrown, so the station can be constructed with defaults and no driver.
        /// </summary>
        public StationManual(int Number, int Each, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, RedisDatabaseEx redis14, RedisDatabaseEx redis15, Dictionary<string, string> AlarmLanguage, Server OpcServer)
            : base(Number, Each, redisDbEx, redisTIEx, deviceService, systemConfig, loginUser, redis14, redis15, AlarmLanguage, OpcServer)
        {
            try
            {
                // ManualScaleConfig holds seven dash-separated fields, read by position. A flag
                // counts as true only when its field is exactly "1". Example: "1-3-0-1-2-0-1"
                // gives MSBucket true, MSBucketNum 3, MSDischargeLock false, MSEntryLock true,
                // MSScaleType 2, MSCommunicationType 0 and isMeteringLamp true.
                if (systemConfig.ContainsKey("ManualScaleConfig"))
                {
                    ManualWeightingParameter.ManualScaleConfig = systemConfig["ManualScaleConfig"];
                    // RemoveEmptyEntries drops empty fields, so "1--3" yields two entries, not
                    // three. Any count other than seven leaves all seven settings at their
                    // previous values.
                    string[] array = ManualWeightingParameter.ManualScaleConfig.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Count() == 7)
                    {
                        ManualWeightingParameter.MSBucket = ((array[0] == "1") ? true : false);
                        // int.Parse throws on a non-numeric field. The settings assigned before
                        // that field keep their new values, the rest do not, and the driver below
                        // is never created.
                        ManualWeightingParameter.MSBucketNum = int.Parse(array[1]);
                        ManualWeightingParameter.MSDischargeLock = ((array[2] == "1") ? true : false);
                        ManualWeightingParameter.MSEntryLock = ((array[3] == "1") ? true : false);
                        ManualWeightingParameter.MSScaleType = int.Parse(array[4]);
                        ManualWeightingParameter.MSCommunicationType = int.Parse(array[5]);
                        ManualWeightingParameter.isMeteringLamp = ((array[6] == "1") ? true : false);
                    }
                }
                if (systemConfig.ContainsKey("OnLineManualScaleType"))
                {
                    // Values 2 and 3 select the two queueing modes used throughout this class.
                    // Values of 2 or more also turn on the start check in SystemRun.
                    ManualWeightingParameter.OnLineManualScaleType = int.Parse(systemConfig["OnLineManualScaleType"]);
                }
                // Communication type 1 selects ManualCommandScale; every other value, including 0,
                // uses the base ManualScale. Both drivers receive this station's
                // ManualScaleStationParameter and WriteOutputState and report finished weights
                // through UpLoadWeight.
                if (ManualWeightingParameter.MSCommunicationType == 1)
                {
                    manualScale = new ManualCommandScale(systemConfig, ManualScaleStationParameter, WriteOutputState);
                    manualScale.UpLoadWeight += ManualScale_UpLoadWeight;
                }
                else
                {
                    manualScale = new ManualScale(systemConfig, ManualScaleStationParameter, WriteOutputState);
                    manualScale.UpLoadWeight += ManualScale_UpLoadWeight;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Creates the display list and the queue, and hooks the queue's events before
        /// base.InitLoad runs. base.InitLoad runs even if this setup throws.
        /// </summary>
        protected override void InitLoad()
        {
            try
            {
                ManualShowWorkOrderBatchs = new AsyncObservableCollection<ControllerLib.Business.Model.WorkOrderBatch>();
                ManualWorkOrderBatchs = new PList<ControllerLib.Business.Model.WorkOrderBatch>();
                // The insert and delete-all handlers both apply the rule that at most one batch is
                // Measuring, and promote the next waiting batch when none is.
                ManualWorkOrderBatchs.OnInsert += ManualWorkOrderBatchs_OnInsert;
                ManualWorkOrderBatchs.OnDeleteALL += ManualWorkOrderBatchs_OnDeleteALL;
                ManualWorkOrderBatchs.OnClearALL += ManualWorkOrderBatchs_OnClearALL;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DbError);
            }
            base.InitLoad();
        }

        /// <summary>
        /// With OnLineManualScaleType at 2 or more, the start first looks for a pending printable
        /// work order. If the check shows the operator dialog, it returns false and starting is
        /// left to the dialog's start event, handled by fr. Lower values start at once.
        /// </summary>
        public override void SystemRun()
        {
            if (ManualWeightingParameter.OnLineManualScaleType >= 2)
            {
                if (WorkOrderStartCheck())
                {
                    base.SystemRun();
                }
            }
            else
            {
                base.SystemRun();
            }
        }

        /// <summary>
        /// Returns true, meaning start normally, when the query finds no row, the first row has a
        /// blank work order number, or anything throws. Returns false after the dialog has been
        /// shown for a pending work order.
        /// </summary>
        private bool WorkOrderStartCheck()
        {
            bool flag = true;
            try
            {
                string msg = string.Empty;
                string sWorkOrderNo = string.Empty;
                // An empty string queries without a specific work order; only the first returned
                // row is used.
                DataTable printBarcodeWO = dboWeighingRecord.GetPrintBarcodeWO("");
                if (printBarcodeWO != null && printBarcodeWO.Rows.Count > 0)
                {
                    sWorkOrderNo = printBarcodeWO.Rows[0]["WorkOrderNo"].ToString();
                    // Both counts are converted before the blank check below, so a non-numeric
                    // count throws into the catch and leaves the flag true.
                    int num = System.Convert.ToInt32(printBarcodeWO.Rows[0]["TargetBatchNum"].ToString());
                    int num2 = System.Convert.ToInt32(printBarcodeWO.Rows[0]["FinishBatchNum"].ToString());
                    // Example: TargetBatchNum 10 and FinishBatchNum 10 give true; FinishBatchNum 8
                    // gives false. The value is passed to the dialog.
                    bool isWorkOrderEnd = num2 >= num;
                    if (!string.IsNullOrWhiteSpace(sWorkOrderNo))
                    {
                        // Dispatcher.Invoke runs the dialog synchronously on the UI thread, and
                        // ShowDialog is modal, so the method does not return until the operator
                        // has closed the dialog.
                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            OnLineMSMsg onLineMSMsg = new OnLineMSMsg("ALARM", string.Format(Application.Current.FindResource("A0039").ToString(), sWorkOrderNo), false, isWorkOrderEnd);
                            onLineMSMsg.WorkOrderEndEvent += delegate
                            {
                                // Ending is refused with resource A0040 when the data layer
                                // reports that the work order cannot yet be ended. Otherwise the
                                // work order is ended and the work-order view is refreshed.
                                if (!dboWeighingRecord.CanBeEndWorkOrder(sWorkOrderNo))
                                {
                                    msg = Application.Current.FindResource("A0040").ToString();
                                    MessageBox.Show(msg);
                                }
                                else
                                {
                                    dboWeighingRecord.EndWorkOrder(sWorkOrderNo);
                                    UpdateWorkOrder();
                                }
                            };
                            // Choosing start runs fr, which loads a work order and calls the base
                            // start directly.
                            onLineMSMsg.WorkOrderStartEvent += fr;
                            onLineMSMsg.WorkOrderPrintBarcodeEvent += delegate
                            {
                                BarcodePrintInfo(sWorkOrderNo);
                            };
                            onLineMSMsg.ShowDialog();
                        });
                        // Set after Invoke returns, so the caller skips its own start.
                        flag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DbError);
            }
            return flag;
        }

        /// <summary>
        /// Has three outcomes. With no rows, the display list is cleared. With rows but a blank
        /// work order number, PrintBatch of zero or less, or metering in progress, the display is
        /// left as it was. Otherwise the display is replaced by every returned row, numbered from
        /// 1.
        /// </summary>
        public void BarcodePrintInfo(string workOrderNo)
        {
            try
            {
                DataTable printBarcodeWO = dboWeighingRecord.GetPrintBarcodeWO(workOrderNo);
                if (printBarcodeWO != null && printBarcodeWO.Rows.Count > 0)
                {
                    string arg = printBarcodeWO.Rows[0]["WorkOrderNo"].ToString();
                    // The converted value is discarded, but a non-numeric FinishBatchNum still
                    // throws into the catch.
                    _ = System.Convert.ToInt32(printBarcodeWO.Rows[0]["FinishBatchNum"].ToString());
                    int num = System.Convert.ToInt32(printBarcodeWO.Rows[0]["PrintBatch"].ToString());
                    if (!string.IsNullOrWhiteSpace(arg) && num > 0 && !ManualScaleStationParameter.MaterialMetering)
                    {
                        ManualShowWorkOrderBatchs.Clear();
                        int num2 = 1;
                        {
                            foreach (DataRow row in printBarcodeWO.Rows)
                            {
                                // These casts unbox, so each column must hold exactly int, string
                                // or double. A mismatch throws InvalidCastException, which is
                                // logged, and the display keeps only the rows added before it.
                                ManualShowWorkOrderBatchs.Add(new ControllerLib.Business.Model.WorkOrderBatch
                                {
                                    Sort = num2,
                                    WorkOrderNo = row["WorkOrderNo"].ToString(),
                                    Batch = (int)row["FinishBatchNum"],
                                    CurrentBatch = (int)row["PrintBatch"],
                                    FormulaNo = (string)row["ProductNo"],
                                    Barcode = (string)row["Barcode"],
                                    CheckWeight = (double)row["BatchWeight"]
                                });
                                num2++;
                            }
                            return;
                        }
                    }
                    return;
                }
                ManualShowWorkOrderBatchs.Clear();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Prints the completion barcode for the first display row, records the weight in the
        /// database, and drops that row so the next call handles the next one.
        /// StateValue_ValueChange calls it on input 2 when the scale shows weight.
        /// </summary>
        public bool PrintCompleteBarcode()
        {
            try
            {
                if (ManualShowWorkOrderBatchs != null && ManualShowWorkOrderBatchs.Count > 0)
                {
                    // Only the head row is used; the remaining rows wait for later calls.
                    ControllerLib.Business.Model.WorkOrderBatch firstOrDefault = ManualShowWorkOrderBatchs.FirstOrDefault();
                    WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                    workOrderCompletionBarcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                    workOrderCompletionBarcodeModel.WorkOrderNo = firstOrDefault.WorkOrderNo;
                    workOrderCompletionBarcodeModel.FinishBatch = firstOrDefault.Batch;
                    workOrderCompletionBarcodeModel.Batch = firstOrDefault.Batch;
                    workOrderCompletionBarcodeModel.CurrentBatch = firstOrDefault.CurrentBatch;
                    workOrderCompletionBarcodeModel.Barcode = firstOrDefault.Barcode;
                    workOrderCompletionBarcodeModel.FormulaNo = firstOrDefault.FormulaNo;
                    workOrderCompletionBarcodeModel.CheckWeight = 0.0;
                    workOrderCompletionBarcodeModel.IsCheckingError = false;
                    workOrderCompletionBarcodeModel.IsWeighingError = false;
                    // The printed weight is the row's BatchWeight plus the current scale reading.
                    // Example: CheckWeight 20.5 and Weight 0.3 give 20.8, the same value stored by
                    // UpdateCompletionBarcode below.
                    workOrderCompletionBarcodeModel.ListWeighingRecordModels.Add(new WeighingRecordModel
                    {
                        WeighingValue = (decimal)(firstOrDefault.CheckWeight + ManualScaleStationParameter.Weight)
                    });
                    WorkOrderCompletionPrinter(workOrderCompletionBarcodeModel);
                    arrLog = new ArrayList();
                    arrLog.Clear();
                    arrLog.Add("列印正确条码完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                    dboWeighingRecord.UpdateCompletionBarcode(firstOrDefault.WorkOrderNo, firstOrDefault.CurrentBatch, (decimal)(firstOrDefault.CheckWeight + ManualScaleStationParameter.Weight), firstOrDefault.Barcode);
                    arrLog.Clear();
                    arrLog.Add("更新完工批次重量和打印状态完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                    // Reached only after printing and the database update succeed. If either
                    // throws, the row stays at the head and the next call retries it.
                    ManualShowWorkOrderBatchs.RemoveAt(0);
                }
                else
                {
                    // arrLog may still be null here when nothing has assigned it yet.
                    arrLog = arrLog ?? new ArrayList();
                    arrLog.Clear();
                    arrLog.Add("ManualShowWorkOrderBatchs 为空");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                }
                // Also true when there was nothing to print; false only when an exception
                // occurred.
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
            return false;
        }

        /// <summary>
        /// Lets the base station take the batch first. In mode 3, a batch entering the measuring
        /// tank with at least one manual material is also queued for manual weighing.
        /// </summary>
        public override void AddBatch(ControllerLib.Business.Model.WorkOrderBatch WorkOrder, CommonEnum.StationEnum stationEnum)
        {
            try
            {
                base.AddBatch(WorkOrder, stationEnum);
                if (stationEnum == CommonEnum.StationEnum.MeasuringTank && ManualWeightingParameter.OnLineManualScaleType == 3 && WorkOrder.FormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring) > 0)
                {
                    // The batch passes through XMLConvert.DeepCopy before it is added to the
                    // queue.
                    ManualWorkOrderBatchs.Add(XMLConvert.DeepCopy(WorkOrder));
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Always passes StationsManual to the base class, whatever ActionEnum is. When the base
        /// removal succeeds, the batch goes to AddSmallBatch. Returns true in every case, including
        /// after an exception.
        /// </summary>
        public override bool RemoveBatch(ControllerLib.Business.Model.WorkOrderBatch WorkOrder, CommonEnum.StationEnum stationEnum, bool IsError, CommonEnum.ActionStationsEnum ActionEnum = CommonEnum.ActionStationsEnum.StationsManual)
        {
            try
            {
                if (base.RemoveBatch(WorkOrder, stationEnum, IsError, CommonEnum.ActionStationsEnum.StationsManual))
                {
                    AddSmallBatch(WorkOrder, stationEnum);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
            return true;
        }

        /// <summary>
        /// Always passes StationsManual to the base class. A successful removal is treated as
        /// leaving the measuring tank, and like RemoveBatch it returns true in every case.
        /// </summary>
        protected override bool TotalCheck_0_RemoveBatch(ControllerLib.Business.Model.WorkOrderBatch WorkOrder, CommonEnum.ActionStationsEnum ActionEnum = CommonEnum.ActionStationsEnum.StationsTotalCheck)
        {
            try
            {
                if (base.TotalCheck_0_RemoveBatch(WorkOrder, CommonEnum.ActionStationsEnum.StationsManual))
                {
                    AddSmallBatch(WorkOrder, CommonEnum.StationEnum.MeasuringTank);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
            return true;
        }

        /// <summary>
        /// Runs when a batch leaves a station and acts only for the measuring tank. Mode 2 queues
        /// batches with manual materials here. Mode 3 merges results that the manual queue already
        /// holds into the leaving batch.
        /// </summary>
        private void AddSmallBatch(ControllerLib.Business.Model.WorkOrderBatch WorkOrder, CommonEnum.StationEnum stationEnum)
        {
            try
            {
                // Mode 2: the second argument to AlLMeasuringComplate is true only when the batch
                // has no manual material. A batch with manual material is queued, and its
                // completion record is written later from ManualScale_UpLoadWeight.
                if (stationEnum == CommonEnum.StationEnum.MeasuringTank && ManualWeightingParameter.OnLineManualScaleType == 2)
                {
                    if (WorkOrder.FormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring) > 0)
                    {
                        ManualWorkOrderBatchs.Add(XMLConvert.DeepCopy(WorkOrder));
                        AlLMeasuringComplate(WorkOrder, false);
                    }
                    else
                    {
                        AlLMeasuringComplate(WorkOrder, true);
                    }
                }
                else if (stationEnum == CommonEnum.StationEnum.MeasuringTank && ManualWeightingParameter.OnLineManualScaleType == 3)
                {
                    // Mode 3: the queued entry is matched by WorkOrderNo and Batch. If no queued
                    // entry matches, nothing happens here.
                    ControllerLib.Business.Model.WorkOrderBatch firstOrDefault = ManualWorkOrderBatchs.Where((ControllerLib.Business.Model.WorkOrderBatch wb) => wb.WorkOrderNo == WorkOrder.WorkOrderNo && wb.Batch == WorkOrder.Batch).FirstOrDefault();
                    if (firstOrDefault != null)
                    {
                        foreach (ControllerLib.Business.Model.FormulaModel smoke in from im in firstOrDefault.FormulaModels
                                                                                    where !im.IsAutoMeasuring
                                                                                    select im)
                        {
                            // Manual actuals are copied by MaterialNo. Example: a queued M1 with
                            // ActualValue 2.5 sets every manual M1 in the leaving batch to 2.5 and
                            // complete.
                            foreach (ControllerLib.Business.Model.FormulaModel item in from im in WorkOrder.FormulaModels
                                                                                       where !im.IsAutoMeasuring && im.MaterialNo == smoke.MaterialNo
                                                                                       select im)
                            {
                                item.ActualValue = smoke.ActualValue;
                                item.IsComplete = true;
                            }
                        }
                        // The batch is finished only when every formula model, automatic or
                        // manual, is complete.
                        if (WorkOrder.FormulaModels.Count((ControllerLib.Business.Model.FormulaModel ic) => !ic.IsComplete) == 0)
                        {
                            AlLMeasuringComplate(WorkOrder, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }
        
        /// <summary>
        /// Queue insert handler. If no batch is Measuring and at least one is in the default state,
        /// the first default batch becomes Measuring and its manual materials are loaded into the
        /// scale parameter. The display is refreshed in every case.
        /// </summary>
        private void ManualWorkOrderBatchs_OnInsert(object sender, NListEventArgs<ControllerLib.Business.Model.WorkOrderBatch> e)
        {
            try
            {
                // Keeps at most one batch Measuring. A batch inserted while another is being
                // weighed just waits.
                if (ManualWorkOrderBatchs.Count((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring) == 0 && ManualWorkOrderBatchs.Count((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt) > 0)
                {
                    ControllerLib.Business.Model.WorkOrderBatch workOrderBatch = ManualWorkOrderBatchs.Where((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt).FirstOrDefault();
                    workOrderBatch.ManualWeightEnum = CommonEnum.ManualWeightEnum.Measuring;
                    // The scale list is rebuilt from new FormulaModel objects that hold only
                    // manual materials. ManualWeightEnum is not copied, so each entry starts with
                    // a new object's value, and MeterJudge selects entries whose state is defualt.
                    ManualScaleStationParameter.ManualFormulaModels.Clear();
                    ManualScaleStationParameter.WorkOrderNo = workOrderBatch.WorkOrderNo;
                    // The scale takes the batch's CurrentBatch, not its Batch.
                    ManualScaleStationParameter.Batch = workOrderBatch.CurrentBatch;
                    foreach (ControllerLib.Business.Model.FormulaModel formulaModel in workOrderBatch.FormulaModels)
                    {
                        if (!formulaModel.IsAutoMeasuring)
                        {
                            ManualScaleStationParameter.ManualFormulaModels.Add(new ControllerLib.Business.Model.FormulaModel
                            {
                                Batch = workOrderBatch.CurrentBatch,
                                MaterialNo = formulaModel.MaterialNo,
                                MaterialName = formulaModel.MaterialName,
                                ChannelNo = formulaModel.ChannelNo,
                                SetValue = formulaModel.SetValue,
                                Tolerance = formulaModel.Tolerance,
                                ActualValue = formulaModel.ActualValue,
                                IsError = formulaModel.IsError,
                                IsComplete = formulaModel.IsComplete,
                                IsAutoMeasuring = formulaModel.IsAutoMeasuring
                            });
                        }
                    }
                    // Starts metering only if exactly one batch is Measuring.
                    MeteringStart();
                }
                ShowWorkOrderBatchsChange();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Queue delete handler. When no station holds a tank, an empty queue stops the system,
        /// while a non-empty queue plus an available work order feeds a new batch into the
        /// measuring tank. It then clears the scale target if the queue is empty, and promotes the
        /// next waiting batch the same way the insert handler does.
        /// </summary>
        private void ManualWorkOrderBatchs_OnDeleteALL(object sender, EventArgs e)
        {
            try
            {
                // Applies only when no StationParameters entry has a nonzero StationTank.
                if (StationParameters.Count((ControllerLib.Business.Model.StationParameter ic) => ic.StationTank != 0) == 0)
                {
                    if (ManualWorkOrderBatchs.Count == 0)
                    {
                        // This is the class's own SystemStop override, which checks the station
                        // tanks and the queue again before stopping.
                        SystemStop();
                    }
                    else if (GetWorkOrder())
                    {
                        ArrayList arrayList = new ArrayList();
                        arrayList.Add("有生产工单，进桶");
                        new Log().WriteReadmeLog(arrayList, Log.LogType.StationRun, "Station");
                        // The freshly loaded CurrentWorkOrder enters the measuring tank, and the
                        // step machine is set to FirstIntoBarrel and run for that step.
                        AddBatch(CurrentWorkOrder, CommonEnum.StationEnum.MeasuringTank);
                        StationActionN.CurrentStep = CommonEnum.ActionStepsN.FirstIntoBarrel;
                        StationActionN.Action(CommonEnum.ActionStepsN.FirstIntoBarrel, false);
                    }
                }
                // With the queue empty, the tolerance window, target, batch and names shown for
                // the scale are reset to zero or empty.
                if (ManualWorkOrderBatchs.Count == 0)
                {
                    ManualScaleStationParameter.OverproofUp = 0.0;
                    ManualScaleStationParameter.OverproofDown = 0.0;
                    ManualScaleStationParameter.SetValue = 0.0;
                    ManualScaleStationParameter.WorkOrderNo = "";
                    ManualScaleStationParameter.Batch = 0;
                    ManualScaleStationParameter.FormulaNo = "";
                    ManualScaleStationParameter.Tolerance = 0.0;
                }
                if (ManualWorkOrderBatchs.Count((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring) == 0 && ManualWorkOrderBatchs.Count((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt) > 0)
                {
                    ControllerLib.Business.Model.WorkOrderBatch workOrderBatch = ManualWorkOrderBatchs.Where((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt).FirstOrDefault();
                    workOrderBatch.ManualWeightEnum = CommonEnum.ManualWeightEnum.Measuring;
                    ManualScaleStationParameter.WorkOrderNo = workOrderBatch.WorkOrderNo;
                    ManualScaleStationParameter.Batch = workOrderBatch.CurrentBatch;
                    ManualScaleStationParameter.ManualFormulaModels.Clear();
                    foreach (ControllerLib.Business.Model.FormulaModel formulaModel in workOrderBatch.FormulaModels)
                    {
                        if (!formulaModel.IsAutoMeasuring)
                        {
                            ManualScaleStationParameter.ManualFormulaModels.Add(new ControllerLib.Business.Model.FormulaModel
                            {
                                Batch = workOrderBatch.CurrentBatch,
                                MaterialNo = formulaModel.MaterialNo,
                                MaterialName = formulaModel.MaterialName,
                                ChannelNo = formulaModel.ChannelNo,
                                SetValue = formulaModel.SetValue,
                                Tolerance = formulaModel.Tolerance,
                                ActualValue = formulaModel.ActualValue,
                                IsError = formulaModel.IsError,
                                IsComplete = formulaModel.IsComplete,
                                IsAutoMeasuring = formulaModel.IsAutoMeasuring
                            });
                        }
                    }
                    MeteringStart();
                }
                ShowWorkOrderBatchsChange();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// A full clear only needs the display rebuilt; there is no batch left to promote.
        /// </summary>
        private void ManualWorkOrderBatchs_OnClearALL(object sender, EventArgs e)
        {
            ShowWorkOrderBatchsChange();
        }
        
        /// <summary>
        /// Rebuilds the display from the queue in queue order, with Sort starting at 1. Only the
        /// work order number and the two batch numbers are carried over. If it throws, the display
        /// keeps the rows added so far.
        /// </summary>
        private void ShowWorkOrderBatchsChange()
        {
            try
            {
                ManualShowWorkOrderBatchs.Clear();
                int num = 1;
                foreach (ControllerLib.Business.Model.WorkOrderBatch manualWorkOrderBatch in ManualWorkOrderBatchs)
                {
                    ManualShowWorkOrderBatchs.Add(new ControllerLib.Business.Model.WorkOrderBatch
                    {
                        Sort = num,
                        WorkOrderNo = manualWorkOrderBatch.WorkOrderNo,
                        Batch = manualWorkOrderBatch.Batch,
                        CurrentBatch = manualWorkOrderBatch.CurrentBatch
                    });
                    num++;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Starts weighing the promoted batch when exactly one batch is Measuring. The tare is
        /// zeroed so the first material is weighed from zero, and MeterJudge then selects the
        /// material.
        /// </summary>
        private void MeteringStart()
        {
            try
            {
                if (ManualWorkOrderBatchs.Count((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring) == 1)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("计量启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                    manualScale.Parameter.TareWeight = 0.0;
                    MeterJudge();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }
        
        /// <summary>
        /// Chooses the next material to weigh. This happens only when no manual material is
        /// Measuring and at least one is still in the default state. The first such material
        /// becomes Measuring, the tolerance window and target are set from it, and the scale run is
        /// started.
        /// </summary>
        protected void MeterJudge()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("计量判断");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                ControllerLib.Business.Model.WorkOrderBatch firstOrDefault = ManualWorkOrderBatchs.Where((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring).FirstOrDefault();
                if (ManualScaleStationParameter != null && ManualScaleStationParameter.ManualFormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring) == 0 && ManualScaleStationParameter.ManualFormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt) > 0)
                {
                    ControllerLib.Business.Model.FormulaModel firstOrDefault2 = ManualScaleStationParameter.ManualFormulaModels.Where((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt).FirstOrDefault();
                    firstOrDefault2.ManualWeightEnum = CommonEnum.ManualWeightEnum.Measuring;
                    // The window is the target plus or minus the tolerance. Example: SetValue 5.0
                    // and Tolerance 0.2 give OverproofUp 5.2 and OverproofDown 4.8.
                    ManualScaleStationParameter.OverproofUp = firstOrDefault2.SetValue + firstOrDefault2.Tolerance;
                    ManualScaleStationParameter.OverproofDown = firstOrDefault2.SetValue - firstOrDefault2.Tolerance;
                    ManualScaleStationParameter.SetValue = firstOrDefault2.SetValue;
                    // FormulaNo receives the material name, not a formula number.
                    ManualScaleStationParameter.FormulaNo = firstOrDefault2.MaterialName;
                    ManualScaleStationParameter.Tolerance = firstOrDefault2.Tolerance;
                    manualScale.MaterialWeighingRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }
        
        /// <summary>
        /// Reacts only when an input becomes true; false values are ignored.
        /// </summary>
        protected override void StateValue_ValueChange(int AttributeIndex, bool Value)
        {
            try
            {
                if (Value)
                {
                    switch (AttributeIndex)
                    {
                        case 1:
                            // Input 1 confirms the current weight, but only while the system runs
                            // and a material is being metered.
                            if (SystemState.Running && ManualScaleStationParameter.MaterialMetering)
                            {
                                manualScale.WeightConformFinish();
                            }
                            break;
                        case 2:
                            // Input 2 prints the pending completion barcode, but only while the
                            // scale shows a positive weight.
                            if (ManualScaleStationParameter.Weight > 0.0)
                            {
                                PrintCompleteBarcode();
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }
        
        /// <summary>
        /// Called by the scale driver with the confirmed weight. It clears the confirm indicator,
        /// the tolerance window and the metering flag. It then marks the material being weighed as
        /// complete with that weight, and either starts the next material or finishes the batch.
        /// </summary>
        private void ManualScale_UpLoadWeight(double ActualValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("原料称重上报");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.StationRun, "MS");
                WriteOutputState.WeightConfirmIndicate = false;
                ManualScaleStationParameter.OverproofUp = 0.0;
                ManualScaleStationParameter.MaterialMetering = false;
                ManualScaleStationParameter.OverproofDown = 0.0;
                // Without a Measuring material, the weight is not recorded and nothing else
                // changes.
                if (ManualScaleStationParameter != null && ManualScaleStationParameter.ManualFormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring) > 0)
                {
                    ControllerLib.Business.Model.FormulaModel firstOrDefault = ManualScaleStationParameter.ManualFormulaModels.Where((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring).FirstOrDefault();
                    firstOrDefault.ManualWeightEnum = CommonEnum.ManualWeightEnum.Complete;
                    firstOrDefault.IsComplete = true;
                    firstOrDefault.ActualValue = ActualValue;
                    if (ManualScaleStationParameter.ManualFormulaModels.Count((ControllerLib.Business.Model.FormulaModel ia) => !ia.IsAutoMeasuring && ia.ManualWeightEnum == CommonEnum.ManualWeightEnum.defualt) > 0)
                    {
                        // Sets the tare for the next material. For type 0 the current reading
                        // becomes the tare unless IsManualTare is set; example: 3.2 on the scale
                        // gives tare 3.2, so the next material's reading begins from there. Type 1
                        // always uses 0, and any other type leaves the tare unchanged.
                        if (ManualWeightingParameter.MSCommunicationType == 0)
                        {
                            ManualScaleStationParameter.TareWeight = (ManualWeightingParameter.IsManualTare ? 0.0 : ManualScaleStationParameter.Weight);
                        }
                        else if (ManualWeightingParameter.MSCommunicationType == 1)
                        {
                            ManualScaleStationParameter.TareWeight = 0.0;
                        }
                        MeterJudge();
                    }
                    else
                    {
                        // No waiting material is left, so the whole Measuring batch is finished.
                        ControllerLib.Business.Model.WorkOrderBatch WorkOrder = ManualWorkOrderBatchs.Where((ControllerLib.Business.Model.WorkOrderBatch mwn) => mwn.ManualWeightEnum == CommonEnum.ManualWeightEnum.Measuring).FirstOrDefault();
                        if (WorkOrder != null)
                        {
                            // Pairs scale entries with the batch's manual materials that have the
                            // same MaterialNo, and copies each actual value into the batch.
                            foreach (var m1 in from ima in ManualScaleStationParameter.ManualFormulaModels
                                               from im in WorkOrder.FormulaModels
                                               where !im.IsAutoMeasuring
                                               where ima.MaterialNo == im.MaterialNo
                                               select new
                                               {
                                                   im = im,
                                                   ima = ima
                                               })
                            {
                                m1.im.ActualValue = m1.ima.ActualValue;
                                m1.im.IsComplete = true;
                            }
                            // The scale list is emptied and the tare reset before the batch is
                            // marked Complete, so the next promotion starts clean.
                            ManualScaleStationParameter.ManualFormulaModels.Clear();
                            WorkOrder.ManualWeightEnum = CommonEnum.ManualWeightEnum.Complete;
                            ManualScaleStationParameter.TareWeight = 0.0;
                            // Mode 3: the batch may still be in a station. Its station entry
                            // receives the manual actuals by MaterialNo, and the completion record
                            // is written only once no automatic material is still incomplete.
                            if (ManualWeightingParameter.OnLineManualScaleType == 3)
                            {
                                if (StationParameters != null && StationParameters.Count() != 0)
                                {
                                    ControllerLib.Business.Model.StationParameter stationParameter = StationParameters.Where((ControllerLib.Business.Model.StationParameter wb) => wb.WorkOrderNo == WorkOrder.WorkOrderNo && wb.Batch == WorkOrder.Batch).FirstOrDefault();
                                    if (stationParameter != null)
                                    {
                                        foreach (var m in from ima in stationParameter.FormulaModels
                                                          where !ima.IsAutoMeasuring
                                                          from im in WorkOrder.FormulaModels
                                                          where !im.IsAutoMeasuring
                                                          where ima.MaterialNo == im.MaterialNo
                                                          select new
                                                          {
                                                              im = im,
                                                              ima = ima
                                                          })
                                        {
                                            m.ima.ActualValue = m.im.ActualValue;
                                            m.ima.IsComplete = true;
                                        }
                                    }
                                }
                                if (WorkOrder.FormulaModels.Count((ControllerLib.Business.Model.FormulaModel ic) => ic.IsAutoMeasuring && !ic.IsComplete) == 0)
                                {
                                    AlLMeasuringComplateMS(WorkOrder);
                                }
                            }
                            else if (ManualWeightingParameter.OnLineManualScaleType == 2)
                            {
                                // Mode 2 queued the batch after it left the measuring tank, so its
                                // record is written at once.
                                AlLMeasuringComplateMS(WorkOrder);
                            }
                            // Every Complete batch leaves the queue here; this removal is what the
                            // delete-all handler reacts to.
                            ManualWorkOrderBatchs.RemoveAll((ControllerLib.Business.Model.WorkOrderBatch mwe) => mwe.ManualWeightEnum == CommonEnum.ManualWeightEnum.Complete);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
            }
        }

        /// <summary>
        /// Loads the next work order from the data layer into CurrentWorkOrder. The object is
        /// updated in place and its FormulaModels is replaced. Returns false when the query returns
        /// no table or no rows, or when anything throws.
        /// </summary>
        public override bool GetWorkOrder()
        {
            bool flag = false;
            try
            {
                DataSet workOrder = dboWorkOrder.GetWorkOrder();
                if (workOrder != null && workOrder.Tables.Count > 0)
                {
                    List<FormulaDetailModel> list = chFormulaDetailModel.ConvertToList(workOrder.Tables[0]);
                    // Detail rows are grouped by their header fields. Only the first group is
                    // used, so rows of other work orders or batches in the same result are
                    // ignored.
                    var list2 = (from w in list
                        group w by new { w.WorkOrderNo, w.ProductNo, w.FormulaNo, w.FormulaName, w.Batch, w.IsJump, w.DenseRank, w.CurrentBatch, w.BU_Code }).ToList();
                    if (list2.Count > 0)
                    {
                        CurrentWorkOrder.BU_Code = list2.FirstOrDefault().Key.BU_Code;
                        CurrentWorkOrder.WorkOrderNo = list2.FirstOrDefault().Key.WorkOrderNo;
                        CurrentWorkOrder.FormulaNo = list2.FirstOrDefault().Key.FormulaNo;
                        CurrentWorkOrder.FormulaName = list2.FirstOrDefault().Key.FormulaName;
                        // FinishBatch and Batch both take the group's Batch; CurrentBatch and
                        // StartBatch both take its CurrentBatch.
                        CurrentWorkOrder.FinishBatch = list2.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.Batch = list2.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.CurrentBatch = list2.FirstOrDefault().Key.CurrentBatch;
                        CurrentWorkOrder.StartBatch = list2.FirstOrDefault().Key.CurrentBatch;
                        CurrentWorkOrder.IsJump = list2.FirstOrDefault().Key.IsJump;
                        CurrentWorkOrder.FormulaModels = new List<ControllerLib.Business.Model.FormulaModel>();
                        foreach (FormulaDetailModel item in list2.FirstOrDefault().ToList())
                        {
                            // Materials with no channel, or with a channel missing from
                            // DicTankChannelNo, become manual formula models.
                            if (string.IsNullOrEmpty(item.ChannelNo) || !DicTankChannelNo.Keys.Contains(item.ChannelNo))
                            {
                                ControllerLib.Business.Model.FormulaModel formulaModel = new ControllerLib.Business.Model.FormulaModel();
                                formulaModel.IsComplete = false;
                                formulaModel.WorkOrdrNo = CurrentWorkOrder.WorkOrderNo;
                                formulaModel.FinishBatch = CurrentWorkOrder.FinishBatch;
                                formulaModel.Batch = CurrentWorkOrder.Batch;
                                formulaModel.IsAutoMeasuring = false;
                                formulaModel.MaterialNo = item.MaterialNo;
                                formulaModel.MaterialName = item.MaterialName;
                                formulaModel.SetValue = (double)item.SetValue;
                                formulaModel.Tolerance = (double)item.Tolerance;
                                formulaModel.Drop = (double)item.Drop;
                                CurrentWorkOrder.FormulaModels.Add(formulaModel);
                            }
                        }
                        // Every configured channel gets one automatic formula model, filled from
                        // the first detail row on that channel. Example: channels C1 and C2, with
                        // M1 on C1 and M2 on no channel, give manual M2, automatic C1 carrying M1,
                        // and automatic C2 with no material and a default SetValue.
                        foreach (string key in DicTankChannelNo.Keys)
                        {
                            ControllerLib.Business.Model.FormulaModel formulaModel = new ControllerLib.Business.Model.FormulaModel();
                            formulaModel.TankNo = DicTankChannelNo[key];
                            formulaModel.ChannelNo = key;
                            formulaModel.IsComplete = false;
                            formulaModel.WorkOrdrNo = CurrentWorkOrder.WorkOrderNo;
                            formulaModel.FinishBatch = CurrentWorkOrder.FinishBatch;
                            formulaModel.Batch = CurrentWorkOrder.Batch;
                            formulaModel.IsAutoMeasuring = true;
                            foreach (FormulaDetailModel item2 in list2.FirstOrDefault().ToList())
                            {
                                if (item2.ChannelNo == key)
                                {
                                    formulaModel.MaterialNo = item2.MaterialNo;
                                    formulaModel.MaterialName = item2.MaterialName;
                                    formulaModel.SetValue = (double)item2.SetValue;
                                    formulaModel.Tolerance = (double)item2.Tolerance;
                                    formulaModel.Drop = (double)item2.Drop;
                                    formulaModel.Speed2 = (double)item2.Speed2;
                                    formulaModel.Speed3 = (double)item2.Speed3;
                                    formulaModel.Inching = (double)item2.Inching;
                                    break;
                                }
                            }
                            CurrentWorkOrder.FormulaModels.Add(formulaModel);
                        }
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
                else
                {
                    flag = false;
                }
                return flag;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DbError);
                return false;
            }
        }
        
        /// <summary>
        /// Builds the completion model for a batch whose manual weighing is done. It may update the
        /// work-order state, adds one weighing record per material with a positive target, and
        /// hands everything to AddWeighingRecordMS. Errors are logged, not thrown.
        /// </summary>
        protected void AlLMeasuringComplateMS(ControllerLib.Business.Model.WorkOrderBatch WorkOrder)
        {
            try
            {
                WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                workOrderCompletionBarcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                workOrderCompletionBarcodeModel.WorkOrderNo = WorkOrder.WorkOrderNo;
                workOrderCompletionBarcodeModel.FinishBatch = WorkOrder.FinishBatch;
                workOrderCompletionBarcodeModel.Batch = WorkOrder.Batch;
                workOrderCompletionBarcodeModel.CurrentBatch = WorkOrder.CurrentBatch;
                // The barcode is the work order number followed by CurrentBatch padded to four
                // digits. Example: "WO12" and batch 7 give "WO120007".
                workOrderCompletionBarcodeModel.Barcode = WorkOrder.WorkOrderNo + WorkOrder.CurrentBatch.ToString("0000");
                workOrderCompletionBarcodeModel.FormulaNo = WorkOrder.FormulaNo;
                workOrderCompletionBarcodeModel.CheckWeight = WorkOrder.CheckWeight;
                workOrderCompletionBarcodeModel.IsCheckingError = WorkOrder.IsCheckingError;
                workOrderCompletionBarcodeModel.IsWeighingError = WorkOrder.IsWeighingError;
                // The operator is the login's UserName, or empty when there is no login or no such
                // key.
                workOrderCompletionBarcodeModel.OperatorID = ((LoginUser != null) ? ((!LoginUser.ContainsKey("UserName")) ? "" : LoginUser["UserName"]) : "");
                workOrderCompletionBarcodeModel.IsPrint = true;
                // The state changes in three cases: on the last batch; without a total check when
                // no station still holds the work order; or with a total check at
                // TotalCheckLocation when neither the total-check list nor the stations hold it.
                // Each case writes 1 when FinishBatch is below Batch and 3 otherwise.
                if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)
                {
                    UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, (workOrderCompletionBarcodeModel.FinishBatch < workOrderCompletionBarcodeModel.Batch) ? 1 : 3);
                }
                else if (!MachineAttribute.TotalCheck && StationParameters.Count((ControllerLib.Business.Model.StationParameter wb) => wb.WorkOrderNo == WorkOrder.WorkOrderNo) == 0)
                {
                    UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, (workOrderCompletionBarcodeModel.FinishBatch < workOrderCompletionBarcodeModel.Batch) ? 1 : 3);
                }
                else if (MachineAttribute.TotalCheck)
                {
                    if(MachineAttribute.TotalCheckLocation)
                    {
                        if (TotalWeightChecksWorkBatchs.Count((ControllerLib.Business.Model.StationParameter w) => w.WorkOrderNo == WorkOrder.WorkOrderNo) == 0 && StationParameters.Count((ControllerLib.Business.Model.StationParameter wb) => wb.WorkOrderNo == WorkOrder.WorkOrderNo) == 0)
                        {
                            UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, (workOrderCompletionBarcodeModel.FinishBatch < workOrderCompletionBarcodeModel.Batch) ? 1 : 3);
                        }
                    }
                }
                if (WorkOrder.FormulaModels != null)
                {
                    foreach (ControllerLib.Business.Model.FormulaModel formulaModel in WorkOrder.FormulaModels)
                    {
                        // Materials with a target of zero or less are left out of the record.
                        if (formulaModel.SetValue > 0.0)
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
                AddWeighingRecordMS(workOrderCompletionBarcodeModel);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ConsoleGetData);
            }
        }

        /// <summary>
        /// Writes the weighing record, prints the completion label and, on the last batch,
        /// refreshes the work order, all on a BackgroundWorker thread. Errors in that work are
        /// logged there.
        /// </summary>
        private void AddWeighingRecordMS(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += delegate
                    {
                        try
                        {
                            bool result = dboWeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel);
                            WorkOrderCompletionPrinter(workOrderCompletionBarcodeModel);
                            if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)
                            {
                                UpdateWorkOrder();
                            }
                        }
                        catch (Exception ex6)
                        {
                            Log.GetIns().WriteErrorLog(ex6, Log.LogType.DbError);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += delegate
                    {
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ConsoleGetData);
            }
        }
        
        /// <summary>
        /// Resets the base station, then the manual scale's window and metering flag. It then
        /// disposes the scale parameter and empties the display list and the queue.
        /// </summary>
        public override void Reset()
        {
            try
            {
                base.Reset();
                ManualScaleStationParameter.OverproofUp = 0.0;
                ManualScaleStationParameter.MaterialMetering = false;
                ManualScaleStationParameter.OverproofDown = 0.0;
                ManualScaleStationParameter.Dispose();
                ManualShowWorkOrderBatchs.Clear();
                ManualWorkOrderBatchs.Clear();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ConsoleGetData);
            }
        }
        
        /// <summary>
        /// Manual ends are handled elsewhere in this station, so only automatic ends reach the base
        /// class.
        /// </summary>
        protected override void EndWorkOrder(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, bool isManual)
        {
            if (!isManual)
            {
                base.EndWorkOrder(workOrderCompletionBarcodeModel, isManual);
            }
        }

        /// <summary>
        /// Stops only when no station holds a tank and the manual queue is empty, so a batch still
        /// waiting for manual weighing keeps the system running.
        /// </summary>
        protected override void SystemStop()
        {
            try
            {
                if (ArrStation.Count((Station ic) => ic.Parameter.StationTank != 0) == 0 && ManualWorkOrderBatchs.Count == 0)
                {
                    base.SystemStop();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ConsoleGetData);
            }
        }

        /// <summary>
        /// Start handler for the operator dialog. It calls base.SystemRun, not this class's
        /// override, so WorkOrderStartCheck does not run again; nothing starts if no work order
        /// loads.
        /// </summary>
        private void fr()
        {
            if (GetWorkOrder())
            {
                base.SystemRun();
            }
        }
    }
}
