/*
 * Opens the M010, M011 and M044 screens through Screens.Open, after setting the MESExist and
 * WorkOrderCompletionPath settings for each screen. Each test seeds the database with Recipe, adds
 * orders through M010's own dialog with Add, and then calls the menu and button handlers with
 * Invoke. It checks the resulting database rows, the grid contents, the number of messages the
 * driver recorded, and the refresh counter kept in Redis database 14. Time-based Unique names keep
 * the rows of one test apart from the others in the shared database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using StackExchange.Redis;
using Xunit;
using static Tests.FormDriver;

namespace Tests.WorkOrders
{
    /// <summary>014 M010 工单, M011 完工上报, M044 数据对接日志, opened as the start opens them.</summary>
    [Collection("Services")]
    public class WorkOrdersTests
    {
        /// <summary>
        /// abortConnect=false lets Connect return even when the Redis server cannot be reached yet,
        /// instead of throwing while the type initialises.
        /// </summary>
        static readonly IDatabase Redis14 = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(14);

        /// <summary>
        /// Tests pass "Y" for MESExist where closing or changing an order involves the MES, and
        /// they pass a fresh folder where M011 has to export.
        /// </summary>
        static Form Open(string menuCode, string mesExist = "N", string completionPath = "/tmp")
        {
            return Screens.Open(menuCode, c => { c["MESExist"] = mesExist; c["WorkOrderCompletionPath"] = completionPath; });
        }

        /// <summary>
        /// The time goes down to milliseconds: "P" at 14:03:05.123 gives "P140305123". Two calls in
        /// the same millisecond give the same value, so tests that need two products add "A" and
        /// "B" to a single prefix.
        /// </summary>
        static string Unique(string prefix) { return prefix + DateTime.Now.ToString("HHmmssfff"); }

        /// <summary>A recipe of M001 1 kg (bucket NO.01) and M002 0.5 kg (NO.02) with its feeding parameters; returns its code.</summary>
        static string Recipe()
        {
            // The GUID ties the entry rows to the formula, while the parameter rows are keyed by
            // code. MaterialTotalWeight 1.5 is the sum of the two entries, 1.0 and 0.5.
            string code = Unique("F"), guid = Guid.NewGuid().ToString("N");
            Db.Exec("insert into t_MFG_Formula([GUID],FormulaCode,FormulaName,MaterialTotalWeight,MachineCode,ValidFlag,ReviewState) values(@p0,@p1,@p1,1.5,1,1,1)", guid, code);
            foreach (var m in new[] { new object[] { "M001", 1.0m }, new object[] { "M002", 0.5m } })
            {
                Db.Exec("insert into t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight) values(@p0,'formula_D',@p1,@p2)", guid, m[0], m[1]);
                Db.Exec("insert into t_MFG_FormulaParameter(FormulaCode,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) values(@p0,1,1,@p1,0.1,0.05,0.01,0.001,0.002)", code, m[0]);
            }
            // Putting M001 and M002 into buckets NO.01 and NO.02 is what makes those channel
            // numbers show up beside the materials in the recipe lines that later tests check.
            Db.Exec("update t_BAS_Buckets set PartNo='M001' where BucketNo='NO.01'");
            Db.Exec("update t_BAS_Buckets set PartNo='M002' where BucketNo='NO.02'");
            return code;
        }

        /// <summary>Adds a work order through M010's own dialog; returns the number the procedure gave it.</summary>
        static string Add(Form frm, FormDriver driver, string recipe, string product, int batches)
        {
            // The action is queued first, and tsmiAdd_Click then opens the dialog that the action
            // fills and saves.
            driver.Then(d =>
            {
                var cb = Get<ComboBox>(d, "cbFormula");
                // FindIndex returns -1 when the recipe code is not among the combo's rows.
                cb.SelectedIndex = cb.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["FormulaCode"] == recipe);
                Get<TextBox>(d, "txtProductNo").Text = product;
                Get<TextBox>(d, "txtBatchNum").Text = batches.ToString();
                Get<Button>(d, "btnSave").PerformClick();
            });
            Invoke(frm, "tsmiAdd_Click");
            // The number is read back by product because the procedure assigns it, and because the
            // product is unique this yields one order.
            return (string)Db.Scalar("select WorkOrderNo from t_MFG_WorkOrder where ProductNo=@p0", product);
        }

        static List<string> Listed(Form frm)
        {
            // Returns the WorkOrderNo column in the order the grid shows its rows, which the sort
            // test relies on.
            return Get<DataGridView>(frm, "dgvWorkOrder").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["WorkOrderNo"].Value.ToString()).ToList();
        }

        static void Select(Form frm, string workOrderNo)
        {
            var dgv = Get<DataGridView>(frm, "dgvWorkOrder");
            dgv.ClearSelection();
            // Single throws when the order is missing from the grid or shown twice, so a later
            // handler never acts on a wrong row.
            dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["WorkOrderNo"].Value.ToString() == workOrderNo).Selected = true;
        }

        /// <summary>
        /// Reads the counter kept in the RefreshWorkOrderList hash under the field of the same
        /// name; it is null if the counter has never been set.
        /// </summary>
        static string Refresh() { return Redis14.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList"); }

        static void WaitRefreshAfter(string before)
        {
            // A missing counter counts as 0: null gives "1", and "7" gives "8". The check demands
            // exactly one increment since before was read.
            string expected = ((before == null ? 0 : int.Parse(before)) + 1).ToString();
            // Polls up to 100 times with a 20 ms pause, about two seconds in total, before the
            // final Assert reports the value it found.
            for (int i = 0; i < 100 && Refresh() != expected; i++) Thread.Sleep(20);
            Assert.Equal(expected, Refresh());
        }

        [Fact]
        public void M010_AddsAnOrderNumberedByTheProcedure_WithItsRecipe_AndShowsTheRecipeInGrams()
        {
            string recipe = Recipe(), product = Unique("P");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string before = Refresh();
                string wo = Add(frm, driver, recipe, product, 3);
                // The expected number is "WO", then today's date as yyyyMMdd, then four digits,
                // for example WO202401150003.
                Assert.Matches("^WO" + DateTime.Today.ToString("yyyyMMdd") + @"\d{4}$", wo);
                Assert.Contains(wo, Listed(frm));
                WaitRefreshAfter(before);
                DataRow order = Db.Query("select OrderBatchNum, TargetBatchNum, OrderWeight, OrderState, MachineCode, SortID, id from t_MFG_WorkOrder where WorkOrderNo=@p0", wo).Rows[0];
                // With 3 batches of a 1.5 kg recipe, OrderWeight is 3 × 1.5 = 4.5. The test also
                // expects the ordered and target batch counts, OrderState and MachineCode to be 3,
                // 3, 1 and 1.
                Assert.Equal(new object[] { 3, 3, 4.5m, 1, 1 }, order.ItemArray.Take(5));
                Assert.Equal(order["id"], order["SortID"]);

                DataTable shown = null;
                // The table is copied before d.Close() so that its rows can still be read once the
                // dialog is gone.
                driver.Then(d => { shown = ((DataTable)Get<DataGridView>(d, "dgvWoFormula").DataSource).Copy(); d.Close(); });
                Select(frm, wo);
                Invoke(frm, "tsmiFormulaAndPara_Click");
                // Weights and speeds are shown in grams: 1.0 kg becomes 1000, 0.5 kg becomes 500,
                // and the Speed2 of 0.1 becomes 100.
                var lines = shown.Rows.Cast<DataRow>().Select(r => string.Join("|", r["ChannelNo"], r["MaterialNo"], Convert.ToDecimal(r["MaterialWeight"]).ToString("0"), Convert.ToDecimal(r["Speed2"]).ToString("0"))).ToList();
                Assert.Contains("NO.01|M001|1000|100", lines);
                Assert.Contains("NO.02|M002|500|100", lines);
                // An empty Messages list means the add and the recipe view completed without any
                // message box.
                Assert.Empty(driver.Messages);
            }
            frm.Close();
        }

        [Fact]
        public void M010_AddRefusesAnOrderWithoutBatches()
        {
            string recipe = Recipe(), product = Unique("P");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                // No recipe is selected and the batch count is 0. The queued action closes the
                // dialog itself, because a refused save leaves it open.
                driver.Then(d =>
                {
                    Get<TextBox>(d, "txtProductNo").Text = product;
                    Get<TextBox>(d, "txtBatchNum").Text = "0";
                    Get<Button>(d, "btnSave").PerformClick();
                    d.Close();
                });
                Invoke(frm, "tsmiAdd_Click");
                // Exactly one message is the refusal, and the count query confirms that no order
                // was written for the product.
                Assert.Single(driver.Messages);
                Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_WorkOrder where ProductNo=@p0", product));
            }
            frm.Close();
        }

        [Fact]
        public void M010_QueryDialogFiltersByProductAndState()
        {
            string recipe = Recipe(), product = Unique("Q");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string a = Add(frm, driver, recipe, product + "A", 1), b = Add(frm, driver, recipe, product + "B", 1);
                // Order b moves to state 3, so a filter that checks only cbState1 has to leave b
                // out.
                Db.Exec("update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo=@p0", b);
                driver.Then(d =>
                {
                    Get<TextBox>(d, "txtProductNo").Text = product;
                    Get<CheckBox>(d, "cbState1").Checked = true;
                    Get<Button>(d, "btnQuery").PerformClick();
                });
                Invoke(frm, "tsmiQuery_Click");
                Assert.Equal(new[] { a }, Listed(frm));

                driver.Then(d =>
                {
                    Get<CheckBox>(d, "cbState1").Checked = true;
                    Get<CheckBox>(d, "cbState3").Checked = true;
                    // Checking dtpFrom turns on the date range; the range from yesterday to today
                    // covers both orders added by this test.
                    Get<DateTimePicker>(d, "dtpFrom").Checked = true;
                    Get<DateTimePicker>(d, "dtpFrom").Value = DateTime.Today.AddDays(-1);
                    Get<DateTimePicker>(d, "dtpTo").Value = DateTime.Today;
                    Get<Button>(d, "btnQuery").PerformClick();
                });
                Invoke(frm, "tsmiQuery_Click");
                // Both orders match both states, and the list is sorted because the grid's own
                // order is not part of the check.
                Assert.Equal(new[] { a, b }, Listed(frm).OrderBy(x => x));
            }
            frm.Close();
        }

        [Fact]
        public void M010_ChangesTargetBatches_AndRefusesFewerThanFinished()
        {
            string recipe = Recipe(), product = Unique("B");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string wo = Add(frm, driver, recipe, product, 2);
                driver.Then(d => { Get<TextBox>(d, "txtTargetBatchNum").Text = "5"; Get<Button>(d, "btnSave").PerformClick(); });
                Select(frm, wo);
                Invoke(frm, "tsmiModifyBatch_Click");
                // The target moves from 2 to 5, and exactly one operation-log row records the new
                // value 5 for this order.
                Assert.Equal(5, Db.Scalar("select TargetBatchNum from t_MFG_WorkOrder where WorkOrderNo=@p0", wo));
                Assert.Equal(1, Db.Scalar("select count(*) from t_SYS_OperationLog where OperatingType='W0109' and OperatingObject=@p0 and Field='W0122' and NewValue='5'", wo));

                // With 4 batches already finished, a target of 3 would be below what has been
                // made, so the save is refused and the target stays 5.
                Db.Exec("update t_MFG_WorkOrder set FinishBatchNum=4 where WorkOrderNo=@p0", wo);
                driver.Then(d => { Get<TextBox>(d, "txtTargetBatchNum").Text = "3"; Get<Button>(d, "btnSave").PerformClick(); d.Close(); });
                Select(frm, wo);
                Invoke(frm, "tsmiModifyBatch_Click");
                Assert.Single(driver.Messages);
                Assert.Equal(5, Db.Scalar("select TargetBatchNum from t_MFG_WorkOrder where WorkOrderNo=@p0", wo));

                // finished while the dialog is open: refused, and the dialog is not ended as saved
                DialogResult ended = DialogResult.None;
                driver.Then(d =>
                {
                    // The order is finished after the dialog has opened, so the refusal has to
                    // come from a check made at save time and not when the dialog opened.
                    Db.Exec("update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo=@p0", wo);
                    Get<TextBox>(d, "txtTargetBatchNum").Text = "6";
                    Get<Button>(d, "btnSave").PerformClick();
                    ended = d.DialogResult;
                    d.Close();
                });
                Select(frm, wo);
                Invoke(frm, "tsmiModifyBatch_Click");
                Assert.Equal(2, driver.Messages.Count);
                // The second message is this refusal. DialogResult still None shows that the
                // dialog was not ended as saved.
                Assert.Equal(DialogResult.None, ended);
            }
            frm.Close();
        }

        [Fact]
        public void M010_WithTheMes_RefusesAnIllegalFinishedBatchCount_BeforeTheTargetIsSaved()
        {
            string recipe = Recipe(), product = Unique("G");
            Form frm = Open("M010", "Y");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string wo = Add(frm, driver, recipe, product, 2);
                driver.Then(d =>
                {
                    Get<TextBox>(d, "txtTargetBatchNum").Text = "5";
                    Get<TextBox>(d, "txtFinishBatchNum").Text = "3";   // more than one step from 0 on this machine
                    Get<Button>(d, "btnSave").PerformClick();
                    d.Close();
                });
                Select(frm, wo);
                Invoke(frm, "tsmiModifyBatch_Click");
                // The single message is the refusal, and the target stays 2, so nothing was
                // written before the finished count was rejected.
                Assert.Single(driver.Messages);
                Assert.Equal(2, Db.Scalar("select TargetBatchNum from t_MFG_WorkOrder where WorkOrderNo=@p0", wo));
            }
            frm.Close();
        }

        [Fact]
        public void M010_SwapsTheDispatchOrderOfTwoStandbyOrders()
        {
            string recipe = Recipe(), product = Unique("S");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string a = Add(frm, driver, recipe, product + "A", 1), b = Add(frm, driver, recipe, product + "B", 1);
                Func<string, object> sort = wo => Db.Scalar("select SortID from t_MFG_WorkOrder where WorkOrderNo=@p0", wo);
                // The SortID of both orders is read before the move, so the assertion can check
                // that the two values were exchanged.
                object sa = sort(a), sb = sort(b);
                string before = Refresh();
                driver.Then(d =>
                {
                    var dgv = Get<DataGridView>(d, "dgvWorkOrder");
                    // Setting CurrentCell on a's row picks the order that btnDown moves below its
                    // neighbour.
                    dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["WorkOrderNo"].Value == a).Cells["WorkOrderNo"];
                    Get<Button>(d, "btnDown").PerformClick();
                    d.Close();
                });
                Invoke(frm, "tsmiSort_Click");
                // After the swap, a holds b's former SortID and b holds a's. The refresh counter
                // then rises by exactly one.
                Assert.Equal(new[] { sb, sa }, new[] { sort(a), sort(b) });
                WaitRefreshAfter(before);
                Assert.Equal(new[] { b, a }, Listed(frm).Where(x => x == a || x == b));
            }
            frm.Close();
        }

        [Fact]
        public void M010_DeletesAStandbyOrder_AndRefusesOneInProduction()
        {
            string recipe = Recipe(), product = Unique("D");
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                // Order b is put into state 2, which deletion has to refuse, while a stays in the
                // standby state it was added with.
                string a = Add(frm, driver, recipe, product + "A", 1), b = Add(frm, driver, recipe, product + "B", 1);
                Db.Exec("update t_MFG_WorkOrder set OrderState=2 where WorkOrderNo=@p0", b);
                Select(frm, a);
                Invoke(frm, "tsmiDelete_Click");
                // Deleting a removes the order and its formula rows and writes one operation-log
                // row for it.
                Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_WorkOrder where WorkOrderNo=@p0", a));
                Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_WorkOrderFormula where WorkOrderNo=@p0", a));
                Assert.Equal(1, Db.Scalar("select count(*) from t_SYS_OperationLog where OperatingType='W1190' and OperatingObject=@p0", a));
                Assert.Single(driver.Messages);   // the confirmation

                Select(frm, b);
                Invoke(frm, "tsmiDelete_Click");
                // Refusing b adds a second message, and b stays both in the table and in the grid.
                Assert.Equal(2, driver.Messages.Count);
                Assert.Equal(1, Db.Scalar("select count(*) from t_MFG_WorkOrder where WorkOrderNo=@p0", b));
                Assert.Contains(b, Listed(frm));
            }
            frm.Close();
        }

        [Fact]
        public void M010_ClosesAnOrderInProduction_ReportsItToTheMes_WhichM044Lists()
        {
            string recipe = Recipe(), product = Unique("E");
            Form frm = Open("M010", "Y");
            frm.Show();
            using (var driver = new FormDriver())
            {
                string a = Add(frm, driver, recipe, product + "A", 2), b = Add(frm, driver, recipe, product + "B", 2);
                Select(frm, a);
                // Order a is standby with nothing made, so the refusal keeps it in state 1 and
                // adds the first message.
                Invoke(frm, "tsmiEnd_Click");   // standby, nothing made: refused
                Assert.Equal(1, Db.Scalar("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@p0", a));

                Db.Exec("update t_MFG_WorkOrder set OrderState=2 where WorkOrderNo=@p0", b);
                // While RealTimeWorkOrder names b, ending b is refused as well. Clearing the field
                // to "" lets the next attempt go through.
                Redis14.HashSet("RealTimeWorkOrder", "WorkOrderNo", b);   // the controller is running it: refused
                Select(frm, b);
                Invoke(frm, "tsmiEnd_Click");
                Assert.Equal(2, Db.Scalar("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@p0", b));
                Redis14.HashSet("RealTimeWorkOrder", "WorkOrderNo", "");
                Invoke(frm, "tsmiEnd_Click");
                Assert.Equal(3, driver.Messages.Count);   // two refusals, the confirmation
                // Once ended, b is in state 3 with one operation-log row, and it has no upload
                // task left with TaskState 0.
                Assert.Equal(3, Db.Scalar("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@p0", b));
                Assert.Equal(1, Db.Scalar("select count(*) from t_SYS_OperationLog where OperatingType='A0042' and OperatingObject=@p0", b));
                Assert.Equal(0, Db.Scalar("select count(*) from t_SYS_UploadTasks where Parameter1=@p0 and TaskState=0", b));
            }
            frm.Close();
            // The row is timestamped 30 seconds before tomorrow's midnight, and M044 has to list
            // it among today's rows.
            Db.Exec("insert into t_SYS_InterfaceLog(IFType,IFCode,IFParams,IFState,CreateTime) values('WriteData','WorkOrderState',@p0,1,@p1)",
                product + ",last minute", DateTime.Today.AddDays(1).AddSeconds(-30));   // today's last minute is listed too

            Form log = Open("M044", "Y");
            log.Show();
            var rows = ((DataTable)Get<DataGridView>(log, "dgvInterfaceLog").DataSource).Rows.Cast<DataRow>();
            // The report for b is found through its product. Its IFParams begin with b's order
            // number followed by ",3,1", and the grid shows IFState as text.
            Assert.Contains(rows, r => (string)r["IFCode"] == "WorkOrderState" && ((string)r["IFParams"]).StartsWith(Db.Scalar("select WorkOrderNo from t_MFG_WorkOrder where ProductNo=@p0", product + "B") + ",3,1") && (string)r["IFState"] == "Succeed");
            Assert.Contains(rows, r => (string)r["IFParams"] == product + ",last minute");
            log.Close();
        }

        [Fact]
        public void M010_ImportsOrdersFromCsv_SkippingKnownNumbersAndUnknownRecipes()
        {
            string recipe = Recipe(), no = Unique("I"), csv = Path.Combine(Path.GetTempPath(), no + ".csv");
            // The file has one importable row, one row with an unknown recipe and one row with 0
            // batches. Only the first row's number is new the first time.
            File.WriteAllLines(csv, new[]
            {
                "WorkOrderNo,FormDate,ProductNo,FormulaCode,Batch",
                no + "1," + DateTime.Today.ToString("yyyy-MM-dd") + ",PI1," + recipe + ",2",
                no + "2," + DateTime.Today.ToString("yyyy-MM-dd") + ",PI2,NOSUCHRECIPE,2",
                no + "3," + DateTime.Today.ToString("yyyy-MM-dd") + ",PI3," + recipe + ",0",
            });
            Form frm = Open("M010");
            frm.Show();
            using (var driver = new FormDriver())
            {
                // The file is handed to the driver again before the second import, which opens the
                // file dialog anew.
                driver.OpenFile(csv);
                Invoke(frm, "tsmiImport_Click");
                driver.OpenFile(csv);
                Invoke(frm, "tsmiImport_Click");
                // The message texts are joined into the failure message so that an unexpected
                // count shows what was said.
                Assert.True(driver.Messages.Count == 2, string.Join(" / ", driver.Messages));
                Assert.StartsWith("1 ", driver.Messages[0]);
                // The first import reports 1 and the second reports 0, because by then the first
                // row's number already exists.
                Assert.StartsWith("0 ", driver.Messages[1]);
                Assert.Contains(no + "1", Listed(frm));
                DataRow order = Db.Query("select TargetBatchNum, OrderWeight, MachineCode from t_MFG_WorkOrder where WorkOrderNo=@p0", no + "1").Rows[0];
                // Two batches of the 1.5 kg recipe give an OrderWeight of 3.0, on machine 1.
                Assert.Equal(new object[] { 2, 3.0m, 1 }, order.ItemArray);
                // Each of the recipe's two bucket channels gets a formula row under the imported
                // order.
                Assert.Equal(2, Db.Scalar("select count(*) from t_MFG_WorkOrderFormula where WorkOrderNo=@p0 and ChannelNo in ('NO.01','NO.02')", no + "1"));
                Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_WorkOrder where WorkOrderNo in (@p0,@p1)", no + "2", no + "3"));
            }
            frm.Close();
        }

        [Fact]
        public void M011_SavesRejectsWeightInKg_AndExportsTheOrder()
        {
            string recipe = Recipe(), product = Unique("R");
            Form frm = Open("M010");
            string wo;
            frm.Show();
            using (var driver = new FormDriver())
            {
                wo = Add(frm, driver, recipe, product, 3);
            }
            frm.Close();
            Db.Exec("update t_MFG_WorkOrder set OrderState=3, FinishBatchNum=2 where WorkOrderNo=@p0", wo);   // 4.5 kg in 3 batches, 2 made
            Db.Exec("insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,FormulaType,BatchWeight,Barcode) values(@p0,1,'Formula_D',1.5,@p1)", wo, wo + "-1");

            // A fresh folder for each run means the exported file can only come from this test.
            string dir = Path.Combine(Path.GetTempPath(), Unique("WOC"));
            Form fin = Open("M011", "N", dir);
            fin.Show();
            using (var driver = new FormDriver())
            {
                var dgv = Get<DataGridView>(fin, "dgvWorkOrder");
                DataRow row = ((DataTable)dgv.DataSource).Rows.Cast<DataRow>().Single(r => (string)r["WorkOrderNo"] == wo);
                // 3000 equals the 2 finished batches × 1.5 kg × 1000, so M011 shows grams for what
                // was made and not the 4.5 kg ordered.
                Assert.Equal(3000m, Convert.ToDecimal(row["OrderWeight"]));
                // The 250 entered in the grid is stored as 0.25, so grams become kilograms on
                // save.
                row["RejectsWeight"] = 250;
                Invoke(fin, "btnSave_Click");
                Assert.Equal(0.25m, Db.Scalar("select RejectsWeight from t_MFG_WorkOrder where WorkOrderNo=@p0", wo));

                dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["WorkOrderNo"].Value == wo).Cells["WorkOrderNo"];
                Invoke(fin, "btnExport_Click");
                // The export is named after the order and written into the WorkOrderCompletionPath
                // folder passed to Open.
                string[] lines = File.ReadAllLines(Path.Combine(dir, wo + ".csv"));
                Assert.StartsWith("WorkOrderNo,Batch,BatchWeight,BatchBarcode,MaterialCode", lines[0]);
                // Every data line belongs to the single barcode row inserted above, batch 1
                // weighing 1.5, repeated for each material of the recipe.
                Assert.All(lines.Skip(1), l => Assert.StartsWith(wo + ",1,1.5,", l));   // batch 1, one line per material
                Assert.Contains(lines, l => l.Contains(",M001,"));
                Assert.Contains(lines, l => l.Contains(",M002,"));
            }
            fin.Close();
        }
    }
}
