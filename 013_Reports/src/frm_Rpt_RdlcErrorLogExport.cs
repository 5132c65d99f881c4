/*
 * Shows error log records from a table the caller supplies, using the ErrorLogRecord report
 * definition. On load, the window title is translated through GetLangName and reused both as the
 * export file name prefix and as the PTitle parameter. The table is bound to the ErrorLogRecord
 * dataset, and the translated headings for alarm group, time, code, message and notes are set
 * before rendering. GetLangName maps a control name to a word code, then asks Mtd.GetWordByCode
 * for the text, supplying a Chinese default.
 */
using Microsoft.Reporting.WinForms;
using Reports.Common;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Reports
{
    public partial class frm_Rpt_RdlcErrorLogExport : Form
    {
        /// <summary>
        /// Set by the one-argument constructor and bound unchanged during load.
        /// </summary>
        private DataTable dtErrorLog = null;
        public frm_Rpt_RdlcErrorLogExport()
        {
            InitializeComponent();
        }

        public frm_Rpt_RdlcErrorLogExport(DataTable pDtErrorLog)
        {
            InitializeComponent();
            dtErrorLog = pDtErrorLog;
        }

        private void frm_Rpt_RdlcErrorLogExport_Load(object sender, EventArgs e)
        {

            #region 生产版

            // The title is computed first because the display name and PTitle below both read
            // this.Text.
            this.Text = this.GetLangName("frm_Rpt_ErrorLog", "异常记录查询");

            // Yields twelve digits, paired as year, month, day, hour, minute and second.
            string sReportName = System.DateTime.Now.ToString("yyMMddHHmmss");
            this.reportViewer1.LocalReport.DisplayName = this.Text + sReportName;  //打印文件名

            reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + "/Reports/ErrorLogRecord.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("ErrorLogRecord", dtErrorLog));

            // The viewer's own interface strings come from this IReportViewerMessages
            // implementation.
            reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.PageWidth; //使得整页宽度在当前报表查看器中可见 (PageWidth)或整页在当前报表查看器 (FullPage)中可见。
            reportViewer1.ZoomPercent = 100;//报表显示 默认
            #region 报表中显示的信息
            // Parameter names must match the rdlc, and each heading is looked up through its own
            // mapping entry.
            ReportParameter[] param = new ReportParameter[]{
                new ReportParameter("PTitle",this.Text),
                new ReportParameter("AlarmGroup",this.GetLangName("AlarmGroup","异常类别")),
                new ReportParameter("AlarmTime",this.GetLangName("AlarmTime","异常时间")),
                new ReportParameter("AlarmCode",this.GetLangName("AlarmCode","异常代码")),
                new ReportParameter("AlarmMsg",this.GetLangName("AlarmMsg","异常内容")),
                new ReportParameter("Notes",this.GetLangName("Notes","备注"))
            };
            reportViewer1.LocalReport.SetParameters(param);
            reportViewer1.RefreshReport();
            #endregion



            #endregion
        }
        //根据控件编号，获取lang
        private string GetLangName(string controlName, string msg)
        {
            // Takes the first matching mapping, and the code is null when the control name has no
            // entry.
            var code = Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault(); //关联code
            // Passes the Chinese fallback to Mtd.GetWordByCode together with the code.
            string s = Common.Mtd.GetWordByCode(code, msg);
            return s;
        }
    }
}
