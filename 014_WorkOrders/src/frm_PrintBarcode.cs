/*
 * Lists weighing records in a grid bound to the shared dtRpt table. On load the date-range
 * dropdown is filled from a word list; the query button disables itself, then a background task
 * rebinds the grid on the UI thread and re-enables the button.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WorkOrders
{
    /// <summary>
    /// 条码打印
    /// </summary>
    public partial class frm_PrintBarcode : Form
    {
        public frm_PrintBarcode()
        {
            InitializeComponent();
        }

        private void frm_PrintBarcode_Load(object sender, EventArgs e)
        {
            bindCB();
        }

        /// <summary>
        /// Display and value members are set before DataSource so the combo shows WordName and
        /// yields WordCode; any exception is shown in a message box and leaves the combo unbound.
        /// </summary>
        private void bindCB()
        {
            try
            {
                WorkOrders.BLL.Forms.B_WorkOrder w = new BLL.Forms.B_WorkOrder();
                this.cbDateRange.DisplayMember = "WordName";
                this.cbDateRange.ValueMember = "WordCode";
                DataTable dt = w.GetWords("DateRange", 3, null);
                this.cbDateRange.DataSource = dt;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // Blocks repeat clicks until the task re-enables the button on either path.
            this.btnQuery.Enabled = false;
            string workOrderNo = txtWorkOrderNo.Text.Trim();
            DateTime dtWeightStart = dtpFrom.Value;
            DateTime dtWeightEnd = dtpTo.Value;
            string formulaNo = txtFormulaCode.Text.Trim();
            // The task runs off the UI thread, so control changes go through Invoke or
            // BeginInvoke.
            Task t = new Task(() =>
            {
                try
                {
                    this.dgvWeighing.Invoke(new Action(() =>
                    {
                        // Clearing DataSource and disabling AutoGenerateColumns makes the grid
                        // rebind into the designer columns by DataPropertyName.
                        dgvWeighing.DataSource = null;
                        dgvWeighing.AutoGenerateColumns = false;
                        dgvWeighing.DataSource = dtRpt;
                        this.btnQuery.Enabled = true;
                    }));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ERROR);
                    this.btnQuery.BeginInvoke(new Action(() => this.btnQuery.Enabled = true));
                }
            });
            t.Start();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {

        }

    }
}
