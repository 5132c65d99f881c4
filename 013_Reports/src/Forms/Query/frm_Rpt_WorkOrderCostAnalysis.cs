/*
 * Report form that summarizes material use for one work order, taken from the key box labelled as
 * the work order number. The date pickers are shown, but Query ignores them and sends only the
 * trimmed key. PrintForm passes a copy of the result to the matching RDLC report form.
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
    /// 工单用料统计 (p_GetWeighingRecordAndStock)
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M017")]
    public class frm_Rpt_WorkOrderCostAnalysis : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_WorkOrderCostAnalysis([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_WorkOrderCostAnalysis", "工单用料统计", "工单号", systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetWordOrderCost(txtKey.Text.Trim());
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcWorkOrderCostAnalysis(dt);
        }
    }
}
