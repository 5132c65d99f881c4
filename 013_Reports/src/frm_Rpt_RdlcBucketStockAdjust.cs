/*
 * Shows bucket stock adjustment records from a table supplied by the caller, using the
 * BucketStockAdjust report definition. On load, the window title is translated first because it
 * feeds both the printed file name and the PTitle parameter. The table is bound to the
 * BucketStockAdjust dataset, and the translated column headings are passed as parameters before
 * rendering. GetLangName turns a control name into a word code through the shared mapping list and
 * then asks Mtd.GetWordByCode for the text, handing over a Chinese default.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Reports.Common;
using Reports.BLL;

namespace Reports
{
    public partial class frm_Rpt_RdlcBucketStockAdjust : Form
    {
        /// <summary>
        /// Set only by the one-argument constructor, and bound unchanged by the load handler.
        /// </summary>
        private DataTable dtBucketStock = null;
        public frm_Rpt_RdlcBucketStockAdjust()
        {
            InitializeComponent();
        }

        public frm_Rpt_RdlcBucketStockAdjust(DataTable pDtBucketStock)
        {
            InitializeComponent();
            dtBucketStock = pDtBucketStock;
        }

        private void frm_Rpt_RdlcBucketStockAdjust_Load(object sender, EventArgs e)
        {
            #region 生产版

            this.Text = this.GetLangName("frm_Rpt_BucketStockAdjust", "料桶存量调整记录");

            // Twelve digits, two each for year, month, day, hour, minute and second, so names made
            // in different seconds differ.
            string sReportName = System.DateTime.Now.ToString("yyMMddHHmmss");
            // DisplayName becomes the default file name when the report is exported from the
            // viewer.
            this.reportViewer1.LocalReport.DisplayName = this.Text + sReportName;  //打印文件名

            reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + "/Reports/BucketStockAdjust.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BucketStockAdjust", dtBucketStock));

            // Messages takes an IReportViewerMessages implementation, which supplies the viewer's
            // own interface texts.
            reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.PageWidth; //使得整页宽度在当前报表查看器中可见 (PageWidth)或整页在当前报表查看器 (FullPage)中可见。
            reportViewer1.ZoomPercent = 100;//报表显示 默认
            #region 报表中显示的信息
            // Each name must match a parameter in the rdlc, and each heading is translated
            // separately through its own mapping entry.
            ReportParameter[] param = new ReportParameter[]{
                new ReportParameter("PTitle",this.Text),
                new ReportParameter("MaterialNo",this.GetLangName("MaterialNo","物料编号")),
                new ReportParameter("BucketNo",this.GetLangName("BucketNo","桶号")),
                new ReportParameter("Qty",this.GetLangName("Qty","调整量")),
                new ReportParameter("AdjustTime",this.GetLangName("AdjustTime","调整时间"))

            };
            reportViewer1.LocalReport.SetParameters(param);
            reportViewer1.RefreshReport();
            #endregion



            #endregion
        }

        //根据控件编号，获取lang
        private string GetLangName(string controlName, string msg)
        {
            // FirstOrDefault takes the first mapping with this control name, so with duplicates
            // the first one wins; with no match, code is null.
            var code = Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault(); //关联code
            // The Chinese text in msg is handed over together with the code, which may be null.
            string s = Common.Mtd.GetWordByCode(code, msg);
            return s;
        }
    }
}
