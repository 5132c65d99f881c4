/*
 * Analysis report that shows daily output, hourly output or material usage for the chosen time
 * range, depending on a drop-down added at load time. It has no key filter and no printing.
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
    /// 数据分析报表: 逐日/逐时产量, 原料使用 (无打印)
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M047")]
    public class frm_Rpt_DataAnalyse : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_Rpt_DataAnalyse([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_Rpt_DataAnalyse", "数据分析报表", null, systemConfig, loginUser, languages);
        }

        /// <summary>
        /// The selected index picks the query: 0 for daily output, 1 for hourly output, and any
        /// other index for material usage.
        /// </summary>
        private ComboBox cbType = new ComboBox { Name = "cbType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };

        protected override void OnLoad(EventArgs e)
        {
            cbType.Items.AddRange(new object[] { "逐日产量", "逐时产量", "原料使用" });
            cbType.SelectedIndex = 0;
            pnlTop.Controls.Add(cbType);
            // Index 2 places the drop-down right after the two date pickers and ahead of the key
            // label.
            pnlTop.Controls.SetChildIndex(cbType, 2);
            btnPrint.Visible = false;
            base.OnLoad(e);
        }

        protected override DataTable Query()
        {
            // Both bounds go to the business layer as database-format strings rather than DateTime
            // values.
            string from = dtpFrom.Value.ToString(DateFormatConst.DBDateTimeFormat), to = dtpTo.Value.ToString(DateFormatConst.DBDateTimeFormat);
            B_Rpt_DataAnalyse b = new B_Rpt_DataAnalyse();
            return cbType.SelectedIndex == 0 ? b.GetDayCrop(from, to) : cbType.SelectedIndex == 1 ? b.GetHourCrop(from, to) : b.GetMaterialUseAnalyse(from, to);
        }
    }
}
