/*
 * Drives the M003 materials-and-buckets screen and the shift time-slot dialog through their own
 * handlers, with FormDriver filling the modal dialogs and answering message boxes. Each test seeds
 * the rows it needs through Db, opens the screen with Screens.Open and calls handlers directly. It
 * then checks grid contents, database rows, operation-log lines and a Redis change counter. The
 * xUnit collection keeps these tests from running in parallel with the other "Services" tests that
 * share the same database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using StackExchange.Redis;
using Xunit;
using static Tests.FormDriver;

namespace Tests.BaseData
{
    /// <summary>006 M003 原料与料桶 and the shift time-slot dialog, opened as the start opens them.</summary>
    [Collection("Services")]
    public class MaterialAndBucketTests
    {
        /// <summary>
        /// Delegate.CreateDelegate binds Add by name to the dialog's EndAddShiftEntry event, so Add
        /// must match that event's delegate signature; N counts how often the event fired.
        /// </summary>
        public class Count { public int N; public void Add() { N++; } }

        /// <summary>
        /// Database 14 of the local Redis; abortConnect=false lets the multiplexer be created even
        /// while the server is not reachable.
        /// </summary>
        static readonly IDatabase Redis14 = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(14);

        /// <summary>
        /// The time down to milliseconds, so "T" at 14:03:27.125 gives "T140327125".
        /// </summary>
        static string Unique(string prefix) { return prefix + DateTime.Now.ToString("HHmmssfff"); }

        /// <summary>
        /// Null while the hash field does not exist yet.
        /// </summary>
        static string Counter() { return Redis14.HashGet("MaterialAndBucket", "MaterialAndBucket"); }

        /// <summary>
        /// Polls up to 100 times 20 ms for any change, then requires exactly one step forward with
        /// wrap-around: null gives "1", "5" gives "6", and "254" gives 1 because 255 % 255 is 0.
        /// </summary>
        static void WaitCounterAfter(string before)
        {
            for (int i = 0; i < 100 && Counter() == before; i++) Thread.Sleep(20);
            Assert.Equal(before == null ? "1" : ((int.Parse(before) + 1) % 255 == 0 ? 1 : int.Parse(before) + 1).ToString(), Counter());
        }

        [Fact]
        public void M003_ListsTheSeededMaterials_AddsOneThroughTheDialog_SavesAnEdit_AndDeletesIt()
        {
            // A fresh part number per run, so rows left by earlier runs do not clash.
            string no = Unique("T");
            Db.Exec("update t_SYS_WordBank set LanguageWordCode='W0100' where WordGroup='Units' and WordCode='g'");   // a unit shown by its language word
            // No configure callback, so the screen keeps the program's SystemConfig.
            Form frm = Screens.Open("M003");
            using (var driver = new FormDriver())
            {
                // Show rather than ShowDialog keeps this thread free to call the handlers
                // directly.
                frm.Show();
                // Only the M00 rows are compared, so other materials in the table do not matter,
                // but the seeded ones must come in this order.
                Assert.Equal(new[] { "M001", "M002", "M003" }, Column(frm, "dgvPN", "PartNo").Where(p => p.StartsWith("M00")));

                // Queued before the handler runs, so it is ready when the handler's modal dialog
                // appears and the driver's timer hands it over.
                driver.Then(d =>
                {
                    Get<TextBox>(d, "txtPartNo").Text = no;
                    Get<TextBox>(d, "txtPartName").Text = "Filler";
                    Get<TextBox>(d, "txtUnitBarcodeWeight").Text = "12.5";
                    // Chosen by the unit's code, the same word code whose language word was
                    // changed above.
                    Get<ComboBox>(d, "cmbUnits").SelectedValue = "g";
                    Get<Button>(d, "btnSave").PerformClick();
                });
                // The step runs inside the modal loop this handler opens; the assertions below run
                // only after the handler returns.
                Invoke(frm, "tsmAdd_Click");
                Assert.Contains(no, Column(frm, "dgvPN", "PartNo"));
                DataRow part = Db.Query("select PartName, PartClass, Units, UnitBarcodeWeight from t_BAS_Parts where PartNo=@p0", no).Rows[0];
                // The order follows the select list; Units stores the code "g", not the language
                // word shown, and the weight comes back as a decimal.
                Assert.Equal(new object[] { "Filler", "5", "g", 12.5m }, part.ItemArray);

                // edit in the grid and save: the row, its operation log line and the Redis change counter
                string before = Counter();
                // Edits the screen's backing DataTable rather than a grid cell, so the save sees a
                // changed row.
                Get<DataTable>(frm, "dtPN").Select("PartNo='" + no + "'")[0]["PartName"] = "Filler 2";
                Invoke(frm, "tsmSave_Click");
                Assert.Equal("Filler 2", Db.Scalar("select PartName from t_BAS_Parts where PartNo=@p0", no));
                Assert.Equal(1, Db.Scalar("select count(*) from t_SYS_OperationLog where OperatingForm='W0002' and OperatingType='W0816' and OperatingObject=@p0 and OldValve='Filler' and NewValue='Filler 2'", no));
                // The save must also bump the change counter by one.
                WaitCounterAfter(before);

                // delete: off the grid, then out of the database on save
                SelectRow(frm, "dgvPN", "PartNo", no);
                // Removes the row from the grid only; the database keeps it until the save below.
                Invoke(frm, "tsmDelete_Click");
                Assert.DoesNotContain(no, Column(frm, "dgvPN", "PartNo"));
                Invoke(frm, "tsmSave_Click");
                // Messages cover the driver's whole lifetime, so no message box appeared anywhere
                // in this test.
                Assert.Empty(driver.Messages);
                Assert.Equal(0, Db.Scalar("select count(*) from t_BAS_Parts where PartNo=@p0", no));
            }
            frm.Close();
            // Restores the unit's language word changed at the start.
            Db.Exec("update t_SYS_WordBank set LanguageWordCode='g' where WordGroup='Units' and WordCode='g'");
        }

        [Fact]
        public void M003_RefusesAnEmptyOrExistingPartNo_AndDeletingAMaterialABucketOrARecipeUses()
        {
            // M001 is now held by a bucket and M003 is used by a recipe line, so both count as in
            // use.
            Db.Exec("update t_BAS_Buckets set PartNo='M001' where BucketNo='NO.01'");
            Db.Exec("insert into t_MFG_FormulaEntry(MFormulaGUID, FormulaType, MaterialNo, MaterialWeight) values ('refusal-test', 'formula_D', 'M003', 1)");
            // Counted first, to prove that the refused adds write nothing.
            int parts = (int)Db.Scalar("select count(*) from t_BAS_Parts");
            Form frm = Screens.Open("M003");
            try
            {
                using (var driver = new FormDriver())
                {
                    frm.Show();
                    // Saves once without a part number and once with an existing one, then closes
                    // the dialog itself.
                    driver.Then(d =>
                    {
                        Get<TextBox>(d, "txtPartName").Text = "No number";
                        Get<Button>(d, "btnSave").PerformClick();
                        Get<TextBox>(d, "txtPartNo").Text = "M002";
                        Get<Button>(d, "btnSave").PerformClick();
                        d.Close();
                    });
                    Invoke(frm, "tsmAdd_Click");
                    // Both boxes are OK-only, so the driver answered them with OK.
                    Assert.Equal(new[] { "Please enter Material No.", "This Material No. already exists!" }, driver.Messages);
                    Assert.Equal(parts, Db.Scalar("select count(*) from t_BAS_Parts"));

                    // Each deletion is refused: the row stays in the grid and a "Failed!" box
                    // appears.
                    foreach (string used in new[] { "M001", "M003" })
                    {
                        SelectRow(frm, "dgvPN", "PartNo", used);
                        Invoke(frm, "tsmDelete_Click");
                        Assert.Contains(used, Column(frm, "dgvPN", "PartNo"));
                    }
                    // Skips the two refusals from the dialog.
                    Assert.Equal(new[] { "Failed!", "Failed!" }, driver.Messages.Skip(2));
                }
            }
            finally
            {
                frm.Close();
                // Removes the recipe line inserted for this test; in finally, so it runs even when
                // an assertion fails.
                Db.Exec("delete from t_MFG_FormulaEntry where MFormulaGUID='refusal-test'");
            }
        }

        [Fact]
        public void M003_SavesABucketsMaterial_AsksBeforeClearingAnotherMaterialsStock_AndRefusesOneMaterialInTwoBuckets()
        {
            string mat = Unique("B");
            Db.Exec("insert into t_BAS_Parts(PartNo, PartName, PartClass, Units) values (@p0, 'Bucket test', '5', 'kg')", mat);
            // NO.01 holds M001, NO.02 the new material, and every other bucket is emptied.
            Db.Exec("update t_BAS_Buckets set PartNo=case BucketNo when 'NO.01' then 'M001' when 'NO.02' then @p0 else '' end", mat);
            // Every stock row is zeroed and made invalid first, so only the row inserted next
            // holds stock.
            Db.Exec("update t_BAS_BucketStock set SignedQty=0, Validflag=0");
            Db.Exec("insert into t_BAS_BucketStock(MaterialNo, BucketNo, Qty, SignedQty, Validflag) values (@p0, 'NO.02', 5, 5, 1)", mat);
            Form frm = Screens.Open("M003");
            try
            {
                using (var driver = new FormDriver())
                {
                    frm.Show();
                    var buckets = Get<DataTable>(frm, "dtBucket");
                    // Looks up the table again on each call, so a table replaced by a save is
                    // still found.
                    Func<string, DataRow> bucket = no => Get<DataTable>(frm, "dtBucket").Select("BucketNo='" + no + "'")[0];
                    // The bucket table must hold exactly these two rows, in this order.
                    Assert.Equal("NO.01=M001;NO.02=" + mat, string.Join(";", buckets.Rows.Cast<DataRow>().Select(r => r["BucketNo"] + "=" + r["cbPartNo"])));

                    string before = Counter();
                    // M003 is in no other bucket, so this save must go through silently.
                    bucket("NO.01")["cbPartNo"] = "M003";
                    Invoke(frm, "tsmSaveBucket_Click");
                    Assert.Equal("M003", Db.Scalar("select PartNo from t_BAS_Buckets where BucketNo='NO.01'"));
                    Assert.Empty(driver.Messages);
                    WaitCounterAfter(before);

                    // M003 now sits in NO.01 as well, so the save is refused.
                    bucket("NO.02")["cbPartNo"] = "M003";
                    Invoke(frm, "tsmSaveBucket_Click");
                    Assert.Equal("The same part number is in several buckets", driver.Messages.Last());

                    // emptying NO.02, which still holds stock of its material: asked first; No keeps everything, Yes saves and clears that stock
                    bucket("NO.02")["cbPartNo"] = "";
                    // Applies only to Yes/No boxes; OK-only boxes still get OK.
                    driver.Answer = DialogResult.No;
                    Invoke(frm, "tsmSaveBucket_Click");
                    Assert.Equal("Bucket [NO.02] still holds part [" + mat + "]; saving clears the stock. Save?", driver.Messages.Last());
                    Assert.Equal(mat, Db.Scalar("select PartNo from t_BAS_Buckets where BucketNo='NO.02'"));
                    driver.Answer = DialogResult.Yes;
                    Invoke(frm, "tsmSaveBucket_Click");
                    Assert.Equal("", Db.Scalar("select PartNo from t_BAS_Buckets where BucketNo='NO.02'"));
                    // Saving with Yes clears NO.02 and zeroes and invalidates its stock row; the
                    // decimal prints with four places.
                    Assert.Equal("0.0000/False", Db.Query("select SignedQty, Validflag from t_BAS_BucketStock where BucketNo='NO.02' and MaterialNo=@p0", mat).Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1]).Single());
                    // One refusal and two questions.
                    Assert.Equal(3, driver.Messages.Count);
                }
            }
            finally
            {
                frm.Close();
                // NO.01 goes back to M001 and every other bucket to M002.
                Db.Exec("update t_BAS_Buckets set PartNo=case BucketNo when 'NO.01' then 'M001' else 'M002' end");
                Db.Exec("delete from t_BAS_Parts where PartNo=@p0", mat);
            }
        }

        [Fact]
        public void ShiftEntryAdd_AddsTimeSlots_AndRefusesAnOverlapAGroupTwiceAndMoreThan24Hours()
        {
            // A fresh shift, so its time slots start empty.
            string guid = Guid.NewGuid().ToString("N");
            Db.Exec("insert into t_BAS_Shifts([Guid], ShiftNo) values (@p0, @p1)", guid, Unique("S"));
            Form frm = Screens.Open("M003");   // a BaseData screen has set the settings the dialog reads
            var asm = frm.GetType().Assembly;
            object shift = Activator.CreateInstance(asm.GetType("BaseData.Model.ShiftsModel"));
            shift.GetType().GetProperty("GUID").SetValue(shift, guid);
            // The dialog is created from the screen's assembly and takes the model whose GUID ties
            // the slots to this shift.
            var dlg = (Form)Activator.CreateInstance(asm.GetType("BaseData.frm_ShiftEntryAdd"), shift);
            var added = new Count();
            var ev = dlg.GetType().GetEvent("EndAddShiftEntry");
            ev.AddEventHandler(dlg, Delegate.CreateDelegate(ev.EventHandlerType, added, "Add"));
            using (var driver = new FormDriver())
            {
                frm.Show();
                driver.Then(d =>
                {
                    // Name, start hour, end hour, next-day flag and group. Day is saved. Mid
                    // overlaps Day. Eve repeats group A. Night ending at 09:00 the next day runs
                    // past Day's 08:00 start and is refused with the overlap message. The last
                    // Night, ending at midnight, is saved.
                    foreach (var s in new[] { ("Day", 8, 16, false, "A"), ("Mid", 12, 14, false, "B"), ("Eve", 16, 23, false, "A"), ("Night", 16, 9, true, "B"), ("Night", 16, 0, false, "B") })
                    {
                        Get<TextBox>(d, "txtShiftName").Text = s.Item1;
                        Get<DateTimePicker>(d, "dtpStartTime").Value = DateTime.Today.AddHours(s.Item2);
                        Get<DateTimePicker>(d, "dtpEndTime").Value = DateTime.Today.AddHours(s.Item3);
                        Get<CheckBox>(d, "chkIsMorrow").Checked = s.Item4;
                        Get<ComboBox>(d, "cmbGroups").SelectedValue = s.Item5;
                        Get<Button>(d, "btnSave").PerformClick();
                    }
                    d.Close();
                });
                // ShowDialog runs a modal loop, in which the driver hands this dialog to the
                // queued step.
                dlg.ShowDialog();
                Assert.Equal(new[] { "Shift times overlap, please check", "This A already exists!", "Shift times overlap, please check" }, driver.Messages);
            }
            frm.Close();
            // Once per saved slot.
            Assert.Equal(2, added.N);
            // Minutes since midnight: 08:00 is 480, 16:00 is 960, and an end at 00:00 is stored as
            // 1440.
            Assert.Equal("Day 08:00-16:00 480-960 A;Night 16:00-00:00 960-1440 B", string.Join(";", Db.Query("select ShiftName, StartTime, EndTime, StartTimeMinutes, EndTimeMinutes, GroupNo from t_BAS_ShiftsEntry where ShiftGuid=@p0 order by StartTimeMinutes", guid)
                .Rows.Cast<DataRow>().Select(r => string.Format("{0} {1}-{2} {3}-{4} {5}", r.ItemArray))));
        }
    }
}
