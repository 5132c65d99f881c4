/*
 * Covers report screens opened by menu code. Each test inserts rows stamped with the shared Now,
 * opens the screen, and queries a window of one minute either side of Now with an optional key. It
 * reads back the grid rows, and most tests then press print and read the viewer form's name, text
 * lines and tables through ReportsTests.Print. The helpers Now, Sql, Weighing, WorkOrder, Open,
 * Ctl and Print come from ReportsTests by static import. Keys carry a per-test prefix plus Id, so
 * exact assertions match only this run's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Reports.ReportsTests;

namespace Tests.Reports
{
    /// <summary>
    /// The report screens frm_ZzzTest opens that the first commit lacked (frm_Rpt_Query): each queries through its
    /// BLL over rows written as the other parts write them, and its print opens the existing viewer form.
    /// </summary>
    [Collection("Services")]
    public class ReportFormsTests
    {
        /// <summary>
        /// Taken once from the shared Now, so every key in this class carries the same stamp and
        /// differs only by its prefix.
        /// </summary>
        static readonly string Id = Now.ToString("HHmmssfff");

        /// <summary>
        /// Opens the screen, sets the range and key, queries; "rows": grid rows as cells joined by ','; then prints
        /// </summary>
        static Dictionary<string, string> QueryAndPrint(string code, string key, bool print = true)
        {
            return FormDriver.Run(Open(code), (driver, res) =>
            {
                // The form opened last is taken as the screen just opened by menu code.
                Form f = Application.OpenForms.Cast<Form>().Last();
                // A window of a minute either side of Now covers every row inserted with Now as
                // its time.
                Ctl<DateTimePicker>(f, "dtpFrom").Value = Now.AddMinutes(-1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = Now.AddMinutes(1);
                // A null key leaves the key box empty.
                Ctl<TextBox>(f, "txtKey").Text = key ?? "";
                FormDriver.Invoke(f, "btnQuery_Click");
                // One line per grid row, with cells joined by ','; a null cell value becomes an
                // empty field.
                res["rows"] = string.Join("\n", Ctl<DataGridView>(f, "dgvReport").Rows.Cast<DataGridViewRow>().Select(x => string.Join(",", x.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                // Skipped for screens that are checked on their grid only.
                if (print) Print(driver, res, f);
            });
        }

        [Fact]
        public void M014_BatchBarcodeTrace()
        {
            string wo = "WT" + Id;
            Weighing(wo, 1, "NO.01", "MT" + Id, 0.5m, 0);
            // The completion row and the material barcode row share the work order and batch 1 of
            // the weighing, and the query key is the completion barcode.
            Sql("INSERT INTO t_MFG_WorkOrderCompletionBarcode(MachineID, WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime) VALUES (1, @p0, 1, 0.5, @p1, @p2)", wo, "BT" + Id, Now);
            Sql("INSERT INTO t_MFG_WeighingRecordBarcode(MachineID, WorkOrderNo, Batch, ChannelNo, WeighingValue, Barcode) VALUES (1, @p0, 1, 'NO.01', 0.5, @p1)", wo, "RM" + Id);
            var r = QueryAndPrint("M014", "BT" + Id);
            Assert.Equal("frm_Rpt_RdlcWeighingBarcodeExport", r["viewer"]);
            string[] t = r["table0"].Split('\n');
            Assert.Equal("Work order No.,Batch,Batch weight,Barcode,Material No.,Weight,Material barcode,Created", t[0]);
            // Header plus exactly one data row: only this batch carries the barcode key.
            Assert.Equal(2, t.Length);
            // Weights go in as kg and come out in grams: 0.5 kg shows as 500 for the batch and as
            // 500.0000 for the material.
            Assert.StartsWith(wo + ",1,500,BT" + Id + ",MT" + Id + ",500.0000,RM" + Id + ",", t[1]);
        }

        [Fact]
        public void M016_BucketStockAdjustments()
        {
            // Qty 0.25 kg with AdjustFlag -1 is asserted as an adjustment starting with -250.
            Sql("INSERT INTO t_BAS_BucketStockAdjustment(MachineID, MaterialNo, BucketNo, Qty, AdjustFlag, AdjustTime) VALUES (1, @p0, 'NO.02', 0.25, -1, @p1)", "MJ" + Id, Now);
            var r = QueryAndPrint("M016", null);
            Assert.Equal("frm_Rpt_RdlcBucketStockAdjust", r["viewer"]);
            Assert.Equal("Material No.,Bucket No.,Adjustment,Adjusted", r["table0"].Split('\n')[0]);
            Assert.Contains("MJ" + Id + ",NO.02,-250.", r["table0"]);
        }

        [Fact]
        public void M017_WorkOrderCostShowsPlanWeighedAndStockPerMaterial()
        {
            string wo = "WC" + Id;
            WorkOrder(wo, "FC" + Id);
            // Two finished batches of a 0.5 kg formula line give a planned 1.0000, and the
            // weighings 0.49 + 0.51 also sum to 1.0000.
            Sql("UPDATE t_MFG_WorkOrder SET FinishBatchNum = 2 WHERE WorkOrderNo = @p0", wo);
            Sql("INSERT INTO t_MFG_WorkOrderFormula(WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight) VALUES (@p0, 'NO.01', @p1, 0.5)", wo, "MC" + Id);
            Weighing(wo, 1, "NO.01", "MC" + Id, 0.49m, 0);
            Weighing(wo, 2, "NO.01", "MC" + Id, 0.51m, 0);
            var r = QueryAndPrint("M017", wo);
            // The key is the work order, so the grid holds exactly this one material row.
            Assert.Equal(wo + ",MC" + Id + ",NO.01,1.0000,1.0000,0.0000", r["rows"]);
            Assert.Equal("frm_Rpt_RdlcWorkOrderCostAnalysis", r["viewer"]);
            Assert.Equal(new[] { "工单号,MaterialNo,ChannelNo,PlanWeight,WeighingWeight,StockQty", wo + ",MC" + Id + ",NO.01,1.0000,1.0000,0.0000" }, r["table0"].Split('\n'));
        }

        [Fact]
        public void M018_BucketStockInRecords()
        {
            Sql("INSERT INTO t_BAS_MaterialBarcode(Barcode, MaterialNo, UnitBarcodeWeight, LotNo, ExpirationDate) VALUES (@p0, @p1, 25, 'L1', '2030-01-01')", "SB" + Id, "MS" + Id);
            // The stock row and the barcode row share the barcode and the material, which is the
            // query key.
            Sql("INSERT INTO t_BAS_BucketStock(MachineID, MaterialNo, BucketNo, Qty, SignedQty, Barcode, CreateTime) VALUES (1, @p0, 'NO.02', 25, 25, @p1, @p2)", "MS" + Id, "SB" + Id, Now);
            var r = QueryAndPrint("M018", "MS" + Id);
            Assert.Equal("frm_Rpt_RdlcBucketStockInRecord", r["viewer"]);
            string[] t = r["table0"].Split('\n');
            Assert.Equal("Bucket No.,Material No.,Weight per barcode,Barcode,Created,Expiry date", t[0]);
            Assert.Equal(2, t.Length);
            // 25 per barcode is shown with four decimals; the created time after it is not
            // compared.
            Assert.StartsWith("NO.02,MS" + Id + ",25.0000,SB" + Id + ",", t[1]);
        }

        [Fact]
        public void M019_MaterialConsumptionPerDay()
        {
            Weighing("WM" + Id, 1, "NO.01", "MM" + Id + "A", 0.3m, 0);
            Weighing("WM" + Id, 2, "NO.01", "MM" + Id + "A", 0.3095m, 0);
            Weighing("WM" + Id, 2, "NO.02", "MM" + Id + "B", 1.0502m, 0);   // grams with a fraction stay as they are
            var r = QueryAndPrint("M019", "MM" + Id);
            // Year, month and day of Now with no leading zeros, as the screen groups them.
            string day = Now.Year + "-" + Now.Month + "-" + Now.Day;
            // Material A: 0.3 + 0.3095 = 0.6095 kg, shown as 609.5 g. Material B: 1.0502 kg, shown
            // as 1050.2 g. The total is 1659.7.
            Assert.Equal(day + ",609.5,1050.2,1659.7", r["rows"]);
            Assert.Equal("frm_Rpt_RdlcMaterialConsumptionExport", r["viewer"]);
            // Each material becomes its own column, named material + "-NULL", and a Total column
            // follows.
            Assert.Equal(new[] { "ConsumptionTime,MM" + Id + "A-NULL,MM" + Id + "B-NULL,Total", day + ",609.5,1050.2,1659.7" }, r["table0"].Split('\n'));
        }

        [Fact]
        public void M020_ManualWeighings()
        {
            // A manual weighing is stored under the work order "ManualWeighed" with batch 0 and an
            // empty channel; 1.5 kg shows as 1500.0000.
            Weighing("ManualWeighed", 0, "", "MW" + Id, 1.5m, 0);
            var r = QueryAndPrint("M020", null);
            Assert.Equal("frm_Rpt_RdlcManualWeighingInquiry", r["viewer"]);
            Assert.Equal("Material No.,Weight,Weighing time", r["table0"].Split('\n')[0]);
            Assert.Contains("MW" + Id + ",1500.0000,", r["table0"]);
        }

        [Fact]
        public void M071_ProductionStatisticsCountsBatchesAndRejects()
        {
            string wo = "WP" + Id;
            WorkOrder(wo, "FP" + Id);
            Weighing(wo, 1, "NO.01", "MP", 0.3m, 0);
            // Batch 2 is flagged as an error, so the recipe shows 2 batches, 1 NG and a rate of
            // 50.
            Weighing(wo, 2, "NO.01", "MP", 0.3m, 1);
            var r = QueryAndPrint("M071", null);
            Assert.Equal("frm_Rpt_RdlcProductionStatistics", r["viewer"]);
            Assert.Equal("Recipe No.,Recipe name,Total batches,NG batches,NG rate (%),From,To", r["table0"].Split('\n')[0]);
            Assert.Contains("FP" + Id + ",FP" + Id + "名称,2,1,50,", r["table0"]);
        }

        [Fact]
        public void M040_BatchReportOfOneCompletedBatch()
        {
            string wo = "WD" + Id;
            WorkOrder(wo, "FD" + Id);
            Sql("INSERT INTO t_MFG_WorkOrderFormula(WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight) VALUES (@p0, 'NO.01', @p1, 0.4)", wo, "MD" + Id);
            // The error flag 1 is what the last cell of the material row reflects below.
            Weighing(wo, 1, "NO.01", "MD" + Id, 0.4m, 1);
            Sql("INSERT INTO t_MFG_WorkOrderCompletionBarcode(MachineID, WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime) VALUES (1, @p0, 1, 0.4, @p1, @p2)", wo, "BD" + Id, Now);
            // An alarm on the same work order and batch 1, which the batch report shows as its
            // second table.
            Sql("INSERT INTO t_SYS_AlarmLog(MachineID, AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, WorkOrderNo, Batch) VALUES (1, 'E1', @p0, 'A0013', @p1, @p2, 1)", Now, "超差" + Id, wo);
            var r = QueryAndPrint("M040", wo);
            // Batch 1 and 0.4 kg, shown as 400, lead the grid row.
            Assert.StartsWith("1,400,BD" + Id + ",", r["rows"]);
            Assert.Equal("frm_Rpt_RdlcBatchs", r["viewer"]);
            Assert.Contains(wo, r["lines"].Split('|'));
            Assert.Contains("FD" + Id, r["lines"].Split('|'));
            // The material name cell is empty and the bucket is 0, as the report builds them from
            // these rows.
            Assert.StartsWith("原料编号,原料名称,桶号,重量,计量错误\nMD" + Id + ",,0,400.0,", r["table0"]);
            Assert.EndsWith(",是", r["table0"]);
            Assert.Contains(",A0013,超差" + Id, r["table1"]);
        }

        [Fact]
        public void M047_DailyProduction()
        {
            Sql("INSERT INTO t_MFG_WorkOrderCompletionBarcode(MachineID, WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime) VALUES (1, @p0, 1, 0.4, @p1, @p2)", "WA" + Id, "BA" + Id, Now);
            // Print is not pressed; only the grid is checked.
            var r = QueryAndPrint("M047", null, false);
            // Rows are per day, so today's date must appear among them.
            Assert.Contains(Now.ToString("yyyy-MM-dd"), r["rows"]);
        }

        [Fact]
        public void M054_EmptyBucketCheckFlagsAReadingOutOfTolerance()
        {
            // @p0 fills both StartTime and EndTime with Now.
            Sql("INSERT INTO t_MFG_EmptyBucketCheckScale(MachineID, ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime) VALUES (1, 7, 2, 100, 97.9, @p0, @p0)", Now);
            var r = QueryAndPrint("M054", null, false);
            Assert.Contains(",7,2.0000,100.0000,97.9000,", r["rows"]);
            // |97.9 − 100| = 2.1 exceeds the tolerance 2, so the row ends with Y. Single fails if
            // another row has the same values.
            Assert.EndsWith(",Y", r["rows"].Split('\n').Single(l => l.Contains(",7,2.0000,100.0000,97.9000,")));
        }

        [Fact]
        public void M058_AutoCheckScaleRecords()
        {
            Sql("INSERT INTO t_MFG_AutoCheckScaleRecord(MachineID, ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime) VALUES (1, 8, 2, 100, 101, @p0, @p0)", Now);
            var r = QueryAndPrint("M058", null, false);
            // |101 − 100| = 1 is within the tolerance 2, so the row ends with N.
            Assert.EndsWith(",N", r["rows"].Split('\n').Single(l => l.Contains(",8,2.0000,100.0000,101.0000,")));
        }
    }
}
