/*
 * Shows a checklist of the report names passed in, with every name ticked at first, and on Export
 * hands the ticked names back through SelectedReportNames and sets DialogResult to OK. The caller
 * should read that list only after the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Reports
{
    public partial class frm_BatchReportExportSelection : FrmTemp
    {
        List<string> AllReportNames;
        public List<string> SelectedReportNames { get { return _SelectedReportNames; } }
        List<string> _SelectedReportNames = new List<string>();


        public frm_BatchReportExportSelection(List<string> listReportNames)
        {
            InitializeComponent();
            // The list is kept by reference, not copied, and a null list just leaves the checklist
            // empty.
            AllReportNames = listReportNames;
        }

        private void frm_BatchReportExportSelection_Load(object sender, EventArgs e)
        {
            try
            {
                SetLanguage();
                _SelectedReportNames.Clear();
                clbReportNames.Items.Clear();

                if (AllReportNames != null)
                {
                    foreach (var item in AllReportNames)
                    {
                        // The second argument ticks each item, so by default every report is
                        // exported.
                        clbReportNames.Items.Add(item, true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (var item in clbReportNames.CheckedItems)
                {
                    _SelectedReportNames.Add(item.ToString());
                }
                // Setting DialogResult ends a modal ShowDialog with OK. The Cancel button closes
                // with Cancel and never fills SelectedReportNames.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
