/*
 * Reporting form for flow records. The constructor copies configuration and user entries into
 * static Mtd settings, Load fills the tank list, and the query button fetches header rows together
 * with the list of monthly flow databases they came from. Selecting a header row loads its flow
 * curve and frequency-slope history, keeps the curve in dtFlowRecords and invalidates the panel so
 * that the Paint handler redraws it. Both curve series share the time axis and are scaled to the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AutoScaleFlowMonitor.BLL;
using AutoScaleFlowMonitor.Common;
using FilesOperation;

namespace AutoScaleFlowMonitor.Forms
{
    /// <summary>
    /// 计量过程履历 (M073)：流量记录、流量曲线、频率斜率履历
    /// </summary>
    public class frm_Rpt_MeasurementProcess : FrmTemp
    {
        private Dictionary<string, string> systemConfig;
        private Dictionary<string, string> loginUser;
        private B_FlowRecord b_FlowRecord = new B_FlowRecord();
        /// <summary>
        /// 查询到的月份流量库
        /// </summary>
        private List<string> dbNameList = new List<string>();
        /// <summary>
        /// 当前选中工单/批次/罐的流量曲线
        /// </summary>
        private DataTable dtFlowRecords = new DataTable();

        /// <summary>
        /// Only keys that are present are copied, so absent keys keep their earlier Mtd values.
        /// EmptyScaleNum must be numeric text, because Convert.ToInt32 throws here outside any
        /// catch.
        /// </summary>
        public frm_Rpt_MeasurementProcess(Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            Mtd.languageDic = languages;
            if (systemConfig.ContainsKey("connstring")) Mtd.ConnString = systemConfig["connstring"];
            if (systemConfig.ContainsKey("DBIP")) Mtd.DBIP = systemConfig["DBIP"];
            if (systemConfig.ContainsKey("Language")) Mtd.Language = systemConfig["Language"];
            if (systemConfig.ContainsKey("RedisConns")) Mtd.RedisConns = systemConfig["RedisConns"];
            if (systemConfig.ContainsKey("RedisIP")) Mtd.RedisIP = systemConfig["RedisIP"];
            if (systemConfig.ContainsKey("EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt32(systemConfig["EmptyScaleNum"]);
            if (loginUser.ContainsKey("UserNo")) Mtd.UserNo = loginUser["UserNo"];
            if (loginUser.ContainsKey("UserName")) Mtd.UserName = loginUser["UserName"];
        }

        private void frm_Rpt_MeasurementProcess_Load(object sender, EventArgs e)
        {
            try
            {
                cbTank.DisplayMember = "TankName";
                cbTank.ValueMember = "TankNo";
                // DisplayMember and ValueMember are set before DataSource so that the list binds
                // to those columns from the start.
                cbTank.DataSource = b_FlowRecord.GetTanks();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLCHAND_EX);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 查询流量记录
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime dateFrom = dtpFrom.Value;
                DateTime dateTo = dtpTo.Value;
                string workOrderNo = txtWorkOrderNo.Text.Trim();
                string batch = txtBatch.Text.Trim();
                // With no tank selected, the tank filter is passed as an empty string.
                string tankNo = cbTank.SelectedValue == null ? string.Empty : cbTank.SelectedValue.ToString();

                Tuple<DataTable, List<string>> result = null;
                // The query runs in the callback passed to frmWaitingBox, and result is read after
                // that constructor returns. A null result throws inside the try and is reported.
                new frmWaitingBox((object obj, EventArgs args) =>
                {
                    result = b_FlowRecord.GetFlowRecordH(dateFrom, dateTo, workOrderNo, batch, tankNo);
                });

                // The database list is kept because BindFlowRecords passes it to GetFlowRecords
                // for every later selection.
                dbNameList = result.Item2;
                dgvFlowRecordH.DataSource = result.Item1;
                // Called here so the curve and history refresh right after the new rows are bound,
                // without relying on the selection event.
                BindFlowRecords();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLCHAND_EX);
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvFlowRecordH_SelectionChanged(object sender, EventArgs e)
        {
            BindFlowRecords();
        }

        /// <summary>
        /// 选中行的流量曲线与频率斜率履历
        /// </summary>
        private void BindFlowRecords()
        {
            // No current row, or a row not bound to a DataRowView, counts as no selection.
            DataRowView row = dgvFlowRecordH.CurrentRow == null ? null : dgvFlowRecordH.CurrentRow.DataBoundItem as DataRowView;
            if (row == null)
            {
                // An empty table makes the Paint handler draw nothing.
                dtFlowRecords = new DataTable();
                dgvFrequencySlope.DataSource = null;
            }
            else
            {
                string workOrderNo = row["WorkOrderNo"].ToString(), batch = row["Batch"].ToString(), tankNo = row["TankNo"].ToString();
                dtFlowRecords = b_FlowRecord.GetFlowRecords(workOrderNo, batch, tankNo, dbNameList);
                dgvFrequencySlope.DataSource = b_FlowRecord.GetFrequencySlopeHistorys(workOrderNo, batch, tankNo);
            }
            // Invalidate only schedules a repaint; the drawing itself happens in pnlCurve_Paint.
            pnlCurve.Invalidate();
        }

        /// <summary>
        /// 画流量曲线：横轴 BatchSecond，蓝线 RealTimeValue，红线 Frequency
        /// </summary>
        private void pnlCurve_Paint(object sender, PaintEventArgs e)
        {
            // DrawLines needs at least two points, so with fewer rows the panel stays blank.
            if (dtFlowRecords.Rows.Count < 2)
            {
                return;
            }
            e.Graphics.DrawLines(Pens.Blue, CurvePoints("RealTimeValue"));
            e.Graphics.DrawLines(Pens.Red, CurvePoints("Frequency"));
        }

        private PointF[] CurvePoints(string column)
        {
            var rows = dtFlowRecords.Rows.Cast<DataRow>();
            double maxX = Math.Max(rows.Max(r => Convert.ToDouble(r["BatchSecond"])), 1);
            double maxY = Math.Max(rows.Max(r => Convert.ToDouble(r[column])), 1);
            float w = pnlCurve.Width - 1, h = pnlCurve.Height - 1;
            // Example: a panel width of 401 gives w = 400, so with maxX 200 a row at 50 seconds
            // maps to x 100. A height of 301 with maxY 80 puts a value of 20 at y 300 - 75 = 225,
            // because screen y grows downward.
            return rows.Select(r => new PointF((float)(Convert.ToDouble(r["BatchSecond"]) / maxX * w), h - (float)(Convert.ToDouble(r[column]) / maxY * h))).ToArray();
        }

        #region 界面
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private TextBox txtWorkOrderNo;
        private TextBox txtBatch;
        private ComboBox cbTank;
        private Button btnQuery;
        private DataGridView dgvFlowRecordH;
        private DataGridView dgvFrequencySlope;
        private Panel pnlCurve;

        /// <summary>
        /// Controls are added in reverse docking order. The query strip, added last, docks at the
        /// top first; the left grid and bottom grid take their space next, and the curve panel
        /// fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            FlowLayoutPanel pnlQuery = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Short, Width = 110 };
            dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Short, Width = 110 };
            txtWorkOrderNo = new TextBox { Name = "txtWorkOrderNo" };
            txtBatch = new TextBox { Name = "txtBatch", Width = 60 };
            cbTank = new ComboBox { Name = "cbTank", DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
            btnQuery = new Button { Name = "btnQuery", Text = "查询" };
            btnQuery.Click += btnQuery_Click;
            pnlQuery.Controls.AddRange(new Control[] { new Label { Text = "日期", AutoSize = true }, dtpFrom, dtpTo, new Label { Text = "工单", AutoSize = true }, txtWorkOrderNo,
                new Label { Text = "批次", AutoSize = true }, txtBatch, new Label { Text = "罐号", AutoSize = true }, cbTank, btnQuery });

            dgvFlowRecordH = new DataGridView { Name = "dgvFlowRecordH", Dock = DockStyle.Left, Width = 420, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            dgvFlowRecordH.SelectionChanged += dgvFlowRecordH_SelectionChanged;
            dgvFrequencySlope = new DataGridView { Name = "dgvFrequencySlope", Dock = DockStyle.Bottom, Height = 160, ReadOnly = true, AllowUserToAddRows = false };
            pnlCurve = new Panel { Name = "pnlCurve", Dock = DockStyle.Fill, BackColor = Color.White };
            pnlCurve.Paint += pnlCurve_Paint;

            this.Controls.Add(pnlCurve);
            this.Controls.Add(dgvFrequencySlope);
            this.Controls.Add(dgvFlowRecordH);
            this.Controls.Add(pnlQuery);
            this.ClientSize = new Size(1000, 600);
            this.Name = "frm_Rpt_MeasurementProcess";
            this.Text = "计量过程履历";
            this.Load += frm_Rpt_MeasurementProcess_Load;
        }
        #endregion
    }
}
