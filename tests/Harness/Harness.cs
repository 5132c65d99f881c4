using System.Collections.Generic;
using System.Windows.Forms;
using AutoScale.Start;

namespace Tests
{
    /// <summary>
    /// The program as its Windows Forms start (007 AutoScaleStart) composes it: config, languages, sign-in as the
    /// seeded user (admin/admin) through the LoginComboBox dialog, printer part; then screens by menu code.
    /// Composed once per test run. Needs the services (redis, SQL stand-in) and a display (xvfb-run).
    /// </summary>
    public static class Harness
    {
        private static StartCompose start;

        public static StartCompose Start
        {
            get
            {
                if (start == null)
                {
                    StartCompose s = new StartCompose();
                    if (!s.Compose(f => SignIn(f, "admin", "admin"))) throw new System.InvalidOperationException("sign-in failed");
                    start = s;
                }
                return start;
            }
        }

        public static Dictionary<string, string> SystemConfig => Start.SystemConfig;

        /// <summary>A new instance of the screen exported under menuCode (null if none).</summary>
        public static Form GetForm(string menuCode) => Start.GetForm(menuCode);

        /// <summary>Fills the sign-in dialog and presses its OK; closes it if it stays open (refused).</summary>
        public static void SignIn(Form login, string user, string password)
        {
            login.Controls["txtUserName"].Text = user;
            login.Controls["txtPassword"].Text = password;
            ((Button)login.Controls["btnOK"]).PerformClick();
            if (login.Visible) login.Close();
        }
    }
}
