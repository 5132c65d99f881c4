/*
 * Runs the start form frm_Test in a separate AppDomain whose base folder and configuration file
 * come from ComposeParts/WorkOrders, so it signs in with that folder's settings and not the test
 * host's. Start creates the domain, runs StartRun.Run inside it and unloads it. Run hands back
 * only plain strings across the boundary: the Tag of each available menu item, then "rows:" with
 * M010's grid count, or just "closed" when sign-in fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.WorkOrders
{
    /// <summary>014's own start (WorkOrdersStart.exe, frm_Test) with its own settings file, in a domain of its own.</summary>
    [Collection("Services")]
    public class WorkOrdersStartTests
    {
        /// <summary>Runs inside the start's domain: frm_Test signs in, then its menu opens M010.</summary>
        public class StartRun : MarshalByRefObject
        {
            /// <summary>
            /// StartRun derives from MarshalByRefObject, so Start receives a proxy and this method
            /// executes inside the new domain.
            /// </summary>
            public string[] Run(string user, string password)
            {
                var frm = (Form)Activator.CreateInstance(Assembly.Load("WorkOrders").GetType("WorkOrders.frm_Test"));
                // Each of the two queued actions signs in only when the window has a txtUserName
                // box.
                Action<Form> signIn = f => { if (f.Controls["txtUserName"] != null) Harness.SignIn(f, user, password); };
                using (var driver = new FormDriver().Then(signIn).Then(signIn)) frm.Show();
                // A refused sign-in leaves frm disposed once Show returns, and the test expects
                // exactly this "closed" answer for a wrong password.
                if (frm.IsDisposed) return new[] { "closed" };
                var items = FormDriver.Get<MenuStrip>(frm, "menuStrip1").Items.Cast<ToolStripItem>().ToList();
                var result = items.Where(i => i.Available).Select(i => (string)i.Tag).ToList();
                // The "rows:" prefix is five characters long, which the test strips with
                // Substring(5): for example, "rows:4" parses to 4.
                using (var driver = new FormDriver().Then(w => { result.Add("rows:" + FormDriver.Get<DataGridView>(w, "dgvWorkOrder").Rows.Count); w.Close(); }))
                    items.Single(i => (string)i.Tag == "M010").PerformClick();
                frm.Close();
                return result.ToArray();
            }
        }

        static string[] Start(string user, string password)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "WorkOrders");
            AppDomain domain = AppDomain.CreateDomain("WorkOrdersStart", null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "WorkOrdersStart.exe.config") });
            try
            {
                var run = (StartRun)domain.CreateInstanceFromAndUnwrap(typeof(StartRun).Assembly.Location, typeof(StartRun).FullName);
                return run.Run(user, password);
            }
            finally
            {
                // Unloading in finally removes the domain even when Run throws.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void FrmTest_SignsInWithItsOwnSettings_ShowsTheGrantedMenus_AndOpensM010()
        {
            // Inserts one order first, so that M010's grid has at least one row to count.
            Db.Exec("insert into t_MFG_WorkOrder(WorkOrderNo,FormDate,ProductNo,OrderBatchNum,TargetBatchNum,MachineID,MachineCode) values(@p0,@p1,'PS',1,1,1,1)", "S" + DateTime.Now.ToString("HHmmssfff"), DateTime.Today);
            string[] shown = Start("admin", "admin");
            Assert.Equal(new[] { "M010", "M011", "M044" }, shown.Take(3));
            Assert.True(int.Parse(shown[3].Substring(5)) > 0, shown[3]);
            Assert.Equal(new[] { "closed" }, Start("admin", "wrong"));   // refused sign-in: no rights, the start closes
        }
    }
}
