/*
 * Tests the report screens opened by menu code through Harness. Each test writes rows with Sql and
 * the WorkOrder and Weighing helpers, then drives the screen inside FormDriver.Run. It sets
 * controls found with Ctl, invokes click handlers by name, and asserts on the results dictionary
 * the callback fills. Print queues a reader for the modal report form before pressing print, so
 * the viewer's lines and tables land in that dictionary and the form gets closed. The helpers are
 * internal and shared with the other test classes. One test also goes through Redis and the
 * printer service, and one toggles a settings file and puts it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// 013 report screens, got by menu code from the program's start as it composes them (Harness),
    /// over rows written to the SQL Server stand-in as the other parts write them; the print opens the report viewer
    /// stand-in, whose shown report (text lines, tables) is read back.
    /// </summary>
    [Collection("Services")]
    public class ReportsTests
    {
        /// <summary>
        /// Used by every Sql call in this and the other test classes.
        /// </summary>
        internal const string Conn = "Data Source=127.0.0.1;Initial Catalog=AWS_V5;User ID=sa;Password=sa";
        /// <summary>
        /// Captured once when the class loads. Inserted rows use it as their time and query ranges
        /// are built around it, so both agree however long the run takes.
        /// </summary>
        internal static readonly DateTime Now = DateTime.Now;

        internal static Form Open(string menuCode)
        {
            // Returns whatever the harness gives for the code; for an unknown code that is null.
            return Harness.GetForm(menuCode);
        }

        internal static void Sql(string sql, params object[] values)
        {
            // A fresh connection per statement, closed when the block ends.
            using (var c = new SqlConnection(Conn))
            {
                c.Open();
                var cmd = new SqlCommand(sql, c);
                // Parameters are named @p0, @p1… in the order of values, matching the placeholders
                // in each statement; AddWithValue takes each SQL type from its value.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A work order with its formula, as 014 / 008 write them
        /// </summary>
        internal static void WorkOrder(string wo, string formula)
        {
            // A new GUID without hyphens links the work order to its formula row.
            string guid = Guid.NewGuid().ToString("N");
            // The product number is "P-" + formula and the name is formula + a suffix; the printer
            // and report tests read both back.
            Sql("INSERT INTO t_MFG_Formula([GUID], FormulaCode, FormulaName, ProductNo, MachineID) VALUES (@p0, @p1, @p2, @p3, 1)", guid, formula, formula + "名称", "P-" + formula);
            // Five ordered and target batches, and FormDate is today's date without time.
            Sql("INSERT INTO t_MFG_WorkOrder(WorkOrderNo, FormulaGUID, ProductNo, CusWorkOrderNo, OrderBatchNum, TargetBatchNum, OrderWeight, MachineID, OrderState, FormDate) VALUES (@p0, @p1, @p2, 'C-1', 5, 5, 10, 1, 2, @p3)", wo, guid, "P-" + formula, Now.Date);
        }

        /// <summary>
        /// A weighed channel of a batch, as 004 Stations writes it (kg)
        /// </summary>
        internal static void Weighing(string wo, int batch, string channel, string material, decimal value, int isError)
        {
            // Marked valid and timed at the shared Now; the value is in kg, and the screens show
            // it in grams.
            Sql("INSERT INTO t_MFG_WeighingRecord(MachineID, WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, IsError, WeighTime, IsValid) VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, @p6, 1)", wo, batch, channel, material, value, isError, Now);
        }

        /// <summary>
        /// Presses a print button whose handler opens a report form modally; records the viewer's shown report
        /// ("lines", "table0", "table1"...: header row then rows, cells joined by ',') and closes the form
        /// </summary>
        internal static void Print(FormDriver driver, Dictionary<string, string> r, object form, string handler = "btnPrint_Click")
        {
            // Queued before the handler is invoked, so it is in place when the handler opens the
            // report form; it receives that form as f.
            driver.Then(f =>
            {
                try
                {
                // Searches child controls at any depth for viewers named reportViewer1.
                var viewers = f.Controls.Find("reportViewer1", true).OfType<ReportViewer>().ToList();
                r["viewer"] = f.GetType().Name;
                // The text lines of all viewers are joined by '|'.
                r["lines"] = string.Join("|", viewers.SelectMany(v => v.ReportLines));
                int n = 0;
                // Tables are keyed table0, table1… in the order the viewers list them, and column
                // names are trimmed.
                foreach (DataTable t in viewers.SelectMany(v => v.ReportTables))
                    r["table" + n++] = string.Join("\n", new[] { string.Join(",", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName.Trim())) }
                        .Concat(t.Rows.Cast<DataRow>().Select(x => string.Join(",", x.ItemArray))));
                }
                catch (Exception ex) { r["error"] = ex.ToString(); }
                // An exception while reading is stored under "error" instead of thrown, so the
                // form is still closed here, which ends the modal form and lets the handler
                // return.
                f.Close();
            });
            FormDriver.Invoke(form, handler);
        }

        internal static T Ctl<T>(Form frm, string name) where T : Control
        {
            // Single throws when no control or more than one has that name, so a renamed or
            // duplicated control fails here.
            return (T)frm.Controls.Find(name, true).Single();
        }

        [Fact]
        public void M013_QueryShowsTheBatchPivotedByMaterial_PrintShowsItInTheRewrittenReport()
        {
            // The time to the millisecond keeps the work order unique, so the query returns only
            // this batch.
            string wo = "WR" + Now.ToString("HHmmssfff");
            WorkOrder(wo, "FR" + wo);
            Weighing(wo, 1, "NO.01", "MA" + wo, 1.2m, 0);
            // The second channel is flagged as an error but still counts in the total.
            Weighing(wo, 1, "NO.02", "MB" + wo, 0.8m, 1);

            var r = FormDriver.Run(Open("M013"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_Rpt_WeighingRecord");
                Ctl<TextBox>(f, "txtWorkOrderNo").Text = wo;
                Ctl<DateTimePicker>(f, "dtpFrom").Value = Now.AddHours(-1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = Now.AddHours(1);
                FormDriver.Invoke(f, "btnQuery_Click");
                var dgv = Ctl<DataGridView>(f, "dgvWeighing");
                // Visible headers are joined by ',', then '|' and the row count follow, so the
                // last element reads "Total|1".
                res["grid"] = string.Join(",", dgv.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText)) + "|" + dgv.Rows.Count;
                Print(driver, res, f);
            });

            // Each weighed channel becomes a column of [channel digits] + material + "(g)".
            Assert.Equal(new[] { "Work order No.", "Recipe No.", "Batch", "Weighing time", "Check-weight error", "[01]MA" + wo + "(g)", "[02]MB" + wo + "(g)", "Total|1" }, r["grid"].Split(','));
            Assert.Equal("frm_Rpt_RdlcWeighingRecordExport", r["viewer"]);
            Assert.Contains("Weighing records", r["lines"]);
            string[] table = r["table0"].Split('\n');
            // The printed table has no check-weight error column, unlike the grid.
            Assert.Equal(new[] { "Work order No.", "Recipe No.", "Batch", "Weighing time", "[01]MA" + wo + "(g)", "[02]MB" + wo + "(g)", "Total" }, table[0].Split(','));
            Assert.Equal(2, table.Length);
            Assert.StartsWith(wo + ",FR" + wo + ",1,", table[1]);
            // 1.2 kg gives 1200.0000, 0.8 kg gives 800.0000, and their sum is 2000.0000.
            Assert.EndsWith(",1200.0000,800.0000,2000.0000", table[1]);
        }

        [Fact]
        public void M013_EmptyDateRange_ShowsNoRows_AndPrintSaysThereIsNothingToPrint()
        {
            var r = FormDriver.Run(Open("M013"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_Rpt_WeighingRecord");
                // A range in 2001 holds none of this run's rows.
                Ctl<DateTimePicker>(f, "dtpFrom").Value = new DateTime(2001, 1, 1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = new DateTime(2001, 1, 2);
                FormDriver.Invoke(f, "btnQuery_Click");
                res["rows"] = Ctl<DataGridView>(f, "dgvWeighing").Rows.Count.ToString();
                // Pressed without the Print helper because no report form opens; DoEvents pumps
                // the pending messages, and the assertion reads the message text from "messages".
                FormDriver.Invoke(f, "btnPrint_Click");
                Application.DoEvents();
            });

            Assert.Equal("0", r["rows"]);
            Assert.Equal("Nothing to print", r["messages"]);
        }

        [Fact]
        public void M056_ReprintOfACompletedBatch_GoesToRedisAndComesOutOfThePrinterService()
        {
            string wo = "WB" + Now.ToString("HHmmssfff");
            WorkOrder(wo, "FB" + wo);
            Weighing(wo, 2, "NO.01", "MA", 1.5m, 0);
            Weighing(wo, 2, "NO.02", "MB", 0.25m, 0);
            // The completed batch 2 with 1.75 kg and barcode wo + "B2", which the screen lists for
            // reprint.
            Sql("INSERT INTO t_MFG_WorkOrderCompletionBarcode(MachineID, WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime) VALUES (1, @p0, 2, 1.75, @p1, @p2)", wo, wo + "B2", Now);
            Tests.Printer.PrinterTests.StartService();
            // The offset is taken before the screen runs, so only labels from this reprint are
            // read.
            long mark = Tests.Printer.PrinterTests.Mark();
            // A separate connection to read back the request the screen writes.
            var db14 = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase(14);

            var r = FormDriver.Run(Open("M056"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_PrintBarcode");
                Ctl<TextBox>(f, "txtWorkOrderNo").Text = wo;
                Ctl<DateTimePicker>(f, "dtpFrom").Value = Now.AddHours(-1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = Now.AddHours(1);
                FormDriver.Invoke(f, "btnQuery_Click");
                var dgv = Ctl<DataGridView>(f, "dgvWeighing");
                res["rows"] = dgv.Rows.Count.ToString();
                dgv.Rows[0].Selected = true;
                // Two pages are asked for the selected batch.
                Ctl<TextBox>(f, "txtPages").Text = "2";
                FormDriver.Invoke(f, "btnPrint_Click");
            });

            Assert.Equal("1", r["rows"]);
            JArray content = JArray.Parse(db14.HashGet("PrintBarCode", "content"));
            // Two pages give two entries in the request array.
            Assert.Equal(2, content.Count);
            Assert.Equal(wo + "B2", (string)content[0]["Barcode"]);
            Assert.Equal(2, (int)content[0]["CurrentBatch"]);
            // The first record carries the batch weight of 1.75 kg rather than a channel value;
            // the list property is read under the camel-case name the screen writes.
            Assert.Equal(1.75m, (decimal)content[0]["listWeighingRecordModels"][0]["WeighingValue"]);
            string label = Tests.Printer.PrinterTests.WaitLabel(mark, wo + "B2");
            // Both pages reach the printer as two BARCODE lines for the batch barcode.
            Assert.Equal(2, label.Split('\n').Count(l => l.StartsWith("BARCODE") && l.Contains("\"" + wo + "B2\"")));
            Assert.Contains("\"工单:" + wo + "\"", label);
            Assert.Contains("\"批次:2\"", label);
            // 1.75 kg, shown as 1750 g.
            Assert.Contains("\"重量:1750 g\"", label);
        }

        [Fact]
        public void M015_AlarmLogQuery_AndPrint()
        {
            string msg = "料桶空" + Now.ToString("HHmmssfff");
            Sql("INSERT INTO t_SYS_AlarmLog(MachineID, AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, Notes) VALUES (1, 'E1', @p0, 'A0011', @p1, 'n1')", Now, msg);

            var r = FormDriver.Run(Open("M015"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_Rpt_ErrorLog");
                // Selected by its code; the Text read next shows the group in the configured
                // language.
                Ctl<ComboBox>(f, "cbErrorGroup").SelectedValue = "E1";
                res["group"] = Ctl<ComboBox>(f, "cbErrorGroup").Text;   // the word bank's group in the language's words
                Ctl<DateTimePicker>(f, "dtpFrom").Value = Now.AddMinutes(-1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = Now.AddMinutes(1);
                FormDriver.Invoke(f, "btnQuery_Click");
                // Counts only rows with this run's message, so other alarms in the window do not
                // matter.
                res["rows"] = Ctl<DataGridView>(f, "dgvAlarmLog").Rows.Cast<DataGridViewRow>().Count(x => x.Cells["AlarmMsg"].Value.ToString() == msg).ToString();
                Print(driver, res, f);
            });

            Assert.Equal("1", r["rows"]);
            Assert.Equal("Weighing alarm", r["group"]);
            Assert.Equal("frm_Rpt_RdlcErrorLogExport", r["viewer"]);
            string[] table = r["table0"].Split('\n');
            Assert.Equal("Alarm group,Alarm time,Alarm code,Alarm message,Notes", table[0]);
            // The printed row ends with code, message and notes, exactly once.
            Assert.Single(table.Where(l => l.EndsWith(",A0011," + msg + ",n1")));
        }

        [Fact]
        public void M072_OperationLogQuery_AndPrint()
        {
            string obj = "F" + Now.ToString("HHmmssfff");
            // Field holds the key, with an old value of 1 and a new value of 2; the column is
            // named OldValve in the table.
            Sql("INSERT INTO t_SYS_OperationLog(OperatingForm, OperatingType, Operator, OperatingObject, Field, OldValve, NewValue, OperatingTime) VALUES ('W0796', 'W1190', 'admin', 'F1', @p0, '1', '2', @p1)", obj, Now);
            // the operator list: a user in no group is listed, a user of the sa group is not, whatever other group it has
            Sql("INSERT INTO t_sys_user(UserName, UserPassword, RealName) VALUES (@p0, '1', @p0)", "N" + obj);
            Sql("INSERT INTO t_sys_user(UserName, UserPassword, RealName) VALUES (@p0, '1', @p0)", "S" + obj);
            Sql("INSERT INTO t_SYS_UserGroupMapping(UserName, UserGroupNo) VALUES (@p0, 'sa')", "S" + obj);
            Sql("INSERT INTO t_SYS_UserGroupMapping(UserName, UserGroupNo) VALUES (@p0, 'Admin')", "S" + obj);

            var r = FormDriver.Run(Open("M072"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_Rpt_OperationLog");
                // The combo's items are DataRowView rows, and their UserName values are collected.
                res["users"] = string.Join(",", Ctl<ComboBox>(f, "cbUsers").Items.Cast<DataRowView>().Select(u => u["UserName"]));
                Ctl<DateTimePicker>(f, "dtpFrom").Value = Now.AddMinutes(-1);
                Ctl<DateTimePicker>(f, "dtpTo").Value = Now.AddMinutes(1);
                FormDriver.Invoke(f, "btnQuery_Click");
                // The grid shows field, old and new value combined as key:1-->2.
                res["rows"] = Ctl<DataGridView>(f, "dgvOperationLog").Rows.Cast<DataGridViewRow>().Count(x => x.Cells["Field"].Value.ToString() == obj + ":1-->2").ToString();
                Print(driver, res, f);
            });

            Assert.Contains("N" + obj, r["users"].Split(','));
            Assert.DoesNotContain("S" + obj, r["users"].Split(','));
            Assert.Equal("1", r["rows"]);
            Assert.Equal("frm_Rpt_RdlcOperationLog", r["viewer"]);
            string[] table = r["table0"].Split('\n');
            Assert.Equal("Content,Operation,Details,Operator,Operation time", table[0]);
            // the form and operation codes in the words of the language files (W0796 recipe groups, W1190 delete)
            Assert.Single(table.Where(l => l.StartsWith("Recipe groups,Delete," + obj + ":1-->2,admin,")));
        }

        [Fact]
        public void M055_TogglingAColumnRewritesTheSettingsFile()
        {
            // The column settings file kept next to the report parts.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "Reports", "XML", "ReportColumnDisplay.xml");
            // Reads the file afresh on each call, so it reports what is on disk, not the form's
            // state.
            Func<string> visible = () => { var ds = new DataSet(); ds.ReadXml(file); return ds.Tables["frm_Rpt_ErrorLogdgvAlarmLog"].Select("ColumnName='AlarmCode'")[0]["Visible"].ToString(); };
            // The test needs the column visible to start with.
            Assert.Equal("Y", visible());

            var r = FormDriver.Run(Open("M055"), (driver, res) =>
            {
                Form f = Application.OpenForms.Cast<Form>().Single(x => x.Name == "frm_ReportView");
                var cmb = Ctl<ComboBox>(f, "cmbReportNames");
                res["reports"] = cmb.Items.Count.ToString();
                // Selecting the report loads its column list into the grid.
                cmb.SelectedValue = "frm_Rpt_ErrorLogdgvAlarmLog";
                var dgv = Ctl<DataGridView>(f, "dgvReportColumnVisible");
                int row = dgv.Rows.Cast<DataGridViewRow>().Single(x => x.Cells["ColumnName"].Value.ToString() == "AlarmCode").Index;
                // Calls the private click handler as a click on the ColumnVisible cell of the
                // AlarmCode row.
                f.GetType().GetMethod("dgvReportColumnVisible_CellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(f, new object[] { dgv, new DataGridViewCellEventArgs(dgv.Columns["ColumnVisible"].Index, row) });
                // Read from the file between the clicks, so the click alone must have written it.
                res["after"] = visible();
                // A second click toggles the column back, leaving the file as it was found for
                // other tests.
                f.GetType().GetMethod("dgvReportColumnVisible_CellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(f, new object[] { dgv, new DataGridViewCellEventArgs(dgv.Columns["ColumnVisible"].Index, row) });
            });

            // The combo lists two reports.
            Assert.Equal("2", r["reports"]);
            Assert.Equal("N", r["after"]);
            Assert.Equal("Y", visible());
        }
    }
}
