/*
 * Edits the filter of the owning frm_WorkOrder: product number, form date range and order states.
 * Loading copies the owner's current product number and dates into the controls. Query writes the
 * values back to the owner's public fields, raises EndQuery so the owner can requery, and closes
 * with OK. Nothing is read or written unless Owner is a frm_WorkOrder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkOrders
{
    /// <summary>
    /// 工单过滤: 把产品编号、单据日期范围、工单状态写入所属的工单窗体后通知其查询
    /// </summary>
    public class frm_WorkOrderQuery : FrmTemp
    {
        public delegate void ParamEventArgs();
        public event ParamEventArgs EndQuery;

        private TextBox txtProductNo;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private CheckBox cbState1;
        private CheckBox cbState2;
        private CheckBox cbState3;
        private Button btnQuery;

        public frm_WorkOrderQuery()
        {
            InitializeComponent();
        }

        private void frm_WorkOrderQuery_Load(object sender, EventArgs e)
        {
            fromInitialize();
            if (Owner is frm_WorkOrder frm)
            {
                txtProductNo.Text = frm.strProductNo;
                // The From picker's checkbox switches the date range on, and it is checked only
                // when the owner already has a start date.
                dtpFrom.Checked = frm.DateF.HasValue;
                if (frm.DateF.HasValue) dtpFrom.Value = frm.DateF.Value;
                if (frm.DateT.HasValue) dtpTo.Value = frm.DateT.Value;
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            frm_WorkOrder frm = Owner as frm_WorkOrder;
            if (frm == null) return;
            frm.strProductNo = txtProductNo.Text.Trim();
            frm.DateF = dtpFrom.Checked ? dtpFrom.Value.Date : (DateTime?)null;
            // Both bounds depend on dtpFrom.Checked, since dtpTo has no checkbox of its own;
            // unchecking clears both.
            frm.DateT = dtpFrom.Checked ? dtpTo.Value.Date : (DateTime?)null;
            List<string> ltState = new List<string>();
            // Each checked box adds its Tag ("1", "2" or "3"); with none checked the list is
            // empty.
            foreach (CheckBox cb in new[] { cbState1, cbState2, cbState3 })
                if (cb.Checked) ltState.Add(cb.Tag.ToString());
            frm.ltState = ltState;
            EndQuery?.Invoke();
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            txtProductNo = new TextBox { Name = "txtProductNo", Location = new Point(90, 12), Size = new Size(220, 21) };
            dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false, Location = new Point(90, 40), Size = new Size(105, 21) };
            dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Short, Location = new Point(205, 40), Size = new Size(105, 21) };
            cbState1 = new CheckBox { Name = "cbState1", Tag = "1", Text = "待命", Location = new Point(90, 70), AutoSize = true };
            cbState2 = new CheckBox { Name = "cbState2", Tag = "2", Text = "在产", Location = new Point(160, 70), AutoSize = true };
            cbState3 = new CheckBox { Name = "cbState3", Tag = "3", Text = "结案", Location = new Point(230, 70), AutoSize = true };
            btnQuery = new Button { Name = "btnQuery", Text = "查询(&Q)", Location = new Point(235, 100), Size = new Size(75, 23) };
            btnQuery.Click += btnQuery_Click;
            Controls.Add(new Label { Name = "lblProductNo", Text = "产品编号", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Name = "lblFormDate", Text = "单据日期", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(new Label { Name = "lblOrderState", Text = "工单状态", Location = new Point(12, 71), AutoSize = true });
            Controls.AddRange(new Control[] { txtProductNo, dtpFrom, dtpTo, cbState1, cbState2, cbState3, btnQuery });
            AcceptButton = btnQuery;
            ClientSize = new Size(324, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frm_WorkOrderQuery";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "查询工单";
            Load += frm_WorkOrderQuery_Load;
        }
    }
}
