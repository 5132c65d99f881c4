/*
 * Shows a single local RDLC report of batch weighing and barcode records in one ReportViewer. The
 * data constructor stores the table; the Load handler binds it to WeighingBarcode.rdlc under
 * Mtd.AssemblyDirectory, sets translated captions as report parameters and then renders the
 * report.
 */
using Microsoft.Reporting.WinForms;
using Reports.Common;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Reports
{
    public partial class frm_Rpt_RdlcWeighingBarcodeExport : Form
    {
        /// <summary>
        /// Bound as the WeighingBarcodeE dataset on Load; the parameterless constructor leaves it
        /// null.
        /// </summary>
        private DataTable dtWeighing = null;

        public frm_Rpt_RdlcWeighingBarcodeExport()
        {
            InitializeComponent();


        }

        public frm_Rpt_RdlcWeighingBarcodeExport(DataTable pDtWeighing)
        {
            InitializeComponent();

            dtWeighing = pDtWeighing;

        }

        private void frm_Rpt_RdlcWeighingBarcodeExport_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_WeighingBarcode", "批次称量追溯");

            string strDateTime = DateTime.Now.ToString("yyMMddHHmmss");

            reportViewer1.LocalReport.DisplayName = this.Text + strDateTime;
            reportViewer1.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Reports/WeighingBarcode.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingBarcodeE", dtWeighing));

            // Replaces the viewer's built-in user-interface text with the ReportViewMessageClass
            // implementation.
            reportViewer1.Messages = new ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.Percent;
            reportViewer1.ZoomPercent = 100; //缩放百分比

            // PTitle reuses the translated form title and every other value is a column caption;
            // each parameter name must be declared in WeighingBarcode.rdlc.
            ReportParameter[] Parameters = new ReportParameter[]{
                                new ReportParameter("PTitle", this.Text)
                               , new ReportParameter("WorkOrderNo", GetLangName("WorkOrderNo", "工单号"))
                               , new ReportParameter("Batch", GetLangName("Batch", "批次"))
                               , new ReportParameter("BatchWeight", GetLangName("BatchWeight", "批次重量"))
                               , new ReportParameter("Barcode", GetLangName("Barcode", "批次条码"))
                               , new ReportParameter("MaterialNo", GetLangName("MaterialNo", "原料编号"))
                               , new ReportParameter("WeighingValue", GetLangName("WeighingValue", "称量重量"))
                               , new ReportParameter("MaterialBarcode", GetLangName("MaterialBarcode", "原料条码"))
                               , new ReportParameter("CreateTime", GetLangName("CreateTime", "称量时间"))
            };

            reportViewer1.LocalReport.SetParameters(Parameters);

            reportViewer1.RefreshReport();

        }

        //主界面载入多语言
        private string GetLangName(string controlName, string msg)
        {
            //控件对多个词条，选第一个作为pageName
            string wordCode = Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault();

            // Resolves a caption in two steps: first the first WordCode mapped to controlName in
            // Mtd.listWordLangMapping (null when none matches), then Mtd.GetWordByCode with msg as
            // the fallback text.
            return Common.Mtd.GetWordByCode(wordCode, msg);
        }


    }
}
