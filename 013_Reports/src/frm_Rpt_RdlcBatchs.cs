/*
 * Shows a work order batch report built from three tables that the caller passes in: weighing
 * records, alarms and traceback rows. Each table is bound to a named dataset of the
 * WorkOrderBatchs report definition. On load, translated label texts from the word bank go to the
 * report as parameters, while the "Yes" and "No" words are held back to fill a text column derived
 * from IsError. Every non-empty public property of the passed parameter model then becomes a
 * report parameter, and the viewer renders. The four-argument constructor must supply the tables
 * and the model before the form loads.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Reports.Common;
using Reports.Model;
using Reports.BLL;

namespace Reports
{
    public partial class frm_Rpt_RdlcBatchs : Form
    {
        /// <summary>
        /// Modified in place during load: an IsErrorText column is added and filled, so the
        /// caller's own table gains that column.
        /// </summary>
        private DataTable dtWeighingRecord = null;
        private DataTable dtAlarm = null;
        private DataTable dtTraceBack = null;
        /// <summary>
        /// Each public property is sent as a report parameter of the same name, and null or empty
        /// values are not sent.
        /// </summary>
        private RdlcParametersWOModel rdlcParameters = null;
        private B_WordBank bw = new B_WordBank();
        public frm_Rpt_RdlcBatchs()
        {
            InitializeComponent();
        }

        public frm_Rpt_RdlcBatchs(DataTable pDtWeighingRecord, DataTable pDtAlarm, DataTable pDtTraceBack,RdlcParametersWOModel pRdlcParameters)
        {
            InitializeComponent();
            // The constructor only stores references, and nothing is read until the Load event
            // fires.
            dtWeighingRecord = pDtWeighingRecord;
            dtAlarm = pDtAlarm;
            dtTraceBack = pDtTraceBack;
            rdlcParameters = pRdlcParameters;
        }

        private void frm_Rpt_RdlcBatchs_Load(object sender, EventArgs e)
        {
            try
            {
                // The report definition is resolved relative to Mtd.AssemblyDirectory, so the
                // Reports folder must sit beside the assembly.
                reportViewer1.LocalReport.ReportPath = Reports.Common.Mtd.AssemblyDirectory + "/Reports/WorkOrderBatchs.rdlc";
                // Clearing first means only the three datasets added below are bound, even if the
                // designer left others.
                reportViewer1.LocalReport.DataSources.Clear();

                //多语言
                string sYes = "是";
                string sNo = "否";
                // Both words keep these defaults unless the word bank returns rows whose
                // ControlName is Yes or No.
                DataTable dtLang= bw.GetMultiLanguageWords("rdlc_WorkOrders");
                if (dtLang != null)
                {
                    foreach (DataRow dr in dtLang.Rows)
                    {
                        // ControlName is trimmed for the Yes/No checks, but in the else branch it
                        // is passed untrimmed as the parameter name.
                        if (dr["ControlName"].ToString().Trim() == "Yes")
                        {
                            sYes = dr["ControlText"].ToString();
                        } else if (dr["ControlName"].ToString().Trim() == "No")
                        {
                            sNo = dr["ControlText"].ToString();
                        }
                        else
                        {
                            // Every other word bank row becomes one parameter, named by its
                            // ControlName and carrying its translated ControlText.
                            ReportParameter reportPara = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                            this.reportViewer1.LocalReport.SetParameters(reportPara);
                        }
                    }
                }
                
                // A null or empty table skips the IsErrorText step, but it is still added as the
                // WorkOrder data source below.
                if(dtWeighingRecord!=null && dtWeighingRecord.Rows.Count > 0)
                {
                    if (!dtWeighingRecord.Columns.Contains("IsErrorText"))
                    {
                        // Columns.Add with only a name creates a string column, which is why the
                        // translated words can be stored directly.
                        dtWeighingRecord.Columns.Add("IsErrorText");
                    }
                    foreach(DataRow dr in dtWeighingRecord.Rows)
						{
                        // Comparing via ToString matches both an integer 1 and a string "1". Any
                        // other value, including DBNull (whose text is ""), leaves IsErrorText as
                        // DBNull.
                        if(dr["IsError"].ToString()== "1")
                        {
                            dr["IsErrorText"] = sYes;
                        }else if(dr["IsError"].ToString() == "0")
                        {
                            dr["IsErrorText"] = sNo;
                        }
                    }
                }
                

                // These three names must match the dataset names declared in WorkOrderBatchs.rdlc.
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WorkOrder", dtWeighingRecord));
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Alarm", dtAlarm));
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("TraceBack", dtTraceBack));
                reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                reportViewer1.ZoomMode = ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;

                #region 动态传参
                //判断实体类型
                Type type = rdlcParameters.GetType();
                //用来存放实体属性的值
                Object objValue = null;
                //存放实体属性值的转换类型
                String strValue = "";
                //存放实体属性名
                String strPropertyName = "";

                ReportParameter p = null;
                //动态获取所有属性
                foreach (PropertyInfo property in type.GetProperties())
                {
                    objValue = property.GetValue(rdlcParameters, null);
                    strPropertyName = property.Name;
                    // Example: a property holding 0 yields "0" and is sent, while a null or ""
                    // value is skipped and the report keeps its own value for that parameter.
                    strValue = (objValue == null ? "" : objValue.ToString());
                    if (strValue == "")
                    {
                        continue;
                    }

                    // The parameter name is the property name exactly, so renaming a model
                    // property breaks its link to the report.
                    p = new ReportParameter(strPropertyName, strValue);
                    this.reportViewer1.LocalReport.SetParameters(p);
                }
                // Rendering comes after every data source and parameter is set, so the first
                // render already uses them.
                reportViewer1.RefreshReport();
                #endregion
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
