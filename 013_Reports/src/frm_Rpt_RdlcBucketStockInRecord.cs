/*
 * Shows raw material stock-in records for buckets from a table the caller supplies, using the
 * BucketStockInRecord report definition. On load, the translated title is computed first because
 * it feeds both the export file name and the PTitle parameter. The table is bound to the
 * BucketStockInRecordE dataset, and six translated column headings, including weight, barcode and
 * expiry, are sent as report parameters before rendering. GetLangName resolves a control name to a
 * word code via the shared mapping list and passes it with a Chinese default to Mtd.GetWordByCode.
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
    public partial class frm_Rpt_RdlcBucketStockInRecord : Form
    {
        /// <summary>
        /// Set only by the one-argument constructor, and bound unchanged on load.
        /// </summary>
        private DataTable dtBucketStock = null;
        public frm_Rpt_RdlcBucketStockInRecord()
        {
            InitializeComponent();
        }

        public frm_Rpt_RdlcBucketStockInRecord(DataTable pDtBucketStock)
        {
            InitializeComponent();
            dtBucketStock = pDtBucketStock;
        }

        private void frm_Rpt_RdlcBucketStockInRecord_Load(object sender, EventArgs e)
        {
            #region 生产版

            this.Text = this.GetLangName("frm_Rpt_BucketStockInRecord", "原料入桶记录");

            // Gives twelve digits (year, month, day, hour, minute, second in pairs) that are
            // appended to the title.
            string sReportName = System.DateTime.Now.ToString("yyMMddHHmmss");
            // DisplayName becomes the default file name when exporting from the viewer.
            this.reportViewer1.LocalReport.DisplayName = this.Text + sReportName;  //打印文件名

            reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + "/Reports/BucketStockInRecord.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            // The dataset name ends in E and must match the rdlc exactly.
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BucketStockInRecordE", dtBucketStock));

            // Any IReportViewerMessages implementation placed here supplies the viewer's own
            // toolbar and prompt texts.
            reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.PageWidth; //使得整页宽度在当前报表查看器中可见 (PageWidth)或整页在当前报表查看器 (FullPage)中可见。
            reportViewer1.ZoomPercent = 100;//报表显示 默认
            #region 报表中显示的信息
            // The parameter names must match the rdlc, and the default heading for MaterialNo here
            // differs from the one used in the other forms.
            ReportParameter[] param = new ReportParameter[]{
                new ReportParameter("PTitle",this.Text),
                new ReportParameter("BucketNo",this.GetLangName("BucketNo","桶号")),
                new ReportParameter("MaterialNo",this.GetLangName("MaterialNo","原料编号")),
                new ReportParameter("UnitBarcodeWeight",this.GetLangName("UnitBarcodeWeight","单位重量")),
                new ReportParameter("Barcode",this.GetLangName("Barcode","物料条码")),
                new ReportParameter("CreateTime",this.GetLangName("CreateTime","加料日期")),
                new ReportParameter("ExpirationDate",this.GetLangName("ExpirationDate","有效期"))
            };
            reportViewer1.LocalReport.SetParameters(param);
            reportViewer1.RefreshReport();
            #endregion



            #endregion
        }

        //根据控件编号，获取lang
        private string GetLangName(string controlName, string msg)
        {
            // The first mapping entry for the control name wins, and when none exists the code is
            // null.
            var code = Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault(); //关联code
            // The code and the Chinese fallback text are both passed on to Mtd.GetWordByCode.
            string s = Common.Mtd.GetWordByCode(code, msg);
            return s;
        }
    }
}
