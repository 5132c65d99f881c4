/*
 * Report form that lists manual weighing records between the two chosen times, without a key
 * filter. The base query button fills the grid from Query. When that result has rows, the print
 * button passes a copy of it to PrintForm, which opens the matching RDLC report form as a dialog.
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
    /// 手动称量查询
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M020")]
    public class frm_Rpt_ManualWeighingInquiry : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_ManualWeighingInquiry([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_ManualWeighingInquiry", "手动称量查询", null, systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetManualWeighingRecord(dtpFrom.Value, dtpTo.Value);
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcManualWeighingInquiry(dt);
        }
    }
}
