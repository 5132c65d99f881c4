using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentParts;
using StackExchange.Redis;
using Xunit;

namespace Tests.ControllerForms
{
    [Collection("Services")]
    public class BucketParameterTests
    {
        static Form Open(string menuCode)
        {
            var sc = new Dictionary<string, string> { { "connstring", "Data Source={0};Initial Catalog=AWS_V5;User ID=sa;Password=sa;Connect Timeout={1}" }, { "DBIP", "127.0.0.1" }, { "RedisConns", "abortConnect=false" }, { "RedisIP", "127.0.0.1" }, { "Language", "en-US" }, { "ScaleNum", "2" }, { "EmptyScaleNum", "0" }, { "EachScaleBucketNum", "12" } };
            var c = new CompositionContainer(new DirectoryCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "Controller")));
            c.ComposeExportedValue("SystemConfig", sc);
            c.ComposeExportedValue("LoginUser", new Dictionary<string, string> { { "UserNo", "admin" }, { "UserName", "admin" } });
            c.ComposeExportedValue("Languages", new Dictionary<string, Hashtable>());
            return (Form)c.GetExports<IFormManageCompose, IDictionary<string, object>>().Single(e => (string)e.Metadata["name"] == menuCode).Value;
        }

        [Fact]
        public void M070_ShowsBucketParametersFromRedis_SavesAChange_AndRefusesADurationBelow4()
        {
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379,abortConnect=false").GetDatabase(2);
            foreach (var n in new[] { "Duration", "FrequencyInchStartTime", "TimeInertia", "TimeSpeed3", "TimeInch", "Speed3FixedValue" })
                foreach (var b in new[] { "B01", "B02" }) redis.HashSet("H" + b + n, "Value", "150");
            foreach (var n in new[] { "Speed3Continue", "FrequencyInchEnable" }) foreach (var b in new[] { "B01", "B02" }) redis.HashSet("H" + b + n, "Value", "1");
            redis.HashSet("HB01Duration", "Value", "55");

            Form frm = Open("M070");
            var r = new Dictionary<string, string>();
            using (var driver = new FormDriver())
            {
                frm.Shown += (s, e) => frm.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        var uc = frm.Controls.Find("BucketParameterpanel", true).Single().Controls[0];
                        var dt = FormDriver.Get<DataTable>(uc, "paramDt");
                        Wait(() => dt.Rows.Count == 2 && dt.Rows[0]["Duration"] as string == "5.5");
                        r["rows"] = string.Join(";", dt.Rows.Cast<DataRow>().Select(x => x["TankName"] + "=" + x["Duration"]));
                        dt.Rows[0]["Duration"] = "6.5";
                        FormDriver.Invoke(uc, "tsmiSave_Click");
                        Wait(() => (string)redis.HashGet("HB01Duration", "Value") == "65" && driver.Messages.Count > 0);
                        r["saved"] = redis.HashGet("HB01Duration", "Value");
                        dt.Rows[0]["Duration"] = "3";
                        FormDriver.Invoke(uc, "tsmiSave_Click");
                        Wait(() => driver.Messages.Count > 1);
                        r["refused"] = driver.Messages[1];
                        Application.DoEvents(); System.Threading.Thread.Sleep(300);
                        r["afterRefused"] = redis.HashGet("HB01Duration", "Value");
                    }
                    catch (Exception ex) { r["error"] = ex.ToString(); }
                    frm.Close();
                }));
                Application.Run(frm);
            }
            Assert.False(r.ContainsKey("error"), r.ContainsKey("error") ? r["error"] : "");
            Assert.Equal("NO.01=5.5;NO.02=15", r["rows"]);
            Assert.Equal("65", r["saved"]);
            Assert.Contains("[NO.01]", r["refused"]);
            Assert.Equal("65", r["afterRefused"]);
        }

        static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }
    }
}
