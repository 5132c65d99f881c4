/*
 * Lets the user pick a report and switch each of its columns between shown and hidden, persisting
 * the flags in an XML file beside the assembly. MEF exports the form under the name "M055". On
 * load, the XML is read into one shared DataSet with one table per report, and the combo is bound
 * to one row per table, captioned through the word mapping. Choosing a report rebuilds the grid
 * from that report's table. A click in the visible column flips the flag in the DataSet, writes
 * the whole file back, and rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using System.IO;
using Reports.BLL;
using Reports.Common;
using FilesOperation;

namespace Reports
{
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M055")]
    public partial class frm_ReportView : FrmTemp
    {
        /// <summary>
        /// Each table is named by a report code, and each row holds a ColumnName, a Visible flag of
        /// "Y" or "N", and captions. The DataSet is read once and rewritten after every toggle.
        /// </summary>
        DataSet dsReportColumnDisplay = new DataSet();
        public frm_ReportView() { InitializeComponent(); }

        /// <summary>
        /// MEF uses this constructor. The parameterless one does not set systemConfig, loginUser or
        /// languageDic.
        /// </summary>
        [ImportingConstructor]
        public frm_ReportView(
        [Import("SystemConfig")] Dictionary<string, string> systemConfig,
        [Import("LoginUser")]    Dictionary<string, string> loginUser,
        [Import("Languages")]    Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();

            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languages;
        }

        private void frm_ReportView_Load(object sender, EventArgs e)
        {
            try
            {
                SetLanguage();
                // The DataSet must be filled before the combo is bound, because the combo's items
                // come from its tables.
                GetReportColumnDisplayDataSet();
                SetcmbReportNames();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                MessageBox.Show(ex.Message);
            }
        }

        private void GetReportColumnDisplayDataSet()
        {
            try
            {
                // A missing file is not an error: the DataSet stays empty, and SetcmbReportNames
                // then binds nothing.
                if (File.Exists($"{Mtd.AssemblyDirectory}/XML/ReportColumnDisplay.xml"))
                {
                    dsReportColumnDisplay.ReadXml($"{Mtd.AssemblyDirectory}/XML/ReportColumnDisplay.xml");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void SetcmbReportNames()
        {
            try
            {
                if (dsReportColumnDisplay.Tables.Count > 0)
                {
                    B_WordBank bll = new B_WordBank();

                    DataTable dtSource = new DataTable();
                    dtSource.Columns.Add("WordCode");
                    dtSource.Columns.Add("ReportName");

                    foreach (DataTable dt in dsReportColumnDisplay.Tables)
                    {
                        DataRow drNew = dtSource.NewRow();
                        drNew["WordCode"] = dt.TableName;
                        drNew["ReportName"] = dt.TableName;
                        // When the mapping list is empty, the table name is kept as the caption.
                        if (Mtd.listWordLangMapping.Count > 0)
                        {
                            // The table name is matched as a control name, and wordCode is null
                            // when nothing matches.
                            string wordCode = Mtd.listWordLangMapping.Where(w => w.ControlName == dt.TableName).Select(s => s.WordCode).FirstOrDefault();
                            StringBuilder sb = new StringBuilder(Mtd.GetWordByCode(wordCode, dt.TableName));
                            // Turns the stored two-character text sequences \r\n into a real line
                            // break, so "A\r\nB" shows on two lines.
                            sb.Replace("\\r\\n", "\r\n");

                            drNew["ReportName"] = sb.ToString();
                        }
                        dtSource.Rows.Add(drNew);
                    }
                    cmbReportNames.DisplayMember = "ReportName";
                    cmbReportNames.ValueMember = "WordCode";
                    // Binding after DisplayMember and ValueMember makes SelectedValue the table
                    // name. Binding a non-empty table selects the first item and so fills the
                    // grid.
                    cmbReportNames.DataSource = dtSource;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void cmbReportNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Guards against the empty or unselected state, where SelectedIndex is -1.
                if (cmbReportNames.Items.Count > 0 && cmbReportNames.SelectedIndex >= 0)
                {
                    SetdgvReportColumnVisible();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void SetdgvReportColumnVisible()
        {
            try
            {
                string reportName = cmbReportNames.SelectedValue.ToString();
                // An unknown name gives null, which leaves the grid with an empty table.
                var dt = dsReportColumnDisplay.Tables[reportName];

                DataTable dtSource = new DataTable();
                dtSource.Columns.Add("ColumnName", typeof(string));
                dtSource.Columns.Add("ColumnCaption", typeof(string));
                dtSource.Columns.Add("Visible", typeof(bool));

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        var drNew = dtSource.NewRow();
                        drNew["ColumnName"] = dr["ColumnName"];
                        // Uses the caption column named after the current language when the XML
                        // has one, and otherwise falls back to ColumnCaption.
                        if (dt.Columns.Contains(Mtd.Language))
                            drNew["ColumnCaption"] = dr[Mtd.Language];
                        else
                            drNew["ColumnCaption"] = dr["ColumnCaption"];
                        // Only the exact text "Y" counts as shown. "N", other text, or DBNull,
                        // whose ToString is empty, all give false.
                        drNew["Visible"] = dr["Visible"] == null ? false : dr["Visible"].ToString() == "Y" ? true : false;
                        dtSource.Rows.Add(drNew);
                    }
                }

                // Only the three designer columns appear, bound by DataPropertyName, and the
                // ColumnName column stays hidden.
                dgvReportColumnVisible.AutoGenerateColumns = false;
                dgvReportColumnVisible.DataSource = dtSource;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void dgvReportColumnVisible_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The grid is read-only, so the click itself changes nothing, and the toggle is
                // done here. It runs only for the ColumnVisible column and not for the header row,
                // where RowIndex is -1.
                if (e.RowIndex >= 0 && dgvReportColumnVisible.Columns[e.ColumnIndex].Name == "ColumnVisible")
                {
                    string ColumnName = dgvReportColumnVisible.Rows[e.RowIndex].Cells["ColumnName"].Value.ToString();
                    // This is the value before the click, and it is inverted below: true writes
                    // "N".
                    bool ColumnVisible = (bool)dgvReportColumnVisible.Rows[e.RowIndex].Cells["ColumnVisible"].Value;

                    string reportName = cmbReportNames.SelectedValue.ToString();
                    var dt = dsReportColumnDisplay.Tables[reportName];

                    // Every row with a matching ColumnName is updated, so duplicate names change
                    // together.
                    dt.AsEnumerable().ToList().ForEach(r =>
                    {
                        if (r["ColumnName"].ToString() == ColumnName)
                            r["Visible"] = ColumnVisible ? "N" : "Y";
                    });


                    // The whole DataSet is saved, then the grid is rebuilt so the check box shows
                    // the new flag.
                    dsReportColumnDisplay.WriteXml($"{Mtd.AssemblyDirectory}/XML/ReportColumnDisplay.xml");
                    SetdgvReportColumnVisible();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
    }
}
