/*
 * Shows an operation log report from a fixed RDLC file. On load it sets a localized title and
 * binds the DataTable as the "OperationLog" dataset. It passes the title and five column header
 * texts as report parameters, each looked up through GetLangName with a Chinese fallback. The
 * viewer opens in print layout at 100% zoom.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;

namespace Reports
{
    public class frm_Rpt_RdlcOperationLog : Form
    {
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        /// <summary>
        /// Rows for the report; stays null when the parameterless constructor is used.
        /// </summary>
        DataTable dtOperationLog = null;
        public frm_Rpt_RdlcOperationLog()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcOperationLog(DataTable pDtOperationLog)
        {
            InitializeComponent();
            dtOperationLog = pDtOperationLog;
        }

        private void frm_Rpt_RdlcOperationLog_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_OperationLog","操作日志查询");
            // Timestamp such as "240105093015" that keeps saved file names apart.
            string splxm = System.DateTime.Now.ToString("yyMMddHHmmss");
            reportViewer1.LocalReport.DisplayName = this.Text + splxm;//报表另存时文件的名称
            // The report is loaded unchanged from the application's Reports folder.
            reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + @"/Reports/OperationLog.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            // "OperationLog" must match the dataset name inside OperationLog.rdlc.
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("OperationLog", dtOperationLog));
            reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();//设置本地语言
            reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;//缩放
            reportViewer1.ZoomPercent = 100;
            // The parameter names must match those declared in the RDLC; each header text falls
            // back to its Chinese default when no translation is mapped.
            ReportParameter[] ps = 
            { 
                new ReportParameter("PTitle", this.Text),
                new ReportParameter("OperatingForm", GetLangName("OperatingForm","操作内容")), 
                new ReportParameter("OperatingType", GetLangName("OperatingType","操作功能")),
                new ReportParameter("Field", GetLangName("Field","内容详细")),
                new ReportParameter("Operator", GetLangName("Operator","操作人员")),
                new ReportParameter("OperatingTime", GetLangName("OperatingTime","操作时间")),
                
            };
            reportViewer1.LocalReport.SetParameters(ps);
            this.reportViewer1.RefreshReport();

        }
        /// <summary>
        /// Finds the word code for the control name and returns its translation, with msg as the
        /// fallback.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            string code = Reports.Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault();
            return Reports.Common.Mtd.GetWordByCode(code, msg);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; it also wires the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.ServerReport.BearerToken = null;
            this.reportViewer1.Size = new System.Drawing.Size(858, 558);
            this.reportViewer1.TabIndex = 0;
            // 
            // frm_Rpt_RdlcOperationLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Rpt_RdlcOperationLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "操作日志查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcOperationLog_Load);
            this.ResumeLayout(false);
        }

    }
}
