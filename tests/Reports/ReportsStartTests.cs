using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// frm_ZzzTest, 013's own start (ReportsStart.exe): run in its own AppDomain from its folder with its own .config,
    /// as `mono ComposeParts/Reports/ReportsStart.exe` runs it: sign in, the granted report menus show, a menu opens its screen.
    /// </summary>
    [Collection("Services")]
    public class ReportsStartTests
    {
        [Fact]
        public void ReportsStart_SignsIn_ShowsTheGrantedMenus_AndOpensAReport()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "Reports");
            var domain = AppDomain.CreateDomain("ReportsStart", null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "ReportsStart.exe.config") });
            Dictionary<string, string> r;
            try
            {
                r = ((ReportsStartDriver)domain.CreateInstanceFromAndUnwrap(typeof(ReportsStartDriver).Assembly.Location, typeof(ReportsStartDriver).FullName)).Run(Path.Combine(dir, "ReportsStart.exe"));
            }
            finally { AppDomain.Unload(domain); }

            Assert.True(!r.ContainsKey("error") && r["messages"] == "", string.Join("; ", r));
            Assert.Equal("M013,M014,M015,M016,M017,M018,M019,M020,M071,M072,M040,M047,M054,M058,M055,M056", r["menus"]);
            Assert.Equal("frm_Rpt_WeighingRecord", r["opened"]);
        }
    }

    /// <summary>Drives ReportsStart's own windows inside its AppDomain, as a user would.</summary>
    public class ReportsStartDriver : MarshalByRefObject
    {
        public Dictionary<string, string> Run(string exe)
        {
            var r = new Dictionary<string, string>();
            using (var driver = new FormDriver())
            {
                // frm_zzzTest counts as shown while its Load signs in through the MenuAuth part's dialog
                driver.Then(main => main.Shown += (s, e) => main.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            var items = ((MenuStrip)main.Controls.Find("menuStrip1", true).Single()).Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).ToList();
                            r["menus"] = string.Join(",", items.Where(i => i.Available).Select(i => i.Tag));
                            items.Single(i => (string)i.Tag == "M013").PerformClick();
                        }
                        catch (Exception ex) { r["error"] = ex.ToString(); }
                        main.Close();
                    })))
                    .Then(f => Harness.SignIn(f, "admin", "admin"))
                    .Then(f =>
                    {
                        r["opened"] = f.Name;
                        // closed once its first query (run on Shown under the wait box) is done
                        var t = new Timer { Interval = 300 };
                        t.Tick += (s, e) => { if (!Application.OpenForms.Cast<Form>().Any(x => x.Name == "frmWaitingBox")) { t.Dispose(); f.Close(); } };
                        t.Start();
                    })
                    .Then(waitBox => { });
                Assembly.LoadFrom(exe).EntryPoint.Invoke(null, null);
                r["messages"] = string.Join("|", driver.Messages);
            }
            return r;
        }
    }
}
