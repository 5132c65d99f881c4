/*
 * Base report form that lays out a time range, an optional key box, query and print buttons and a
 * result grid, and leaves the data and the print layout to subclasses. A subclass constructor
 * calls Init to set the caption, the key label and the shared dictionaries. The query button
 * stores the result of Query in dtRpt and binds it to the grid, and the print button passes a copy
 * of dtRpt to PrintForm. Errors in either button are logged and shown in a message box.
 */
using FilesOperation;
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reports
{
    /// <summary>
    /// 报表查询窗体的共用布局: 起止时间 + 关键字 + 查询/打印 + 结果表格; 各报表给出 Query() 与 PrintForm()
    /// </summary>
    public class frm_Rpt_Query : FrmTemp
    {
        protected DateTimePicker dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Width = 140 };
        protected DateTimePicker dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Width = 140 };
        protected Label lblKey = new Label { Name = "lblKey", AutoSize = true, Margin = new Padding(3, 6, 3, 0) };
        protected TextBox txtKey = new TextBox { Name = "txtKey", Width = 140 };
        protected Button btnQuery = new Button { Name = "btnQuery", Text = "查询" };
        protected Button btnPrint = new Button { Name = "btnPrint", Text = "打印" };
        protected DataGridView dgvReport = new DataGridView { Name = "dgvReport", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        protected FlowLayoutPanel pnlTop = new FlowLayoutPanel { Name = "pnlTop", Dock = DockStyle.Top, Height = 34 };
        /// <summary>
        /// Holds the last query result and starts empty, so printing before any query reports
        /// missing data.
        /// </summary>
        protected DataTable dtRpt = new DataTable();

        public frm_Rpt_Query()
        {
            pnlTop.Controls.AddRange(new Control[] { dtpFrom, dtpTo, lblKey, txtKey, btnQuery, btnPrint });
            Controls.Add(dgvReport);
            Controls.Add(pnlTop);
            btnQuery.Click += btnQuery_Click;
            btnPrint.Click += btnPrint_Click;
            // SetLanguage runs on Load, after the subclass constructor has already called Init.
            Load += (s, e) => SetLanguage();
            dtpFrom.Value = DateTime.Now.Date;
            // The default range covers the whole current day, from midnight to one second before
            // the next midnight.
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
        }

        protected void Init(string name, string text, string keyText, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languages)
        {
            Name = name;
            Text = text;
            lblKey.Text = keyText;
            // A null caption hides both the key label and the text box, while an empty string
            // keeps them visible.
            lblKey.Visible = txtKey.Visible = keyText != null;
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }

        protected virtual DataTable Query()
        {
            return new DataTable();
        }

        /// <summary>
        /// 打印用的报表窗体 (null: 该报表无打印)
        /// </summary>
        protected virtual Form PrintForm(DataTable dt)
        {
            return null;
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // A null result is replaced by an empty table, so the print check can always read
                // Rows.
                dtRpt = Query() ?? new DataTable();
                dgvReport.DataSource = dtRpt;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Business);
                MessageBox.Show(ex.Message);
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (dtRpt.Rows.Count == 0)
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0850", "缺少可打印的数据"));
                    return;
                }
                // The print form gets a copy, so changes it makes to the table do not reach the
                // table bound to the grid.
                Form f = PrintForm(dtRpt.Copy());
                if (f != null) f.ShowDialog();
                // f is null when the report has no print form, and then nothing is shown or
                // disposed.
                f?.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Business);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
