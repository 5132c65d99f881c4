/*
 * Drives the printer service end to end. Each test writes a print request the way a station writes
 * it: either into the PrintBarCode hash of Redis database 14, or by calling the composed part's
 * print method directly. It then reads back only the label text appended to the label file after a
 * recorded offset. Mark records the file length before a request, WaitLabel polls until an
 * expected fragment appears, and Read decodes the bytes past the mark. StartService runs first so
 * the output directory variable is set and the start's printer setting is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ControllerModel;
using Newtonsoft.Json;
using StackExchange.Redis;
using Xunit;

namespace Tests.Printer
{
    /// <summary>
    /// 012 label printing service, composed and started by the program's start as BaseMWindow.LoadPrinter does
    /// (ComposeParts\Printer, "SystemConfig" + "Languages", Action()); requests are written to Redis db14 PrintBarCode the way
    /// 004 Stations.WorkOrderCompletionPrinter writes them; the TSCLib stand-in writes the labels to $TSCLIB_OUT/TSC.prn.
    /// </summary>
    [Collection("Services")]
    public class PrinterTests
    {
        // this run's labels (TSCLIB_OUT), apart from any other test run's printer service
        static readonly string LabelDir = Path.Combine(Path.GetTempPath(), "TSCLib-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        /// <summary>
        /// One file collects every label this process prints, so tests tell their output apart only
        /// by the byte offset taken with Mark before sending.
        /// </summary>
        static readonly string LabelFile = Path.Combine(LabelDir, "TSC.prn");
        /// <summary>
        /// Connected once, when the class is first used, and shared by every Send; database index
        /// 14 holds the PrintBarCode hash.
        /// </summary>
        static readonly IDatabase Db14 = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase(14);

        /// <summary>
        /// The running service: the printer part the program's start composes and starts (Harness)
        /// </summary>
        internal static void StartService()
        {
            // Set on every call, and before Harness.Start is read.
            Environment.SetEnvironmentVariable("TSCLIB_OUT", LabelDir);
            // Reading Harness.Start here also fails the test if the start has no printer setting.
            Assert.NotNull(Harness.Start.PrinterSetting);
        }

        /// <summary>
        /// Sends one request and returns the label text printed after it (once `expect` shows, plus what follows within 0.5 s)
        /// </summary>
        internal static string Print(Action send, string expect)
        {
            StartService();
            // The offset is taken before sending, so labels printed earlier in the run are never
            // returned.
            long start = Mark();
            send();
            return WaitLabel(start, expect);
        }

        internal static long Mark()
        {
            // A missing file counts as length 0, so the first label of the run is read from its
            // start.
            return File.Exists(LabelFile) ? new FileInfo(LabelFile).Length : 0;
        }

        internal static string WaitLabel(long start, string expect)
        {
            // Polls up to 100 times at 100 ms, about 10 seconds. If the fragment never shows, it
            // still returns what was read, and the asserts report the miss.
            for (int i = 0; i < 100 && !Read(start).Contains(expect); i++) Thread.Sleep(100);
            // The extra half second lets lines written after the expected fragment land, such as
            // the PRINT command or a second label.
            Thread.Sleep(500);
            return Read(start);
        }

        static string Read(long from)
        {
            byte[] all = File.Exists(LabelFile) ? File.ReadAllBytes(LabelFile) : new byte[0];
            // An offset at or past the end, with nothing new or a shorter file, gives an empty
            // string instead of a range error.
            return from >= all.Length ? "" : Encoding.UTF8.GetString(all, (int)from, all.Length - (int)from);
        }

        static void Send004(WorkOrderCompletionBarcodeModel model)
        {
            // The request content is a JSON array, here holding one batch.
            Send(JsonConvert.SerializeObject(new List<WorkOrderCompletionBarcodeModel> { model }));
        }

        static void Send(string content)
        {
            string num = Db14.HashGet("PrintBarCode", "num");
            // Increments the stored counter and wraps back to 1 past 255: missing gives "1", "7"
            // gives "8", "255" gives "1".
            num = string.IsNullOrEmpty(num) ? "1" : (Convert.ToInt32(num) + 1) > 255 ? "1" : (Convert.ToInt32(num) + 1).ToString();
            Db14.HashSet("PrintBarCode", "content", content);
            // Content is stored before num, so whatever reacts to a changed num finds the new
            // content already in place.
            Db14.HashSet("PrintBarCode", "num", num);
        }

        static WorkOrderCompletionBarcodeModel Batch(string wo, bool error, params WeighingRecordModel[] records)
        {
            // Every request is batch 3 of 5 with the barcode work order + "0003"; only the
            // weighing records vary.
            return new WorkOrderCompletionBarcodeModel { WorkOrderNo = wo, FormulaNo = "F-PRT", CurrentBatch = 3, Batch = 5, Barcode = wo + "0003", IsWeighingError = error, ListWeighingRecordModels = records.ToList() };
        }

        [Fact]
        public void BatchRequest_PrintsLabelWithWorkOrderBatchWeightAndBarcode_OnlyOnce()
        {
            // Time of day to the millisecond keeps the work order unique, so the label search
            // matches only this test's label.
            string wo = "WOP" + DateTime.Now.ToString("HHmmssfff");
            string label = Print(() =>
            {
                Send("{");   // a request the service cannot read comes first; the service goes on with the next
                // The pause gives the unreadable request time to be taken on its own before the
                // next Send overwrites the same hash fields.
                Thread.Sleep(1200);
                Send004(Batch(wo, false,
                    new WeighingRecordModel { ChannelNo_Sort = 1, WeighingValue = 1.25m, SetValue = 1.25m },
                    new WeighingRecordModel { ChannelNo_Sort = 2, WeighingValue = 0.5m, SetValue = 0.5m }));
            }, wo);

            Assert.Contains("\"工单:" + wo + "\"", label);
            Assert.Contains("\"批次:3\"", label);
            // 1.25 kg + 0.5 kg = 1.75 kg, shown as 1750 g.
            Assert.Contains("\"重量:1750 g\"", label);
            Assert.Contains("BARCODE 20,250,\"128\",50,1,0,2,2,\"" + wo + "0003\"", label);
            Assert.Contains("PRINT 1,1", label);
            // Exactly one line ends with the work-order field, so the batch printed once even
            // though the counter changed twice.
            Assert.Equal(1, label.Split('\n').Count(l => l.EndsWith("\"工单:" + wo + "\"")));
        }

        [Fact]
        public void BatchWithWeighingError_AddsDefectLabel()
        {
            string wo = "WOE" + DateTime.Now.ToString("HHmmssfff");
            string label = Print(() => Send004(Batch(wo, true,
                new WeighingRecordModel { ChannelNo_Sort = 4, WeighingValue = 0.9m, SetValue = 1m, IsError = 1 },
                new WeighingRecordModel { ChannelNo_Sort = 7, WeighingValue = 0m, SetValue = 0.2m, IsError = 2 },
                new WeighingRecordModel { ChannelNo_Sort = 2, WeighingValue = 0m, SetValue = 0.3m, IsError = 2 })), "(4)900 g");

            // An error batch yields two labels carrying the work order: the batch label and a
            // defect label.
            Assert.Equal(2, label.Split('\n').Count(l => l.EndsWith("\"工单:" + wo + "\"")));
            // The record with IsError 1 shows as (channel) and its weighed grams: 0.9 kg gives 900
            // g.
            Assert.Contains("\"(4)900 g\"", label);
            // Records with IsError 2 show as [channel] and their set value, since their weighed
            // value is 0: 0.3 kg gives 300 g and 0.2 kg gives 200 g.
            Assert.Contains("\"[2]300 g\"", label);
            Assert.Contains("\"[7]200 g\"", label);
        }

        [Fact]
        public void TwoDBarcodeMode_PrintsAQrCodeOfTheWorkOrdersProductAndFormula()
        {
            string wo = "WQ" + DateTime.Now.ToString("HHmmssfff");
            // These rows give the QR content its product number "P-" + formula and its formula
            // name.
            Tests.Reports.ReportsTests.WorkOrder(wo, "FQ" + wo);
            StartService();
            // a second printer part, composed as the start composes it but with 2D labels; printing called as its loop calls it
            var sc = new Dictionary<string, string>(Harness.SystemConfig) { ["CreateBarcode"] = "Y", ["FactoryCode"] = "2DBarcode" };
            var container = new CompositionContainer(new DirectoryCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "Printer")));
            container.ComposeExportedValue("SystemConfig", sc);
            container.ComposeExportedValue("Languages", Harness.Start.LanguageDic);
            // Single fails if the catalog exports no part with metadata name "Printer", or more
            // than one.
            object part = container.GetExports<ComponentParts.IActionCompose, IDictionary<string, object>>().Single(o => o.Metadata["name"] as string == "Printer").Value;
            // The model type is looked up by name in the part's own assembly, and the request is
            // built by a JSON round trip of the test's model into it.
            Type model = part.GetType().Assembly.GetType("Printer.Common.PrinterModel");
            object request = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(Batch(wo, false, new WeighingRecordModel { ChannelNo_Sort = 1, WeighingValue = 0.75m, SetValue = 0.75m })), model);
            long start = Mark();
            // Called directly, so this label does not go through Redis.
            part.GetType().GetMethod("PrinterBarCode").Invoke(part, new[] { request });
            string label = WaitLabel(start, "QRCODE");

            // The QR payload is barcode, product, work order, formula, formula name, 750 from 0.75
            // kg, "g", and the date three days ahead as yyyyMMdd.
            Assert.Contains("QRCODE 400,10,L,6,A,0,M2,S3,\"" + wo + "0003,P-FQ" + wo + "," + wo + ",FQ" + wo + "名称,750,g," + DateTime.Now.AddDays(3).ToString("yyyyMMdd") + "\"", label);
            Assert.Contains("\"条码:" + wo + "0003\"", label);
            // In this mode no one-dimensional barcode command is printed.
            Assert.DoesNotContain("BARCODE ", label);
        }
    }
}
