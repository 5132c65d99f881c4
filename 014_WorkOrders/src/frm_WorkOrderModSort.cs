/*
 * Lets the user reorder work orders by swapping the dispatch order of the selected row with its
 * neighbour. BindWorkOrder loads the orders matching the state filter "1" into the grid. The Up
 * and Down buttons call MoveWorkOrder with -1 or +1, which swaps the two rows' SortID values
 * through B_WorkOrder, reloads the grid, moves the cursor and raises EndModifyWorkOrderSort.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WorkOrders.BLL.Forms;

namespace WorkOrders
{
    /// <summary>
    /// 派工顺序调整: 待命工单按 SortID 排列, 选中工单与相邻工单交换 SortID
    /// </summary>
    public class frm_WorkOrderModSort : FrmTemp
    {
        public delegate void PopEventArgs();
        public event PopEventArgs EndModifyWorkOrderSort;

        private DataGridView dgvWorkOrder;
        private Button btnUp;
        private Button btnDown;

        public frm_WorkOrderModSort()
        {
            InitializeComponent();
        }

        private void frm_WorkOrderModSort_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindWorkOrder();
        }

        private void BindWorkOrder()
        {
            try
            {
                // Only state "1" is passed as the state filter; because AutoGenerateColumns is
                // off, just the three defined columns are shown.
                dgvWorkOrder.DataSource = new B_WorkOrder().GetWorkOrder(string.Empty, null, null, new List<string> { "1" }, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 与上(-1)/下(+1)一行交换派工顺序
        /// </summary>
        private void MoveWorkOrder(int step)
        {
            if (dgvWorkOrder.CurrentRow == null) return;
            int i = dgvWorkOrder.CurrentRow.Index, j = i + step;
            // Nothing happens at the edges, e.g. Up on row 0 gives j = -1 and returns.
            if (j < 0 || j >= dgvWorkOrder.Rows.Count) return;
            try
            {
                DataRowView r1 = (DataRowView)dgvWorkOrder.Rows[i].DataBoundItem, r2 = (DataRowView)dgvWorkOrder.Rows[j].DataBoundItem;
                // Both ids and both current SortID values are read before the reload below
                // replaces the bound rows.
                new B_WorkOrder().UpdateWorkOrderSort(Convert.ToInt32(r1["id"]), Convert.ToInt32(r2["id"]), Convert.ToInt32(r1["SortID"]), Convert.ToInt32(r2["SortID"]));
                BindWorkOrder();
                // The cursor follows to row j, so repeated clicks keep moving the same order when
                // the reload lists it there.
                dgvWorkOrder.CurrentCell = dgvWorkOrder.Rows[j].Cells["WorkOrderNo"];
                EndModifyWorkOrderSort?.Invoke();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void InitializeComponent()
        {
            dgvWorkOrder = new DataGridView { Name = "dgvWorkOrder", Location = new Point(12, 12), Size = new Size(420, 300), ReadOnly = true, MultiSelect = false, AllowUserToAddRows = false, AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.White };
            dgvWorkOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "WorkOrderNo", DataPropertyName = "WorkOrderNo", HeaderText = "工单号", Width = 150 });
            dgvWorkOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "ProductNo", DataPropertyName = "ProductNo", HeaderText = "产品编号", Width = 150 });
            dgvWorkOrder.Columns.Add(new DataGridViewTextBoxColumn { Name = "TargetBatchNum", DataPropertyName = "TargetBatchNum", HeaderText = "工单批次", Width = 70 });
            btnUp = new Button { Name = "btnUp", Text = "上移(&U)", Location = new Point(438, 12), Size = new Size(75, 23) };
            btnDown = new Button { Name = "btnDown", Text = "下移(&D)", Location = new Point(438, 41), Size = new Size(75, 23) };
            btnUp.Click += (s, e) => MoveWorkOrder(-1);
            btnDown.Click += (s, e) => MoveWorkOrder(1);
            Controls.AddRange(new Control[] { dgvWorkOrder, btnUp, btnDown });
            ClientSize = new Size(525, 324);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frm_WorkOrderModSort";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "派工顺序调整";
            Load += frm_WorkOrderModSort_Load;
        }
    }
}
