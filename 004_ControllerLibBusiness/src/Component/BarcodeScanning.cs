/*
 * Handles barcode scans arriving on a serial port. Each string is parsed, checked for duplicates
 * and mapped to a bucket number through MaterialBarcode, then turned into an alarm and a
 * ScanBarcodeComplete event. The outcome depends on how many tanks in the shared
 * TankShowAttributeModel array have BucketNoLock set, as counted by OpenDoubleBucketJudge. Codes
 * below 90 are bucket numbers, 91 to 96 are alarm codes shown by ShowALARM and written to the
 * alarm log, and adding 100 marks a barcode stored into a locked bucket. The isScanComplete flag
 * drops scans that arrive while one is still being handled.
 */
using RedisService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ControllerDAL;
using System.Collections;
using Common;
using ControllerModel;
using System.ComponentModel;
using System.Windows.Controls;
using NetRsDevice;
using System.IO.Ports;
using ControllerLib.Business.Model;
using System.Timers;

namespace ControllerLib.Business.Component
{
    public class BarcodeScanning
    {
        /// <summary>
        /// Receives the bucket number, or the alarm code when the scan was rejected, and whether
        /// that bucket should open.
        /// </summary>
        public delegate void ScanBarcodeCompleteEventArgs(int BucketNO, bool Open);
        public event ScanBarcodeCompleteEventArgs ScanBarcodeComplete;
        /// <summary>
        /// Raised only after a barcode has been stored into the single locked bucket.
        /// </summary>
        public event Action AddBarcodeComplete;
        NetRs232 netBarcode;

        System.Timers.Timer ScanBarcodeOKTimer;
        System.Timers.Timer ScanFlagOKTimer;
        System.Timers.Timer BucketNOTimer;
        System.Timers.Timer ScanTimeOutTimer;
        /// <summary>
        /// True while idle; netBarcode_DataReceived clears it during processing, and every exit
        /// path sets it back.
        /// </summary>
        private bool isScanComplete = true;

        MaterialBarcode mb;
        SysAlarmLog sal;
        ArrayList arrLog = null;
        /// <summary>
        /// Shared with the caller by reference, so BucketNoLock values the caller changes later are
        /// seen on the next scan.
        /// </summary>
        TankShowAttributeModel[] _tankShowAttributes;
        Dictionary<string, string> _systemConfig;
        Dictionary<string, string> _loginUser;

