/*
 * Opens the parameter screens through the harness and drives them the way a user would. Each test
 * checks what a screen shows against the values put into Redis, and what it writes back when
 * saved. A test seeds Redis, gets the form by its menu code and hands it to FormDriver.Run. The
 * lambda it passes stores results by key in a dictionary, and the asserts read that dictionary
 * once the form is done. driver.Messages collects the messages a screen shows: the first follows a
 * good save, and a second follows the refused edit. Wait pumps Windows messages while polling, so
 * background loads and saves can reach the controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using StackExchange.Redis;
using Xunit;

namespace Tests.ControllerForms
{
    /// <summary>002's parameter screens, opened by menu code as the Windows Forms start opens them.</summary>
    [Collection("Services")]
    public class BucketParameterTests
    {
        [Fact]
        public void M070_ShowsBucketParametersFromRedis_SavesAChange_AndRefusesADurationBelow4()
        {
            // Database 2 holds one hash per bucket and parameter, named H plus bucket plus
            // parameter, each with its reading under Value.
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(2);
            // Every time parameter of both buckets starts at 150 and both switches at 1.
            foreach (var n in new[] { "Duration", "FrequencyInchStartTime", "TimeInertia", "TimeSpeed3", "TimeInch", "Speed3FixedValue" })
                foreach (var b in new[] { "B01", "B02" }) redis.HashSet("H" + b + n, "Value", "150");
            foreach (var n in new[] { "Speed3Continue", "FrequencyInchEnable" }) foreach (var b in new[] { "B01", "B02" }) redis.HashSet("H" + b + n, "Value", "1");
            // NO.01's Duration is then set to 55 so that the two rows differ.
            redis.HashSet("HB01Duration", "Value", "55");

            Form frm = Harness.GetForm("M070");
            var r = FormDriver.Run(frm, (driver, res) =>
            {
                var uc = frm.Controls.Find("BucketParameterpanel", true).Single().Controls[0];
                var dt = FormDriver.Get<DataTable>(uc, "paramDt");
                // The grid shows a tenth of the stored value: 55 as 5.5 and 150 as 15.
                Wait(() => dt.Rows.Count == 2 && dt.Rows[0]["Duration"] as string == "5.5");
                res["rows"] = string.Join(";", dt.Rows.Cast<DataRow>().Select(x => x["TankName"] + "=" + x["Duration"]));
                dt.Rows[0]["Duration"] = "6.5";
                FormDriver.ClickCell(FormDriver.Get<DataGridView>(uc, "dgvBucket"), 0, "Speed3Continue");   // a tick straight before Save
                FormDriver.Invoke(uc, "tsmiSave_Click");
                // Saving multiplies back by ten, so 6.5 becomes 65, and the click turns
                // Speed3Continue from 1 to 0.
                Wait(() => (string)redis.HashGet("HB01Duration", "Value") == "65" && driver.Messages.Count > 0);
                res["saved"] = redis.HashGet("HB01Duration", "Value") + " " + redis.HashGet("HB01Speed3Continue", "Value");
                // 3 is below the least duration of 4, so this save must be refused with a message
                // naming [NO.01].
                dt.Rows[0]["Duration"] = "3";
                FormDriver.Invoke(uc, "tsmiSave_Click");
                Wait(() => driver.Messages.Count > 1);
                res["refused"] = driver.Messages[1];
                // Messages are pumped and a pause allowed, so a late write would show up before
                // the value is read; it must still be 65.
                Application.DoEvents(); System.Threading.Thread.Sleep(300);
                res["afterRefused"] = redis.HashGet("HB01Duration", "Value");
            });
            Assert.Equal("NO.01=5.5;NO.02=15", r["rows"]);
            Assert.Equal("65 0", r["saved"]);
            Assert.Contains("[NO.01]", r["refused"]);
            Assert.Equal("65", r["afterRefused"]);
        }

        // M075: the manual buckets named by the shipped config's "Manual" (2); speeds in g (3 decimals), Speed2 may not be below Speed3.
        [Fact]
        public void M075_ShowsTheManualBucketsParameters_SavesThem_AndRefusesSpeed2BelowSpeed3()
        {
            // Speeds and DropDiff are stored in thousandths of the shown value, so 5000 shows as 5
            // and 500 as 0.5. The frequencies are stored in tenths, so 500 shows as 50.
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(2);
            var values = new Dictionary<string, string> { { "Speed2", "5000" }, { "Speed3", "2000" }, { "Inching", "500" }, { "DropDiff", "100" }, { "HighFrequency", "500" }, { "LowFrequency", "100" } };
            foreach (var v in values) redis.HashSet("HB02" + v.Key, "Value", v.Value);
            Form frm = Harness.GetForm("M075");
            var r = FormDriver.Run(frm, (driver, res) =>
            {
                var dt = FormDriver.Get<DataTable>(frm, "paramDt");
                Wait(() => dt.Rows.Count == 1 && dt.Rows[0]["Speed2"] as string == "5");
                res["row"] = string.Join("/", dt.Rows[0].ItemArray);
                // 6 is stored as 6000.
                dt.Rows[0]["Speed2"] = "6";
                FormDriver.Invoke(frm, "cmsSave_Click");
                Wait(() => (string)redis.HashGet("HB02Speed2", "Value") == "6000" && driver.Messages.Count > 0);
                res["saved"] = redis.HashGet("HB02Speed2", "Value");
                // 1 is below Speed3 of 2, so the save is refused with [NO.02] in the message and
                // Redis keeps 6000.
                dt.Rows[0]["Speed2"] = "1";
                FormDriver.Invoke(frm, "cmsSave_Click");
                Wait(() => driver.Messages.Count > 1);
                res["refused"] = driver.Messages[1];
                res["afterRefused"] = redis.HashGet("HB02Speed2", "Value");
            });
            // The row holds the 2 named by Manual, the bucket name, and then the six seeded values
            // in the order seeded, each scaled for display.
            Assert.Equal("2/NO.02/5/2/0.5/0.1/50/10", r["row"]);
            Assert.Equal("6000", r["saved"]);
            Assert.Contains("[NO.02]", r["refused"]);
            Assert.Equal("6000", r["afterRefused"]);
        }

        // M029, first tab: each bucket's vibration switch (SetBucket 2), the same Redis item 004's stations read, ticked in
        // the grid as a user ticks it; the other tabs list one row per bucket (the six "other" parameters on theirs).
        [Fact]
        public void M029_ShowsEachBucketsVibrationSwitch_SavesATick_AndListsTheBucketsOnEachTab()
        {
            // NO.01 starts with vibration on and NO.02 with it off, stored as 1 and 0.
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(2);
            redis.HashSet("HB01SetVibrate", "Value", "1");
            redis.HashSet("HB02SetVibrate", "Value", "0");
            Form frm = Harness.GetForm("M029");
            var r = FormDriver.Run(frm, (driver, res) =>
            {
                var grid = (DataGridView)frm.Controls.Find("dgvVibrationOpen", true).Single();
                // The grid is bound to a list of devices. That list is null until the screen binds
                // it, and shown treats null as empty.
                Func<List<RedisService.DeviceItem.Device>> rows = () => (List<RedisService.DeviceItem.Device>)grid.DataSource;
                Func<string> shown = () => rows() == null ? "" : string.Join(";", rows().Select(d => d.Description + "=" + d.Value));
                Wait(() => shown() == "NO.01=true;NO.02=false");
                // Ticks confirms that the cells hold bools rather than the strings Redis stores.
                res["shown"] = shown() + " " + Ticks(grid, "Value");
                FormDriver.ClickCell(grid, 0, "Value");   // unticks NO.01 with one click
                FormDriver.ClickCell(grid, 1, "Value");   // ticks NO.02
                FormDriver.Invoke(frm.Controls.Find("VibrationOpenpanel", true).Single().Controls[0], "tsmiSave_Click");
                // Waits until Redis has the new 1 for NO.02, a message has been shown, and the
                // grid shows the saved values.
                Wait(() => (string)redis.HashGet("HB02SetVibrate", "Value") == "1" && driver.Messages.Count > 0 && shown() == "NO.01=false;NO.02=true");
                res["saved"] = redis.HashGet("HB01SetVibrate", "Value") + redis.HashGet("HB02SetVibrate", "Value") + " " + shown() + " " + Ticks(grid, "Value");
                var tabs = (TabControl)frm.Controls.Find("tabControl", true).Single();
                res["tabs"] = string.Join(",", new[] { "VibrationOpenTime", "VibrationCloseTime", "Timeout", "Other", "BucketAlarm" }.Select(t =>
                {
                    tabs.SelectedTab = tabs.TabPages["tab" + t];
                    // Each tab's grid sits in a panel named after the tab, and is called dgv plus
                    // the tab name, except on the alarm tab where it is dgvAlarm.
                    var g = (DataGridView)frm.Controls.Find(t + "panel", true).Single().Controls[0].Controls.Find("dgv" + (t == "BucketAlarm" ? "Alarm" : t), true).Single();
                    Wait(() => g.Rows.Count > 1);   // every tab lists at least the two buckets
                    return g.Rows.Count;
                }));
            });
            Assert.Equal("NO.01=true;NO.02=false True;False", r["shown"]);
            Assert.Equal("01 NO.01=false;NO.02=true False;True", r["saved"]);
            // Two rows on every tab except Other, which has six.
            Assert.Equal("2,2,2,6,2", r["tabs"]);
        }

        // M030: its first tabs list the PLC parameter and each bucket's conveyor type. Point data tab: the serial ports in Redis db1 hash PORT ("ip:port" -> "type,first device,count");
        // a port whose first device falls inside another port's devices on the same IP and type is refused.
        [Fact]
        public void M030_AddsASerialPortToRedis_AndRefusesOverlappingDeviceNumbers()
        {
            // PORT in database 1 maps ip:port to type, first device and count. The seeded I,1,4
            // takes devices 1 to 4 on that IP.
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(1);
            redis.KeyDelete("PORT");
            redis.HashSet("PORT", "127.0.0.1:4001", "I,1,4");
            var db2 = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(2);
            db2.HashSet("HB01FeedMode", "Value", "1");
            db2.HashSet("HB02FeedMode", "Value", "0");
            Form frm = Harness.GetForm("M030");
            var r = FormDriver.Run(frm, (driver, res) =>
            {
                // add queues a reaction to the next dialog the screen opens. It fills in the IP,
                // the port, the first device and a count of 2, presses OK, and closes the dialog
                // if it is still visible.
                Action<string, string> add = (port, sta) => driver.Then(f =>
                {
                    f.Controls.Find("txtIP", true)[0].Text = "127.0.0.1";
                    f.Controls.Find("txtPort", true)[0].Text = port;
                    ((NumericUpDown)f.Controls.Find("nudDeviceStaNum", true)[0]).Value = int.Parse(sta);
                    ((NumericUpDown)f.Controls.Find("nudDeviceLength", true)[0]).Value = 2;
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                    if (f.Visible) f.Close();
                });
                var tabs = (TabControl)frm.Controls.Find("tabControl1", true).Single();
                res["tabs"] = string.Join(",", new[] { "TableNum.dgvParameter", "BlankingParameter.dgvBlankingParameter" }.Select(t =>
                {
                    tabs.SelectedTab = tabs.TabPages["tab" + t.Split('.')[0]];
                    var g = (DataGridView)frm.Controls.Find(t.Split('.')[1], true).Single();
                    Wait(() => g.Rows.Count > 0);
                    return g.Rows.Count;
                }));
                // the PLC's answer to a read (as on Load) is written into the bound table on the screen's own thread
                var plc = frm.Controls.Find("ParameterPanel", true).Single().Controls[0];
                string threads = "";
                // For each column change, the handler notes whether it ran on the UI thread by
                // asking the panel whether an invoke is required.
                FormDriver.Get<DataTable>(plc, "HeaderDt").ColumnChanged += (s, e) => threads += plc.InvokeRequired ? "other thread;" : "UI thread;";
                // The read is started through the private GetDeviceP, the same read the panel
                // makes on Load.
                plc.GetType().GetMethod("GetDeviceP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(plc, null);
                Wait(() => threads != "");
                res["read"] = string.Join(",", threads.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Distinct());
                var conveyor = (DataGridView)frm.Controls.Find("dgvBlankingParameter", true).Single();
                res["conveyor"] = Ticks(conveyor, "ValueB");
                tabs.SelectedTab = tabs.TabPages["tabPointData"];
                var uc = frm.Controls.Find("InitPointDatapanel", true).Single().Controls[0];
                var grid = (DataGridView)uc.Controls.Find("dgvPort", true).Single();
                res["shown"] = grid.Rows.Count.ToString();
                // Port 4002 starting at device 3 falls inside devices 1 to 4 of port 4001, so it
                // is refused. Port 4003 starting at 5 is stored as I,5,2, and the grid grows from
                // 1 row to 2.
                add("4002", "3");
                FormDriver.Invoke(uc, "tsmiAdd_Click");
                add("4003", "5");
                FormDriver.Invoke(uc, "tsmiAdd_Click");
                res["rows"] = grid.Rows.Count.ToString();
            });
            Assert.Equal("1,2", r["tabs"]);   // the PLC's table-head count; one conveyor type per bucket
            Assert.Equal("UI thread", r["read"]);
            Assert.Equal("True;False", r["conveyor"]);   // NO.01 screw (ticked), NO.02 belt
            Assert.Equal("1", r["shown"]);
            Assert.Equal("开始设备数已被设置过，请从新设置开始设备数", r["messages"].Split('|')[0]);
            Assert.Null((string)redis.HashGet("PORT", "127.0.0.1:4002"));
            Assert.Equal("I,5,2", (string)redis.HashGet("PORT", "127.0.0.1:4003"));
            Assert.Equal("2", r["rows"]);
        }

        /// <summary>What a check-box column's cells hold, as Mono's check-box cell draws them (only a bool is drawn)</summary>
        static string Ticks(DataGridView grid, string column)
        {
            // A bool cell gives True or False and any other value gives "not a tick", joined by
            // ';' in row order.
            return string.Join(";", grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[column].Value is bool b ? b.ToString() : "not a tick"));
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about 5 s), pumping messages between tries. On
        /// timeout it returns without failing, and the assertions that follow fail instead.
        /// </summary>
        static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }
    }
}
