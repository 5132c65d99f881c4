/*
 * Creates a work order from a chosen formula, a product number, a batch count and a form date.
 * Loading binds the formula list, and each change of formula shows that formula's entries in the
 * read-only grid. Saving checks the inputs and builds a WorkOrderModel. It passes the model to
 * B_WorkOrder.AddWorkOrder, reads back the new work order number, raises both completion events
 * and closes the dialog with OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WorkOrders.BLL.Forms;
using WorkOrders.Common;
using WorkOrders.Model;

namespace WorkOrders
{
    /// <summary>
    /// 新建工单: 选择配方, 输入产品编号、批次、单据日期; 工单号由 p_CreateWorkOrderNo 生成
    /// </summary>
    public class frm_WorkOrderAdd : FrmTemp
    {
        /// <summary>
        /// Parameterless completion event, raised after a successful save just before the
        /// parameterised one.
        /// </summary>
        public delegate void PopEventArgs();
        public event PopEventArgs EndAddWorkOrder;
        /// <summary>
        /// Carries the new work order number to subscribers.
        /// </summary>
        public delegate void PopParmEventArgs(object obj);
        public event PopParmEventArgs EndParmAddWorkOrder;

        private ComboBox cbFormula;
        private TextBox txtProductNo;
        private TextBox txtBatchNum;
        private DateTimePicker dtpFormDate;
        private DataGridView dgvFormulaEntry;
        private Button btnSave;

        public frm_WorkOrderAdd()
        {
            InitializeComponent();
        }

        private void frm_WorkOrderAdd_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                // DisplayMember and ValueMember are set before DataSource, so the list shows
                // FormulaCode and SelectedValue yields GUID as soon as rows are bound.
                cbFormula.DisplayMember = "FormulaCode";
                cbFormula.ValueMember = "GUID";
                cbFormula.DataSource = new B_Formula().GetFormula();
            }
            catch (Exception ex)
            {
                // The form stays open even when the formula list fails to load.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.WorkOrders);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 显示配方明细
        /// </summary>
        private void cbFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a string SelectedValue refreshes the grid; otherwise the grid keeps its
                // previous contents.
                if (cbFormula.SelectedValue is string guid)
                    dgvFormulaEntry.DataSource = new B_WorkOrder().GetFormulaEntry(guid);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this failure is only shown and not written to the
                // log.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string batchNum = txtBatchNum.Text.Trim();
            // A blank product number, or a selected item that is not a DataRowView (no selection
            // included), stops the save; the row is kept in formula for reading GUID and
            // MaterialTotalWeight.
            if (string.IsNullOrWhiteSpace(txtProductNo.Text) || !(cbFormula.SelectedItem is DataRowView formula))
            {
                MessageBox.Show("产品编号及配方不可为空");
                return;
            }
            // The batch must pass Mtd.isPosNum and parse to a value above zero; otherwise the text
            // is selected and focused for correction.
            if (!new Mtd().isPosNum(batchNum) || int.Parse(batchNum) <= 0)
            {
                MessageBox.Show(Mtd.GetWordByCode("W0124", "批次格式必须为整数"));
                txtBatchNum.SelectAll();
                txtBatchNum.Focus();
                return;
            }
            try
            {
                // The parsed Mtd.MachineID goes into both MachineID and MachineCode; a non-numeric
                // value throws and is logged by the catch below.
                int machineID = int.Parse(Mtd.MachineID);
                WorkOrderModel wom = new WorkOrderModel();
                wom.ProductNo = txtProductNo.Text.Trim();
                wom.FormulaGUID = formula["GUID"].ToString();
                // OrderBatchNum must be set first because the weight multiplies by it: a total of
                // 2500 g with 4 batches gives 2500 / 1000 * 4 = 10 kg, and a DBNull total gives 0.
                wom.OrderBatchNum = int.Parse(batchNum);
                //配方总重(g)换算为kg
                wom.OrderWeight = Convert.ToDecimal(formula["MaterialTotalWeight"] == DBNull.Value ? 0 : formula["MaterialTotalWeight"]) / 1000 * wom.OrderBatchNum;
                wom.MachineID = machineID;
                wom.MachineCode = machineID;
                // Only the date part of the picker is kept.
                wom.FormDate2 = dtpFormDate.Value.Date;
                B_WorkOrder bll = new B_WorkOrder();
                bll.AddWorkOrder(wom);
                // The number is read from the same B_WorkOrder instance after AddWorkOrder, and it
                // is what EndParmAddWorkOrder hands on.
                string workOrderNo = bll.GetWorkOrderNo();
                // Both events fire before DialogResult closes the dialog.
                EndAddWorkOrder?.Invoke();
                EndParmAddWorkOrder?.Invoke(workOrderNo);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open so the user can retry.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.WorkOrders);
                MessageBox.Show(ex.Message);
            }
        }

        private void InitializeComponent()
        {
            cbFormula = new ComboBox { Name = "cbFormula", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 12), Size = new Size(200, 20) };
            txtProductNo = new TextBox { Name = "txtProductNo", Location = new Point(90, 40), Size = new Size(200, 21) };
            txtBatchNum = new TextBox { Name = "txtBatchNum", Location = new Point(90, 68), Size = new Size(200, 21) };
            dtpFormDate = new DateTimePicker { Name = "dtpFormDate", Format = DateTimePickerFormat.Short, Location = new Point(90, 96), Size = new Size(200, 21) };
            dgvFormulaEntry = new DataGridView { Name = "dgvFormulaEntry", Location = new Point(12, 126), Size = new Size(460, 200), ReadOnly = true, AllowUserToAddRows = false, BackgroundColor = Color.White };
            btnSave = new Button { Name = "btnSave", Text = "保存(&S)", Location = new Point(397, 336), Size = new Size(75, 23) };
            cbFormula.SelectedIndexChanged += cbFormula_SelectedIndexChanged;
            btnSave.Click += btnSave_Click;
            Controls.Add(new Label { Name = "lblFormula", Text = "配方编号", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Name = "lblProductNo", Text = "产品编号", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(new Label { Name = "lblBatchNum", Text = "工单批次", Location = new Point(12, 71), AutoSize = true });
            Controls.Add(new Label { Name = "lblFormDate", Text = "单据日期", Location = new Point(12, 99), AutoSize = true });
            Controls.AddRange(new Control[] { cbFormula, txtProductNo, txtBatchNum, dtpFormDate, dgvFormulaEntry, btnSave });
            AcceptButton = btnSave;
            ClientSize = new Size(484, 371);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frm_WorkOrderAdd";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "新建工单";
            Load += frm_WorkOrderAdd_Load;
        }
    }
}
