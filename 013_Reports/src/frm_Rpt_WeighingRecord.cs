/*
 * A Windows Forms report screen, registered for composition by contract name, that loads weighing
 * records for a work order, formula code and time window into a grid and opens a print form for
 * them. Load applies language text and fills the date-range and shift combo boxes, and Shown then
 * runs the first query. Picking a date range sets both pickers and, after its first firing,
 * queries again. Picking a shift moves the pickers within the day saved in dtpFromDate. Each query
 * replaces dsRpt: table 0 feeds the column headers and the print form, and table 1 fills the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Reports.Common;
using FilesOperation;
using Reports.BLL.Forms;
using Reports.BLL;

namespace Reports
{
    [System.ComponentModel.Composition.Export(typeof(ComponentParts.IFormManageCompose))]
    [System.ComponentModel.Composition.ExportMetadata("name", "M013")]
    public partial class frm_Rpt_WeighingRecord :FrmTemp
    {
        /// <summary>
        /// Shift rows from BindShiftEntry; the shift handler reads their id, StartTimeMinutes and
        /// EndTimeMinutes columns.
        /// </summary>
        DataTable dtShiftEntry;
        /// <summary>
        /// Midnight of the day shown in dtpFrom, kept by dtpFrom_ValueChanged; shift start and end
        /// minutes are added to it.
        /// </summary>
        DateTime dtpFromDate;
        public frm_Rpt_WeighingRecord()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The composition container supplies the config, login user and language tables by import
        /// name, and they are stored on the form before any event runs.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public frm_Rpt_WeighingRecord([System.ComponentModel.Composition.Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [System.ComponentModel.Composition.Import("LoginUser")] Dictionary<string, string> loginUser, 
            [System.ComponentModel.Composition.Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }

        /// <summary>
        /// Order matters: the combos are bound after SetLanguage, and no query runs here because
        /// the first date-range selection only clears _flagIsFirstQuery; Shown runs it instead.
        /// </summary>
        private void frm_Rpt_WeighingRecord_Load(object sender, EventArgs e)
        {
            try
            {
                SetLanguage();
                //初始化下拉框
                bindCB();
                BindShiftEntry();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Display and value members are set before DataSource, so the first selection change
        /// already carries a WordCode that cbDateRange_SelectedIndexChanged parses as a day count.
        /// Errors are shown but not rethrown, so Load's handler never logs them.
        /// </summary>
        private void bindCB()
        {
            try
            {
                B_WordBank bll = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                DataTable dt = bll.GetWords("DateRange", 3, null);
                cbDateRange.DataSource = dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 绑定班别明细
        /// </summary>
        public void BindShiftEntry()
        {
            try
            {
                // DataSource is set before ValueMember, so SelectedValueChanged can fire while
                // SelectedValue is still a row object; the handler's int type test skips those
                // calls.
                dtShiftEntry = new B_Rpt_WeighingRecord().GetShiftEntryByDate();
                cmbShiftEntry.DataSource = dtShiftEntry;
                cmbShiftEntry.DisplayMember = "ShiftName";
                cmbShiftEntry.ValueMember = "id";

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                MessageBox.Show(ex.Message);
            }
        }
        #region 私有变量
        /// <summary>
        /// Result of the latest query, reused by btnPrint_Click; table 0 is looked up by MaterialNo
        /// and ChannelNo, and table 1 is copied into the grid.
        /// </summary>
        DataSet dsRpt = new DataSet();
        int cmbShiftEntryValue = 0;
        /// <summary>
        /// Lets the first date-range selection, which happens during Load, pass without querying.
        /// </summary>
        private bool _flagIsFirstQuery = true;
        #endregion
        /// <summary>
        /// 查询
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabled while the query runs; both the normal path and the catch turn it back
                // on.
                btnQuery.Enabled = false;
                string sWO = txtWorkOrderNo.Text.Trim();
                DateTime dtF = dtpFrom.Value;
                DateTime dtT = dtpTo.Value;
                string sFC = txtFormulaCode.Text.Trim();

                B_Rpt_WeighingRecord br = new B_Rpt_WeighingRecord();
                // The lines below read dsRpt as soon as this constructor returns, so they depend
                // on the delegate having filled it by then.
                frmWaitingBox wbox = new frmWaitingBox((object obj, EventArgs args) =>
                {
                    dsRpt = br.GetWeighingRecord2(sWO, dtF, dtT, sFC);
                    
                });
                var sWeight = "(g)";
                DataTable dtTotal = dsRpt.Tables[0];
                // Clone copies only the schema, and rows are imported one by one, so the grid
                // binds to its own table rather than to dsRpt.Tables[1].
                DataTable dtRecord = dsRpt.Tables[1].Clone();
                for (int i = 0; i < dsRpt.Tables[1].Rows.Count; i++)
                {
                    dtRecord.ImportRow(dsRpt.Tables[1].Rows[i]);
                }

                // Clearing the binding first drops the columns generated for the previous result,
                // whose material columns can differ from the new one.
                dgvWeighing.DataSource = null;
                dgvWeighing.DataSource = dtRecord;

                // The header pass starts at this index, so the work order, formula and batch
                // columns keep their designer headers; 3 is used if WeighTime is absent.
                int colIndex = 3;
                if (dgvWeighing.Columns["WeighTime"] != null)
                    colIndex = dgvWeighing.Columns["WeighTime"].Index;

                int EPNIndex = 4;
                if (dgvWeighing.Columns["EPN"] != null)
                    EPNIndex = dgvWeighing.Columns["EPN"].Index;

                dgvWeighing.Columns[EPNIndex].Visible = false;
                SetLanguage();

                // For a row whose EPN is not blank, the column whose Name equals EPN (searched
                // from EPNIndex) and every column right of it turn red. With EPN matching column 7
                // of 10, cells 7 to 9 are red; with no match, col stays 0 and the whole row is
                // red. A DBNull EPN becomes an empty string and is skipped.
                for (int i = 0; i < dgvWeighing.Rows.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(dgvWeighing.Rows[i].Cells["EPN"].Value.ToString().Trim()))
                    {
                        int col = 0;
                        for (int j = EPNIndex; j < dgvWeighing.Columns.Count; j++)
                        {
                            if (dgvWeighing.Columns[j].Name == dgvWeighing.Rows[i].Cells["EPN"].Value.ToString())
                            {
                                col = j;
                                break;
                            }
                        }
                        for (int j = col; j < dgvWeighing.Columns.Count; j++)
                        {  
                            dgvWeighing[j, i].Style.ForeColor = System.Drawing.Color.Red;
                            
                        }
                    }
                }

                // Each header from WeighTime onward is looked up as a MaterialNo in table 0, with
                // quotes doubled for RowFilter syntax. A ChannelNo of "AB012" turns header M1 into
                // "[12]M1(g)", exactly three characters gives "[]M1(g)", and fewer than three
                // gives "M1(g)". Total and WeighTime are renamed first, so the lookup uses their
                // new text.
                DataView dv = new DataView(dtTotal);
                for (int i = colIndex; i < dgvWeighing.Columns.Count; i++)
                {
                    if (dgvWeighing.Columns[i].Name == "Total")
                    {
                        dgvWeighing.Columns[i].HeaderText = Mtd.GetWordByCode("W0529", "Total");
                        dgvWeighing.Columns[i].HeaderText = dgvWeighing.Columns[i].HeaderText.Replace("(g)", sWeight);


                    }
                    if (dgvWeighing.Columns[i].HeaderText == "WeighTime")
                    {
                        dgvWeighing.Columns[i].HeaderText = Mtd.GetWordByCode("W0142", "称量时间");
                    }
                    dv.RowFilter = "MaterialNo = '" + dgvWeighing.Columns[i].HeaderText.Replace("'", "''") + "'";
                    if (dv.Count > 0)
                    {
                        if (dv[0]["ChannelNo"].ToString().Length >= 3)
                        {
                            dgvWeighing.Columns[i].HeaderText = "[" + dv[0]["ChannelNo"].ToString().Substring(3) + "]" + (dgvWeighing.Columns[i].HeaderText) + sWeight;
                        }
                        else
                        {
                            dgvWeighing.Columns[i].HeaderText = (dgvWeighing.Columns[i].HeaderText) + sWeight;
                        }
                    }
                }
                btnQuery.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Business);
                btnQuery.Enabled = true;
            }
        }

        /// <summary>
        /// The selected value is a day count i: From becomes midnight i-1 days ago and To becomes
        /// 23:59:59 today, so 1 means today only and 7 means the last seven days. A non-numeric
        /// value throws here, where nothing catches it.
        /// </summary>
        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null) { return; }
            int i = int.Parse(cbDateRange.SelectedValue.ToString());
            this.dtpFrom.Value = (DateTime.Now.AddDays(-(i - 1))).Date;
            this.dtpTo.Value = (DateTime.Now.AddDays(1).Date).AddSeconds(-1);

            if (_flagIsFirstQuery) 
            {
                _flagIsFirstQuery = false;
            }
            else
            {
                btnQuery_Click(null, null);
            }
        }


        /// <summary>
        /// Columns are walked from last to first so that Remove does not shift indexes not yet
        /// visited. Visible grid columns keep their header text as the caption, and the rest are
        /// dropped. The file goes under WorkOrderCompletionPath\Export, named by the form title
        /// plus a 12-digit timestamp; an empty grid writes nothing.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                string sdate = DateTime.Now.ToString("yyMMddHHmmss");
                DataTable dt = new B_Common().GetDgvToTable(dgvWeighing);
                if (dt.Rows.Count > 0)
                {
                    int count = dt.Columns.Count;
                    for (int i = count; i > 0; i--)
                    {
                        var itemCol = dt.Columns[i - 1];
                        if (dgvWeighing.Columns.Contains(itemCol.ColumnName) && dgvWeighing.Columns[itemCol.ColumnName].Visible)
                        {
                            itemCol.Caption = dgvWeighing.Columns[itemCol.ColumnName].HeaderText;
                        }
                        else
                        {
                            dt.Columns.Remove(itemCol);
                        }
                    }
                    CSVFileHelper cSVFileHelper = new CSVFileHelper();
                    cSVFileHelper.SaveCSV_EncodingDefault(dt, System.Configuration.ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + "\\Export\\" + this.Text + sdate + ".csv");
                    string sSussce2 = Mtd.GetWordByCode("W0140", "执行成功");
                    System.Windows.Forms.MessageBox.Show(sSussce2);
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Index + 1, so the first row shows "1".
        /// </summary>
        private void dgvWeighing_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            //序号
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        /// <summary>
        /// Runs after Load has bound the combos, so the first query uses the default date range.
        /// </summary>
        private void frm_Rpt_WeighingRecord_Shown(object sender, EventArgs e)
        {
            try
            {
                btnQuery_Click(null, null);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        private void dtpFrom_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The string round trip keeps only the date, so a 08:30 value becomes midnight of
                // the same day.
                dtpFromDate = Convert.ToDateTime(dtpFrom.Value.ToString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 班别明细值改变
        /// </summary>
        private void cmbShiftEntry_SelectedValueChanged(object sender, EventArgs e)
        {
            // dtpFrom_ValueChanged is detached while dtpFrom is moved, so dtpFromDate stays the
            // base day even if a shift's start minutes push dtpFrom into another day.
            try
            {
                //值改变时禁止修改事件
                dtpFrom.ValueChanged -= new System.EventHandler(this.dtpFrom_ValueChanged);

                // Runs only once shift rows exist, the value is a bound int id (not the row object
                // seen during binding), and that id is not 0; otherwise the pickers are left
                // unchanged.
                if (dtShiftEntry.Rows.Count > 0 && cmbShiftEntry.SelectedValue.GetType() == typeof(int) && cmbShiftEntry.SelectedValue.ToString() != "0")
                {
                    cmbShiftEntryValue = Convert.ToInt32(cmbShiftEntry.SelectedValue.ToString());

                    var rows = dtShiftEntry.AsEnumerable().Where(q => q.Field<int>("id") == cmbShiftEntryValue);

                    if (rows != null)
                    {
                        // An id with no matching row gives an empty list and leaves the pickers
                        // unchanged.
                        var row = rows.ToList();
                        if (row != null && row.Count > 0)
                        {
                            int StartMin = 0;
                            StartMin = row.FirstOrDefault().Field<int>("StartTimeMinutes");

                            int EndMin = 0;
                            EndMin = row.FirstOrDefault().Field<int>("EndTimeMinutes");


                            // Start 480 and end 1200 give 08:00 to 20:00 of the base day; an end
                            // of 1920 rolls over to 08:00 the next day. No query runs until Query
                            // is pressed.
                            this.dtpFrom.Value = dtpFromDate.AddMinutes(StartMin);
                            this.dtpTo.Value = dtpFromDate.AddMinutes(EndMin);
                        }
                    }
                }

                //值改变后,恢复修改事件
                dtpFrom.ValueChanged += new System.EventHandler(this.dtpFrom_ValueChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Captions are set only for visible grid columns, but hidden columns are not removed here
        /// as they are in export. An empty grid shows a translated message and stops.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                string sdate = DateTime.Now.ToString("yyMMddHHmmss");
                DataTable dt = new B_Common().GetDgvToTable(dgvWeighing);
                if (dt.Rows.Count == 0)
                {
                    string sMsg = Mtd.GetWordByCode("W0850", "缺少可打印的数据");
                    MessageBox.Show(sMsg);
                    return;
                }
                int count = dt.Columns.Count;
                for (int i = count; i > 0; i--)
                {
                    var itemCol = dt.Columns[i - 1];
                    if (dgvWeighing.Columns.Contains(itemCol.ColumnName) && dgvWeighing.Columns[itemCol.ColumnName].Visible)
                    {
                        itemCol.Caption = dgvWeighing.Columns[itemCol.ColumnName].HeaderText;
                    }
                }
                
                // Table 0 comes from the latest query. The preview form is modal and is disposed
                // after it closes.
                frm_Rpt_RdlcWeighingRecordExport f = new frm_Rpt_RdlcWeighingRecordExport(dt, dsRpt.Tables[0]);
                f.ShowDialog();
                f.Dispose();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
