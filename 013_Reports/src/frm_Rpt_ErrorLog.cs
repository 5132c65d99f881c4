/*
 * Implements the error-log report form, which is exported for MEF composition and lets the user
 * filter alarm records by error group and time range, view them in a numbered grid, and print
 * them. On load it binds the group list, the date-range presets and the shift list, in that order.
 * Picking a preset or a shift rewrites the from/to pickers, with dtpFromDate holding the chosen
 * day so shift offsets can be added to it. A preset change re-runs the query, except the first one
 * during binding; the Shown event runs the first query instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Reports;
using Reports.Common;
using Reports.BLL;
using Reports.BLL.Forms;
using FilesOperation;
using System.Configuration;

namespace Reports
{
    /// <summary>
    /// 异常日志查询
    /// </summary>
    #region Export Info

    [System.ComponentModel.Composition.Export(typeof(ComponentParts.IFormManageCompose))]
    [System.ComponentModel.Composition.ExportMetadata("name", "M015")]

    #endregion

    public partial class frm_Rpt_ErrorLog : FrmTemp  
    {
        /// <summary>
        /// Shift rows from GetShiftEntryByDate; each row needs the int columns id, StartTimeMinutes
        /// and EndTimeMinutes, which cmbShiftEntry_SelectedValueChanged reads.
        /// </summary>
        private DataTable dtShiftEntry;
        /// <summary>
        /// Midnight of the day in dtpFrom, kept by dtpFrom_ValueChanged; it stays default(DateTime)
        /// until dtpFrom first changes.
        /// </summary>
        private DateTime dtpFromDate;

        int cmbShiftEntryValue = 0;
        /// <summary>
        /// True until the first cbDateRange selection, which happens while bindCB binds its data
        /// source during Load.
        /// </summary>
        bool _flagIsFirstQuery = true;
        /// <summary>
        /// This constructor leaves systemConfig, loginUser and languageDic unset.
        /// </summary>
        public frm_Rpt_ErrorLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF builds the form through this constructor, supplying the three named imports.
        /// </summary>
        [ImportingConstructor]
        public frm_Rpt_ErrorLog([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }

        /// <summary>
        /// 窗体加载东时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_Rpt_ErrorLog_Load(object sender, EventArgs e)
        {
            try
            {
                // bindCB must run before BindShiftEntry: its preset selection sets dtpFrom and
                // therefore dtpFromDate, which shift selection then builds on.
                this.SetLanguage();
                bindAlarmGroup();
                bindCB();
                BindShiftEntry();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 绑定日期时间范围下拉框
        /// </summary>
        private void bindCB()
        {
            try
            {
                B_WordBank B = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                cbDateRange.DataSource = B.GetWords("DateRange", 3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 绑定异常类别
        /// </summary>
        void bindAlarmGroup()
        {
            try
            {
                
                B_Rpt_ErrorLog r_error = new B_Rpt_ErrorLog();
                cbErrorGroup.DisplayMember = "GroupDescription";
                cbErrorGroup.ValueMember = "AlarmGroup";
                cbErrorGroup.DataSource = r_error.GetAlarmGroup();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            DateTime dateFrom = dtpFrom.Value;
            DateTime dateTo = dtpTo.Value;

            // A null selection, as with an empty group list, becomes an empty group filter.
            string alarmGroup = cbErrorGroup.SelectedValue == null ? "" : cbErrorGroup.SelectedValue.ToString();

            try
            {
                DataTable _dt = null;
                B_Rpt_ErrorLog b_error = new B_Rpt_ErrorLog();
                // The dates and group are read from the controls beforehand, so the delegate
                // handed to frmWaitingBox uses only captured locals.
                frmWaitingBox form = new frmWaitingBox(new EventHandler<EventArgs>(delegate
                {
                    B_WordBank b = new B_WordBank();
                    _dt = b.GetAlarmLog(dateFrom, dateTo, alarmGroup);
                }));


                // With auto-generation off, only the five designer columns show, matched through
                // their DataPropertyName.
                dgvAlarmLog.AutoGenerateColumns = false;
                dgvAlarmLog.DataSource = _dt;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 导出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // A twelve-digit timestamp keeps each export file name distinct.
                string dateName = DateTime.Now.ToString("yyMMddHHmmss");
                B_Common b = new B_Common();
                DataTable dt = b.GetDgvToTable(dgvAlarmLog);

                if (dt.Rows.Count <= 0)
                {
                    return;
                }


                //按照界面显示调整DataTable中的字段及标题
                int count = dt.Columns.Count;
                // Walks backwards so that removing a column never shifts the index of a column not
                // yet visited.
                for (int i = count; i > 0; i--)
                {
                    DataColumn dtcol = dt.Columns[i - 1];
                    // Only columns that exist in the grid and are visible survive, and they take
                    // the grid header text as caption.
                    if (dgvAlarmLog.Columns.Contains(dtcol.ColumnName) && dgvAlarmLog.Columns[dtcol.ColumnName].Visible)
                    {
                        dtcol.Caption = dgvAlarmLog.Columns[dtcol.ColumnName].HeaderText;
                    }
                    else
                    {
                        dt.Columns.Remove(dtcol);
                    }
                }

                

                // Files go to an Export subfolder under the WorkOrderCompletionPath app setting,
                // named after the form title plus the timestamp.
                string path = System.Configuration.ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString();
                new CSVFileHelper().SaveCSV_EncodingDefault(dt, path + "\\Export\\" + this.Text + dateName + ".csv");

                string msg = Mtd.GetWordByCode("W0140", "执行成功");
                MessageBox.Show(msg);
            }
            catch (Exception EX)
            {
                MessageBox.Show(EX.Message);
            }
        }

        /// <summary>
        /// 查询时间下拉框选择值改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            // The preset value is a day count: for 3, dtpFrom becomes midnight two days ago and
            // dtpTo becomes 23:59:59 today.
            int SelValue = int.Parse(cbDateRange.SelectedValue.ToString());
            dtpFrom.Value = DateTime.Now.AddDays(-(SelValue - 1)).Date;
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            //第一次選擇時體貼確認選擇中的時間範圍問題
            if (this._flagIsFirstQuery)
            {
                this._flagIsFirstQuery = false;
            }
            else //其餘情況都體貼選擇時間範圍後都查詢一遍
            {
                btnQuery_Click(null, null);
            }
        }

        private void dgvAlarmLog_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Numbers rows in the row header starting at 1, so row index 0 shows "1".
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void frm_Rpt_ErrorLog_Shown(object sender, EventArgs e)
        {
            try
            {
                // Runs the initial query once the form is on screen, with the range set by the
                // first preset.
                btnQuery_Click(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void dtpFrom_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Formatting to a date string and parsing it back drops the time part, so
                // dtpFromDate is midnight of the chosen day.
                dtpFromDate = Convert.ToDateTime(dtpFrom.Value.ToString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbShiftEntry_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Unhooked so that moving dtpFrom to the shift start does not overwrite
                // dtpFromDate; otherwise picking a second shift would add its minutes to the first
                // shift's start time.
                dtpFrom.ValueChanged -= dtpFrom_ValueChanged;
                if (dtShiftEntry.Rows.Count > 0)
                {
                    // Skips selections whose value is not an int, as can happen while the combo
                    // box is still being bound, and skips id 0.
                    if ((cmbShiftEntry.SelectedValue.GetType() == typeof(int)) && (cmbShiftEntry.SelectedValue.ToString() != "0"))
                    {
                        cmbShiftEntryValue = Convert.ToInt32(cmbShiftEntry.SelectedValue.ToString());
                        var q = from a in dtShiftEntry.AsEnumerable()
                                where a.Field<int>("id") == cmbShiftEntryValue
                                select a;
                        if (q != null && q.ToList().Count > 0)
                        {
                            var shiftOne = q.FirstOrDefault();
                            int starttimeMinutes = 0;
                            starttimeMinutes = shiftOne.Field<int>("StartTimeMinutes");
                            int endtimeMinutes = 0;
                            endtimeMinutes = shiftOne.Field<int>("EndTimeMinutes");
                            // Offsets are minutes from the stored midnight: a shift with
                            // StartTimeMinutes 480 and EndTimeMinutes 1200 gives 08:00 to 20:00 on
                            // that day.
                            dtpFrom.Value = dtpFromDate.AddMinutes(starttimeMinutes);
                            dtpTo.Value = dtpFromDate.AddMinutes(endtimeMinutes);
                        }
                    }
                }
                // Reattached so manual edits of dtpFrom again update dtpFromDate.
                dtpFrom.ValueChanged += dtpFrom_ValueChanged;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void BindShiftEntry()
        {
            try
            {
                // DataSource is set before the members, so selection events raised during binding
                // can see non-int values, which the shift handler filters out.
                dtShiftEntry = new B_Rpt_WeighingRecord().GetShiftEntryByDate();
                cmbShiftEntry.DataSource = dtShiftEntry;
                cmbShiftEntry.DisplayMember = "ShiftName";
                cmbShiftEntry.ValueMember = "id";
            }
            catch { throw; }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                string dateName = DateTime.Now.ToString("yyMMddHHmmss");
                B_Common b = new B_Common();
                DataTable dt = b.GetDgvToTable(dgvAlarmLog);

                if (dt.Rows.Count <= 0)
                {
                    // Shows a message and does nothing else when the grid has no rows.
                    string str = Mtd.GetWordByCode("W0850", "缺少可打印的数据");
                    MessageBox.Show(str);
                    return;
                }


                //按照界面显示调整DataTable中的字段及标题
                int count = dt.Columns.Count;
                for (int i = count; i > 0; i--)
                {
                    DataColumn dtcol = dt.Columns[i - 1];
                    if (dgvAlarmLog.Columns.Contains(dtcol.ColumnName) && dgvAlarmLog.Columns[dtcol.ColumnName].Visible)
                    {
                        dtcol.Caption = dgvAlarmLog.Columns[dtcol.ColumnName].HeaderText;
                    }
                    else
                    {
                        dt.Columns.Remove(dtcol);
                    }
                }
                // The filtered table, with grid headers as captions, is passed to the report form,
                // which is shown modally and disposed once it closes.
                frm_Rpt_RdlcErrorLogExport frm = new frm_Rpt_RdlcErrorLogExport(dt);
               
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception EX)
            {
                MessageBox.Show(EX.Message);
            }
        }

    }

}
