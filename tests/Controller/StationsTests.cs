/*
 * Runs the weighing line end to end against a local SQL Server and Redis, and checks the rows and
 * keys it leaves behind. Each test seeds a fresh work order through SeedWorkOrder and the Sql
 * helper. It then drives a Line that InLine builds inside its own AppDomain. The scenario lambda
 * returns an empty string, or true, on success, and a short reason at the first step that does not
 * come in time. Database rows are asserted only after InLine has returned and unloaded the line.
 * SeedWorkOrder closes every order still open, so the new order is the only open one at the moment
 * it is seeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using Xunit;

namespace Tests.Controller
{
    /// <summary>
    /// 004 weighing cycle: the stations as 002 ControllerDisplay builds them, started as its Start button starts them
    /// once CheckDog has passed (SystemRun), the PLC / indicator / inverters answering as the machine would (Line).
    /// </summary>
    [Collection("Services")]
    public class StationsTests
    {
        /// <summary>
        /// Every Sql call opens its own connection with these settings, and the connect timeout
        /// bounds how long a test waits on a server it cannot reach.
        /// </summary>
        internal const string Conn = "Data Source=127.0.0.1;Initial Catalog=AWS_V5;User ID=sa;Password=sa;Connect Timeout=15";

        /// <summary>
        /// Runs one statement batch and returns whatever rows it yields. A batch that returns no
        /// rows gives an empty table. The adapter opens and closes the connection itself, so
        /// nothing stays open between calls.
        /// </summary>
        internal static DataTable Sql(string sql, params object[] args)
        {
            using (var c = new SqlConnection(Conn))
            using (var cmd = new SqlCommand(sql, c))
            {
                // Arguments bind by position to @p0, @p1 and so on, so one argument can fill a
                // name used twice, as the formula insert does with @p1 for both code and name.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                var dt = new DataTable();
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        /// <summary>A work order of `batches` batches for tanks NO.01 / NO.02 (kg), first in the queue; stock in both buckets</summary>
        internal static string SeedWorkOrder(int batches, decimal set1, decimal set2, decimal tolerance, decimal manual = 0)
        {
            // The order number is WO followed by the clock down to the millisecond, e.g.
            // WO134501123. The formula key is a GUID written as 32 hex digits with no dashes.
            string wo = "WO" + DateTime.Now.ToString("HHmmssfff"), guid = Guid.NewGuid().ToString("N");
            // Every order still in state 1 or 2 is moved to 3, so the new order, inserted in state
            // 1 with SortID 1, is first in the queue.
            Sql("update t_MFG_WorkOrder set OrderState=3 where OrderState in (1,2)");
            Sql("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName) values(@p0,@p1,@p1)", guid, "F-" + wo);
            // FinishBatchNum starts at 0; after a single batch the run test expects it at 1, with
            // OrderState at 3.
            Sql("insert into t_MFG_WorkOrder(WorkOrderNo,FormulaGUID,ProductNo,TargetBatchNum,FinishBatchNum,OrderState,SortID,StartTime) values(@p0,@p1,'P1',@p2,0,1,1,getdate())", wo, guid, batches);
            int i = 0;
            foreach (var set in new[] { set1, set2 })
            {
                // The pre-increment makes the first pass NO.01 with part M1 and the second pass
                // NO.02 with part M2.
                string ch = "NO.0" + ++i, part = "M" + i;
                Sql("insert into t_MFG_WorkOrderFormula(WorkOrderNo,ChannelNo,MaterialNo,MaterialWeight,Tolerance,DropDiff) values(@p0,@p1,@p2,@p3,@p4,0.005)", wo, ch, part, set, tolerance);
                // The part row is deleted first so that reseeding M1 and M2 in every test never
                // leaves duplicates.
                Sql("delete from t_BAS_Parts where PartNo=@p0; insert into t_BAS_Parts(PartNo,PartName,PartClass) values(@p0,@p1,'5')", part, "Material " + i);
                // Older stock rows of the bucket are marked invalid, so the new row of 100 with
                // barcode BC-, order number and tank index is the only valid stock in it.
                Sql("update t_BAS_BucketStock set Validflag=0 where BucketNo=@p0", ch);
                Sql("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode,Validflag) values(@p0,@p1,100,100,@p2,1)", part, ch, "BC-" + wo + i);
            }
            // A hand-weighed material is added only when manual is above zero: channel HS, part
            // M9, tolerance 0.05 and no drop difference. The manual-station tests find it by
            // MaterialNo M9.
            if (manual > 0)
            {
                Sql("insert into t_MFG_WorkOrderFormula(WorkOrderNo,ChannelNo,MaterialNo,MaterialWeight,Tolerance,DropDiff) values(@p0,'HS','M9',@p1,0.05,0)", wo, manual);
                Sql("delete from t_BAS_Parts where PartNo='M9'; insert into t_BAS_Parts(PartNo,PartName,PartClass) values('M9','Hand material','5')");
            }
            return wo;
        }

        /// <summary>The line built from the shipped config (the SystemConfig the program hands ControllerDisplay), `changed` keys ("key=value") set otherwise</summary>
        static T InLine<T>(Func<Line, T> run, params string[] changed)
        {
            // The config is copied, so overrides never reach the harness's shared dictionary.
            var config = new Dictionary<string, string>(Harness.SystemConfig);
            // Each override is split at '=' into a key and a value, and that key is added or
            // replaced, e.g. TotalCheck=Y.
            foreach (string kv in changed) config[kv.Split('=')[0]] = kv.Split('=')[1];
            // The line lives in a domain of its own with the test's setup. Whatever static state
            // it builds is dropped when the finally block unloads the domain, and the unload
            // happens even if run throws.
            var dom = AppDomain.CreateDomain("line", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The line is created inside that domain, and the lambda drives it through the
                // unwrapped reference.
                var line = (Line)dom.CreateInstanceAndUnwrap(typeof(Line).Assembly.FullName, typeof(Line).FullName);
                // Build must come before run, because every scenario only starts a line that is
                // already configured.
                line.Build(config);
                return run(line);
            }
            finally { AppDomain.Unload(dom); }
        }

        [Fact]
        public void One_batch_runs_from_start_to_its_records()
        {
            string wo = SeedWorkOrder(1, 0.3m, 0.2m, 0.02m);
            // Because && short-circuits, Stopped is asked only when Start has succeeded.
            bool stopped = InLine(l => l.Start() && l.Stopped(240));   // the shipped config and maps: 1 station, tanks NO.01 / NO.02 (NO.02 a manual-speed tank)
            Assert.True(stopped, "the line did not run and stop again");

            // Ordering by channel puts NO.01 (set 0.3) in row 0 and NO.02 (set 0.2) in row 1. Each
            // range runs from 0.005 under the set weight to 0.02 over it.
            var records = Sql("select ChannelNo,WeighingValue,IsError from t_MFG_WeighingRecord where WorkOrderNo=@p0 order by ChannelNo", wo);
            Assert.Equal(new[] { "NO.01", "NO.02" }, records.Rows.Cast<DataRow>().Select(r => (string)r["ChannelNo"]));
            Assert.InRange((decimal)records.Rows[0]["WeighingValue"], 0.295m, 0.32m);
            Assert.InRange((decimal)records.Rows[1]["WeighingValue"], 0.195m, 0.22m);
            Assert.All(records.Rows.Cast<DataRow>(), r => Assert.Equal(0, Convert.ToInt32(r["IsError"])));
            var done = Sql("select Batch,Barcode,IsWeighingError from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@p0", wo);
            Assert.Equal(1, done.Rows.Count);
            // The completion barcode is the order number followed by 0001 for this single batch.
            Assert.Equal(wo + "0001", done.Rows[0]["Barcode"]);
            var order = Sql("select FinishBatchNum,OrderState from t_MFG_WorkOrder where WorkOrderNo=@p0", wo).Rows[0];
            Assert.Equal(1, order["FinishBatchNum"]);
            Assert.Equal(3, order["OrderState"]);
            // 实时记录 + 扣库存
            var drawn = Sql("select b.ChannelNo,b.WeighingValue,s.SignedQty from t_MFG_WeighingRecordBarcode b join t_BAS_BucketStock s on s.Barcode=b.Barcode where b.WorkOrderNo=@p0 and b.IsValid=1 order by b.ChannelNo", wo);
            Assert.Equal(2, drawn.Rows.Count);
            // Only the first channel's stock is checked. SignedQty must be the seeded 100 less the
            // recorded weight, e.g. 99.7 after 0.3.
            Assert.Equal(100m - (decimal)drawn.Rows[0]["WeighingValue"], (decimal)drawn.Rows[0]["SignedQty"]);
            // 流量记录 in this month's Flowrecord database
            string flowDb = "Flowrecord_" + DateTime.Now.ToString("yyyyMM") + "01";
            // A database name cannot be a parameter, so it is built into the query text and only
            // the order number is bound.
            Assert.True(Convert.ToInt32(Sql($"select count(*) from {flowDb}.dbo.flowrecord where WorkOrderNo=@p0", wo).Rows[0][0]) > 0);
        }
    
        [Fact]
        public void Overweight_tank_raises_the_overproof_alarm_and_records_and_prints_the_batch_as_error()
        {
            string wo = SeedWorkOrder(1, 0.3m, 0.2m, 0.02m);
            // Database 2 holds the alarm lamp's write value and database 14 holds the print
            // request.
            var light = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase(2);
            var db14 = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase(14);
            // The print content is cleared first, so the read at the end sees only this run's
            // request.
            db14.HashDelete("PrintBarCode", "content");
            string raised = InLine(l =>
            {
                l.Dump(400);   // a lump falls in when tank 1 opens: 0.4 kg against 0.3 ± 0.02
                if (!l.Start()) return "not started";
                if (!l.WaitTag("Tank01.AlarmOverproof", true, 90)) return "no overproof alarm to the PLC";
                // Line.Until polls the condition until the time limit runs out; here the condition
                // is the HA900 write value becoming 1.
                if (!Line.Until(() => light.HashGet("HA900", "WriteValue") == "1", 5)) return "no alarm light";
                l.SetTag("RemoveAlarm", true);   // the operator clears the alarm on the panel
                return l.Stopped(120) ? "" : "line did not stop";
            }, "PrintBarcode=Y");
            // A failed step returns its reason, and this equality shows that reason in the test
            // failure.
            Assert.Equal("", raised);
            var records = Sql("select ChannelNo,WeighingValue,IsError from t_MFG_WeighingRecord where WorkOrderNo=@p0 order by ChannelNo", wo);
            // Row 0 is NO.01, the tank that took the lump, so it is flagged 1 with a weight far
            // above 0.32.
            Assert.Equal(1, Convert.ToInt32(records.Rows[0]["IsError"]));
            Assert.InRange((decimal)records.Rows[0]["WeighingValue"], 0.38m, 0.45m);
            Assert.Equal(2, Convert.ToInt32(records.Rows[1]["IsError"]));   // later tanks locked, not dosed
            // The whole batch is marked as a weighing error in its completion row.
            Assert.True((bool)Sql("select IsWeighingError from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@p0", wo).Rows[0][0]);
            // 打印请求
            Assert.Equal(wo + "0001", (string)JArray.Parse(db14.HashGet("PrintBarCode", "content"))[0]["Barcode"]);
        }

        [Fact]
        public void Manual_station_records_the_hand_weighing_after_the_tanks()
        {
            // On top of the two tanks, the order asks for 1.0 of M9 by hand, within 0.05.
            string wo = SeedWorkOrder(1, 0.3m, 0.2m, 0.02m, manual: 1.0m);
            string result = InLine(l =>
            {
                // The hand scale reads 0 before the start and reads 1.02 only after hand weighing
                // has begun; 1.02 is inside 1.0 ± 0.05.
                l.Load(0);
                if (!l.Start()) return "not started";
                if (!l.Metering(180)) return "hand weighing did not start";
                l.Load(1.02);
                System.Threading.Thread.Sleep(500);
                l.SetTag("SmallWeightConfirm", true);   // confirm button
                return l.Stopped(30) ? "" : "line did not stop";
            }, "OnLineManualScaleType=2", "ScaleCOM=COM7,9600,0,8,1", "PrintBarcode=Y");
            Assert.Equal("", result);
            var hand = Sql("select WeighingValue,IsError from t_MFG_WeighingRecord where WorkOrderNo=@p0 and MaterialNo='M9'", wo);
            Assert.Equal(1, hand.Rows.Count);
            Assert.Equal(1.02m, (decimal)hand.Rows[0]["WeighingValue"]);
            // The two tank materials are still recorded separately from M9.
            Assert.Equal(2, Convert.ToInt32(Sql("select count(*) from t_MFG_WeighingRecord where WorkOrderNo=@p0 and MaterialNo<>'M9'", wo).Rows[0][0]));
            var done = Sql("select BatchWeight,IsPrint from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@p0", wo).Rows[0];
            Assert.True((bool)done["IsPrint"]);
            // BatchWeight sums all three materials, about 0.3 + 0.2 + 1.02 = 1.52, which lies
            // inside 1.5 to 1.56.
            Assert.InRange(Convert.ToDouble(done["BatchWeight"]), 1.5, 1.56);
        }
    
        [Fact]
        public void Manual_station_confirms_by_itself_only_once_the_weight_is_in_tolerance()
        {
            string wo = SeedWorkOrder(1, 0.3m, 0.2m, 0.02m, manual: 1.0m);
            string result = InLine(l =>
            {
                // The station is left to confirm by itself after one second. It must hold back
                // while the reading is 0.5 and take only the in-tolerance 1.02.
                l.AutoConfirmAfter(1);
                l.Load(0);
                if (!l.Start()) return "not started";
                if (!l.Metering(180)) return "hand weighing did not start";
                l.Load(0.5);                              // short of 1 kg ± 0.05 for more than the second
                System.Threading.Thread.Sleep(2500);
                l.Load(1.02);
                return l.Stopped(30) ? "" : "line did not stop";
            }, "OnLineManualScaleType=2", "ScaleCOM=COM7,9600,0,8,1");
            Assert.Equal("", result);
            // A recorded 1.02 rather than 0.5 shows that the out-of-tolerance reading was never
            // confirmed.
            Assert.Equal(1.02m, (decimal)Sql("select WeighingValue from t_MFG_WeighingRecord where WorkOrderNo=@p0 and MaterialNo='M9'", wo).Rows[0][0]);
        }

        [Fact]
        public void Total_check_gets_the_formula_and_records_the_reweighed_batch()
        {
            string wo = SeedWorkOrder(1, 0.3m, 0.2m, 0.02m);
            // Set inside the lambda and asserted after InLine returns.
            int total = 0;
            string result = InLine(l =>
            {
                // The batch must finish before the check scale asks for the formula of its bucket.
                if (!l.Start() || !l.Stopped(240)) return "batch";
                // the PLC of the check scale asks for the formula of the bucket coming in
                l.SetTag("FormulaHandshakeStart", true); l.SetTag("FormulaHandshakeRequest", true);
                // The line answers the request with its receive flag and then fills in the total:
                // 0.3 + 0.2 kg gives 500 g.
                if (!l.WaitTag("FormulaHandshakeReceive", true, 10) || !Line.Until(() => l.Int("Formula.TotalWeight") > 0, 10)) return "no formula";
                total = l.Int("Formula.TotalWeight");
                // Both request flags drop, and the line must drop its receive flag too, which ends
                // the handshake before the upload begins.
                l.SetTag("FormulaHandshakeRequest", false); l.SetTag("FormulaHandshakeStart", false);
                if (!l.WaitTag("FormulaHandshakeReceive", false, 10)) return "formula handshake not ended";
                // then weighs it (bucket 1000 g + 0.51 kg) and uploads
                l.SetTag("TotalCheckWeight", 1510);
                l.SetTag("DataUploadStart", true); l.SetTag("DataUploadRequest", true);
                // The upload counts as done once exactly one completion row has a positive
                // reweighing weight: 1510 g less the 1000 g bucket, stored as 0.51 kg.
                if (!Line.Until(() => Sql("select ReweighingWeight from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@p0 and ReweighingWeight > 0", wo).Rows.Count == 1, 20)) return "not recorded";
                // The upload handshake closes the same way as the formula handshake, by dropping
                // both flags and waiting for the receive flag to fall.
                l.SetTag("DataUploadRequest", false); l.SetTag("DataUploadStart", false);
                return l.WaitTag("DataUploadReceive", false, 10) ? "" : "upload handshake not ended";
            }, "TotalCheck=Y");
            Assert.Equal("", result);
            Assert.Equal(500, total);
            Assert.Equal(0.51m, (decimal)Sql("select ReweighingWeight from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@p0", wo).Rows[0][0]);
        }
    
        [Fact]
        public void Scanned_material_barcode_opens_its_bucket_and_a_used_one_is_refused()
        {
            // All barcodes share one time stamp and differ by prefix, so each run scans barcodes
            // it has not used before.
            string stamp = DateTime.Now.ToString("HHmmssfff"), fresh = "MB" + stamp, used = "MU" + stamp, bag = "MG" + stamp, refill = "MR" + stamp;
            // Maps part M1 to bucket NO.01 of machine 1, which is the bucket a fresh M1 scan must
            // open.
            Sql("delete from t_BAS_Buckets where PartNo='M1'; insert into t_BAS_Buckets(MachineID,BucketNo,PartNo) values(1,'NO.01','M1')");
            // This barcode is marked as used in advance, so its scan must be refused.
            Sql("insert into t_BAS_MaterialBarcode(Barcode,MaterialNo,BeUsed) values(@p0,'M1',1)", used);
            Func<string, string> label = b => $"M1,Material 1,T,x,LOT1,25,{b},1,2026-12-18";   // number, name, type, ..., barcode, count, date
            string result = InLine(l =>
            {
                l.Scan(label(fresh));
                // A fresh barcode must raise ScanBarcodeOK with bucket number 1.
                if (!l.WaitTag("ScanBarcodeOK", true, 10) || l.Int("ScanBarcodeBucket") != 1) return "bucket 1 not opened: " + l.Int("ScanBarcodeBucket");
                if (!l.WaitTag("ScanBarcodeOK", false, 10)) return "open signal not reset";
                l.Scan(label(used));
                // The refusal shows as bucket value 93, with ScanBarcodeOK left false.
                if (!Line.Until(() => l.Int("ScanBarcodeBucket") == 93, 10)) return "used barcode not refused: " + l.Int("ScanBarcodeBucket");
                if (l.Tag("ScanBarcodeOK")) return "opened for a used barcode";
                l.SetTag("Tank01.BucketNoLock", true);   // the lid of NO.01 is open: a scanned bag is stocked in it
                if (!l.LidOpen(1, 10)) return "lid signal not taken";
                l.Scan(label(bag));
                DataTable stock = null;
                // The stock row is captured here, and its bucket and material become the lambda's
                // result.
                if (!Line.Until(() => (stock = Sql("select BucketNo,MaterialNo from t_BAS_BucketStock where Barcode=@p0", bag)).Rows.Count == 1, 10)) return "bag not stocked";
                // The refill row exists before its scan, with Qty 10.
                Sql("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode) values('M1','NO.01',10,10,@p0)", refill);
                System.Threading.Thread.Sleep(1000);      // the bag's scan ends after its row is written
                l.Scan(label(refill));                    // a bag whose stock row is already there is added to it
                // The 10 already in the row plus the label's count of 25 gives 35.
                if (!Line.Until(() => (decimal)Sql("select Qty from t_BAS_BucketStock where Barcode=@p0", refill).Rows[0][0] == 35, 10)) return "bag not restocked";
                return stock.Rows[0]["BucketNo"] + " " + stock.Rows[0]["MaterialNo"];
            }, "FoolProofing=Y", "ScanBarcodeCOM=COM8,9600,0,8,1");
            Assert.Equal("NO.01 M1", result);
        }
    
        [Fact]
        public void Modbus_refresh_request_reloads_the_production_queue()
        {
            // Both are filled inside the lambda and read after InLine returns.
            string wo = null;
            var reply = new byte[8];
            string queue = InLine(l =>
            {
                System.Threading.Thread.Sleep(1500);   // the queue loaded at start
                // The order is seeded after the line has loaded its queue, so it can appear there
                // only after a refresh.
                wo = SeedWorkOrder(2, 0.3m, 0.2m, 0.02m);
                if (l.Queue().Contains(wo)) return "already queued";
                // 502 is the Modbus TCP port, and the interface there is the one the
                // UseModbusInterface override turns on.
                using (var c = new System.Net.Sockets.TcpClient("127.0.0.1", 502))
                {
                    var s = c.GetStream();
                    // The MBAP header gives transaction 1, protocol 0, a length of 2 covering unit
                    // and function, and unit 1; function 0x41 follows it.
                    s.Write(new byte[] { 0, 1, 0, 0, 0, 2, 1, 0x41 }, 0, 8);   // MBAP + refresh work orders
                    // A single 8-byte read; the assert after InLine expects the reply to echo the
                    // request byte for byte.
                    s.Read(reply, 0, 8);
                }
                // The result of Until is not checked here; the Contains assert below fails if the
                // refresh never reaches the queue.
                Line.Until(() => l.Queue().Contains(wo), 5);
                return l.Queue();
            }, "UseModbusInterface=Y");
            Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 2, 1, 0x41 }, reply);
            Assert.Contains(wo, queue);
        }
    }
}
