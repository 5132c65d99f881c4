/*
 * Report form that lists automatic scale-check records between the two chosen times, with no key
 * filter and printing switched off. Its constructor passes the imported config, login and language
 * dictionaries to the base Init. The base query button then fills the grid with the table that
 * Query returns.
 */
using Reports.BLL.Forms;
using Reports.Common;
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Forms;

namespace Reports
{
    /// <summary>
    /// 自动校秤记录 (无打印)
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M058")]
    public class frm_Rpt_AutoCheckScaleRecord : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_AutoCheckScaleRecord([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_AutoCheckScaleRecord", "自动校秤记录", null, systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetAutoCheckScaleRecord(dtpFrom.Value, dtpTo.Value);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Hidden before the base load logic runs, since this report offers no printout.
            btnPrint.Visible = false;
            base.OnLoad(e);
        }
    }
}
