/*
 * Report form that lists bucket stock adjustment records between the two chosen times, with no key
 * filter because Init gets a null key caption. The base query button fills the grid from Query.
 * The print button passes a copy of that result to PrintForm, which opens the matching RDLC report
 * form.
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
    /// 料桶存量调整记录
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M016")]
    public class frm_Rpt_BucketStockAdjust : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_BucketStockAdjust([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_BucketStockAdjust", "料桶存量调整记录", null, systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_BucketStockAdjust().GetAdjustmentRecord(dtpFrom.Value, dtpTo.Value);
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcBucketStockAdjust(dt);
        }
    }
}
