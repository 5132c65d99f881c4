/*
 * Report form that lists empty-bucket re-weigh records between the two chosen times, with no key
 * filter and printing switched off. The print button is hidden in OnLoad before the base load
 * logic runs. The base query button fills the grid with the table that Query returns.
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
    /// 空桶复秤记录 (无打印)
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M054")]
    public class frm_Rpt_EmptyBucketCheckScaleRecord : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_EmptyBucketCheckScaleRecord([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_EmptyBucketCheckScaleRecord", "空桶复秤记录", null, systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            // The picker values are passed to the business layer as DateTime values.
            return new B_Rpt_WeighingRecord().GetScaleCheckRecord(dtpFrom.Value, dtpTo.Value);
        }

        protected override void OnLoad(EventArgs e)
        {
            btnPrint.Visible = false;
            base.OnLoad(e);
        }
    }
}
