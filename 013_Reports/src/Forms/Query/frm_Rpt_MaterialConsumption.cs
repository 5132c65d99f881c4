/*
 * Report form that sums material consumption for the chosen time range, optionally filtered by the
 * material number typed in the key box. Query passes the dates, a fixed argument of 2 and the
 * trimmed key to the business layer. PrintForm wraps a copy of the result in the matching RDLC
 * export form.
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
    /// 原料耗用查询: 按日汇总各原料耗用
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M019")]
    public class frm_Rpt_MaterialConsumption : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_MaterialConsumption([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_MaterialConsumption", "原料耗用查询", "原料编号", systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetMicroMaterialRecord(dtpFrom.Value, dtpTo.Value, 2, txtKey.Text.Trim());
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcMaterialConsumptionExport(dt);
        }
    }
}
