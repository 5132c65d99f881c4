/*
 * Report form that shows production statistics per formula for the chosen time range, without a
 * key filter. The base query button fills the grid from Query. The print button passes a copy of
 * that result to PrintForm, whose report form is referenced through the Forms.ReportsForms
 * namespace.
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
    /// 产量统计: 各配方批次数与不合格率
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M071")]
    public class frm_Rpt_ProductionStatistics : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_ProductionStatistics([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_ProductionStatistics", "产量统计", null, systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetProductionStatistics(dtpFrom.Value, dtpTo.Value);
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new Forms.ReportsForms.frm_Rpt_RdlcProductionStatistics(dt);
        }
    }
}
