/*
 * Shows a read-only grid of one work order's formula lines. Load hides the speed and inching
 * columns, shows the drop column only when Mtd.Drop is set, and hides the channel and parameter
 * columns when Mtd.ScaleNum is zero; it then binds rows from B_WorkOrder by DataPropertyName. Any
 * failure shows the message and sets Cancel.
 */
using System;
using System.Windows.Forms;
using WorkOrders.Common;

namespace WorkOrders
{
    public partial class frm_WorkOrderFormula : FrmTemp
    {
        string WorkOrderNo = string.Empty;
        public frm_WorkOrderFormula(string _WorkOrderNo)
        {
            // Load reads this number when the form is shown; it is set only here.
            WorkOrderNo = _WorkOrderNo;
            InitializeComponent();
        }

        private void frm_WorkOrderFormula_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();


                Speed2.Visible = false;
                Speed3.Visible = false;
                Inching.Visible = false;

                if(Mtd.Drop)
                {
                    DropDiff.Visible = true;
                }
                else
                {
                    DropDiff.Visible = false;
                }

                if (Mtd.ScaleNum == 0)
                {
                    ChannelNo.Visible = false;
                    Speed2.Visible = false;
                    Speed3.Visible = false;
                    Inching.Visible = false;
                    DropDiff.Visible = false;
                }


                BLL.Forms.B_WorkOrder b_wo = new BLL.Forms.B_WorkOrder();

                // With auto-generation on, binding would add a column for each extra property of
                // the returned rows.
                dgvWoFormula.AutoGenerateColumns = false;
                dgvWoFormula.DataSource = b_wo.GetWorkOrderFormula(WorkOrderNo);

            }
            catch (Exception message)
            {
                System.Windows.Forms.MessageBox.Show(message.Message);
                // On a form shown with ShowDialog, this closes it and returns Cancel to the
                // caller.
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }
    }
}
