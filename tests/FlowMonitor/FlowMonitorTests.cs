/*
 * Tests the flow-record history screen from start to finish. Test rows are written straight into
 * per-month SQL Server databases and a slope table. The program then runs in a separate AppDomain,
 * where FlowMonitorDriver signs in, opens M073 from the menu, queries it twice and records what it
 * shows in a string dictionary. The test unloads that domain and asserts on the dictionary. A
 * second test calls the business layer directly to check that a two-month query reads both monthly
 * databases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoScaleFlowMonitor;
using AutoScaleFlowMonitor.BLL;
using AutoScaleFlowMonitor.Common;
using Xunit;

namespace Tests.FlowMonitor
{
    /// <summary>
    /// 011, the measurement-process history program: run in its own AppDomain from its folder
    /// (ComposeParts\AutoScaleFlowMonitor) with its own .config, as `mono AutoScaleFlowMonitor.exe` runs it.
    /// </summary>
    [Collection("Services")]
    public class FlowMonitorTests
    {
        /// <summary>
        /// The monthly databases are created from the master catalog, and other catalogs are
        /// reached by replacing the catalog name in this string.
        /// </summary>
        const string Master = "Data Source=127.0.0.1;Initial Catalog=master;User ID=sa;Password=sa";
        /// <summary>
        /// This is the program's composed copy under the test output folder; the separate AppDomain
        /// takes its base directory and its config file from here.
        /// </summary>
        static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "AutoScaleFlowMonitor");

        // The monthly database as 004 BaseTank names and creates it, with flow rows of one work order.
        internal static void AddFlowRows(DateTime month, string wo, params (int speed, double second, DateTime created)[] rows)
        {
            // The name is the month's yyyyMM text followed by 01, so every day of the same month
            // maps to the same database.
            string db = "Flowrecord_" + month.ToString("yyyyMM") + "01";
            using (var c = new SqlConnection(Master))
            {
                c.Open();
                // The database is created only when its name is absent, so several calls in the
                // same month share one database and just add rows.
                var exists = new SqlCommand("select COUNT(*) from sys.sysdatabases where name=@n", c);
                exists.Parameters.AddWithValue("@n", db);
                if ((int)exists.ExecuteScalar() == 0)
                {
                    new SqlCommand("CREATE DATABASE [" + db + "]", c).ExecuteNonQuery();
                    // The three-part name database.dbo.flowrecord lets the connection stay on
                    // master.
                    new SqlCommand("CREATE TABLE " + db + ".[dbo].[flowrecord]([ID] [bigint] IDENTITY(1,1) NOT NULL PRIMARY KEY, [WorkOrderNo] [nvarchar](100) NOT NULL, [Batch] [int] NOT NULL, [TankNo] [int] NOT NULL, [SpeedGUID] [nvarchar](100) NOT NULL, [SetValue] [decimal](18, 2) NOT NULL, [Speed] [int] NOT NULL, [Frequency] [decimal](18, 2) NOT NULL, [BatchSecond] [decimal](18, 2) NOT NULL, [IntervalSecond] [decimal](18, 2) NOT NULL, [RealTimeValue] [decimal](18, 2) NOT NULL, [Slope] [decimal](18, 2) NOT NULL, [IsRun] [bit] NOT NULL, [IsChange] [bit] NOT NULL, [CreateTime] [datetime] NOT NULL DEFAULT (getdate()), [TableValueDateTime] [nvarchar](50) NOT NULL, [Comment] [nvarchar](200) NOT NULL)", c).ExecuteNonQuery();
                }
                foreach (var r in rows)
                {
                    // Batch 1 and TankNo 3 are fixed, so all rows of one call belong to one batch
                    // of one tank of the work order.
                    var ins = new SqlCommand("INSERT INTO " + db + ".[dbo].[flowrecord] (WorkOrderNo, Batch, TankNo, SpeedGUID, SetValue, Speed, Frequency, BatchSecond, IntervalSecond, RealTimeValue, Slope, IsRun, IsChange, CreateTime, TableValueDateTime, Comment) VALUES (@wo, 1, 3, '', 1.5, @sp, @fr, @s, 0.5, @v, 0, 1, 0, @t, '', '')", c);
                    ins.Parameters.AddWithValue("@wo", wo);
                    ins.Parameters.AddWithValue("@sp", r.speed);
                    // Frequency and RealTimeValue are derived from each tuple: (5, 2.0, t) is
                    // stored as Speed 5, Frequency 50, BatchSecond 2.0 and RealTimeValue 1.0.
                    ins.Parameters.AddWithValue("@fr", 10 * r.speed);
                    ins.Parameters.AddWithValue("@s", r.second);
                    ins.Parameters.AddWithValue("@v", r.second / 2);
                    ins.Parameters.AddWithValue("@t", r.created);
                    ins.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void M073_FromTheProgramStart_ShowsFlowRowsTheirCurveAndSlopes_AndNothingForAMonthWithoutDatabase()
        {
            // The time of day to the millisecond keeps this work order apart from rows that
            // earlier runs left in the shared monthly database.
            string wo = "FM" + DateTime.Now.ToString("HHmmssfff");
            DateTime now = DateTime.Now;
            // The rows go in out of BatchSecond order (2.0 before 1.5), so the curve assertion
            // also checks that the screen sorts them.
            AddFlowRows(now, wo, (1, 0.5, now), (1, 1.0, now), (5, 2.0, now), (3, 1.5, now));
            // The single slope row inserted here is what the slopes count of 1 expects.
            using (var c = new SqlConnection(Master.Replace("master", "AWS_V5")))
            {
                c.Open();
                var ins = new SqlCommand("INSERT INTO FrequencySlopeHistory (Frequency, WorkOrderNo, Batch, TankNo, Slope, IsRun, SlopePercent, Time, Speed) VALUES (30, @wo, 1, 3, 0.2, 1, 100, 1, 1)", c);
                ins.Parameters.AddWithValue("@wo", wo);
                ins.ExecuteNonQuery();
            }

            // The separate domain gives the program its own base directory and config file, so it
            // finds its parts and settings as it does when started from its folder.
            var domain = AppDomain.CreateDomain("FlowMonitor", null, new AppDomainSetup { ApplicationBase = Dir, ConfigurationFile = Path.Combine(Dir, "AutoScaleFlowMonitor.exe.config") });
            Dictionary<string, string> r;
            try
            {
                // The test assembly is loaded into the new domain, and the driver, a
                // MarshalByRefObject, runs there behind a proxy.
                var driver = (FlowMonitorDriver)domain.CreateInstanceFromAndUnwrap(typeof(FlowMonitorDriver).Assembly.Location, typeof(FlowMonitorDriver).FullName);
                r = driver.Run(wo);
            }
            finally { AppDomain.Unload(domain); }

            // This check runs first, with the whole dictionary as its message, so a missing key or
            // a stray message shows why the checks below would fail.
            Assert.True(r.ContainsKey("menuVisible") && !r.ContainsKey("error") && r["messages"] == "", string.Join("; ", r));
            Assert.Equal("True", r["menuVisible"]);
            Assert.Equal("9", r["tanks"]);                     // a blank row and (ScaleNum 2 - EmptyScaleNum 0) * EachScaleBucketNum 4
            Assert.Equal(wo + "/1/3/5", r["rows"]);           // only the Speed = 5 row sums up the batch
            Assert.Equal("0.5,1.0,1.5,2.0", r["curve"]);       // every row of the batch, by BatchSecond
            Assert.Equal("1", r["slopes"]);
            // A month without a monthly database gives an empty grid and an empty curve, not an
            // error entry.
            Assert.Equal("0", r["noDbRows"]);
            Assert.Equal("0", r["noDbCurve"]);
        }

        // Two months: GetFlowRecordH unions the monthly databases from the from-month to the to-month.
        [Fact]
        public void GetFlowRecordH_OverTwoMonths_JoinsBothMonthlyDatabases()
        {
            string wo = "FM2" + DateTime.Now.ToString("HHmmssfff");
            DateTime now = DateTime.Now, prev = now.AddMonths(-1);
            // Each monthly database gets one row, so a read of a single month finds only one.
            AddFlowRows(prev, wo, (5, 1, prev));
            AddFlowRows(now, wo, (5, 2, now));
            // The business layer runs here in the test's own domain, without the program's config,
            // so its connection settings are set directly: {0} takes DBIP and {1} the timeout.
            Mtd.ConnString = "Data Source={0};Initial Catalog=AWS_V5;User ID=sa;Password=sa;Connect Timeout={1}";
            Mtd.DBIP = "127.0.0.1";

            // Item1 holds the matching rows and Item2 the names of the databases read, in month
            // order.
            var r = new B_FlowRecord().GetFlowRecordH(prev, now, wo, "", "");

            Assert.Equal(new[] { "Flowrecord_" + prev.ToString("yyyyMM") + "01", "Flowrecord_" + now.ToString("yyyyMM") + "01" }, r.Item2);
            Assert.Equal(2, r.Item1.Rows.Count);
            // Batch "1" and tank "3" match the fixed values that AddFlowRows writes.
            Assert.Equal(2, new B_FlowRecord().GetFlowRecords(wo, "1", "3", r.Item2).Rows.Count);

            // From a month with no database: the previous month, now between the bounds, is read with the full range
            var from = new B_FlowRecord().GetFlowRecordH(now.AddMonths(-2), now, wo, "", "");
            Assert.Equal(r.Item2, from.Item2);
            Assert.Equal(2, from.Item1.Rows.Count);
        }
    }

    /// <summary>Drives the program's own windows inside its AppDomain, as a user would.</summary>
    public class FlowMonitorDriver : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the program's domain and returns what Query read, or an exception text under
        /// "error".
        /// </summary>
        public Dictionary<string, string> Run(string wo)
        {
            var r = new Dictionary<string, string>();
            var form1 = new Form1();
            // BeginInvoke defers the menu work until after the Shown handler returns; closing
            // Form1 afterwards lets Application.Run return.
            form1.Shown += (s, e) => form1.BeginInvoke((Action)(() =>
            {
                // Single throws unless exactly one top-level menu item is tagged M073.
                var item = form1.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "M073");
                r["menuVisible"] = item.Visible.ToString();
                if (item.Visible) item.PerformClick();
                form1.Close();
            }));
            using (var driver = new FormDriver())
            {
                // Form1's Load signs in through the MenuAuth part's dialog, then M073 opens
                driver.Then(f => Harness.SignIn(f, "admin", "admin"))
                    .Then(f =>
                    {
                        // Catching here keeps f.Close running, so Application.Run still returns
                        // and the exception reaches the test as the error entry.
                        try { Query(f, wo, r); } catch (Exception ex) { r["error"] = ex.ToString(); }
                        f.Close();
                    });
                Application.Run(form1);
                // With no messages the join is the empty string, which the test requires.
                r["messages"] = string.Join("|", driver.Messages);
            }
            return r;
        }

        /// <summary>
        /// The search covers nested containers; Single throws if the name is missing or appears
        /// twice.
        /// </summary>
        static T Get<T>(Control f, string name) where T : Control => (T)f.Controls.Find(name, true).Single();

        static void Query(Form f, string wo, Dictionary<string, string> r)
        {
            r["tanks"] = Get<ComboBox>(f, "cbTank").Items.Count.ToString();
            Get<TextBox>(f, "txtWorkOrderNo").Text = wo;
            // This is the first day of the current month: on day 17, AddDays(1 - 17) goes back 16
            // days to day 1.
            Get<DateTimePicker>(f, "dtpFrom").Value = DateTime.Today.AddDays(1 - DateTime.Today.Day);
            Get<DateTimePicker>(f, "dtpTo").Value = DateTime.Today;
            Get<Button>(f, "btnQuery").PerformClick();
            var grid = Get<DataGridView>(f, "dgvFlowRecordH");
            r["rows"] = string.Join(";", grid.Rows.Cast<DataGridViewRow>().Select(x => ((DataRowView)x.DataBoundItem).Row)
                .Select(x => x["WorkOrderNo"] + "/" + x["Batch"] + "/" + x["TankNo"] + "/" + x["Speed"]));
            // The curve comes from the form's private table, formatted with one decimal, so a
            // stored 2.00 reads as 2.0.
            r["curve"] = string.Join(",", Curve(f).Rows.Cast<DataRow>().Select(x => ((decimal)x["BatchSecond"]).ToString("0.0")));
            r["slopes"] = Get<DataGridView>(f, "dgvFrequencySlope").Rows.Count.ToString();

            // The second query, on the same form, asks for a month far in the past that has no
            // monthly database.
            Get<DateTimePicker>(f, "dtpFrom").Value = new DateTime(2001, 1, 1);
            Get<DateTimePicker>(f, "dtpTo").Value = new DateTime(2001, 1, 31);
            Get<Button>(f, "btnQuery").PerformClick();
            r["noDbRows"] = grid.Rows.Count.ToString();
            r["noDbCurve"] = Curve(f).Rows.Count.ToString();
        }

        /// <summary>
        /// Reflection on the form's runtime type reads the private dtFlowRecords field; if that
        /// field is renamed, GetField returns null and GetValue throws.
        /// </summary>
        static DataTable Curve(Form f) => (DataTable)f.GetType().GetField("dtFlowRecords", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
    }
}
