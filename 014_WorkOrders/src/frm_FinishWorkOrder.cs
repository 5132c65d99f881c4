/*
 * Lists closed work orders in a date range and lets the user enter reject weights in grams, which
 * are saved in kilograms. It also exports one order's completion details as CSV. The constructor
 * builds the controls and stores the imported dictionaries. On load, fromInitialize pushes the
 * config into Mtd before the first query, and both the query button and save reload the grid
 * through BindWorkOrder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FilesOperation;
using WorkOrders.BLL.Forms;
using WorkOrders.Common;

namespace WorkOrders
{
    /// <summary>
    /// 工单完工上报: 查询已结案工单, 维护不良品重量(g), 导出完工明细到 WorkOrderCompletionPath
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M011")]
    public class frm_FinishWorkOrder : FrmTemp
    {
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnQuery;
        private Button btnSave;
        private Button btnExport;
        private DataGridView dgvWorkOrder;
        /// <summary>
        /// Bound to the grid; save converts and writes its modified rows.
        /// </summary>
        private DataTable dtWorkOrder = new DataTable();

        [ImportingConstructor]
        public frm_FinishWorkOrder(
            [Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }

        private void frm_FinishWorkOrder_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindWorkOrder();
        }

        private void BindWorkOrder()
        {
            try
            {
                // Covers whole days, from midnight of the start date to 23:59:59 of the end date.
                dtWorkOrder = new B_WorkOrder().GetFinishedWorkOrder(dtpFrom.Value.Date, dtpTo.Value.Date.AddDays(1).AddSeconds(-1));
                dgvWorkOrder.DataSource = dtWorkOrder;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WorkOrders);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 保存不良品重量: 表格中为g, 数据库中为kg
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the cell being edited, so its value is in the DataRow before the scan.
                Validate();
                // Only modified rows that hold a value are converted, so 1500 g becomes 1.5 kg.
                foreach (DataRow dr in dtWorkOrder.Rows)
                    if (dr.RowState == DataRowState.Modified && dr["RejectsWeight"] != DBNull.Value)
                        dr["RejectsWeight"] = Convert.ToDecimal(dr["RejectsWeight"]) / 1000;
                new B_WorkOrder().SaveRejectsWeight(dtWorkOrder, dgvWorkOrder);
                // Reloads from the database, so the grid shows the stored values instead of the
                // converted ones.
                BindWorkOrder();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WorkOrders);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 导出选中工单的完工明细: WorkOrderCompletionPath\工单号.csv
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Nothing happens when no row is selected.
            if (dgvWorkOrder.CurrentRow == null) return;
            try
            {
                string workOrderNo = dgvWorkOrder.CurrentRow.Cells["WorkOrderNo"].Value.ToString();
                // Creates the target folder if it is missing and leaves an existing folder as is.
                Directory.CreateDirectory(Mtd.WorkOrderCompletionPath);
                string file = Path.Combine(Mtd.WorkOrderCompletionPath, workOrderNo + ".csv");
                // The file is named after the work order number, and an existing file of that name
                // is overwritten.
                new CSVFileHelper().SaveCSV(new B_WorkOrder().GetWorkOrderForExport(workOrderNo), file);
                MessageBox.Show(file);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WorkOrders);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The grid columns are fixed because AutoGenerateColumns is off, and RejectsWeight is the
        /// only editable column. The start date defaults to seven days ago.
        /// </summary>
        private void InitializeComponent()
        {
            dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Short, Location = new Point(12, 12), Size = new Size(105, 21), Value = DateTime.Today.AddDays(-7) };
            dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Short, Location = new Point(127, 12), Size = new Size(105, 21) };
            btnQuery = new Button { Name = "btnQuery", Text = "查询(&Q)", Location = new Point(242, 11), Size = new Size(75, 23) };
            btnSave = new Button { Name = "btnSave", Text = "存档(&S)", Location = new Point(323, 11), Size = new Size(75, 23) };
            btnExport = new Button { Name = "btnExport", Text = "导出(&E)", Location = new Point(404, 11), Size = new Size(75, 23) };
            dgvWorkOrder = new DataGridView { Name = "dgvWorkOrder", Location = new Point(12, 42), Size = new Size(660, 400), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoGenerateColumns = false, MultiSelect = false, BackgroundColor = Color.White };
            foreach (string[] c in new[] { new[] { "WorkOrderNo", "工单号" }, new[] { "ProductNo", "产品编号" }, new[] { "TargetBatchNum", "工单批次" }, new[] { "FinishBatchNum", "完工批次" }, new[] { "OrderWeight", "完工重量(g)" }, new[] { "RejectsWeight", "不良品重量(g)" } })
                dgvWorkOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = c[0], DataPropertyName = c[0], HeaderText = c[1], ReadOnly = c[0] != "RejectsWeight" });
            btnQuery.Click += (s, e) => BindWorkOrder();
            btnSave.Click += btnSave_Click;
            btnExport.Click += btnExport_Click;
            Controls.AddRange(new Control[] { dtpFrom, dtpTo, btnQuery, btnSave, btnExport, dgvWorkOrder });
            ClientSize = new Size(684, 454);
            Name = "frm_FinishWorkOrder";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "工单完工上报";
            Load += frm_FinishWorkOrder_Load;
        }
    }
}
