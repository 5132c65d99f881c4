/*
 * Shows up to four local RDLC reports for one batch (weighing, alarm, trace and formula), each on
 * its own tab with its own ReportViewer. The data constructor stores the caller's tables and
 * detaches every tab. The Load handler then walks the requested tab names. For each known name it
 * reattaches the tab, points the tab's viewer at an .rdlc file under Mtd.AssemblyDirectory, binds
 * the stored table and passes translated column captions as report parameters. GetLangName
 * resolves each caption from the language table and falls back to the built-in text when no
 * translation is found.
 */
using Microsoft.Reporting.WinForms;
using Reports.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reports
{
    public partial class frm_Rpt_RdlcReportBatchExport : Form
    {
        /// <summary>
        /// Tables handed in by the caller and bound unchanged to the matching viewer on Load; each
        /// one is read only when its tab name is in the requested list.
        /// </summary>
        private DataTable dtWeighing = null;
        private DataTable dtAlarm = null;
        private DataTable dtTrace = null;
        private DataTable dtFormula = null;

        /// <summary>
        /// Language rows that GetLangName searches by their ControlName column; the ControlText of
        /// the first matching row becomes the caption.
        /// </summary>
        private DataTable dtLang = null;

        /// <summary>
        /// Names of the tabs to show, in display order; it starts empty, so no tab is built unless
        /// the data constructor supplies a list.
        /// </summary>
        List<string> listControlName = new List<string>();

        /// <summary>
        /// Leaves all four designer tabs attached and every table null.
        /// </summary>
        public frm_Rpt_RdlcReportBatchExport()
        {
            InitializeComponent();


        }

        public frm_Rpt_RdlcReportBatchExport(DataTable pDtWeighing, DataTable pDtAlarm, DataTable pDtTrace, DataTable pDtFormula, DataTable pDtLang, List<string> pListControlName)
        {
            InitializeComponent();

            // Detaching every tab here means only the tabs named later in the list reappear, and
            // setting Parent again on Load appends each tab to tabControl1, so the tab order
            // follows the list order.
            tpWeighing.Parent = null;
            tpAlarm.Parent = null;
            tpTrace.Parent = null;
            tpFormula.Parent = null;

            dtWeighing = pDtWeighing;
            dtAlarm = pDtAlarm;
            dtTrace = pDtTrace;
            dtFormula = pDtFormula;
            dtLang = pDtLang;

            // The list is stored by reference, so changes the caller makes to it before Load still
            // take effect.
            listControlName = pListControlName;
        }

        private void frm_Rpt_RdlcReportBatchExport_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_BatchReport", "批次报表");
            // Twelve-digit stamp (two digits each for year, month, day, hour, minute and second)
            // appended to each report's DisplayName, which the viewer uses as the report's name,
            // for example as the default file name on export.
            string strDateTime = DateTime.Now.ToString("yyMMddHHmmss");

            // Unknown names fall to the default branch and are skipped, and an empty list leaves
            // the form with no tabs; a repeated name reruns its case on the same viewer.
            foreach (string ControlName in listControlName)
            {
                switch (ControlName)
                {
                    case "tpWeighing":
                        tpWeighing.Parent = tabControl1;

                        tpWeighing.Text = GetLangName("tpWeighing", "称量记录");

                        reportViewer1.LocalReport.DisplayName = tpWeighing.Text + strDateTime;
                        reportViewer1.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Forms/Reports/WorkOrderBatchWeighing.rdlc";
                        // Clearing first keeps a single data source per viewer even if the same
                        // name is processed twice; the source name WeighingRecord must match the
                        // dataset name inside the .rdlc file.
                        reportViewer1.LocalReport.DataSources.Clear();
                        reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecord", dtWeighing));
                        reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                        reportViewer1.ZoomMode = ZoomMode.Percent;
                        reportViewer1.ZoomPercent = 100;//缩放百分比

                        // Each parameter name must be declared in WorkOrderBatchWeighing.rdlc or
                        // SetParameters fails; the values are the column captions, plus PTitle,
                        // which carries the tab text.
                        ReportParameter[] Parameters = new ReportParameter[]{
                                new ReportParameter("PTitle", tpWeighing.Text)
                               ,new ReportParameter("MaterialNo", GetLangName("MaterialNo", "原料编号"))
                               ,new ReportParameter("MaterialName", GetLangName("PartName", "原料名称"))
                               ,new ReportParameter("BucketNo", GetLangName("ChannelNo", "桶号"))
                               ,new ReportParameter("WeighingValue", GetLangName("WeighingValue", "重量"))
                               ,new ReportParameter("IsErrorName", GetLangName("IsError", "计量错误"))
                        };

                        reportViewer1.LocalReport.SetParameters(Parameters);

                        // RefreshReport comes last in each case, so the report renders only after
                        // its path, data source and parameters are all set.
                        reportViewer1.RefreshReport();

                        break;
                    case "tpAlarm":
                        tpAlarm.Parent = tabControl1;
                        tpAlarm.Text = GetLangName("tpAlarm", "异常记录");

                        reportViewer2.LocalReport.DisplayName = tpAlarm.Text + strDateTime;
                        reportViewer2.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Forms/Reports/WorkOrderBatchAlarm.rdlc";
                        reportViewer2.LocalReport.DataSources.Clear();
                        reportViewer2.LocalReport.DataSources.Add(new ReportDataSource("Alarm", dtAlarm));
                        reportViewer2.SetDisplayMode(DisplayMode.PrintLayout);
                        reportViewer2.ZoomMode = ZoomMode.Percent;
                        reportViewer2.ZoomPercent = 100;//缩放百分比

                        ReportParameter[] Parameters2 = new ReportParameter[]{
                                new ReportParameter("PTitle", tpAlarm.Text)
                               ,new ReportParameter("AlarmTime", GetLangName("AlarmTime", "异常时间"))
                               ,new ReportParameter("AlarmCode", GetLangName("AlarmCode", "异常代码"))
                               ,new ReportParameter("AlarmMsg", GetLangName("AlarmMessage", "异常内容"))
                        };

                        reportViewer2.LocalReport.SetParameters(Parameters2);

                        reportViewer2.RefreshReport();

                        break;
                    case "tpTrace":
                        tpTrace.Parent = tabControl1;
                        tpTrace.Text = GetLangName("tpTrace", "追溯");

                        reportViewer3.LocalReport.DisplayName = tpTrace.Text + strDateTime;
                        reportViewer3.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Forms/Reports/WorkOrderBatchTrace.rdlc";
                        reportViewer3.LocalReport.DataSources.Clear();
                        reportViewer3.LocalReport.DataSources.Add(new ReportDataSource("Trace", dtTrace));
                        reportViewer3.SetDisplayMode(DisplayMode.PrintLayout);
                        reportViewer3.ZoomMode = ZoomMode.Percent;
                        reportViewer3.ZoomPercent = 100;//缩放百分比

                        // The keys MaterialNo2, PartName2 and WeighingValue2 differ from the
                        // weighing tab's keys, so the language table can give this tab its own
                        // captions even where the default text is the same.
                        ReportParameter[] Parameters3 = new ReportParameter[]{
                                new ReportParameter("PTitle", tpTrace.Text)
                               ,new ReportParameter("MaterialNo", GetLangName("MaterialNo2", "原料编号"))
                               ,new ReportParameter("PartName", GetLangName("PartName2", "原料名称"))
                               ,new ReportParameter("WeighingValue", GetLangName("WeighingValue2", "重量"))
                               ,new ReportParameter("MaterialBarcode", GetLangName("MaterialBarcode", "原料条码"))
                               ,new ReportParameter("UnitBarcodeWeight", GetLangName("UnitBarcodeWeight", "条码重量"))
                               ,new ReportParameter("FeedinOP", GetLangName("FeedinOP", "入料人员"))
                               ,new ReportParameter("FeedinTime", GetLangName("FeedinTime", "入料时间"))
                               ,new ReportParameter("ExpirationDate", GetLangName("ExpirationDate", "质保期"))
                        };

                        reportViewer3.LocalReport.SetParameters(Parameters3);

                        reportViewer3.RefreshReport();

                        break;
                    case "tpFormula":
                        tpFormula.Parent = tabControl1;
                        tpFormula.Text = GetLangName("tpFormula", "配方");

                        reportViewer4.LocalReport.DisplayName = tpFormula.Text + strDateTime;
                        reportViewer4.LocalReport.ReportPath = Mtd.AssemblyDirectory + "/Reports/WorkOrderBatchFormula.rdlc";
                        reportViewer4.LocalReport.DataSources.Clear();
                        reportViewer4.LocalReport.DataSources.Add(new ReportDataSource("Formula", dtFormula));
                        reportViewer4.SetDisplayMode(DisplayMode.PrintLayout);
                        reportViewer4.ZoomMode = ZoomMode.Percent;
                        reportViewer4.ZoomPercent = 100;//缩放百分比

                        ReportParameter[] Parameters4 = new ReportParameter[]{
                                new ReportParameter("PTitle", tpFormula.Text)
                               ,new ReportParameter("ChannelNo", GetLangName("ChannelNo2", "桶号"))
                               ,new ReportParameter("MaterialNo", GetLangName("MaterialNo3", "原料编号"))
                               ,new ReportParameter("PartName", GetLangName("PartName3", "原料名称"))
                               ,new ReportParameter("MaterialWeight", GetLangName("MaterialWeight", "重量"))
                               ,new ReportParameter("Speed2", GetLangName("Speed2", "二段速"))
                               ,new ReportParameter("Speed3", GetLangName("Speed3", "三段速"))
                               , new ReportParameter("Inching", GetLangName("Inching", "寸动"))
                               , new ReportParameter("DropDiff", GetLangName("DropDiff", "落差"))
                               , new ReportParameter("Tolerance", GetLangName("Tolerance", "允差"))
                        };

                        reportViewer4.LocalReport.SetParameters(Parameters4);

                        reportViewer4.RefreshReport();

                        break;
                    default:
                        break;
                }
            }

        }

        private void reportViewer1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Looks up controlName in dtLang through DataTable.Select with a filter built from the
        /// name, e.g. "ControlName='tpAlarm'". With several matching rows the first one wins; with
        /// none, the default msg is returned, so a missing translation never leaves a caption
        /// blank.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            DataRow[] drs = dtLang.Select("ControlName='" + controlName + "'");

            if (drs.Length > 0)
            {
                return (drs[0])["ControlText"].ToString();
            }
            else
            {
                return msg;
            }
        }


    }
}
