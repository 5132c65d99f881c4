/*
 * Lets a user filter and view operation-log records, then print them or write them to CSV. On load
 * the form sets its language and fills the date-range, operator and operating-form drop-downs. The
 * operating-type list is filled only after the operating-form selection changes. After its first
 * change event, changing any filter combo reruns btnQuery_Click, which reads every filter and
 * binds the result to the grid. Print and export both rebuild a table from the grid, keep only the
 * visible columns captioned with their headers, and pass that table on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data;

using System.Windows.Forms;
using ComponentParts;

using Reports.BLL;
using Reports.BLL.Forms;
using Reports.Common;
using FilesOperation;

namespace Reports
{
    /// <summary>
    /// 此窗体用于操作日志查询
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M072")]//M072操作日志查询
    public partial class frm_Rpt_OperationLog : FrmTemp
    {
        /// <summary>
        /// Word-bank access used for the drop-down lists and the user list.
        /// </summary>
        B_WordBank bw = new B_WordBank();
        /// <summary>
        /// Holds the last query result, which is also the grid's data source.
        /// </summary>
        DataTable dtRpt = new DataTable();
        B_OperationLog op = new B_OperationLog();
        /// <summary>
        /// One flag per filter combo: this one is for cbDateRange, and the s, 1 and 2 variants are
        /// for cmbOperatingForm, cmb1 and cbUsers. Each handler clears its flag on its first call
        /// and runs a query only on later calls. This keeps the first change event, such as the one
        /// raised when a list is first bound, from starting a query.
        /// </summary>
        bool _flagIsFirstQuery = true;
        bool _flagIsFirstQuerys = true;
        bool _flagIsFirstQuery1 = true;
        bool _flagIsFirstQuery2 = true;
        public frm_Rpt_OperationLog()
        {
            InitializeComponent();
        }

        [ImportingConstructor]
        public frm_Rpt_OperationLog([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }
        
        /// <summary>
        /// Errors from the binding steps are logged and shown here. bindCB and bindcmb show their
        /// own messages instead, while BindOperatingForm rethrows so its errors reach this handler.
        /// </summary>
        private void frm_Rpt_OperationLog_Load(object sender, EventArgs e)
        {
            try
            {
                this.SetLanguage();
                // When binding selects the first range, cbDateRange_SelectedIndexChanged sets
                // dtpFrom and dtpTo even on its first call, so the pickers start at that range.
                this.bindCB();                    
                this.BindUser();
                this.BindOperatingForm();
             
               
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.WORK);
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 绑定操作人员
        /// </summary>
        public void BindUser()
        {
            this.cbUsers.ValueMember = "UserName";
            this.cbUsers.DisplayMember = "UserName";
            DataTable users = this.bw.GetUser();
            DataRow e = users.NewRow();
            // A blank first row lets the list start empty. btnQuery_Click passes the trimmed combo
            // text as the operator, so text typed into the box is used as well.
            e["UserName"] = "";
            users.Rows.InsertAt(e, 0);
            this.cbUsers.DataSource = users;
          
        }

        private void bindCB()
        {
            try
            {
                this.cbDateRange.DisplayMember = "WordName";
                this.cbDateRange.ValueMember = "WordCode";
                // cbDateRange_SelectedIndexChanged parses these range codes as whole day counts.
                this.cbDateRange.DataSource = this.bw.GetWords("DateRange", 3);
                
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        public void bindcmb()
        {
            try
            {
                // The selected operating-form code filters the operating-type words. With no
                // selection, an empty string is passed.
                string OperatingType = this.cmbOperatingForm.SelectedValue == null ? "" : this.cmbOperatingForm.SelectedValue.ToString();
                this.cmb1.DisplayMember = "WordName";
                this.cmb1.ValueMember = "WordCode";
                DataTable dt = this.bw.GetWords("OperatingType", 5, OperatingType);
                DataRow e = dt.NewRow();
                e["WordCode"] = "";
                // A blank first entry with WordCode "" lets the type filter stay unset, and the
                // query then receives that empty code.
                dt.Rows.InsertAt(e, 0);
                this.cmb1.DataSource = dt;
             
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private void BindOperatingForm()
        {
            try
            {
                this.cmbOperatingForm.DisplayMember = "WordName";
                this.cmbOperatingForm.ValueMember = "WordCode";
                DataTable dt = this.bw.GetWords("OperatingForm", 3);
                DataRow e = dt.NewRow();
                e["WordCode"] = "";
                dt.Rows.InsertAt(e, 0);
                this.cmbOperatingForm.DataSource = dt;
            }
            catch (Exception)
            {
                // Rethrown so the Load handler logs and reports the error.
                throw;
            }
        }
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                string Operator = this.cbUsers.Text.Trim();
                DateTime from = this.dtpFrom.Value;
                DateTime to = this.dtpTo.Value;
                // cmb1 has no data source until the operating form changes, so SelectedValue is
                // null then and an empty type filter is sent.
                string OperatingObject = this.cmb1.SelectedValue == null ? "" : this.cmb1.SelectedValue.ToString();
                string OperatingForm = this.cmbOperatingForm.SelectedValue == null ? "" : this.cmbOperatingForm.SelectedValue.ToString();
                this.dtRpt = op.GetOperationLog(Operator, from, to, OperatingForm, OperatingObject);
                // Only the designer columns, matched by DataPropertyName, are shown, and extra
                // result columns are not added.
                this.dgvOperationLog.AutoGenerateColumns = false;
                this.dgvOperationLog.DataSource = this.dtRpt;

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                string strDate = DateTime.Now.ToString("yyMMddHHmmss");
                DataTable tbExport = new B_Common().GetDgvToTable(this.dgvOperationLog);
                // An empty grid ends the export without any message.
                if (tbExport.Rows.Count <= 0) return;
                var colCount = tbExport.Columns.Count;
                // Walks the columns from last to first so that removing one does not shift the
                // indices still to visit.
                for (var i = colCount; i > 0; i--)
                {
                    var col = tbExport.Columns[i-1];
                    // Keeps only columns that exist in the grid and are visible, which drops the
                    // hidden id and OperatingObject columns, and captions each kept column with
                    // its grid header text.
                    if (this.dgvOperationLog.Columns.Contains(col.ColumnName) && this.dgvOperationLog .Columns[col.ColumnName].Visible)
                    {
                        col.Caption = this.dgvOperationLog.Columns[col.ColumnName].HeaderText;
                    }
                    else
                    {
                        tbExport.Columns.Remove(col);
                    }
                }
                CSVFileHelper cSVFile = new CSVFileHelper();
                // Writes to the Export folder under the WorkOrderCompletionPath setting and names
                // the file from the form title plus a yyMMddHHmmss timestamp. A missing setting
                // makes ToString throw, and the catch shows that error.
                cSVFile.SaveCSV_EncodingDefault(tbExport, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + "\\Export\\" + this.Text + strDate + ".csv");
                string message = Mtd.GetWordByCode("W0140", "执行成功");
                MessageBox.Show(message);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            //根据数据字典区间变化时间的方式新增代码开始
            try
            {
                // SelectedValue is the range's WordCode, read as a day count N. A non-numeric code
                // throws, and the error is shown below.
                int dateRange = int.Parse(this.cbDateRange.SelectedValue.ToString());

                // Starts at midnight N-1 days back, so N=1 means today only and N=7 covers today
                // plus the six days before it.
                this.dtpFrom.Value = DateTime.Now.AddDays(-(dateRange-1)).Date;

                // Midnight tomorrow minus one second is 23:59:59 today, so the whole current day
                // is included.
                this.dtpTo.Value = (DateTime.Now.AddDays(1).Date).AddSeconds(-1);
                if (this._flagIsFirstQuery)
                {
                    this._flagIsFirstQuery = false;
                }
                else
                {
                    this.btnQuery_Click(null, null);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        //根据数据字典区间变化时间的方式新增代码结束

        private void cmbOperatingForm_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._flagIsFirstQuerys)
                {
                    this._flagIsFirstQuerys = false;
                }
                else
                {
                    // The type list is rebuilt for the new operating form before the query runs,
                    // so the old type choices are dropped.
                    this.bindcmb();
                    this.btnQuery_Click(null, null);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void cmb1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._flagIsFirstQuery1)
                {
                    this._flagIsFirstQuery1 = false;
                }
                else
                {
                    this.btnQuery_Click(null, null);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void cbUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._flagIsFirstQuery2)
                {
                    this._flagIsFirstQuery2 = false;
                }
                else
                {
                    this.btnQuery_Click(null, null);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                DataTable tbPrint = new B_Common().GetDgvToTable(this.dgvOperationLog);
                // Unlike export, an empty grid is reported to the user before returning.
                if (tbPrint.Rows.Count <= 0)
                {
                    string strMessage = Mtd.GetWordByCode("W0850", "缺少可打印的数据");
                    MessageBox.Show(strMessage);
                    return;
                }
                var colCount = tbPrint.Columns.Count;
                for (var i = colCount; i > 0; i--)
                {
                    var col = tbPrint.Columns[i-1];
                    if (this.dgvOperationLog.Columns.Contains(col.ColumnName) && this.dgvOperationLog .Columns[col.ColumnName].Visible)
                    {
                        col.Caption = this.dgvOperationLog.Columns[col.ColumnName].HeaderText;
                    }
                    else
                    {
                        tbPrint.Columns.Remove(col);
                    }
                }
                // The report form receives the filtered table, is shown modally, and is disposed
                // once closed.
                using (frm_Rpt_RdlcOperationLog frm = new frm_Rpt_RdlcOperationLog(tbPrint))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
