/*
 * Shows manual weighing results from a table the caller supplies, using the ManualWeighingInquiry
 * report definition. On load, the translated title is set first because it becomes both the prefix
 * of the export file name and the PTitle parameter. The table is bound to the
 * ManualWeighingInquiry dataset, and translated headings for material, weight and weighing time
 * are sent as parameters before rendering. GetLangName resolves a control name to a word code
 * through the shared mapping list and passes it, with a Chinese default, to Mtd.GetWordByCode.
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
    public partial class frm_Rpt_RdlcManualWeighingInquiry : Form
    {
        /// <summary>
        /// Only the one-argument constructor sets this, and the load handler binds it as given.
        /// </summary>
        private DataTable dtWeighing = null;
        public frm_Rpt_RdlcManualWeighingInquiry()
        {
            InitializeComponent();
        }

        public frm_Rpt_RdlcManualWeighingInquiry(DataTable pDtWeighing)
        {
            InitializeComponent();
            dtWeighing = pDtWeighing;
        }

        private void frm_Rpt_RdlcManualWeighingInquiry_Load(object sender, EventArgs e)
        {
            #region 生产版

            this.Text = this.GetLangName("frm_Rpt_ManualWeighingInquiry", "手动计量查询");

            // Produces twelve digits in pairs for year, month, day, hour, minute and second.
            string sReportName = System.DateTime.Now.ToString("yyMMddHHmmss");
            // This name is offered as the default file name on export.
            this.reportViewer1.LocalReport.DisplayName = this.Text + sReportName;  //打印文件名

            reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + "/Reports/ManualWeighingInquiry.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("ManualWeighingInquiry", dtWeighing));

            // Supplies the viewer's own interface texts through IReportViewerMessages.
            reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.PageWidth; //使得整页宽度在当前报表查看器中可见 (PageWidth)或整页在当前报表查看器 (FullPage)中可见。
            reportViewer1.ZoomPercent = 100;//报表显示 默认
            #region 报表中显示的信息
            // Names must match the rdlc parameters, and the title parameter reuses the translated
            // window text.
            ReportParameter[] param = new ReportParameter[]{
                new ReportParameter("PTitle",this.Text),
                new ReportParameter("MaterialNo",this.GetLangName("MaterialNo","物料编号")),
                new ReportParameter("WeighingValue",this.GetLangName("WeighingValue","重量")),
                new ReportParameter("WeighTime",this.GetLangName("WeighTime","称量时间"))

            };
            reportViewer1.LocalReport.SetParameters(param);
            reportViewer1.RefreshReport();
            #endregion



            #endregion
        }

        //根据控件编号，获取lang
        private string GetLangName(string controlName, string msg)
        {
            // With several mappings for one control name the first wins, and with none the code is
            // null.
            var code = Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault(); //关联code
            // The Chinese default travels with the code into Mtd.GetWordByCode.
            string s = Common.Mtd.GetWordByCode(code, msg);
            return s;
        }
    }
}
