/*
 * Connects the Stations base logic to a PLC through one of two session types, chosen by
 * OpcServer.CommType. It turns PLC data changes into in-memory station, tank and system state, and
 * pushes pending setpoint changes back to the PLC. The constructor only opens the session. When
 * the connection reports success, the connect handler builds the handshakes, write groups,
 * countdowns and chunked subscriptions, then a starter thread launches three polling loops and
 * issues a reset. Each loop compares Write* values with the values last read and sends the
 * differences in one batch, gated by a counter that the matching write-completion handler clears.
 * Formula download and weight upload are PLC-initiated handshakes that retry on failure or
 * timeout.
 */
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Event.ReceiveEvent;
using Opc.Ua.Reference.Client.Handshake;
using RedisService.Client;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace ControllerLib.Business.Component
{
    public class StationsPLC : Stations
    {
        /// <summary>
        /// Assigned only when CommType is not 0. The CommType 0 session is built straight from
        /// OpcServer without it.
        /// </summary>
        OpcuaConfig OpcuaConfig;
        /// <summary>
        /// The single session shared by every handshake, group and subscription below. All of them
        /// are created in OpcuaSession_ConnectComplete, after this session reports a successful
        /// connection.
        /// </summary>
        IOpcuaSession OpcuaSession;
        /// <summary>
        /// PC-initiated handshakes. Their handshakeValue flags are not read here:
        /// DataChangeRealTimeSystemSubscription copies them from system handles 4011–4044, so these
        /// objects must exist before that subscription delivers data.
        /// </summary>
        IPCRequestHandshake PCRequestHandshakeIntoBarrel;
        IPCRequestHandshake PCRequestHandshakeFirstIntoBarrel;
        IPCRequestHandshake PCRequestHandshakeConveyor;
        IPCRequestHandshake PCRequestHandshakeRestart;
        /// <summary>
        /// PLC-initiated handshakes, exposed publicly. Their Start/Request/Receive/Complete flags
        /// are fed from system handles 4051–4064. Their event chain drives FormulaWrite and
        /// GetWeighing.
        /// </summary>
        public IPLCRepuestHandshake PLCRequestHandshakeFormula;
        public IPLCRepuestHandshake PLCRequestHandshakeDataUpload;
        /// <summary>
        /// FormulaWrite writes OpcuaGroupFormula. DountdownFormula acts as that write's timeout: if
        /// it elapses before the completion handler stops it, the formula is written again.
        /// </summary>
        IOpcuaGroup OpcuaGroupFormula; Dountdown DountdownFormula;
        /// <summary>
        /// GetWeighing reads OpcuaGroupDataUpload. DountdownWeighing plays the same timeout role
        /// for that read.
        /// </summary>
        IOpcuaGroup OpcuaGroupDataUpload; Dountdown DountdownWeighing;
        /// <summary>
        /// Both zero groups are built from the same "Zero" group definition. Zero writes true
        /// through one and CancelZero writes false through the other, so each keeps its own
        /// completion handler.
        /// </summary>
        IOpcuaGroup OpcGroupZero; IOpcuaGroup OpcGroupCancelZero;
        IOpcuaGroup OpcGroupReset;
        IOpcuaGroup OpcGroupPause;
        IOpcuaGroup OpcGroupOutBarrelFlag;
        IOpcuaGroup OpcGroupBarcodeBacketNo;
        IOpcuaGroup OpcGroupBarcodeOpenBucket;
        /// <summary>
        /// One subscription per chunk of items. The Init* methods fill these arrays with up to 100
        /// items per chunk, or all items in one chunk when CommType is 0.
        /// </summary>
        IOpcuaSubscription[] OpcuaAlarmScalesSubscription;
        IOpcuaSubscription[] OpcuaRealTimeBucketSubscription;
        /// <summary>
        /// Write group for tank setpoints. It is built from the filtered bucket items, and
        /// SetRealTimeBucket uses it for batched writes.
        /// </summary>
        IOpcuaGroup OpcGroupSetBucket;
        IOpcuaSubscription[] OpcuaRealTimeStationSubscription;
        IOpcuaGroup OpcGroupSetStation;
        IOpcuaSubscription[] OpcuaRealTimeSystemSubscription;
        /// <summary>
        /// OpcGroupRealTimeSystem is the write group for system outputs used by SetRealTimeSystem.
        /// DountdownBarcodeBacketNo, once started after a bucket-number write, triggers the write
        /// that puts the number back to 0.
        /// </summary>
        IOpcuaGroup OpcGroupRealTimeSystem; Dountdown DountdownBarcodeBacketNo;
        Dountdown DountdownBarcodeOpenBucket;
        /// <summary>
        /// Starter thread only. It spawns the three background polling threads, calls Reset and
        /// then ends.
        /// </summary>
        Thread thread;
        Thread threadRealTimeBucket;
        Thread threadRealTimeStation;
        Thread threadRealTimeSystem;
        /// <summary>
        /// Write gates for the three polling loops. SetRealTime* may start a write only when its
        /// counter is 0. A write-completion handler sets it to 0, and so does the loop itself after
        /// it climbs past 10.
        /// </summary>
        int RealTimeBucketNum = 1;
        int RealTimeStationNum = 1;
        int RealTimeSystemNum = 1;
        /// <summary>
        /// True means idle. Each flag is cleared when a formula write or weight read starts, and
        /// set again on completion or countdown timeout, so a second request arriving meanwhile is
        /// logged and dropped.
        /// </summary>
        bool isFormulaWrite = true;
        bool isWeighingRead = true;
        /// <summary>
        /// Shared log buffer. Many handlers on different threads reassign it before writing a log
        /// entry, so it holds no state that matters between calls.
        /// </summary>
        ArrayList arrLog;
        /// <summary>
        /// Passes every argument to the Stations base constructor, then starts connecting. Nothing
        /// else is initialised until the ConnectComplete event reports success.
        /// </summary>
        public StationsPLC(int Number, int Each, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, RedisDatabaseEx redis14, RedisDatabaseEx redis15, Dictionary<string, string> AlarmLanguage, Server OpcServer) : base(Number, Each, redisDbEx, redisTIEx, deviceService, systemConfig, loginUser, redis14, redis15, AlarmLanguage, OpcServer)
        {
            try
            {
                // CommType 0 uses the ZJSession type. Any other value uses OpcuaSession with an
                // OpcuaConfig built from the same server settings. The same branch decides
                // handshake and subscription types later.
                if (OpcServer.CommType == 0)
                {
                    OpcuaSession = new ZJSession(OpcServer);
                    // The handler is attached before Create, so a completion raised during or
                    // after Create still reaches it. Exceptions here are logged, leaving the
                    // instance without a working session.
                    OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    OpcuaSession.Create();
                }
                else
                {
                    OpcuaConfig = new OpcuaConfig(OpcServer);
                    OpcuaSession = new OpcuaSession(OpcuaConfig, OpcServer, "");
                    OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    OpcuaSession.Create();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Builds all PLC-facing objects once the session reports a connection. A false Status does
        /// nothing, so no groups, subscriptions or threads exist until a successful connect.
        /// </summary>
        private void OpcuaSession_ConnectComplete(bool Status)
        {
            try
            {
                if (Status)
                {
                    // Each PC-initiated handshake is bound to the server group whose Name matches.
                    // FirstOrDefault yields null when the group is absent, and that null is passed
                    // on to the handshake constructor.
                    if (OpcServer.CommType == 0)
                    {
                        PCRequestHandshakeIntoBarrel = new ZJPCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "IntoBarrel").FirstOrDefault());
                    }
                    else
                    {
                        PCRequestHandshakeIntoBarrel = new PCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "IntoBarrel").FirstOrDefault());
                    }
                    PCRequestHandshakeIntoBarrel.DeviceActionComplete += PCRequestHandshakeIntoBarrel_DeviceActionComplete;

                    if (OpcServer.CommType == 0)
                    {
                        PCRequestHandshakeFirstIntoBarrel = new ZJPCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "FirstIntoBarrel").FirstOrDefault());
                    }
                    else
                    {
                        PCRequestHandshakeFirstIntoBarrel = new PCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "FirstIntoBarrel").FirstOrDefault());
                    }
                    PCRequestHandshakeFirstIntoBarrel.DeviceActionComplete += PCRequestHandshakeFirstIntoBarrel_DeviceActionComplete;

                    if (OpcServer.CommType == 0)
                    {
                        PCRequestHandshakeConveyor = new ZJPCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "Conveyor").FirstOrDefault());
                    }
                    else
                    {
                        PCRequestHandshakeConveyor = new PCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "Conveyor").FirstOrDefault());
                    }

                    PCRequestHandshakeConveyor.DeviceActionComplete += PCRequestHandshakeConveyor_DeviceActionComplete;



                    if (OpcServer.CommType == 0)
                    {
                        PCRequestHandshakeRestart = new ZJPCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "Restart").FirstOrDefault());
                    }
                    else
                    {
                        PCRequestHandshakeRestart = new PCRequestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "Restart").FirstOrDefault());
                    }
                    PCRequestHandshakeRestart.DeviceActionComplete += PCRequestHandshakeRestart_DeviceActionComplete;

                    // Each command group gets its AsyncWriteComplete handler attached here. Those
                    // handlers carry the follow-up steps, such as Reset's completion starting the
                    // restart handshake.
                    OpcGroupPause = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "Pause").FirstOrDefault());
                    OpcGroupPause.AsyncWriteComplete += OpcGroupPause_AsyncWriteComplete;

                    OpcGroupReset = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "Reset").FirstOrDefault());
                    OpcGroupReset.AsyncWriteComplete += OpcGroupReset_AsyncWriteComplete;

                    OpcGroupZero = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "Zero").FirstOrDefault());
                    OpcGroupZero.AsyncWriteComplete += OpcGroupZero_AsyncWriteComplete;

                    // Built from the "Zero" group definition as well, giving a second group for
                    // the false write that follows zeroing.
                    OpcGroupCancelZero = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "Zero").FirstOrDefault());
                    OpcGroupCancelZero.AsyncWriteComplete += OpcGroupCancelZero_AsyncWriteComplete;

                    OpcGroupOutBarrelFlag = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "OutBarrelFlag").FirstOrDefault());
                    OpcGroupOutBarrelFlag.AsyncWriteComplete += OpcGroupOutBarrelFlag_AsyncWriteComplete;

                    OpcGroupBarcodeBacketNo = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "ScanBarcodeBucket").FirstOrDefault());
                    OpcGroupBarcodeBacketNo.AsyncWriteComplete += OpcGroupBarcodeBacketNo_AsyncWriteComplete;

                    // The two barcode countdowns time the resets of the bucket number and of the
                    // scan flag. Their TimeElapsedComplete handlers write the cleared values.
                    DountdownBarcodeBacketNo = new Dountdown(8);
                    DountdownBarcodeBacketNo.TimeElapsedComplete += DountdownBarcodeBacketNo_TimeElapsedComplete;

                    OpcGroupBarcodeOpenBucket = OpcuaSession.CreateGroup(OpcServer.Groups.Where(g => g.Name == "ScanBarcodeOK").FirstOrDefault());
                    OpcGroupBarcodeOpenBucket.AsyncWriteComplete += OpcGroupBarcodeOpenBucket_AsyncWriteComplete;

                    DountdownBarcodeOpenBucket = new Dountdown(2);
                    DountdownBarcodeOpenBucket.TimeElapsedComplete += DountdownBarcodeOpenBucket_TimeElapsedComplete;

                    // Order matters. The PLC handshakes and formula/upload groups are created
                    // before the subscriptions, because the system subscription handler
                    // dereferences every handshake object as soon as values arrive.
                    InitLoadHandshakeFormula();
                    InitLoadHandshakeDataUpload();

                    InitLoadFormula();
                    InitLoadDataUpload();

                    // Subscriptions start after the groups and handshakes they update. The polling
                    // thread starts last, since its loops use the write groups created by these
                    // Init methods.
                    InitAlarmSubscription();

                    InitOpcuaRealTimeBucketSubscription();
                    InitOpcuaRealTimeStationSubscription();
                    InitOpcuaRealTimeSystemSubscription();

                    // Runs on a separate thread so the session's connect callback returns without
                    // waiting for the polling loops to be started.
                    thread = new Thread(ThreadRealTime);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Launches the three polling loops as background threads, so they do not keep the process
        /// alive. It then calls Reset, whose write completion starts the restart handshake with
        /// handle 0.
        /// </summary>
        private void ThreadRealTime(object obj)
        {
            try
            {
                threadRealTimeBucket = new Thread(SetOpcuaRealTimeBucket) { IsBackground = true };
                threadRealTimeBucket.Start();

                threadRealTimeStation = new Thread(SetOpcuaRealTimeStation) { IsBackground = true };
                threadRealTimeStation.Start();

                threadRealTimeSystem = new Thread(SetOpcuaRealTimeSystem) { IsBackground = true };
                threadRealTimeSystem.Start();
                this.Reset();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #region 初始化订阅警报点位
        /// <summary>
        /// Subscribes to the first server group named "Alarm" with Num 1. If the server, the group
        /// or its Items are missing, no alarm subscription is created and the array stays null.
        /// </summary>
        private void InitAlarmSubscription()
        {
            try
            {
                if (OpcServer != null)
                {
                    var Groups = OpcServer.Groups.Where(n => n.Name == "Alarm" && n.Num == 1).FirstOrDefault();
                    if (Groups != null)
                    {
                        if (Groups.Items != null)
                        {
                            // Chunk size is all items for CommType 0, which gives one
                            // subscription, or 100 items otherwise. With zero items the loop body
                            // never runs, whatever the size.
                            int TotalNum = 0;
                            if (OpcServer.CommType == 0)
                            {
                                TotalNum = Groups.Items.Count;
                            }
                            else
                            {
                                TotalNum = 100;
                            }
                            var CarouselList = new List<List<Item>>();
                            int Num = TotalNum;
                            // Each chunk is Take(Num).Skip(i) with Num growing by TotalNum. With
                            // 250 items and size 100 this gives items 0–99, 100–199 and 200–249,
                            // so three subscriptions.
                            for (int i = 0; i < Groups.Items.Count; i += TotalNum)
                            {
                                CarouselList.Add(Groups.Items.Take(Num).Skip(i).ToList());
                                Num += TotalNum;
                            }
                            // One subscription per chunk, each delivering its changes to
                            // DataChangeAlarmSubscription.
                            OpcuaAlarmScalesSubscription = new IOpcuaSubscription[CarouselList.Count()];
                            for (int i = 0; i < OpcuaAlarmScalesSubscription.Length; i++)
                            {
                                if (OpcServer.CommType == 0)
                                {
                                    OpcuaAlarmScalesSubscription[i] = new ZJSubscription(this.OpcuaSession, CarouselList[i], "Alarm", DataChangeAlarmSubscription);
                                }
                                else
                                {
                                    OpcuaAlarmScalesSubscription[i] = new OpcuaSubscription(this.OpcuaSession, CarouselList[i], "Alarm", DataChangeAlarmSubscription);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Applies alarm-point changes. Items whose ResultID is false are skipped entirely. Each
        /// accepted item, whatever its handle, is also passed to AddAlarm after the switch.
        /// </summary>
        private void DataChangeAlarmSubscription(Item[] values, object requestHandle)
        {
            try
            {
                foreach (Item item in values)
                {
                    if (item.ResultID)
                    {
                        // Handles 5009 and 5018 update state and also raise an alarm change. 6000
                        // and 6001 only set the warning and caution outputs. Any other handle only
                        // raises an alarm change.
                        switch (item.ClientHandle)
                        {
                            case 5009:
                                // OutputState.BucketDetection is set from here. SetRealTimeSystem
                                // compares it with WriteOutputState.BucketDetection to decide
                                // whether handle 1100 needs writing.
                                OutputState.BucketDetection = (bool)item.Value;
                                AlarmMsg.AlarmChange(item);
                                break;
                            case 5018:
                                InputState.UnderPressure = (bool)item.Value;
                                AlarmMsg.AlarmChange(item);
                                break;
                            case 6000:
                                OutputState.WarningIndicator = (bool)item.Value;
                                break;
                            case 6001:
                                OutputState.CautionLight = (bool)item.Value;
                                break;
                            default:
                                AlarmMsg.AlarmChange(item);
                                break;
                        }
                        // Runs for every successful item, including 6000 and 6001, which skip
                        // AlarmMsg.AlarmChange.
                        AddAlarm(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion

        #region 初始化订阅实时料桶配置点位
        /// <summary>
        /// Subscribes to the tank setpoint and state points and creates the matching write group.
        /// Does nothing if RealTimeBucketGroup or its Items are null.
        /// </summary>
        private void InitOpcuaRealTimeBucketSubscription()
        {
            try
            {
                if (RealTimeBucketGroup != null)
                {
                    if (RealTimeBucketGroup.Items != null)
                    {
                        var CarouselList = new List<List<Item>>();
                        int TotalNum = 0;
                        // Keeps only items for non-empty scales. With Number 10, EmptyScaleNum 2
                        // and Each 3, items with ServerHandle up to 24 are kept. The same filtered
                        // list feeds both the subscriptions and OpcGroupSetBucket.
                        var RealTimeBucketItems = RealTimeBucketGroup.Items.Where(c => c.ServerHandle <= (this.Number - this.EmptyScaleNum) * this.Each).ToList();
                        if (OpcServer.CommType == 0)
                        {
                            TotalNum = RealTimeBucketItems.Count;
                        }
                        else
                        {
                            TotalNum = 100;
                        }
                        int Num = TotalNum;
                        // Same chunking as the alarm subscription: one chunk for CommType 0,
                        // otherwise blocks of 100 from the filtered list.
                        for (int i = 0; i < RealTimeBucketItems.Count; i += TotalNum)
                        {
                            CarouselList.Add(RealTimeBucketItems.Take(Num).Skip(i).ToList());
                            Num += TotalNum;
                        }
                        OpcuaRealTimeBucketSubscription = new IOpcuaSubscription[CarouselList.Count()];
                        for (int i = 0; i < OpcuaRealTimeBucketSubscription.Length; i++)
                        {
                            if (OpcServer.CommType == 0)
                            {
                                OpcuaRealTimeBucketSubscription[i] = new ZJSubscription(this.OpcuaSession, CarouselList[i], "RealTimeBucket", DataChangeRealTimeBucketSubscription);
                            }
                            else
                            {
                                OpcuaRealTimeBucketSubscription[i] = new OpcuaSubscription(this.OpcuaSession, CarouselList[i], "RealTimeBucket", DataChangeRealTimeBucketSubscription);
                            }
                        }
                        // The write group uses the same filtered items as the subscriptions, so
                        // writes address the same nodes that report back into ReadControlAddress.
                        OpcGroupSetBucket = OpcuaSession.CreateGroup(RealTimeBucketItems, "RealTimeBucket");
                        OpcGroupSetBucket.AsyncWriteComplete += OpcGroupSetBucket_AsyncWriteComplete;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Polling loop, roughly every 100 ms. It only ends if an exception escapes
        /// SetRealTimeBucket, which catches its own errors, or when the background thread stops
        /// with the process.
        /// </summary>
        private void SetOpcuaRealTimeBucket(object obj)
        {
            try
            {
                while (true)
                {
                    SetRealTimeBucket();
                    // The counter goes 1, 2, … 11, 0, 1 as seen by SetRealTimeBucket. So without a
                    // completion, a write slot reopens every 12 passes, about 1.2 s plus work
                    // time. A completion sets it to 0 sooner.
                    if (RealTimeBucketNum > 10)
                    {
                        RealTimeBucketNum = 0;
                    }
                    else
                    {
                        RealTimeBucketNum += 1;
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
            finally { }
        }

        /// <summary>
        /// Builds one batch of tank items whose desired value in WriteControlAddress differs from
        /// the last value read into ReadControlAddress. The batch is written only when the gate
        /// counter is 0.
        /// </summary>
        private void SetRealTimeBucket()
        {
            try
            {
                var ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long RequestTimestamp = (long)ts.TotalMilliseconds;
                List<Item> ItemList = new List<Item>();
                if (TankControls != null)
                {
                    foreach (TankControl tankControl in TankControls)
                    {
                        foreach (Device device in tankControl.Devices)
                        {
                            // Speed3Zero is not sent through the OPC group. It is written to the
                            // Redis hash H<device key>, field Value, as "1" or "0", on each pass
                            // while the read and write values differ.
                            switch (device.Name)
                            {
                                case "Speed3Zero":
                                    if (tankControl.ReadControlAddress.Speed3Zero != tankControl.WriteControlAddress.Speed3Zero)
                                        redisDbEx.UpdateHashValue(string.Format("H{0}", device.Key), "Value", (tankControl.WriteControlAddress.Speed3Zero ? "1" : "0"));
                                    break;
                            }
                        }
                        // Each tank item is matched by Name. A differing value is queued with the
                        // item's ClientHandle and NodeId, and the rest of the item definition is
                        // left out of the written Item.
                        foreach (Item item in tankControl.Items)
                        {
                            switch (item.Name)
                            {
                                case "BigRun":
                                    if (tankControl.ReadControlAddress.Run != tankControl.WriteControlAddress.Run)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.Run
                                        });
                                    }
                                    break;
                                case "SmallRun":
                                    if (tankControl.ReadControlAddress.SmallRun != tankControl.WriteControlAddress.SmallRun)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.SmallRun
                                        });
                                    }
                                    break;
                                case "Leakproof":
                                    if (tankControl.ReadControlAddress.Leakproof != tankControl.WriteControlAddress.Leakproof)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.Leakproof
                                        });
                                    }
                                    break;
                                case "InchRun":
                                    if (tankControl.ReadControlAddress.InchRun != tankControl.WriteControlAddress.InchRun)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.InchRun
                                        });
                                    }
                                    break;
                                case "Vibrate":
                                    if (tankControl.ReadControlAddress.Vibrate != tankControl.WriteControlAddress.Vibrate)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.Vibrate
                                        });
                                    }
                                    break;
                                case "FrequencyInchRun":
                                    if (tankControl.ReadControlAddress.FrequencyInchRun != tankControl.WriteControlAddress.FrequencyInchRun)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.FrequencyInchRun
                                        });
                                    }
                                    break;
                                case "VibrateON":
                                    if (tankControl.ReadControlAddress.VibrateON != tankControl.WriteControlAddress.VibrateON)
                                    {
                                        // Numeric setpoints are scaled up and floored. For
                                        // example, 12.57 with DecimalDigit 1 becomes 125. Byte 2
                                        // sends an int, any other Byte a short, matching how
                                        // DataChangeRealTimeBucketSubscription unboxes the value
                                        // read back.
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.VibrateON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.VibrateON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "VibrateOFF":
                                    if (tankControl.ReadControlAddress.VibrateOFF != tankControl.WriteControlAddress.VibrateOFF)
                                    {
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.VibrateOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.VibrateOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "InchON":
                                    if (tankControl.ReadControlAddress.InchON != tankControl.WriteControlAddress.InchON)
                                    {
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.InchON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.InchON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "InchOFF":
                                    if (tankControl.ReadControlAddress.InchOFF != tankControl.WriteControlAddress.InchOFF)
                                    {
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.InchOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.InchOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "FrequencyInchRunON":
                                    // Item name FrequencyInchRunON maps to the FrequencyON fields.
                                    // FrequencyInchRunOFF below maps to FrequencyOFF.
                                    if (tankControl.ReadControlAddress.FrequencyON != tankControl.WriteControlAddress.FrequencyON)
                                    {
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.FrequencyON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.FrequencyON * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "FrequencyInchRunOFF":
                                    if (tankControl.ReadControlAddress.FrequencyOFF != tankControl.WriteControlAddress.FrequencyOFF)
                                    {
                                        object a;
                                        if (item.Byte == 2)
                                        {
                                            a = (int)(Math.Floor(tankControl.WriteControlAddress.FrequencyOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        else
                                        {
                                            a = (short)(Math.Floor(tankControl.WriteControlAddress.FrequencyOFF * Math.Pow(10, item.DecimalDigit)));
                                        }
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = a
                                        });
                                    }
                                    break;
                                case "AlarmTimeOut":
                                    if (tankControl.ReadControlAddress.AlarmTimeOut != tankControl.WriteControlAddress.AlarmTimeOut)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.AlarmTimeOut
                                        });
                                    }
                                    break;
                                case "AlarmOverproof":
                                    if (tankControl.ReadControlAddress.AlarmOverproof != tankControl.WriteControlAddress.AlarmOverproof)
                                    {
                                        ItemList.Add(new Item
                                        {
                                            ClientHandle = item.ClientHandle,
                                            NodeId = item.NodeId,
                                            Value = tankControl.WriteControlAddress.AlarmOverproof
                                        });
                                    }
                                    break;
                            }
                        }
                    }
                    // An empty list means every tank matches what was last read, so nothing is
                    // sent and the counter is left alone.
                    if (ItemList.Count > 0)
                    {
                        // Setting the counter to 1 before writing keeps later passes from
                        // resending while this write is in flight.
                        // OpcGroupSetBucket_AsyncWriteComplete reopens the gate.
                        if (RealTimeBucketNum == 0)
                        {
                            RealTimeBucketNum = 1;
                            OpcGroupSetBucket.AsyncWrite(ItemList.ToArray(), 0);
                        }
                        else
                        {
                            // Skipping loses nothing. The list is rebuilt from the Read/Write
                            // differences on each pass, so any value still different is sent when
                            // a slot opens.
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #region 订阅料桶数据
        /// <summary>
        /// Applies tank point changes from the PLC into the state that SetRealTimeBucket compares
        /// against. The hundreds part of the handle selects the tank and the remainder selects the
        /// field.
        /// </summary>
        private void DataChangeRealTimeBucketSubscription(Item[] values, object requestHandle)
        {
            try
            {
                foreach (Item item in values)
                {
                    if (item.ResultID)
                    {
                        // For example, handle 316 gives tank 3 and code 16, and handle 1210 gives
                        // tank 12 and code 10. Tanks are matched by comparing TankNo and _TankNo
                        // as strings.
                        var _TankNo = item.ClientHandle / 100;
                        var _Code = item.ClientHandle % 100;
                        // Code 16 updates BucketNoLock on TankShowAttributes. Every other code
                        // goes to ReadControlAddress of the matching TankControl, and codes
                        // outside 1 and 3–15 are ignored there.
                        if (_Code == 16)
                        {
                            foreach (TankShowAttributeModel tankShowAttributeModel in TankShowAttributes)
                            {
                                if (tankShowAttributeModel != null)
                                {
                                    if (tankShowAttributeModel.TankNo.ToString() == _TankNo.ToString())
                                    {
                                        switch (_Code)
                                        {
                                            case 16:
                                                tankShowAttributeModel.BucketNoLock = (bool)item.Value;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (TankControl tankControl in TankControls)
                            {
                                if (tankControl != null)
                                {
                                    if (tankControl.TankNo.ToString() == _TankNo.ToString())
                                    {
                                        switch (_Code)
                                        {
                                            case 1:
                                                tankControl.ReadControlAddress.Run = (bool)item.Value;
                                                break;
                                            case 3:
                                                tankControl.ReadControlAddress.SmallRun = (bool)item.Value;
                                                break;
                                            case 4:
                                                tankControl.ReadControlAddress.Leakproof = (bool)item.Value;
                                                break;
                                            case 5:
                                                tankControl.ReadControlAddress.InchRun = (bool)item.Value;
                                                break;
                                            case 6:
                                                tankControl.ReadControlAddress.Vibrate = (bool)item.Value;
                                                break;
                                            case 7:
                                                tankControl.ReadControlAddress.FrequencyInchRun = (bool)item.Value;
                                                break;
                                            case 8:
                                                tankControl.ReadControlAddress.AlarmOverproof = (bool)item.Value;
                                                break;
                                            case 9:
                                                tankControl.ReadControlAddress.AlarmTimeOut = (bool)item.Value;
                                                break;
                                            case 10:
                                                if (item.Byte == 2)
                                                {
                                                    // Raw value divided by 10^DecimalDigit: raw 125 with
                                                    // DecimalDigit 1 gives 12.5. The unbox to int or
                                                    // short must match the boxed type, or the cast
                                                    // throws and the rest of this batch is skipped by
                                                    // the catch.
                                                    tankControl.ReadControlAddress.VibrateON = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.VibrateON = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                            case 11:
                                                if (item.Byte == 2)
                                                {
                                                    tankControl.ReadControlAddress.VibrateOFF = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.VibrateOFF = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                            case 12:
                                                if (item.Byte == 2)
                                                {
                                                    tankControl.ReadControlAddress.InchON = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.InchON = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                            case 13:
                                                if (item.Byte == 2)
                                                {
                                                    tankControl.ReadControlAddress.InchOFF = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.InchOFF = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                            case 14:
                                                if (item.Byte == 2)
                                                {
                                                    tankControl.ReadControlAddress.FrequencyON = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.FrequencyON = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                            case 15:
                                                if (item.Byte == 2)
                                                {
                                                    tankControl.ReadControlAddress.FrequencyOFF = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                else
                                                {
                                                    tankControl.ReadControlAddress.FrequencyOFF = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion

        /// <summary>
        /// Reopens the write gate so the next SetRealTimeBucket pass may send remaining
        /// differences. It does so whatever the result of the write.
        /// </summary>
        private void OpcGroupSetBucket_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            RealTimeBucketNum = 0;
        }
        #endregion

        #region 初始化订阅实时站台配置点位
        /// <summary>
        /// Subscribes to the station points and creates the station write group. Does nothing if
        /// RealTimeStationGroup or its Items are null. Unlike the bucket version, nothing is
        /// filtered by empty scales.
        /// </summary>
        private void InitOpcuaRealTimeStationSubscription()
        {
            try
            {
                if (RealTimeStationGroup != null)
                {
                    if (RealTimeStationGroup.Items != null)
                    {
                        var CarouselList = new List<List<Item>>();
                        int TotalNum = 0;
                        if (OpcServer.CommType == 0)
                        {
                            TotalNum = RealTimeStationGroup.Items.Count;
                        }
                        else
                        {
                            TotalNum = 100;
                        }
                        int Num = TotalNum;
                        for (int i = 0; i < RealTimeStationGroup.Items.Count; i += TotalNum)
                        {
                            CarouselList.Add(RealTimeStationGroup.Items.Take(Num).Skip(i).ToList());
                            Num += TotalNum;
                        }
                        OpcuaRealTimeStationSubscription = new IOpcuaSubscription[CarouselList.Count()];
                        for (int i = 0; i < OpcuaRealTimeStationSubscription.Length; i++)
                        {
                            if (OpcServer.CommType == 0)
                            {
                                OpcuaRealTimeStationSubscription[i] = new ZJSubscription(this.OpcuaSession, CarouselList[i], "RealTimeStation", DataChangeRealTimeStationSubscription);
                            }
                            else
                            {
                                OpcuaRealTimeStationSubscription[i] = new OpcuaSubscription(this.OpcuaSession, CarouselList[i], "RealTimeStation", DataChangeRealTimeStationSubscription);
                            }
                        }
                        // The write group is created from the result of XMLConvert.DeepCopy, not
                        // from RealTimeStationGroup itself.
                        var group = XMLConvert.DeepCopy(RealTimeStationGroup);
                        OpcGroupSetStation = OpcuaSession.CreateGroup(group);
                        OpcGroupSetStation.AsyncWriteComplete += OpcGroupSetStation_AsyncWriteComplete;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// Station polling loop. It uses the same 100 ms pace and the same 1…11, 0 counter cycle as
        /// the bucket loop.
        /// </summary>
        private void SetOpcuaRealTimeStation(object obj)
        {
            try
            {
                while (true)
                {
                    SetRealTimeStation();
                    if (RealTimeStationNum > 10)
                    {
                        RealTimeStationNum = 0;
                    }
                    else
                    {
                        RealTimeStationNum += 1;
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
            finally { }
        }
        /// <summary>
        /// Sends station-level differences. The frequency goes through Redis, the device flag
        /// through Redis, and ReweighingOverproof through a gated OPC write. Stations marked
        /// EmptyScale are skipped.
        /// </summary>
        private void SetRealTimeStation()
        {
            try
            {
                if (StationParameters != null)
                {
                    var ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long RequestTimestamp = (long)ts.TotalMilliseconds;
                    List<Item> ItemList = new List<Item>();
                    foreach (StationParameter stationParameter in StationParameters)
                    {
                        // Empty-scale stations are neither written nor, in the subscription
                        // handler, updated.
                        if (!stationParameter.EmptyScale)
                        {
                            if (stationParameter.Frequency != stationParameter.WriteStationAttribute.Frequency)
                            {
                                // Frequency is stored ×100 as text: 12.5 becomes "1250" in field
                                // NewValue of key HI_<Number>_HZ. This repeats on each pass while
                                // Frequency differs from WriteStationAttribute.Frequency.
                                redisTIEx.UpdateHashValue(string.Format("HI_{0}_HZ", stationParameter.Number), "NewValue", (stationParameter.WriteStationAttribute.Frequency * 100).ToString());
                            }
                            foreach (Device device in stationParameter.Devices)
                            {
                                switch (device.Name)
                                {
                                    case "FrequencyCommunicationAnomaly":
                                        // FrequencyCommunicationAnomaly is mirrored to Redis like
                                        // Speed3Zero, as "1" or "0" under H<device key>.
                                        if (stationParameter.ReadStationAttribute.FrequencyCommunicationAnomaly != stationParameter.WriteStationAttribute.FrequencyCommunicationAnomaly)
                                            redisDbEx.UpdateHashValue(string.Format("H{0}", device.Key), "Value", (stationParameter.WriteStationAttribute.FrequencyCommunicationAnomaly ? "1" : "0"));
                                        break;
                                }
                            }

                            foreach (Item item in stationParameter.Items)
                            {
                                switch (item.Name)
                                {
                                    case "ReviewOverproof":
                                        // Item name ReviewOverproof maps to the
                                        // ReweighingOverproof fields.
                                        if (stationParameter.ReadStationAttribute.ReweighingOverproof != stationParameter.WriteStationAttribute.ReweighingOverproof)
                                        {
                                            ItemList.Add(new Item
                                            {
                                                ClientHandle = item.ClientHandle,
                                                NodeId = item.NodeId,
                                                Value = stationParameter.WriteStationAttribute.ReweighingOverproof
                                            });
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // Same gating as the bucket loop. The write starts only when
                    // RealTimeStationNum is 0, and differences still pending are rebuilt on later
                    // passes.
                    if (ItemList.Count > 0)
                    {
                        if (RealTimeStationNum == 0)
                        {
                            RealTimeStationNum = 1;
                            OpcGroupSetStation.AsyncWrite(ItemList.ToArray(), 0);
                        }
                        else
                        {
                            return;
                            
                        }
                       
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #region 订阅站台数据
        /// <summary>
        /// Applies station point changes. Only successful items are used, and only stations not
        /// marked EmptyScale are updated.
        /// </summary>
        private void DataChangeRealTimeStationSubscription(Item[] values, object requestHandle)
        {
            try
            {
                foreach (Item item in values)
                {
                    if (item.ResultID)
                    {
                        // Here the hundreds part selects the field and the remainder is matched
                        // against stationParameter.Number as text. Handle 203 sets
                        // ReweighingOverproof on station 3, and handle 103 sets Steady on station
                        // 3.
                        var _Station = item.ClientHandle / 100;
                        var _Code = item.ClientHandle % 100;
                        if (StationParameters != null)
                        {
                            foreach (StationParameter stationParameter in StationParameters)
                            {
                                if (!stationParameter.EmptyScale)
                                {
                                    if (stationParameter.Number.ToString() == _Code.ToString())
                                    {
                                        switch (_Station)
                                        {
                                            case 1:
                                                stationParameter.Steady = (bool)item.Value;
                                                break;
                                            case 2:
                                                stationParameter.ReadStationAttribute.ReweighingOverproof = (bool)item.Value;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion

        /// <summary>
        /// Reopens the station write gate, whatever the result of the write.
        /// </summary>
        private void OpcGroupSetStation_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            RealTimeStationNum = 0;
        }
        #endregion

        #region 初始化订阅实时系统配置点位
        /// <summary>
        /// Subscribes to the first server group named "RealTimeSystem" with Num 1 and creates its
        /// write group. If the group is missing, OpcGroupRealTimeSystem stays null.
        /// </summary>
        private void InitOpcuaRealTimeSystemSubscription()
        {
            try
            {
                if (OpcServer != null)
                {
                    var Groups = OpcServer.Groups.Where(n => n.Name == "RealTimeSystem" && n.Num == 1).FirstOrDefault();
                    if (Groups != null)
                    {
                        if (Groups.Items != null)
                        {
                            var CarouselList = new List<List<Item>>();
                            int TotalNum = 0;
                            if (OpcServer.CommType == 0)
                            {
                                TotalNum = Groups.Items.Count;
                            }
                            else
                            {
                                TotalNum = 100;
                            }
                            int Num = TotalNum;
                            for (int i = 0; i < Groups.Items.Count; i += TotalNum)
                            {
                                CarouselList.Add(Groups.Items.Take(Num).Skip(i).ToList());
                                Num += TotalNum;
                            }
                            OpcuaRealTimeSystemSubscription = new IOpcuaSubscription[CarouselList.Count()];
                            for (int i = 0; i < OpcuaRealTimeSystemSubscription.Length; i++)
                            {
                                if (OpcServer.CommType == 0)
                                {
                                    OpcuaRealTimeSystemSubscription[i] = new ZJSubscription(this.OpcuaSession, CarouselList[i], "RealTimeSystem", DataChangeRealTimeSystemSubscription);
                                }
                                else
                                {
                                    OpcuaRealTimeSystemSubscription[i] = new OpcuaSubscription(this.OpcuaSession, CarouselList[i], "RealTimeSystem", DataChangeRealTimeSystemSubscription);
                                }
                            }
                            // The write group is built from the result of XMLConvert.DeepCopy of
                            // the group definition, not from the definition itself.
                            var group = XMLConvert.DeepCopy(Groups);
                            OpcGroupRealTimeSystem = OpcuaSession.CreateGroup(group);
                            OpcGroupRealTimeSystem.AsyncWriteComplete += OpcGroupRealTimeSystem_AsyncWriteComplete;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// System polling loop, paced and gated like the bucket and station loops.
        /// </summary>
        private void SetOpcuaRealTimeSystem(object obj)
        {
            try
            {
                while (true)
                {
                    SetRealTimeSystem();
                    if (RealTimeSystemNum > 10)
                    {
                        RealTimeSystemNum = 0;
                    }
                    else
                    {
                        RealTimeSystemNum += 1;
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
            finally { }
        }
        /// <summary>
        /// Compares four outputs of WriteOutputState with the OutputState last reported by the PLC,
        /// and queues the differing ones by ClientHandle. If OpcGroupRealTimeSystem is null, the
        /// exception is caught and logged on each pass.
        /// </summary>
        private void SetRealTimeSystem()
        {
            try
            {
                List<Item> ItemList = new List<Item>();
                foreach (Item item in OpcGroupRealTimeSystem.Items)
                {
                    switch (item.ClientHandle)
                    {
                        // Handles 1001, 1005, 1100 and 2033 are the writable outputs here.
                        // OutputState for 1001, 1005 and 2033 comes from the system subscription,
                        // and for 1100 from the alarm handle 5009.
                        case 1001:
                            if (WriteOutputState.UpDown != this.OutputState.UpDown)
                            {
                                ItemList.Add(new Item
                                {
                                    NodeId = item.NodeId,
                                    ClientHandle = item.ClientHandle,
                                    Value = WriteOutputState.UpDown
                                });
                            }
                            break;
                        case 1005:
                            if (WriteOutputState.WeightConfirmIndicate != this.OutputState.WeightConfirmIndicate)
                            {
                                ItemList.Add(new Item
                                {
                                    NodeId = item.NodeId,
                                    ClientHandle = item.ClientHandle,
                                    Value = WriteOutputState.WeightConfirmIndicate
                                });
                            }
                            break;
                        case 1100:
                            if (WriteOutputState.BucketDetection != this.OutputState.BucketDetection)
                            {
                                ItemList.Add(new Item
                                {
                                    NodeId = item.NodeId,
                                    ClientHandle = item.ClientHandle,
                                    Value = WriteOutputState.BucketDetection
                                });
                            }
                            break;
                        case 2033:
                            if (WriteOutputState.CheckUpDown != this.OutputState.CheckUpDown)
                            {
                                ItemList.Add(new Item
                                {
                                    NodeId = item.NodeId,
                                    ClientHandle = item.ClientHandle,
                                    Value = WriteOutputState.CheckUpDown
                                });
                            }
                            break;

                    }
                }
                // Same counter gate: only one batch is in flight until
                // OpcGroupRealTimeSystem_AsyncWriteComplete sets RealTimeSystemNum back to 0.
                if (ItemList.Count > 0)
                {
                    if (RealTimeSystemNum == 0)
                    {
                        RealTimeSystemNum = 1;
                        OpcGroupRealTimeSystem.AsyncWrite(ItemList.ToArray(), 0);
                    }
                    else
                    {
                        return;

                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #region 订阅系统数据
        /// <summary>
        /// Maps system points by ClientHandle into SystemState, InputState, OutputState, the
        /// total-check weight and the handshake flags. It has no try/catch, so a failed unbox ends
        /// the batch and the exception goes back to the subscription that called it.
        /// </summary>
        private void DataChangeRealTimeSystemSubscription(Item[] values, object requestHandle)
        {
            foreach (Item item in values)
            {
                if (item.ResultID)
                {
                    switch (item.ClientHandle)
                    {
                        case 0:
                            this.SystemState.Error = (bool)item.Value;
                            break;
                        // Handle 1 is the total-check weight, scaled like the other numeric
                        // points: raw 4012 with DecimalDigit 1 gives 401.2.
                        case 1:
                            if (item.Byte == 2)
                            {
                                TotalCheckStationParameter.Weight = double.Parse(((int)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                            }
                            else
                            {
                                TotalCheckStationParameter.Weight = double.Parse(((short)item.Value / Math.Pow(10, item.DecimalDigit)).ToString());
                            }
                            break;
                        case 1004:
                            this.OutputState.ConveyerRun = (bool)item.Value;
                            break;
                        case 1001:
                            this.OutputState.UpDown = (bool)item.Value;
                            break;
                        case 1002:
                            this.OutputState.DebugLockingValve = (bool)item.Value;
                            break;
                        case 1003:
                            this.OutputState.ConveyerValve = (bool)item.Value;
                            break;
                        case 1005:
                            this.OutputState.WeightConfirmIndicate = (bool)item.Value;
                            break;
                        // The emergency-stop value is kept in both SystemState and InputState.
                        case 2001:
                            this.SystemState.Scram = (bool)item.Value;
                            InputState.Scram = this.SystemState.Scram;
                            break;
                        case 2002:
                            InputState.ReleaseAlarm = (bool)item.Value;
                            break;
                        case 2006:
                            InputState.InPlaceSensor = (bool)item.Value;
                            break;
                        case 2007:
                            InputState.RiseConfirm = (bool)item.Value;
                            break;
                        case 2008:
                            InputState.DeclineConfirm = (bool)item.Value;
                            break;
                        case 2009:
                            InputState.DebugLockingSensor = (bool)item.Value;
                            break;
                        case 2010:
                            InputState.DebugPassConfirm = (bool)item.Value;
                            break;
                        case 2016:
                            InputState.OutputBarrelHeapSensor = (bool)item.Value;
                            break;
                        case 2017:
                            InputState.DebugHeapSensor = (bool)item.Value;
                            break;
                        // Handles 2019 and 2020 also set the Value of SmallWeightConfirm and
                        // ManualPrintBarcode, besides the InputState flags.
                        case 2019:
                            InputState.SmallWeightConfirm = (bool)item.Value;
                            SmallWeightConfirm.Value = (bool)item.Value;
                            break;
                        case 2020:
                            InputState.PrintBarcode = (bool)item.Value;
                            ManualPrintBarcode.Value = (bool)item.Value;
                            break;
                        case 2021:
                            // RemoveAlarm runs only on a false-to-true edge. The stored flag is
                            // updated afterwards, so a value that stays true does not repeat the
                            // call.
                            bool _RemoveAlarm = (bool)item.Value;
                            if (_RemoveAlarm && !InputState.RemoveAlarm)
                            {
                                RemoveAlarm();
                            }
                            InputState.RemoveAlarm = _RemoveAlarm;
                            break;
                        case 2022:
                            InputState.Pause = (bool)item.Value;
                            this.SystemState.Pause = (bool)item.Value;
                            break;
                        case 2031:
                            InputState.CheckRiseConfirm = (bool)item.Value;
                            break;
                        case 2032:
                            InputState.CheckDeclineConfirm = (bool)item.Value;
                            break;
                        case 2033:
                            this.OutputState.CheckUpDown = (bool)item.Value;
                            break;
                        // Handles 40x1–40x4 mirror Start, Request, Receive and Complete of one
                        // handshake, and the tens digit chooses which: 1 Restart, 2 IntoBarrel, 3
                        // FirstIntoBarrel, 4 Conveyor, 5 Formula, 6 DataUpload.
                        case 4011:
                            PCRequestHandshakeRestart.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4012:
                            PCRequestHandshakeRestart.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4013:
                            PCRequestHandshakeRestart.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4014:
                            PCRequestHandshakeRestart.handshakeValue.Complete = (bool)item.Value;
                            break;
                        case 4021:
                            PCRequestHandshakeIntoBarrel.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4022:
                            PCRequestHandshakeIntoBarrel.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4023:
                            PCRequestHandshakeIntoBarrel.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4024:
                            PCRequestHandshakeIntoBarrel.handshakeValue.Complete = (bool)item.Value;
                            break;
                        case 4031:
                            PCRequestHandshakeFirstIntoBarrel.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4032:
                            PCRequestHandshakeFirstIntoBarrel.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4033:
                            PCRequestHandshakeFirstIntoBarrel.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4034:
                            PCRequestHandshakeFirstIntoBarrel.handshakeValue.Complete = (bool)item.Value;
                            break;
                        case 4041:
                            PCRequestHandshakeConveyor.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4042:
                            PCRequestHandshakeConveyor.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4043:
                            PCRequestHandshakeConveyor.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4044:
                            PCRequestHandshakeConveyor.handshakeValue.Complete = (bool)item.Value;
                            break;
                        case 4051:
                            PLCRequestHandshakeFormula.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4052:
                            PLCRequestHandshakeFormula.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4053:
                            PLCRequestHandshakeFormula.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4054:
                            PLCRequestHandshakeFormula.handshakeValue.Complete = (bool)item.Value;
                            break;
                        case 4061:
                            PLCRequestHandshakeDataUpload.handshakeValue.Start = (bool)item.Value;
                            break;
                        case 4062:
                            PLCRequestHandshakeDataUpload.handshakeValue.Request = (bool)item.Value;
                            break;
                        case 4063:
                            PLCRequestHandshakeDataUpload.handshakeValue.Receive = (bool)item.Value;
                            break;
                        case 4064:
                            PLCRequestHandshakeDataUpload.handshakeValue.Complete = (bool)item.Value;
                            break;

                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Reopens the system write gate, whatever the result of the write.
        /// </summary>
        private void OpcGroupRealTimeSystem_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            RealTimeSystemNum = 0;
        }
        #endregion

        /// <summary>
        /// Runs the base bookkeeping first, then starts the PC-to-PLC restart handshake. The handle
        /// comes back as requestHandle in PCRequestHandshakeRestart_DeviceActionComplete.
        /// </summary>
        protected override void HandshakeRestart(int handle)
        {
            try
            {
                base.HandshakeRestart(handle);
                PCRequestHandshakeRestart.DeviceAction(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Ends a restart handshake by passing the original int handle to RestartComplete. A
        /// requestHandle that is not a boxed int throws, and the catch logs it.
        /// </summary>
        private void PCRequestHandshakeRestart_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                RestartComplete(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// Same pattern as HandshakeRestart, for the conveyor handshake.
        /// OpcGroupOutBarrelFlag_AsyncWriteComplete calls it with the decoded flag value.
        /// </summary>
        protected override void HandshakeConveyor(int handle)
        {
            try
            {
                base.HandshakeConveyor(handle);
                PCRequestHandshakeConveyor.DeviceAction(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        private void PCRequestHandshakeConveyor_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                ConveyorComplete(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Same pattern for the into-barrel handshake. It is reached from the out-barrel flag write
        /// when the next station is not the conveyor.
        /// </summary>
        protected override void HandshakeIntoBarrel(int handle)
        {
            try
            {
                base.HandshakeIntoBarrel(handle);
                PCRequestHandshakeIntoBarrel.DeviceAction(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        private void PCRequestHandshakeIntoBarrel_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                IntoBarrelComplete(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Same pattern for the first-into-barrel handshake. Its completion calls
        /// FirstIntoBarrelComplete with the same handle.
        /// </summary>
        protected override void HandshakeFirstIntoBarrel(int handle)
        {
            try
            {
                base.HandshakeFirstIntoBarrel(handle);
                PCRequestHandshakeFirstIntoBarrel.DeviceAction(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        private void PCRequestHandshakeFirstIntoBarrel_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                FirstIntoBarrelComplete(handle);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #region 取消归零
        /// <summary>
        /// Clears zeroing. Every item's Value is set to false, but only items with ClientHandle up
        /// to Number − EmptyScaleNum are written. With Number 8 and EmptyScaleNum 2, handles 1–6
        /// are written.
        /// </summary>
        protected override void CancelZero()
        {
            try
            {
                OpcGroupCancelZero.Items.ForEach(ia => ia.Value = false);
                OpcGroupCancelZero.AsyncWrite(OpcGroupCancelZero.Items.Where(c => c.ClientHandle <= this.Number - this.EmptyScaleNum).ToArray(), 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// Logs that the cancel finished, then reports it to the base through CancelZeroComplete.
        /// It does not check per-item results.
        /// </summary>
        private void OpcGroupCancelZero_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add($"执行归零取消完成");
                new Log().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Station");
                CancelZeroComplete();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion

        #region 归零
        /// <summary>
        /// Starts zeroing by writing true to the scales that are not empty, using the same
        /// ClientHandle filter as CancelZero. Its completion schedules the cancel.
        /// </summary>
        protected override void Zero()
        {
            try
            {
                OpcGroupZero.Items.ForEach(ia => ia.Value = true);
                OpcGroupZero.AsyncWrite(OpcGroupZero.Items.Where(c => c.ClientHandle <= this.Number - this.EmptyScaleNum).ToArray(), 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// After the zero write completes, it waits 5 × 500 ms = 2.5 s on a BackgroundWorker,
        /// logging each step, and then calls CancelZero. The true state is held for about that long
        /// before being cleared.
        /// </summary>
        private void OpcGroupZero_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add($"所有磅秤归零点位写入成功");
                arrLog.Add($"执行2.5s延时");
                new Log().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Station");
                using (BackgroundWorker bg = new BackgroundWorker())
                {
                    bg.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            int i = 0;
                            while (i < 5)
                            {
                                i++;
                                Thread.Sleep(500);
                                ArrayList countdownLog = new ArrayList();
                                countdownLog.Add($"归零倒计时500ms * {i}");
                                new Log().WriteReadmeLog(countdownLog, Log.LogType.KeyEvent, "Zero");
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
                        }
                    };
                    // Runs after the 2.5 s loop, including when that loop caught an exception, so
                    // CancelZero is still attempted.
                    bg.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        ArrayList delayLog = new ArrayList();
                        delayLog.Add($"2.5s延时时间到");
                        delayLog.Add($"执行归零取消");
                        new Log().WriteReadmeLog(delayLog, Log.LogType.KeyEvent, "Station");
                        this.CancelZero();
                        bg.Dispose();
                    };
                    bg.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion


        #region 料桶流转
        /// <summary>
        /// Writes the bucket number to every item of the group, as int for Byte 2 or as short
        /// otherwise. The request handle carries Open as 1 or 0 into the completion handler.
        /// </summary>
        protected override void BarcodeBucketNo(int BucketNo, bool Open)
        {
            try
            {
                base.BarcodeBucketNo(BucketNo, Open);
                foreach (var item in OpcGroupBarcodeBacketNo.Items)
                {
                    if (item.Byte == 2)
                    {
                        item.Value = BucketNo;
                    }
                    else
                    {
                        item.Value = (short)BucketNo;
                    }
                }
                // Handle 1 means a scan flag must follow. Handle 0 means the number only. Handle
                // 100 is used by the reset write, so the completion handler can tell the three
                // apart.
                OpcGroupBarcodeBacketNo.AsyncWrite(OpcGroupBarcodeBacketNo.Items.ToArray(), Open ? 1 : 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Dispatches on the handle set by the writer. 0 starts the reset countdown. 1 also starts
        /// it and sets the scan flag. Any other value, in practice 100, only logs the finished
        /// reset.
        /// </summary>
        private void OpcGroupBarcodeBacketNo_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                if (handle == 0)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add($"扫描成功，写入桶号完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                    DountdownBarcodeBacketNo.Start();
                }
                else if (handle == 1)
                {
                    // With Open set, the open-bucket flag goes true through its own group, with
                    // handle 1. That group's completion then starts the flag's reset countdown.
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add($"扫描成功，写入桶号完成 ,写入扫描旗标");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                    DountdownBarcodeBacketNo.Start();
                    OpcGroupBarcodeOpenBucket.Items.ForEach(v => v.Value = true);
                    OpcGroupBarcodeOpenBucket.AsyncWrite(OpcGroupBarcodeOpenBucket.Items.ToArray(), 1);
                }
                else
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add($"桶号复位完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                }
               
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// When the bucket-number countdown elapses, it writes 0 to every item with handle 100, so
        /// the completion handler logs a reset instead of starting another countdown.
        /// </summary>
        private void DountdownBarcodeBacketNo_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add($"桶号复位时间到，开始复位桶号");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                foreach (var item in OpcGroupBarcodeBacketNo.Items)
                {
                    if (item.Byte == 2)
                    {
                        item.Value = 0;
                    }
                    else
                    {
                        item.Value = (short)0;
                    }
                }
                OpcGroupBarcodeBacketNo.AsyncWrite(OpcGroupBarcodeBacketNo.Items.ToArray(), 100);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }



        /// <summary>
        /// Handle 1 marks the flag set, and the flag's reset countdown is started. Any other
        /// handle, here the 0 used by the reset write, only logs.
        /// </summary>
        private void OpcGroupBarcodeOpenBucket_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                var handle = (int)requestHandle;
                if (handle == 1)
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add($"扫描旗标写入成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                    DountdownBarcodeOpenBucket.Start();
                }
                else
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add($"扫描旗标复位成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Clears the open-bucket flag when its countdown elapses. Handle 0 keeps the completion
        /// from restarting the countdown.
        /// </summary>
        private void DountdownBarcodeOpenBucket_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add($"扫描旗标复位时间到，开始复位扫描旗标");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "Barcode");
                OpcGroupBarcodeOpenBucket.Items.ForEach(v => v.Value = false);
                OpcGroupBarcodeOpenBucket.AsyncWrite(OpcGroupBarcodeOpenBucket.Items.ToArray(), 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        #endregion

        #region 出桶
        /// <summary>
        /// Runs the base step, then writes the flag to the PLC. The write's completion continues
        /// with the conveyor or into-barrel handshake.
        /// </summary>
        protected override void OutBarrelFlag(StationEnum NextBarrel, int Flag)
        {
            base.OutBarrelFlag(NextBarrel, Flag);
            WriteOutBarrelFlag(NextBarrel, Flag);
        }

        /// <summary>
        /// Writes Flag to every item, as int or short by Byte. The request handle packs the
        /// destination and the flag: Conveyor adds 0 and anything else adds 10. NextBarrel
        /// IntoBarrel with Flag 3 gives handle 13.
        /// </summary>
        private void WriteOutBarrelFlag(StationEnum NextBarrel, int Flag)
        {
            try
            {
                foreach (var item in OpcGroupOutBarrelFlag.Items)
                {
                    if (item.Byte == 2)
                    {
                        item.Value = Flag;
                    }
                    else
                    {
                        item.Value = (short)Flag;
                    }
                }
                OpcGroupOutBarrelFlag.AsyncWrite(OpcGroupOutBarrelFlag.Items.ToArray(), (NextBarrel == StationEnum.Conveyor ? 0 : 10) + Flag);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// A failed item only logs the first item's status code. The handshake below still starts
        /// even when the write failed.
        /// </summary>
        private void OpcGroupOutBarrelFlag_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues.Count(r => !r.ResultID) == 0)
                {
                }
                else
                {
                    ArrayList arrLog = new ArrayList();
                    arrLog.Add(ItemValues[0].StatusCode);
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.KeyEvent, "OutFlag");
                }

                // Unpacks the writer's handle: 13 gives Station 1 and Value 3, which starts
                // HandshakeIntoBarrel(3). This round-trips only for Flag 0–9, since a larger flag
                // spills into the tens digit.
                var handle = (int)requestHandle;
                var Station = handle / 10;
                var Value = handle % 10;
                switch (Station)
                {
                    case 0:
                        HandshakeConveyor(Value);
                        break;
                    case 1:
                        HandshakeIntoBarrel(Value);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        #endregion
        #region 复位
        /// <summary>
        /// Base reset first, then false is written to all reset items. The completion starts the
        /// restart handshake with handle 0.
        /// </summary>
        public override void Reset()
        {
            try
            {
                base.Reset();
                OpcGroupReset.Items.ForEach(v => v.Value = false);
                OpcGroupReset.AsyncWrite(OpcGroupReset.Items.ToArray(), 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Starts the restart handshake on any completion of the reset write, without looking at
        /// item results.
        /// </summary>
        private void OpcGroupReset_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            HandshakeRestart(0);
        }
        #endregion
        #region 暂停
        /// <summary>
        /// Base pause first, then the same Value is written to every pause item. The completion
        /// handler below does nothing.
        /// </summary>
        public override void Pause(bool Value)
        {
            try
            {
                base.Pause(Value);
                OpcGroupPause.Items.ForEach(v => v.Value = Value);
                OpcGroupPause.AsyncWrite(OpcGroupPause.Items.ToArray(), 0);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        private void OpcGroupPause_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {

        }
        #endregion



        #region 总重校验写入配方交握
        /// <summary>
        /// 总重校验写入配方交握
        /// </summary>
        private void InitLoadHandshakeFormula()
        {
            // Creates the formula handshake against the "FormulaHandshake" group and wires its
            // four stages, which are logged in turn. DeviceActionComplete leads to
            // ReceiveCompleteON, then ReceiveONComplete to FormulaWrite, then RequestOFFComplete
            // to ReceiveCompleteOFF, and ReceiveOFFComplete closes the cycle.
            try
            {
                if (OpcServer.CommType == 0)
                {
                    PLCRequestHandshakeFormula = new ZJPLCRepuestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "FormulaHandshake").FirstOrDefault());
                }
                else
                {
                    PLCRequestHandshakeFormula = new PLCRepuestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "FormulaHandshake").FirstOrDefault());
                }
                PLCRequestHandshakeFormula.DeviceActionComplete += PLCRequestHandshakeFormula_DeviceActionComplete;
                PLCRequestHandshakeFormula.ReceiveONComplete += PLCRequestHandshakeFormula_ReceiveONComplete;
                PLCRequestHandshakeFormula.RequestOFFComplete += PLCRequestHandshakeFormula_RequestOFFComplete;
                PLCRequestHandshakeFormula.ReceiveOFFComplete += PLCRequestHandshakeFormula_ReceiveOFFComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Raised when the PLC's handshake points are on together. The PC answers by setting its
        /// receive signal through ReceiveCompleteON.
        /// </summary>
        private void PLCRequestHandshakeFormula_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PLC 配方下载点位同时ON");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                arrLog = new ArrayList();
                arrLog.Add($"开始写入PC 配方交握 TRUE");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                PLCRequestHandshakeFormula.ReceiveCompleteON();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Once the PC receive signal is confirmed on, the formula is written. FormulaWrite's
        /// completion later calls GetRequestOFF to let the PLC drop its request.
        /// </summary>
        private void PLCRequestHandshakeFormula_ReceiveONComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC 配方下载信号开始写入 True 成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                FormulaWrite();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// The PLC has dropped its request, so the PC drops its receive signal to complete the
        /// exchange.
        /// </summary>
        private void PLCRequestHandshakeFormula_RequestOFFComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"获取PLC 配方下载 Requst OFF Complete,开始写入PC 配方交握OFF");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                PLCRequestHandshakeFormula.ReceiveCompleteOFF();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        private void PLCRequestHandshakeFormula_ReceiveOFFComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC 配方下载信号开始写入 False 成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }
        #endregion

        #region 总重校验写入配方
        /// <summary>
        /// 总重校验写入配方
        /// </summary>
        private void InitLoadFormula()
        {
            try
            {
                // Formula values are written through the group whose Name is "Formula".
                // DountdownFormula is its write timeout.
                OpcuaGroupFormula = OpcuaSession.CreateGroup(OpcServer.Groups.Where(n => n.Name == "Formula").FirstOrDefault());
                OpcuaGroupFormula.AsyncWriteComplete += OpcuaGroupFormula_AsyncWriteComplete;

                DountdownFormula = new Dountdown(3);
                DountdownFormula.TimeElapsedComplete += DountdownFormula_TimeElapsedComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }
        /// <summary>
        /// Writes empty-barrel weight, total formula weight and lower and upper limits for the
        /// first batch awaiting total-weight check, and copies that batch into
        /// TotalCheckStationParameter. It runs asynchronously, with isFormulaWrite blocking
        /// overlap.
        /// </summary>
        public void FormulaWrite()
        {
            try
            {
                // A write is already in flight, so this call is logged and dropped. The completion
                // or timeout handler starts a rewrite if one is needed.
                if (!isFormulaWrite)
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"写入配方过程中........");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    return;
                }
                // With no batch to check, nothing is written, but the PLC request is still
                // released, so the handshake does not stall.
                if (TotalWeightChecksWorkBatchs == null || TotalWeightChecksWorkBatchs.Count == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"无批次需要验证");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                    PLCRequestHandshakeFormula.GetRequestOFF();
                    return;
                }
                // Each of the four named items is set to 0 first. The loop below then assigns the
                // computed value.
                int Value = 0;
                foreach (Item item in OpcuaGroupFormula.Items)
                {
                    switch (item.Name)
                    {
                        case "EmptyBarrel":
                            item.Value = Value;
                            break;
                        case "TotalWeight":
                            item.Value = Value;
                            break;
                        case "OverproofDown":
                            item.Value = Value;
                            break;
                        case "OverproofUp":
                            item.Value = Value;
                            break;
                    }
                }

                // Only the first queued batch is used. Its fields become the total-check record
                // that the weight upload completes later.
                StationParameter stationParameter = TotalWeightChecksWorkBatchs.FirstOrDefault();
                double formulaWeight = 0;//配方重量
                double MachineAttributeTolerance = 0;
                #region 配方体赋值
           
                // FormulaModels is assigned the result of XMLConvert.DeepCopy, not the batch's own
                // list.
                TotalCheckStationParameter.FormulaModels = XMLConvert.DeepCopy(stationParameter.FormulaModels);
                TotalCheckStationParameter.WorkOrderNo = stationParameter.WorkOrderNo;
                TotalCheckStationParameter.CurrentBatch = stationParameter.CurrentBatch;
                TotalCheckStationParameter.FinishBatch = stationParameter.FinishBatch;
                TotalCheckStationParameter.Batch = stationParameter.Batch;
                TotalCheckStationParameter.EmptyWeight = stationParameter.EmptyWeight;
                TotalCheckStationParameter.StationTank = stationParameter.StationTank;
                TotalCheckStationParameter.IsCheckingError = stationParameter.IsCheckingError;
                TotalCheckStationParameter.IsWeighingError = stationParameter.IsWeighingError;
                TotalCheckStationParameter.StationAlarm = false;
                TotalCheckStationParameter.SetValue = 0;
               TotalCheckStationParameter.FormulaNo = stationParameter.FormulaNo;
                #endregion

                // Totals are ×1000 sums of SetValue and Tolerance. With TotalCheckLocation set,
                // only IsAutoMeasuring models count. Null FormulaModels leaves both at 0, so both
                // limits equal EmptyWeight.
                if (stationParameter.FormulaModels != null)
                {
                    if (MachineAttribute.TotalCheckLocation)
                    { 
                        MachineAttributeTolerance =stationParameter.FormulaModels.Where(am=>am.IsAutoMeasuring).Sum(v => v.Tolerance * 1000);
                        formulaWeight = stationParameter.FormulaModels.Where(am => am.IsAutoMeasuring).Sum(v => v.SetValue * 1000);
                    }
                    else
                    {
                        MachineAttributeTolerance = stationParameter.FormulaModels.Sum(v => v.Tolerance * 1000);
                        formulaWeight = stationParameter.FormulaModels.Sum(v => v.SetValue * 1000);
                    }
                }
                // EmptyWeight 2000 with models SetValue 1.5 and 0.5 and Tolerance 0.01 each gives
                // formulaWeight 2000 and tolerance 20. golvalue is then 3980 and sinvalue 4020.
                // TotalWeight itself excludes the empty barrel.
                var golvalue= stationParameter.EmptyWeight + formulaWeight - MachineAttributeTolerance;//允差误差下限
              
                var sinvalue = stationParameter.EmptyWeight + formulaWeight + MachineAttributeTolerance;//允差误差上限
                //赋值
                foreach (Item item in OpcuaGroupFormula.Items)
                {
                    switch (item.Name)
                    {
                        case "EmptyBarrel":
                            // Scaled by 10^DecimalDigit and floored: 3980 with DecimalDigit 1 is
                            // written as 39800. Byte 2 gives an int, anything else a short.
                            if (item.Byte == 2)
                            {
                                item.Value = (int)(Math.Floor(stationParameter.EmptyWeight * (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            else
                            {
                                item.Value = (short)(Math.Floor(stationParameter.EmptyWeight * (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            break;
                        case "TotalWeight":
                            if (item.Byte == 2)
                            {
                                item.Value = (int)(Math.Floor(formulaWeight * (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            else
                            {
                                item.Value = (short)(Math.Floor(formulaWeight * (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            break;
                        case "OverproofDown":
                            if (item.Byte == 2)
                            {
                                item.Value = (int)(Math.Floor(golvalue* (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            else
                            {
                                item.Value = (short)(Math.Floor(golvalue * (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            break;
                        case "OverproofUp":
                            if (item.Byte == 2)
                            {
                                item.Value = (int)(Math.Floor(sinvalue* (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            else
                            {
                                item.Value = (short)(Math.Floor(sinvalue* (double)(Math.Pow(10, item.DecimalDigit))));
                            }
                            break;
                    }
                }
                arrLog = new ArrayList();
                arrLog.Add($"空桶重:{stationParameter.EmptyWeight},总重：{formulaWeight},允差下限:{golvalue},允差上限:{sinvalue},工单编号:{stationParameter.WorkOrderNo},批次:{stationParameter.CurrentBatch} send");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");


                // The write runs on a Task. The busy flag is cleared inside it, so a second
                // FormulaWrite call made before the task runs can also pass the guard.
                Task task = new Task(() =>
                {
                    try
                    {
                        ArrayList taskLog = new ArrayList();
                        taskLog.Add($"开始写入配方数据");
                        Common.Log.GetIns().WriteReadmeLog(taskLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                        isFormulaWrite = false;



                        // The countdown starts before the write, so a completion that never
                        // arrives still leads to a rewrite through
                        // DountdownFormula_TimeElapsedComplete.
                        DountdownFormula.Start();
                        TotalCheckStationParameter.IsComplete = true;
                        OpcuaGroupFormula.AsyncWrite(OpcuaGroupFormula.Items.ToArray(), 0);

                        taskLog = new ArrayList();
                        taskLog.Add($"写入配方数据结束");
                        Common.Log.GetIns().WriteReadmeLog(taskLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// All items succeeding ends the write: busy cleared, timeout stopped, and the PLC request
        /// released. Any failed item logs every NodeId and StatusCode and writes the whole formula
        /// again.
        /// </summary>
        private void OpcuaGroupFormula_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues.Where(b => !b.ResultID).Count() == 0)
                {
                    isFormulaWrite = true;
                    DountdownFormula.Stop();
                    arrLog = new ArrayList();
                    arrLog.Add($"配方写入成功,开始获取配方下载 PLC Request OFF");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    PLCRequestHandshakeFormula.GetRequestOFF();
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"PC 写入配方详细资料失败,重写写配方");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                    arrLog = new ArrayList();
                    foreach (Item item in ItemValues)
                    {
                        arrLog.Add($"{item.NodeId},{item.StatusCode}");
                    }
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.OpcUa, "TotalCheck");

                    // The flag must be set again before calling FormulaWrite, or its guard would
                    // drop the retry.
                    isFormulaWrite = true;
                    DountdownFormula.Stop();
                    FormulaWrite();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Timeout path: it frees the busy flag and rewrites. It does not stop a write that is
        /// still pending, whose completion may later trigger another write or release.
        /// </summary>
        private void DountdownFormula_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                isFormulaWrite = true;
                arrLog = new ArrayList();
                arrLog.Add($"PC 写入配方详细资料失败,重写写配方,写入超时");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                FormulaWrite();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }
        #endregion

        #region 总重校验读取称重交握
        /// <summary>
        /// Creates the weight-upload handshake against the "DataUpload" group, with the same
        /// four-stage chain as the formula handshake, except that ReceiveONComplete calls
        /// GetWeighing.
        /// </summary>
        private void InitLoadHandshakeDataUpload()
        {
            try
            {
                if (OpcServer.CommType == 0)
                {
                    PLCRequestHandshakeDataUpload = new ZJPLCRepuestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "DataUpload").FirstOrDefault());
                }
                else
                {
                    PLCRequestHandshakeDataUpload = new PLCRepuestHandshake(this.OpcuaSession, OpcServer.Groups.Where(n => n.Name == "DataUpload").FirstOrDefault());
                }
                PLCRequestHandshakeDataUpload.DeviceActionComplete += PLCRequestHandshakeDataUpload_DeviceActionComplete;
                PLCRequestHandshakeDataUpload.ReceiveONComplete += PLCRequestHandshakeDataUpload_ReceiveONComplete;
                PLCRequestHandshakeDataUpload.RequestOFFComplete += PLCRequestHandshakeDataUpload_RequestOFFComplete;
                PLCRequestHandshakeDataUpload.ReceiveOFFComplete += PLCRequestHandshakeDataUpload_ReceiveOFFComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// The PLC's upload points are on together, so the PC sets its receive signal.
        /// </summary>
        private void PLCRequestHandshakeDataUpload_DeviceActionComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PLC 数据上传交握点位同时ON");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                arrLog = new ArrayList();
                arrLog.Add($"开始写入PC 数据上传 TRUE");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                PLCRequestHandshakeDataUpload.ReceiveCompleteON();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// With the receive signal on, the weighing read is started. Its completion releases the
        /// PLC request.
        /// </summary>
        private void PLCRequestHandshakeDataUpload_ReceiveONComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC 数据上传信号开始写入 True 成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                GetWeighing();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// The PLC dropped its upload request, so the PC drops its receive signal.
        /// </summary>
        private void PLCRequestHandshakeDataUpload_RequestOFFComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"获取PLC 数据上传 Requst OFF Complete,开始写入PC 数据上传OFF");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                PLCRequestHandshakeDataUpload.ReceiveCompleteOFF();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        private void PLCRequestHandshakeDataUpload_ReceiveOFFComplete(object ActionEventArgs, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC 数据上传信号开始写入 False 成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }
        #endregion
        #region 总重校验读取称重
        /// <summary>
        /// 总重校验读取称重
        /// </summary>
        private void InitLoadDataUpload()
        {
            try
            {
                // Weight is read from the "TotalWeighing" group. DountdownWeighing is the read
                // timeout.
                OpcuaGroupDataUpload = OpcuaSession.CreateGroup(OpcServer.Groups.Where(n => n.Name == "TotalWeighing").FirstOrDefault());
                OpcuaGroupDataUpload.AsyncReadComplete += OpcuaGroupDataUpload_AsyncReadComplete;

                DountdownWeighing = new Dountdown(3);
                DountdownWeighing.TimeElapsedComplete += DountdownWeighing_TimeElapsedComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Starts one asynchronous read of the weighing group on a Task, unless a read is already
        /// in flight. Results arrive in OpcuaGroupDataUpload_AsyncReadComplete.
        /// </summary>
        private void GetWeighing()
        {
            try
            {
                // A read is in flight, so this request is logged and dropped. Completion or
                // timeout clears the way for retries.
                if (!isWeighingRead)
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"读取称量数据过程中........");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    return;
                }
                Task task = new Task(() =>
                {
                    try
                    {
                        arrLog = new ArrayList();
                        arrLog.Add($"开始读取称量数据");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                        isWeighingRead = false;
                        // Timeout is started before the read, so a read that never completes is
                        // retried by DountdownWeighing_TimeElapsedComplete.
                        DountdownWeighing.Start();
                        OpcuaGroupDataUpload.AsyncRead(OpcuaGroupDataUpload.Items.ToArray(), 0);

                        arrLog = new ArrayList();
                        arrLog.Add($"读取称量数据结束");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Takes the first returned item as the weight, hands it to TotalCheckUpLoad, marks the
        /// total check incomplete again and releases the PLC request. Null, empty or partly failed
        /// results trigger another read.
        /// </summary>
        private void OpcuaGroupDataUpload_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The flag is set again and the timer stopped before branching, so the retry call
                // below can pass GetWeighing's guard.
                isWeighingRead = true;
                DountdownWeighing.Stop();
                if (ItemValues != null && ItemValues.Where(b => !b.ResultID).Count() == 0 && ItemValues.Count() > 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"获取重量成功");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    double Weight;
                    // Same scaling as elsewhere: raw 39850 with DecimalDigit 1 gives 3985.0. Only
                    // ItemValues[0] is used, even if the group holds more items.
                    if (ItemValues[0].Byte == 2)
                    {
                        Weight = double.Parse(((int)ItemValues[0].Value / Math.Pow(10, ItemValues[0].DecimalDigit)).ToString());
                    }
                    else
                    {
                        Weight = double.Parse(((short)ItemValues[0].Value / Math.Pow(10, ItemValues[0].DecimalDigit)).ToString());
                    }
                    // IsComplete was set true when the formula was written. It is cleared here
                    // after the weight is handed over, ready for the next batch.
                    TotalCheckUpLoad(Weight);
                    TotalCheckStationParameter.IsComplete = false;
                    PLCRequestHandshakeDataUpload.GetRequestOFF();
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"获取重量失败，重新获取");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");
                    GetWeighing();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Read timeout: it frees the busy flag and starts another read. A late completion of the
        /// earlier read is still handled normally.
        /// </summary>
        private void DountdownWeighing_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                isWeighingRead = true;
                arrLog = new ArrayList();
                arrLog.Add($"PC 读取称量纪录失败,重写读取称量纪录,读取超时");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.KeyEvent, "TotalCheck");

                GetWeighing();

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.OpcUa);
            }
        }

        /// <summary>
        /// Receives each successfully read total-check weight. The body here is empty, so a
        /// subclass override decides what happens with the weight.
        /// </summary>
        protected virtual void TotalCheckUpLoad(double Weight)
        { }
        #endregion
    }
}
