using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>A screen by menu code from the program's start (Harness), optionally with settings of its own.</summary>
    internal static class Screens
    {
        /// <summary>configure changes a copy of the program's SystemConfig, given to this screen only (its systemConfig field).</summary>
        public static Form Open(string menuCode, Action<Dictionary<string, string>> configure = null)
        {
            Form frm = Harness.GetForm(menuCode);
            if (configure != null)
            {
                var sc = new Dictionary<string, string>(Harness.SystemConfig);
                configure(sc);
                frm.GetType().GetField("systemConfig").SetValue(frm, sc);
            }
            return frm;
        }
    }
}