        public BarcodeScanning(TankShowAttributeModel[] tankShowAttributes, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser)
        {
            // Both keys are needed; the connection string is formatted with DBIP and 15 as
            // arguments. Otherwise MaterialBarcode and SysAlarmLog use their parameterless
            // constructors.
            if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
            {
                mb = new MaterialBarcode(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                sal = new SysAlarmLog(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            }
            else
            {
                mb = new MaterialBarcode();
                sal = new SysAlarmLog();
            }

            _tankShowAttributes = tankShowAttributes;
            _systemConfig = systemConfig;
            _loginUser = loginUser;
            try
            {
                // ScanBarcodeCOM needs five comma-separated fields: port name, an integer, a
                // Parity number, an integer and a StopBits number. For example, "COM3,9600,0,8,1"
                // gives Parity.None and StopBits.One. Any other field count leaves netBarcode
                // null, so no scans arrive; a missing key or a non-numeric field is logged.
                string[] COMInfo = _systemConfig["ScanBarcodeCOM"].ToString().Split(',');
                if (COMInfo.Count() == 5)
                {
                    netBarcode = new NetRsDevice.NetRs232(COMInfo[0], int.Parse(COMInfo[1]), (Parity)int.Parse(COMInfo[2]), int.Parse(COMInfo[3]), (StopBits)int.Parse(COMInfo[4]));
                    netBarcode.DataReceived += netBarcode_DataReceived;
                    netBarcode.Open();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        public void netBarcode_DataReceived(object sender, string data)
        {
            try
            {
                // A scan arriving while another is in progress is only logged and dropped, never
                // queued.
                if (!isScanComplete)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("正在扫描验证中...{0}", data));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Barcode, "Barcode");
                    return;
                }
                isScanComplete = false;

                int OpenDoubleBucketFlag = 0;
                arrLog = new ArrayList();
                arrLog.Add(string.Format("条码{0}=====================================================================", data));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Barcode, "Barcode");
                // Returns 0 when no tank is locked, the locked tank's number when exactly one is,
                // and 100 when several are.
                OpenDoubleBucketFlag = OpenDoubleBucketJudge();

                int BarcodeVal = 0;
                MaterialBarcodeModel mbm;
                // BarcodeVal is the bucket number from ReBucketNo, 91 for a bad format, 93 for a
                // duplicate, or 0 if validation threw.
                BarcodeVal = IsValidBarcode(data, out mbm);

                bool IsOpen = false;
                if (OpenDoubleBucketFlag == 0)
                {
                    // With no locked tank, the bucket opens only for numbers 1 to 48. For example,
                    // 93 gives IsOpen false and alarm 93, while 5 opens bucket 5 without any
                    // alarm.
                    IsOpen = BarcodeVal > 0 && BarcodeVal <= 48;
                }
                else if (OpenDoubleBucketFlag == 100)
                {
                    // Several locked tanks reject every scan with alarm 96, whatever the barcode.
                    BarcodeVal = 96;
                }
                else
                {
                    // With one locked tank N, only a barcode mapped to bucket N is accepted. For
                    // example, N=5 stores it as "NO.05", sets BarcodeVal to 105 and leaves the
                    // bucket closed.
                    if (BarcodeVal == OpenDoubleBucketFlag)
                    {
                        mbm.BucketNo = string.Format("NO.{0:00}", BarcodeVal);
                        AddBarcodeToBucket(mbm);
                        BarcodeVal = 100 + OpenDoubleBucketFlag;
                        IsOpen = false;

                        if (AddBarcodeComplete != null)
                        {
                            AddBarcodeComplete();
                        }
                    }
                    else if (BarcodeVal > 90 && BarcodeVal < 95)
                    {
                    }
                    else
                    {
                        // Validation alarms 91 to 94 pass through unchanged; any other bucket
                        // number, or 0, becomes mismatch alarm 95.
                        BarcodeVal = 95;
                    }
                }

                // Values above 100 are shown as code 100, the stored-barcode message, and reported
                // with 100 subtracted. For example, 105 shows code 100 and raises
                // ScanBarcodeComplete(5, false).
                ShowALARM(BarcodeVal > 100 ? 100 : BarcodeVal, data);
                ScanBarcodeComplete(BarcodeVal < 100 ? BarcodeVal : BarcodeVal - 100, IsOpen);

                isScanComplete = true;
            }
            catch (Exception ex)
            {
                isScanComplete = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
            finally
            {
                isScanComplete = true;
            }
        }

        private int OpenDoubleBucketJudge()
        {
            int CompName = 0;
            try
            {
                int num = 0;
                int CNo = 0;
                // A null or empty array counts as no locked tank.
                if (_tankShowAttributes != null && _tankShowAttributes.Count() > 0)
                {
                    for (int index = 0; index < _tankShowAttributes.Count(); index++)
                    {
                        if (_tankShowAttributes[index].BucketNoLock)
                        {
                            num = num + 1;
                            CNo = _tankShowAttributes[index].TankNo;
                        }
                    }
                }
                if (num == 1)
                {
                    CompName = CNo;
                }
                else if (num == 0)
                {
                    CompName = 0;
                }
                else
                {
                    CompName = 100;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
            return CompName;
        }

        /// <summary>
        /// 判断条码格式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="mbm"></param>
        /// <returns></returns>
        private int IsValidBarcode(string data, out MaterialBarcodeModel mbm)
        {
            // mbm is always assigned, but its fields are filled only for a well-formed barcode
            // that is not a duplicate.
            mbm = new MaterialBarcodeModel();

            try
            {
                // Empty fields are removed before counting, so a record with a blank field falls
                // short of the nine required unless it has extra fields.
                string[] Barcodes = data.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (Barcodes.Count() == 9)
                {
                    int sendCount;
                    // Field 7 must parse as an integer count and field 5 as a double unit weight;
                    // field 6 is the barcode checked for duplicates.
                    bool sendCheck = int.TryParse(Barcodes[7], out sendCount);
                    double SingleWeight;
                    bool SingleWeightCheck = double.TryParse(Barcodes[5], out SingleWeight);
                    if (sendCheck && SingleWeightCheck)
                    {
                        // Any positive result from IsValidRepeBarcode counts as a repeat and maps
                        // to 93.
                        int BarcodeVal = mb.IsValidRepeBarcode(Barcodes[6]);
                        if (BarcodeVal > 0)
                            return 93;//条码重复
                        else
                        {
                            mbm.MaterialNo = Barcodes[0];
                            mbm.MaterialName = Barcodes[1];
                            mbm.MaterialType = Barcodes[2];
                            mbm.ProducedBatch = Barcodes[4];
                            mbm.UnitBarcodeWeight = (decimal?)SingleWeight;
                            mbm.Barcode = Barcodes[6];
                            mbm.BarcodeNum = sendCount;
                            mbm.ProducedTime = Barcodes[8];

                            // The bucket number from ReBucketNo is returned as is, so its range
                            // decides whether the scan opens a bucket, matches a lock or raises
                            // 95.
                            int BucketNo = mb.ReBucketNo(mbm.MaterialNo);
                            return BucketNo;
                        }
                    }
                    else
                        return 91;//格式非法
                }
                else
                    return 91;//格式非法
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                // 0 is neither a bucket in range nor an alarm code. With no lock it neither opens
                // nor alarms, and under a single lock it becomes 95.
                return 0;
            }
        }

        private int IsValidBarcodeold(string data)
        {
            int BarcodeVal = 0;
            try
            {
                BarcodeVal = mb.IsValidBarcode(data, _systemConfig);
            }
            catch (Exception ex)
            {
                BarcodeVal = 0;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
            return BarcodeVal;
        }

        private void AddBarcodeToBucket(MaterialBarcodeModel mbm)
        {
            try
            {
                // Exceptions are logged under LogType.Error and not rethrown, so the caller
                // continues and still raises AddBarcodeComplete.
                mb.AddBarcodeToBucket(mbm);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        private void AddBarcodeToBucket(string data)
        {
            try
            {
                MaterialBarcodeModel mbm = new MaterialBarcodeModel();
                mbm.Barcode = data;
                mbm.op1 = _loginUser["UserName"];
                mb.AddBarcodeToBucket(mbm, _systemConfig);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void ShowALARM(int AlarmCode, string data)
        {
            try
            {
                // Bucket numbers below 90 need no alarm, so nothing is shown or logged for them.
                if (AlarmCode < 90) return;

                // The work runs on a background thread. Each dialog is marshalled to the UI thread
                // with Dispatcher.Invoke, which waits for ShowDialog to return before the log
                // entry is written.
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        SysAlarmModel sa = new SysAlarmModel();
                        sa.AlarmNote = data;
                        sa.AlarmGroup = "E3";
                        sa.AlarmCode = AlarmCode.ToString();
                        // Codes 91 to 96 map in order to resources A0011 to A0016. Other codes
                        // from 90 to 99 show no dialog but are still logged, with no AlarmMsg.
                        switch (AlarmCode)
                        {
                            case 91:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "91: " + System.Windows.Application.Current.FindResource("A0011").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0011";
                                break;
                            case 92:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "92: " + System.Windows.Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0012";
                                break;
                            case 93:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "93: " + System.Windows.Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0013";
                                break;
                            case 94:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "94: " + System.Windows.Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0014";
                                break;
                            case 95:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "95: " + System.Windows.Application.Current.FindResource("A0015").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0015";
                                break;
                            case 96:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox("ALARM", "96: " + System.Windows.Application.Current.FindResource("A0016").ToString(), true).ShowDialog();
                                }));
                                sa.AlarmMsg = "A0016";
                                break;
                            // Code 100 reports a barcode stored into the locked bucket, with A0047
                            // as the title and the raw scan as the text, and it is not written to
                            // the alarm log.
                            case 100:
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new MsgBox.WMsgBox(System.Windows.Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                                }));
                                break;
                        }
                        if (AlarmCode < 100)
                            sal.AddAlarmLog(sa);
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
    }
}
