/*
 * Report form that lists bucket stock-in records between the two chosen times, filtered by the
 * trimmed text of the key box, which Init labels as the material number. The base query button
 * fills the grid from Query. The print button hands a copy of that result to PrintForm for the
 * matching RDLC report form.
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
    /// 料桶入料记录
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M018")]
    public class frm_Rpt_BucketStockInRecord : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_BucketStockInRecord([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_BucketStockInRecord", "料桶入料记录", "原料编号", systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetStockInRecord(txtKey.Text.Trim(), dtpFrom.Value, dtpTo.Value);
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcBucketStockInRecord(dt);
        }
    }
}
