/*
 * Shows a production statistics report in a ReportViewer that fills the window, using a DataTable
 * handed in by the caller. The constructor only stores the table. The Load handler then sets the
 * localized title, the report file and the data source. It applies the view and zoom settings,
 * pushes eight caption parameters, and finally calls RefreshReport. GetLangName finds the word
 * code mapped to a control name in Mtd.listWordLangMapping and resolves it through
 * Mtd.GetWordByCode, passing the Chinese text as the fallback.
 */
using Microsoft.Reporting.WinForms;
using Reports.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Reports.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcProductionStatistics : Form
    {
        /// <summary>
        /// Holds the caller's table until Load binds it to the report.
        /// </summary>
        private DataTable dtProStatis = null;
        /// <summary>
        /// 初始化
        /// </summary>
        public frm_Rpt_RdlcProductionStatistics(DataTable pDtProStatis)
        {
            InitializeComponent();

            dtProStatis = pDtProStatis;
        }

        /// <summary>
        /// 窗体加载初始化
        /// </summary>
        private void frm_Rpt_RdlcProductionStatistics_Load(object sender, EventArgs e)
        {
            //生成平台打印的唯一标识,加上后缀，每次打印都会重新生成文件
            this.Text = GetLangName("frm_Rpt_ProductionStatistics", "产量统计功能");

            // A 12-digit stamp from year to second, so two exports made within the same second get
            // the same display name.
            string DisplayName = DateTime.Now.ToString("yyMMddHHmmss");
            reportViewer1.LocalReport.DisplayName = this.Text + DisplayName;
            //报表文件路径
            reportViewer1.LocalReport.ReportPath = Mtd.AssemblyDirectory + @"/Reports/ProductionStatis.rdlc";

            //清空数据源
            reportViewer1.LocalReport.DataSources.Clear();
            // 创建本地数据源
            ReportDataSource localReportds = new ReportDataSource("ProductionStatis", dtProStatis);
            // Clearing first leaves exactly one source named "ProductionStatis", and the report's
            // dataset is looked up by that name.
            this.reportViewer1.LocalReport.DataSources.Add(localReportds);
            //要显示的报表信息
            reportViewer1.Messages = new ReportViewMessageClass();
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = ZoomMode.PageWidth;
            reportViewer1.ZoomPercent = 100; //缩放比例
            //生产报表参数
            ReportParameter[] parameters = new ReportParameter[8];
            parameters[0] = new ReportParameter("PTitle", this.Text);
            parameters[1] = new ReportParameter("FormulaCode", GetLangName("FormulaCode","配方编号"));
            parameters[2] = new ReportParameter("FormulaName", GetLangName("FormulaName", "配方名称"));
            parameters[3] = new ReportParameter("FromTime", GetLangName("FromTime", "起始日期"));
            parameters[4] = new ReportParameter("ToTime", GetLangName("ToTime", "终止日期"));
            parameters[5] = new ReportParameter("TotalBatch", GetLangName("TotalBatch", "总计批次"));
            parameters[6] = new ReportParameter("NGBatch", GetLangName("NGBatch", "不合格批次"));
            parameters[7] = new ReportParameter("NGRate", GetLangName("NGRate", "不合格率(%)"));
            // Parameters are set after the report path is assigned, because they are checked
            // against the parameters the loaded report declares.
            this.reportViewer1.LocalReport.SetParameters(parameters);
            this.reportViewer1.RefreshReport();
        }
        /// <summary>
        /// 【获取当前语言状态下的控件名称】
        /// </summary>
        /// <param name="controlName">控件名称</param>
        /// <param name="msg">汉字描述</param>
        /// <returns></returns>
        private string GetLangName(string controlName, string msg)
        {
            // If several mappings share the control name, the first one wins. If none does,
            // wordCode is null and Mtd.GetWordByCode decides the text, with msg passed in as the
            // fallback.
            string wordCode = (from w in Mtd.listWordLangMapping where w.ControlName == controlName select w.WordCode).FirstOrDefault();

            return Mtd.GetWordByCode(wordCode, msg);
        }
    }
}
