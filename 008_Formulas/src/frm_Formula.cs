/*
 * Provides the formula maintenance screen: a group filter and search box over a list of formulas
 * on the left, and the material entries of the selected formula on the right. Loading builds the
 * business object, the machine material table and the group list; binding the group list and
 * changing the selection drive BindFormula and dgvFormula_SelectionChanged, which refill both
 * grids and take copies of their tables. Context-menu commands add, copy, delete, import, verify,
 * regroup and save formulas or entries through the business object, write operation log records,
 * and then rebind while trying to reselect the affected formula. Grid weights are shown in grams
 * and divided by 1000 before they are passed on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ComponentParts;
using System.ComponentModel.Composition;
using System.Linq;
using System.ComponentModel;

namespace Formulas
{
    /// <summary>
    /// Exported through MEF as an IFormManageCompose with a "name" metadata value, so a host that
    /// imports that contract can find and build this form without referencing the class directly.
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M004")]
    public class frm_Formula : FrmTemp
    {
        /// <summary>
        /// Model object shared by the delete, copy and verify handlers; each fills only the
        /// properties it needs from the selected row, so values set by an earlier command can
        /// remain on it. tsmiChangeGroup_Click replaces it with a fresh instance instead.
        /// </summary>
        Formulas.Model.FormulaModel fm = new Formulas.Model.FormulaModel();
        /// <summary>
        /// Business object created in frm_Formula_Load; it stays null until then, so any handler
        /// that uses it before Load has run would fail.
        /// </summary>
        Formulas.BLL.Forms.B_Formula Bfa;
        DataTable dtMachineInfo = new DataTable();
        DataTable dtFormula = new DataTable();
        /// <summary>
        /// Copy of dtFormula taken each time BindFormula runs; tsmiSaveName_Click passes it as the
        /// "before" state when it logs which formula fields changed.
        /// </summary>
        DataTable OldtFormula = new DataTable();
        DataTable dtFormulaEntry = new DataTable();
        /// <summary>
        /// Copy of dtFormulaEntry taken each time the entry grid is refilled; tsmiSave_Click uses
        /// it as the "before" state for the entry change log.
        /// </summary>
        DataTable OldtFormulaEntry = new DataTable();
        /// <summary> 已选择的配方编码 </summary>
        string SelectedFormulaNo = string.Empty;

        #region 构造函数

        /// <summary>
        /// Parameterless constructor; it only builds the controls, so systemConfig, loginUser and
        /// languageDic are left unset and the Manual and ImportPath checks see no configuration.
        /// </summary>
        public frm_Formula()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor MEF uses when composing the form; the three imports are shared dictionaries
        /// supplied by the host for configuration, the logged-in user and language tables.
        /// </summary>
        [ImportingConstructor]
        public frm_Formula([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();

            //传递过来的公共参数
            this.systemConfig = systemConfig;
            // These are stored on the form so frm_Formula_Load can read the "Manual" key and
            // tsmiImport_Click can read "ImportPath" from systemConfig.
            this.loginUser = loginUser;
            languageDic = languages;
        }


        #endregion

        /// <summary>
        /// Sets column and menu visibility from the configuration and Common.Mtd flags, then loads
        /// groups and machine data. Later rules override earlier ones: the Manual key can show
        /// Speed2, Speed3 and Inching, but with ScaleNum 0 and CommType other than 1 they and
        /// DropDiff are hidden again.
        /// </summary>
        private void frm_Formula_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();

                // Bfa is created before the group combo gets its DataSource, because binding the
                // combo can raise SelectedIndexChanged, which calls BindFormula and then the
                // selection handler that uses Bfa.
                Bfa = new Formulas.BLL.Forms.B_Formula();
                if (systemConfig != null
                    && systemConfig.ContainsKey("Manual")
                    && !string.IsNullOrWhiteSpace(systemConfig["Manual"]))
                {
                    Speed2.Visible = true;
                    Speed3.Visible = true;
                    Inching.Visible = true;
                }
                else
                {
                    Speed2.Visible = false;
                    Speed3.Visible = false;
                    Inching.Visible = false;
                }

                // DropDiff visibility follows Common.Mtd.Drop here, but the ScaleNum check below
                // can still hide it.
                if (Common.Mtd.Drop)
                    DropDiff.Visible = true;
                else
                    DropDiff.Visible = false;
                cmbFormulaGroup.ValueMember = "GroupNo";
                cmbFormulaGroup.DisplayMember = "GroupNo";
                cmbFormulaGroup.DataSource = Bfa.GetFormulaGroup(true);
                GetMachineInfo();
                // With no scales configured, the speed, inching and drop columns are only kept
                // when CommType is 1.
                if (Common.Mtd.ScaleNum == 0)
                {
                    if (Common.Mtd.CommType != 1)
                    {
                        Speed2.Visible = false;
                        Speed3.Visible = false;
                        Inching.Visible = false;
                        DropDiff.Visible = false;
                    }
                }
                // When formulas need no verification, the review columns and the Verify command
                // are hidden, and dgvFormula_SelectionChanged also skips the review-state lock on
                // editing.
                if (!Common.Mtd.FormulaNeedVerify)
                {
                    ReviewState.Visible = false;
                    ReviewTime.Visible = false;
                    this.tsmiVerify.Visible = false;
                }
                // Chooses which add command the entry menu offers. ScaleNum 0 with MSBucket hides
                // the manual-material item; ScaleNum 0 without MSBucket hides the normal add item
                // and the bucket column. With scales, OnLineManualScaleType 0 hides the manual
                // item, 1 keeps it, and 2 or more hides it only when MSBucket is set.
                if (Common.Mtd.ScaleNum == 0)
                {
                    if (Common.Mtd.MSBucket)
                        this.tsmiAddManualMaterial.Visible = false;
                    else
                    {
                        this.tsmiAdd2.Visible = false;
                        BucketNo.Visible = false;
                    }
                }
                else
                {
                    if (Common.Mtd.OnLineManualScaleType == 0)
                        this.tsmiAddManualMaterial.Visible = false;
                    else if (Common.Mtd.OnLineManualScaleType >= 2)
                    {
                        if (Common.Mtd.MSBucket)
                            this.tsmiAddManualMaterial.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Load failures are both written to the error log and shown, and the rest of the
                // setup after the failing step is skipped.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ERROR);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Loads the machine material table that dgvFormulaEntry_CellEndEdit falls back to when a
        /// material number is not among the loaded entries of the current formula; on failure the
        /// message is shown and the previous table, initially empty, is kept.
        /// </summary>
        private void GetMachineInfo()
        {
            try
            {
                dtMachineInfo = Bfa.GetMachineInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reloads the formula list for the chosen group and selects the row whose FormulaCode
        /// equals form. Passing an empty string or a code not in the list leaves the grid's default
        /// selection.
        /// </summary>
        private void BindFormula(string form)
        {
            try
            {
                // The search box is cleared first so its TextChanged handler rebinds the
                // unfiltered table before the new data replaces it.
                txtFormulaQuery.Clear();
                Formulas.BLL.Forms.B_Formula fun = new Formulas.BLL.Forms.B_Formula();
                dgvFormula.AutoGenerateColumns = false;
                // Index 0 of the group combo is treated the same as no selection and requests
                // formulas with an empty group, for example selecting the first item lists the
                // same rows as an empty combo.
                if (cmbFormulaGroup.Items.Count > 0 && cmbFormulaGroup.SelectedIndex > 0)
                    dtFormula = fun.GetFormula(cmbFormulaGroup.SelectedValue.ToString());
                else
                    dtFormula = fun.GetFormula("");
                dgvFormula.DataSource = dtFormula;
                // The copy is taken right after binding, so it holds the values as loaded and not
                // later edits made in the grid.
                OldtFormula = ((DataTable)dgvFormula.DataSource).Copy();

                // Selecting the matching row raises SelectionChanged, which refills the entry grid
                // for that formula; the loop stops at the first match.
                foreach (DataGridViewRow dgvr in dgvFormula.Rows)
                {
                    if (dgvr.Cells["FormulaCode"].Value.ToString() == form)
                    {
                        dgvr.Selected = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the add-formula dialog, preset with the currently selected group when the combo
        /// has items; after a formula is added the dialog reports its code and the list is rebound
        /// with that formula selected.
        /// </summary>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            frm_FormulaAdd frm = new frm_FormulaAdd();
            if (cmbFormulaGroup.Items.Count > 0)
                frm = new frm_FormulaAdd(cmbFormulaGroup.SelectedValue.ToString());
            frm.FrmAutoList = this.FrmAutoList;
            frm.EndAddFormula += new frm_FormulaAdd.PopEventArgs(delegate (string s)
            {
                BindFormula(s);
            });
            frm.ShowDialog();
        }

        /// <summary>
        /// Deletes the selected formula after confirmation. Deletion goes ahead when the business
        /// layer says the formula can be deleted or when Common.Mtd.AllowDeleteFormula is set;
        /// otherwise a message is shown and nothing changes.
        /// </summary>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            if (dgvFormula.SelectedRows.Count > 0)
            {
                fm.GUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                fm.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                fm.FormulaName = dgvFormula.SelectedRows[0].Cells["FormulaName"].Value.ToString();
                fm.FormulaVersion = dgvFormula.SelectedRows[0].Cells["FormulaVersion"].Value.ToString();

                string alg = Common.Mtd.GetWordByCode("W0044", "确定删除配方:");
                if (MessageBox.Show(alg + fm.FormulaCode + "?", "Message",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                try
                {
                    Formulas.BLL.Forms.B_Formula fun = new Formulas.BLL.Forms.B_Formula();
                    if (fun.CanBeDeleteFormula(fm) || Common.Mtd.AllowDeleteFormula)
                    {
                        // The log write is in its own try block, so a logging failure only reaches
                        // the error log and does not undo or report the completed deletion.
                        fun.DeleteFormula(fm);
                        try
                        {
                            List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                            global::FrmTemp.OperationLogModel o = new global::FrmTemp.OperationLogModel();
                            o.Operator = Common.Mtd.UserName;
                            o.OperatingForm = "W1193";
                            o.OperatingType = "W1190";
                            o.OperatingObject = fm.FormulaCode;
                            o.OperatingTime = DateTime.Now;

                            global::FrmTemp.OperationLogModel lom = new global::FrmTemp.OperationLogModel();
                            lom.Field = "W0030";
                            lom.NewValue = fm.FormulaCode;

                            lo.Add(lom);
                            new Formulas.BLL.B_OperationLog().AddOperationLogs(lo, o);
                        }
                        catch (Exception et)
                        {
                            FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                        }
                        // Rebinds and tries to reselect SelectedFormulaNo, the last formula saved
                        // or edited on this form, not the one just deleted.
                        BindFormula(this.SelectedFormulaNo);
                    }
                    else
                    {
                        string msg = Common.Mtd.GetWordByCode("W0045", "该配方已关联生产资料,无法删除!");
                        MessageBox.Show(msg);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the selected row's identity, machine and group into fm and opens the copy dialog;
        /// when the copy is finished the list is rebound with the code the dialog reports.
        /// </summary>
        private void tsmiCopy_Click(object sender, EventArgs e)
        {
            if (dgvFormula.SelectedRows.Count > 0)
            {
                fm.GUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                fm.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                fm.MachineCode = dgvFormula.SelectedRows[0].Cells["MachineCode"].Value.ToString();
                fm.FormulaName = dgvFormula.SelectedRows[0].Cells["FormulaName"].Value.ToString();
                // FormulaGroupNo is only read when the cell lookup returns a cell; otherwise fm
                // keeps whatever group value it already had.
                if (dgvFormula.SelectedRows[0].Cells["FormulaGroupNo"] != null)
                    fm.FormulaGroupNo = dgvFormula.SelectedRows[0].Cells["FormulaGroupNo"].Value.ToString();
                frm_FormulaCopy frm = new frm_FormulaCopy(fm);
                frm.FrmAutoList = this.FrmAutoList;
                frm.EndCopyFormula += new frm_FormulaCopy.PopEventArgs(delegate (string s)
                {
                    BindFormula(s);
                });
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// On right-click over a cell, moves the selection to that row unless it is already
        /// selected, makes the clicked cell current when exactly one row is selected, and shows the
        /// formula menu at the pointer's screen position.
        /// </summary>
        private void dgvFormula_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    if (!dgvFormula.Rows[e.RowIndex].Selected)
                    {
                        dgvFormula.ClearSelection();
                        dgvFormula.Rows[e.RowIndex].Selected = true;
                    }
                    if (dgvFormula.SelectedRows.Count == 1)
                    {
                        dgvFormula.CurrentCell = dgvFormula.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    this.cms_Formula.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }

        /// <summary>
        /// Shows the formula menu for a right-click anywhere on the grid, including empty space
        /// below the rows where CellMouseDown gives no valid row.
        /// </summary>
        private void dgvFormula_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.cms_Formula.Show(MousePosition.X, MousePosition.Y);
            }
        }

        /// <summary>
        /// Filters the formula list by code as the user types; an empty or blank query shows the
        /// full table again.
        /// </summary>
        private void txtFormulaQuery_TextChanged(object sender, EventArgs e)
        {
            string value = txtFormulaQuery.Text.Trim().ToString();
            if (string.IsNullOrEmpty(value))
            {
                dgvFormula.DataSource = dtFormula;
            }
            else
            {
                DataView dv = new DataView(dtFormula);
                // Single quotes are doubled for the DataView filter syntax, so typing A'B produces
                // the filter FormulaCode like '%A''B%' and matches codes containing A'B.
                dv.RowFilter = "FormulaCode like '%" + value.Replace("'", "''") + "%'";
                dgvFormula.DataSource = dv;
            }
        }

        /// <summary>
        /// Loads the entries of the selected formula into the right grid and records its code and
        /// GUID in txtFormulaCode, which the entry handlers read later. With no row selected the
        /// model is left as newly constructed and is still passed to GetFormulaEntryParam.
        /// </summary>
        private void dgvFormula_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                Formulas.Model.FormulaEntryParamModel f = new Formulas.Model.FormulaEntryParamModel();
                if (dgvFormula.SelectedRows.Count > 0)
                {
                    f.MFormulaGUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                    f.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                    f.FormulaVersion = dgvFormula.SelectedRows[0].Cells["FormulaVersion"].Value.ToString();

                    // When verification is required, a formula whose ReviewState reads TRUE in any
                    // letter case gets its entry menu and the delete command disabled; any other
                    // value enables them again.
                    if (Common.Mtd.FormulaNeedVerify)
                    {
                        cms_FormulaEntry.Enabled = dgvFormula.SelectedRows[0].Cells["ReviewState"].Value.ToString().ToUpper() != "TRUE";
                        tsmiDelete.Enabled = dgvFormula.SelectedRows[0].Cells["ReviewState"].Value.ToString().ToUpper() != "TRUE";
                    }

                }
                // The GUID goes in the Tag and the code in Text of the hidden text box;
                // delete-entry, save and add handlers read them back from here.
                txtFormulaCode.Tag = f.MFormulaGUID;
                txtFormulaCode.Text = f.FormulaCode;

                dtFormulaEntry = Bfa.GetFormulaEntryParam(f);
                dgvFormulaEntry.AutoGenerateColumns = false;
                dgvFormulaEntry.DataSource = dtFormulaEntry;
                // The copy is taken before the user edits anything, so it is the baseline for the
                // entry change log in tsmiSave_Click.
                OldtFormulaEntry = ((DataTable)dgvFormulaEntry.DataSource).Copy();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Imports formulas from one CSV file chosen by the user, starting in the configured
        /// ImportPath when present. A positive return from ImportFormula is the number of formulas
        /// imported; zero or a negative code means failure, with msgReturnFormulaCode naming the
        /// offending formula.
        /// </summary>
        private void tsmiImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "(*.csv)|*.csv";
                ofd.InitialDirectory = systemConfig.ContainsKey("ImportPath") ? systemConfig["ImportPath"] : "D:\\File";
                ofd.Multiselect = false;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    string msgReturnFormulaCode = string.Empty;
                    string msgReturnMaterialCode = string.Empty;
                    DataTable dt = new Common.CSVFileHelper().OpenCSV(ofd.FileName);
                    Formulas.BLL.Forms.B_Formula fun = new Formulas.BLL.Forms.B_Formula();

                    int num = fun.ImportFormula(dt, ref msgReturnFormulaCode, ref msgReturnMaterialCode);
                    if (num > 0)
                    {
                        // Writes two log records for each CSV row, one for the formula and one for
                        // the material line, so a formula spread over three material rows gets
                        // three formula records. Each record has its own try block, so one failed
                        // write does not stop the rest.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            try
                            {
                                //增加操作日志记录
                                List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                                global::FrmTemp.OperationLogModel oTemp1 = new global::FrmTemp.OperationLogModel();
                                oTemp1.Operator = Common.Mtd.UserName;
                                oTemp1.OperatingForm = "W1193";
                                oTemp1.OperatingType = "W1189";
                                oTemp1.OperatingObject = dt.Rows[i]["FormulaNo"].ToString();
                                oTemp1.OperatingTime = DateTime.Now;

                                global::FrmTemp.OperationLogModel lom1 = new global::FrmTemp.OperationLogModel();
                                lom1.Field = "W0030";
                                lom1.NewValue = dt.Rows[i]["FormulaNo"].ToString();

                                global::FrmTemp.OperationLogModel lom2 = new global::FrmTemp.OperationLogModel();
                                lom2.Field = "W0031";
                                lom2.NewValue = dt.Rows[i]["FormulaName"].ToString();

                                lo.Add(lom1);
                                lo.Add(lom2);
                                new Formulas.BLL.B_OperationLog().AddOperationLogs(lo, oTemp1);
                            }
                            catch (Exception et)
                            {
                                FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                            }

                            try
                            {
                                //增加操作日志记录
                                List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                                global::FrmTemp.OperationLogModel oTemp1 = new global::FrmTemp.OperationLogModel();
                                oTemp1.Operator = Common.Mtd.UserName;
                                oTemp1.OperatingForm = "W1194";
                                oTemp1.OperatingType = "W1189";
                                oTemp1.OperatingObject = dt.Rows[i]["MaterialCode"].ToString();
                                oTemp1.OperatingTime = DateTime.Now;

                                global::FrmTemp.OperationLogModel lom1 = new global::FrmTemp.OperationLogModel();
                                lom1.Field = "W0030";
                                lom1.NewValue = dt.Rows[i]["FormulaNo"].ToString();

                                global::FrmTemp.OperationLogModel lom2 = new global::FrmTemp.OperationLogModel();
                                lom2.Field = "W0003";
                                lom2.NewValue = dt.Rows[i]["MaterialCode"].ToString();

                                global::FrmTemp.OperationLogModel lom3 = new global::FrmTemp.OperationLogModel();
                                lom3.Field = "W0013";
                                lom3.NewValue = new Formulas.BLL.Forms.B_Formula().GetBucketNo(dt.Rows[i]["MaterialCode"].ToString());

                                global::FrmTemp.OperationLogModel lom4 = new global::FrmTemp.OperationLogModel();
                                lom4.Field = "W0037";
                                // The CSV weight is multiplied by 1000 and formatted with "0.#"
                                // for the log, for example 0.25 becomes "250" and 0.00125 becomes
                                // "1.3".
                                lom4.NewValue = (Convert.ToDouble(dt.Rows[i]["MaterialWeight"]) * 1000).ToString("0.#");

                                lo.Add(lom1);
                                lo.Add(lom2);
                                lo.Add(lom3);
                                lo.Add(lom4);
                                new Formulas.BLL.B_OperationLog().AddOperationLogs(lo, oTemp1);
                            }
                            catch (Exception et)
                            {
                                FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                            }
                        }

                        // The count shown is the value returned by ImportFormula, not the number
                        // of CSV rows.
                        string msg = Common.Mtd.GetWordByCode("W0177", "个配方导入成功");
                        MessageBox.Show(num + " " + msg);
                    }
                    else
                    {
                        string fail = string.Empty;
                        // Maps each negative result to its message, prefixed with the formula code
                        // in brackets, for example [F01] followed by the duplicate-material text
                        // for -2. Any other non-positive value, including 0, leaves fail empty.
                        switch (num)
                        {
                            case -1:
                                fail = Common.Mtd.GetWordByCode("W0056", "该配方编号已存在,无法重复增加!");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                            case -2:
                                fail = Common.Mtd.GetWordByCode("W0053", "配方中有重复料号");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                            case -3:
                                fail = Common.Mtd.GetWordByCode("W0583", "配方明细中有料桶编号为空数据");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                            case -4:
                                fail = Common.Mtd.GetWordByCode("W0819", "配方重量不是小数");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                            case -5:
                                fail = Common.Mtd.GetWordByCode("W0820", "配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                            case -6:
                                fail = Common.Mtd.GetWordByCode("W0879", "配方明细中有原料在原料基本资料中不存在");
                                fail = "[" + msgReturnFormulaCode + "]" + fail;
                                break;
                        }
                        MessageBox.Show(fail);
                    }
                    // The list is rebound whether the import succeeded or failed.
                    BindFormula(this.SelectedFormulaNo);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Marks the selected formula as verified after checking its loaded entries: verification
        /// is refused when any entry has a blank or null BucketNo or a ParamID of -1. A formula
        /// with no loaded entries skips both checks.
        /// </summary>
        private void tsmiVerify_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFormula.SelectedRows.Count > 0)
                {
                    fm.GUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                    if (dtFormulaEntry != null && dtFormulaEntry.Rows.Count > 0)
                    {
                        var query = dtFormulaEntry.AsEnumerable().Where(q => q.Field<string>("BucketNo") == (DBNull.Value).ToString() || string.IsNullOrWhiteSpace(q.Field<string>("BucketNo")));
                        if (query != null && query.ToList().Count > 0)
                        {
                            string msg3 = Common.Mtd.GetWordByCode("W0583", "配方明细中有料桶编号为空数据");
                            MessageBox.Show(msg3);
                            return;
                        }
                        //查询参数为空的配方
                        query = dtFormulaEntry.AsEnumerable().Where(q => q.Field<int>("ParamID") == -1);
                        if (query != null && query.ToList().Count > 0)
                        {
                            string msg3 = Common.Mtd.GetWordByCode("W0584", "配方明细中有参数为空数据");
                            MessageBox.Show(msg3);
                            return;
                        }
                    }

                    Bfa.VerifyFormula(fm);
                    // Reselects the formula through txtFormulaCode, which still holds the code
                    // loaded by the selection handler.
                    SelectedFormulaNo = txtFormulaCode.Text;
                    BindFormula(SelectedFormulaNo);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves edits made in the formula grid, where FormulaName is the only column not marked
        /// read-only, then logs changed fields by comparing OldtFormula with dtFormula keyed on
        /// FormulaCode.
        /// </summary>
        private void tsmiSaveName_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits a cell still being edited into dtFormula, so a name typed but
                // not yet confirmed is saved too.
                this.Validate();
                Bfa.SaveFormulaName(dtFormula, dgvFormula);
                try
                {
                    //保存操作日志
                    global::FrmTemp.AddOperationLog frm = new global::FrmTemp.AddOperationLog(Common.Mtd.UserName, this, Common.Mtd.listWordLangMapping);
                    frm.AddOpLogs += new Formulas.BLL.B_OperationLog().AddOperationLogs;
                    frm.AddtOperationLog(OldtFormula, dtFormula, dgvFormula, "W1193", "FormulaCode", null, null);
                }
                catch (Exception et)
                {
                    FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                }

                BindFormula(this.SelectedFormulaNo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the group-change dialog for the selected formula using a fresh model holding only
        /// its code and group; the list is rebound with the code the dialog reports when it
        /// finishes.
        /// </summary>
        private void tsmiChangeGroup_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFormula.SelectedRows.Count > 0)
                {
                    fm = new Formulas.Model.FormulaModel();
                    fm.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                    if (dgvFormula.SelectedRows[0].Cells["FormulaGroupNo"] != null)
                        fm.FormulaGroupNo = dgvFormula.SelectedRows[0].Cells["FormulaGroupNo"].Value.ToString();
                    frm_FormulaGroupChange frm = new frm_FormulaGroupChange(fm);
                    frm.FrmAutoList = this.FrmAutoList;
                    frm.EndCopyFormula += new frm_FormulaGroupChange.PopEventArgs(delegate (string s)
                    {
                        BindFormula(s);
                    });
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the message of any binding or formatting error in the entry grid, for example text
        /// typed into a numeric weight cell.
        /// </summary>
        private void dgvFormulaEntry_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
        /// <summary> 删除配方项 </summary>
        private void tsmiDeleteEntry_Click(object sender, EventArgs e)
        {
            // Deletes the selected entry after confirmation. The grid weight, shown in grams, is
            // divided by 1000 before being passed, for example 250 becomes 0.25.
            if (dgvFormulaEntry.SelectedRows.Count > 0)
            {
                try
                {
                    string ix = Common.Mtd.GetWordByCode("W0046", "确定删除该配方项?");
                    if (MessageBox.Show(ix, "Message", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.No)
                        return;
                    Formulas.Model.FormulaEntryParamModel fd = new Formulas.Model.FormulaEntryParamModel();
                    decimal value = 1000;
                    fd.EntryID = int.Parse(dgvFormulaEntry.SelectedRows[0].Cells["EntryID"].Value.ToString());
                    fd.ParamID = int.Parse(dgvFormulaEntry.SelectedRows[0].Cells["ParamID"].Value.ToString());
                    fd.MaterialWeight = decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["MaterialWeight"].Value.ToString()) / value;
                    fd.MFormulaGUID = txtFormulaCode.Tag.ToString();
                    new Formulas.BLL.Forms.B_Formula().DelFormulaEntry(fd);
                    try
                    {
                        //增加操作日志记录
                        global::FrmTemp.OperationLogModel o = new global::FrmTemp.OperationLogModel();;
                        List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                        o.Operator = Common.Mtd.UserName;
                        o.OperatingForm = "W1194";
                        o.OperatingType = "W1190";
                        // The grid is not rebound until after logging, so the selected row still
                        // shows the deleted entry's material number here.
                        o.OperatingObject = dgvFormulaEntry.SelectedRows[0].Cells["MaterialNo"].Value.ToString();
                        o.OperatingTime = DateTime.Now;

                        global::FrmTemp.OperationLogModel lom = new global::FrmTemp.OperationLogModel();
                        lom.Field = "W0030";
                        lom.NewValue = txtFormulaCode.Text.Trim();
                        lo.Add(lom);

                        lom = new global::FrmTemp.OperationLogModel();
                        lom.Field = "W0003";
                        lom.NewValue= dgvFormulaEntry.SelectedRows[0].Cells["MaterialNo"].Value.ToString();
                        lo.Add(lom);
                        new Formulas.BLL.B_OperationLog().AddOperationLogs(lo, o);
                    }
                    catch (Exception et)
                    {
                        FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                    }
                    // Rebinding the formula list reselects this formula and so reloads its entries
                    // without the deleted one.
                    SelectedFormulaNo = txtFormulaCode.Text;
                    BindFormula(SelectedFormulaNo);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary> 存档 </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            // Saves the entry grid of the current formula; nothing happens when no formula code is
            // loaded. Validation runs over every row first and stops at the first problem with a
            // message, so nothing is saved unless all rows pass.
            if (string.IsNullOrEmpty(txtFormulaCode.Text.Trim()))
                return;
            // Commits the cell being edited so its value is part of the checks and of the
            // modified-row view below.
            this.Validate();
            try
            {
                Common.Mtd mt = new Common.Mtd();
                List<string> lstNo = new List<string>();
                foreach (DataGridViewRow dgvr in dgvFormulaEntry.Rows)
                {
                    if (!dgvr.IsNewRow)
                    {
                        // Each row needs a material number, a numeric weight and a numeric
                        // tolerance, plus a numeric drop value when scales are configured; a
                        // material number already seen earlier in the grid rejects the whole save.
                        if (dgvr.Cells["MaterialNo"].Value == null ||
                            string.IsNullOrEmpty(dgvr.Cells["MaterialNo"].Value.ToString()))
                        {
                            string msg = Common.Mtd.GetWordByCode("W0027", "物料编号不可为空");
                            MessageBox.Show(msg);
                            return;
                        }
                        if (dgvr.Cells["MaterialWeight"].Value == null ||
                            !mt.isFloat(dgvr.Cells["MaterialWeight"].Value.ToString()))
                        {
                            string msg = Common.Mtd.GetWordByCode("W0819", "请输入正确格式的重量值");
                            MessageBox.Show(msg);
                            return;
                        }
                        if (Common.Mtd.ScaleNum > 0)
                        {
                            if (!mt.isFloat(dgvr.Cells["DropDiff"].Value.ToString()))
                            {
                                string msg = Common.Mtd.GetWordByCode("W0821", "请输入正确格式的落差值");
                                MessageBox.Show(msg);
                                return;
                            }
                        }
                        if (!mt.isFloat(dgvr.Cells["Tolerance"].Value.ToString()))
                        {
                            string msg = Common.Mtd.GetWordByCode("W0822", "请输入正确格式的超差值");
                            MessageBox.Show(msg);
                            return;
                        }

                        string s = lstNo.Find(o => o == dgvr.Cells["MaterialNo"].Value.ToString());
                        if (!string.IsNullOrEmpty(s))
                        {
                            string msg = Common.Mtd.GetWordByCode("W0053", "配方中有重复料号");
                            MessageBox.Show(msg);
                            return;
                        }
                        lstNo.Add(dgvr.Cells["MaterialNo"].Value.ToString());
                    }
                }
                List<Formulas.Model.FormulaEntryParamModel> lstPm = new List<Formulas.Model.FormulaEntryParamModel>();
                // Only rows whose current version differs from their loaded version are sent;
                // unchanged rows are not passed to SaveFormulaEntryParam.
                DataView dv = new DataView(dtFormulaEntry);
                decimal value = 1000;
                dv.RowStateFilter = DataViewRowState.ModifiedCurrent;
                foreach (DataRowView drv in dv)
                {
                    Formulas.Model.FormulaEntryParamModel f = new Formulas.Model.FormulaEntryParamModel();
                    f.EntryID = int.Parse(drv["EntryID"].ToString());
                    f.ParamID = int.Parse(drv["ParamID"].ToString());
                    f.FormulaCode = txtFormulaCode.Text.ToString();
                    f.MaterialNo = drv["MaterialNo"].ToString();
                    // All gram values from the grid are divided by 1000, for example a weight of
                    // 250 and a tolerance of 5 become 0.25 and 0.005.
                    f.MaterialWeight = drv["MaterialWeight"] == null ? 0 : decimal.Parse(drv["MaterialWeight"].ToString()) / value;
                    f.Tolerance = decimal.Parse(drv["Tolerance"].ToString()) / value;
                    if (Common.Mtd.ScaleNum > 0)
                    {
                        f.Speed2 = decimal.Parse(drv["Speed2"].ToString()) / value;
                        f.Speed3 = decimal.Parse(drv["Speed3"].ToString()) / value;
                        f.DropDiff = decimal.Parse(drv["DropDiff"].ToString()) / value;
                        f.Inching = decimal.Parse(drv["Inching"].ToString()) / value;

                        // Keeps Speed2 >= Speed3 >= Inching >= DropDiff by lowering each to the
                        // one before it, for example Speed2 0.8, Speed3 0.9, Inching 1.0 and
                        // DropDiff 0.5 become 0.8, 0.8, 0.8 and 0.5.
                        if (f.Speed3 > f.Speed2)
                            f.Speed3 = f.Speed2;
                        if (f.Inching > f.Speed3)
                            f.Inching = f.Speed3;
                        if (f.DropDiff > f.Inching)
                            f.DropDiff = f.Inching;
                    }
                    else
                    {
                        // Without scales the speed, inching and drop values are not read from the
                        // grid and are sent as 1.
                        f.Speed2 = 1;
                        f.Speed3 = 1;
                        f.DropDiff = 1;
                        f.Inching = 1;
                    }
                    lstPm.Add(f);
                }
                Formulas.Model.FormulaModel f1 = new Formulas.Model.FormulaModel();
                f1.GUID = txtFormulaCode.Tag.ToString();
                decimal TotalWeight = 0;
                // The total covers every row in the grid, changed or not, for example rows of 100,
                // 200 and 50.5 give 350.5 and a total of 0.3505.
                foreach (DataGridViewRow dgvr in dgvFormulaEntry.Rows)
                {
                    if (!dgvr.IsNewRow)
                    {
                        TotalWeight += decimal.Parse(dgvr.Cells["MaterialWeight"].Value.ToString());
                    }
                }
                f1.MaterialTotalWeight = TotalWeight / value;
                Bfa.SaveFormulaEntryParam(lstPm, f1);
                SelectedFormulaNo = txtFormulaCode.Text;
                try
                {
                    //保存操作日志
                    global::FrmTemp.AddOperationLog frm = new global::FrmTemp.AddOperationLog(Common.Mtd.UserName, this, Common.Mtd.listWordLangMapping);
                    frm.AddOpLogs += new Formulas.BLL.B_OperationLog().AddOperationLogs;
                    // The log compares the loaded copy with the edited table keyed on MaterialNo
                    // and tags records with the formula code; a failure here only reaches the
                    // error log.
                    frm.AddtOperationLog(OldtFormulaEntry, dtFormulaEntry, dgvFormulaEntry, "W1194", "MaterialNo", txtFormulaCode.Text.ToString(), "W0030");
                }
                catch (Exception et)
                {
                    FilesOperation.Log.GetIns().WriteErrorLog(et, FilesOperation.Log.LogType.ERROR);
                }

                BindFormula(SelectedFormulaNo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// When a MaterialNo cell finishes editing, fills that row's bucket, speed, tolerance, drop
        /// and inching cells. Values come first from this formula's entries as loaded, then from
        /// the machine table matched on PartNo, and otherwise are zero with an empty bucket.
        /// </summary>
        private void dgvFormulaEntry_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dgvFormulaEntry.Columns[e.ColumnIndex].Name != "MaterialNo")
                    return;
                if (dgvFormulaEntry[e.ColumnIndex, e.RowIndex].Value == null)
                    return;
                Formulas.Model.FormulaEntryParamModel fe = new Formulas.Model.FormulaEntryParamModel();
                string strMaterialNo = dgvFormulaEntry[e.ColumnIndex, e.RowIndex].Value.ToString();
                Common.Mtd MT = new Common.Mtd();
                DataView dv = new DataView(dtFormulaEntry);
                // The material number is quoted for the filter with quotes doubled, and
                // OriginalRows limits the search to entries as they were when the table was
                // loaded.
                dv.RowFilter = "MaterialNo='" + strMaterialNo.Replace("'", "''") + "'";
                dv.RowStateFilter = DataViewRowState.OriginalRows;
                string BucketNo = string.Empty;
                if (dv.Count > 0)
                {

                    BucketNo = dv[0]["BucketNo"].ToString();
                    // Values that do not parse as numbers become 0; matched values are copied as
                    // stored, without the 1000 conversion used when saving.
                    fe.Speed2 = MT.isFloat(dv[0]["Speed2"].ToString()) ? decimal.Parse(dv[0]["Speed2"].ToString()) : 0;
                    fe.Speed3 = MT.isFloat(dv[0]["Speed3"].ToString()) ? decimal.Parse(dv[0]["Speed3"].ToString()) : 0;
                    fe.Tolerance = MT.isFloat(dv[0]["Tolerance"].ToString()) ? decimal.Parse(dv[0]["Tolerance"].ToString()) : 0;
                    fe.DropDiff = MT.isFloat(dv[0]["DropDiff"].ToString()) ? decimal.Parse(dv[0]["DropDiff"].ToString()) : 0;
                    fe.Inching = MT.isFloat(dv[0]["Inching"].ToString()) ? decimal.Parse(dv[0]["Inching"].ToString()) : 0;
                }
                else
                {
                    DataView dv1 = new DataView(dtMachineInfo);
                    dv1.RowFilter = "PartNo='" + strMaterialNo.Replace("'", "''") + "'";
                    if (dv1.Count > 0)
                    {
                        BucketNo = dv1[0]["BucketNo"].ToString();
                        fe.Speed2 = MT.isFloat(dv1[0]["Speed2"].ToString()) ? decimal.Parse(dv1[0]["Speed2"].ToString()) : 0;
                        fe.Speed3 = MT.isFloat(dv1[0]["Speed3"].ToString()) ? decimal.Parse(dv1[0]["Speed3"].ToString()) : 0;
                        fe.Tolerance = MT.isFloat(dv1[0]["Tolerance"].ToString()) ? decimal.Parse(dv1[0]["Tolerance"].ToString()) : 0;
                        fe.DropDiff = MT.isFloat(dv1[0]["DropDiff"].ToString()) ? decimal.Parse(dv1[0]["DropDiff"].ToString()) : 0;
                        fe.Inching = MT.isFloat(dv1[0]["Inching"].ToString()) ? decimal.Parse(dv1[0]["Inching"].ToString()) : 0;
                    }
                    else
                    {
                        fe.Speed2 = 0;
                        fe.Speed3 = 0;
                        fe.Tolerance = 0;
                        fe.DropDiff = 0;
                        fe.Inching = 0;
                    }
                }
                dgvFormulaEntry.Rows[e.RowIndex].Cells["BucketNo"].Value = BucketNo;
                dgvFormulaEntry.Rows[e.RowIndex].Cells["Speed2"].Value = fe.Speed2;
                dgvFormulaEntry.Rows[e.RowIndex].Cells["Speed3"].Value = fe.Speed3;
                dgvFormulaEntry.Rows[e.RowIndex].Cells["Tolerance"].Value = fe.Tolerance;
                dgvFormulaEntry.Rows[e.RowIndex].Cells["DropDiff"].Value = fe.DropDiff;
                dgvFormulaEntry.Rows[e.RowIndex].Cells["Inching"].Value = fe.Inching;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the add-entry dialog for the current formula; it needs a loaded code and also
        /// reads MachineCode from the selected formula row. SelectedFormulaNo is set before the
        /// dialog opens so the AfterAdd callback reselects this formula.
        /// </summary>
        private void tsmiAdd2_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFormulaCode.Text))
                return;
            Formulas.Model.FormulaModel f = new Formulas.Model.FormulaModel();
            f.FormulaCode = txtFormulaCode.Text;
            f.GUID = txtFormulaCode.Tag.ToString();
            f.MachineCode = dgvFormula.SelectedRows[0].Cells["MachineCode"].Value.ToString();
            frm_FormulaEntryAdd frm = new frm_FormulaEntryAdd(f);
            frm.FrmAutoList = this.FrmAutoList;
            SelectedFormulaNo = txtFormulaCode.Text;
            frm.AfterAdd += new frm_FormulaEntryAdd.ParamEventArgs(delegate
            {
                BindFormula(SelectedFormulaNo);
            });
            frm.ShowDialog();
        }

        /// <summary>
        /// Same right-click behaviour as the formula grid: selects the row under the pointer if
        /// needed, makes the clicked cell current for a single selection, and shows the entry menu.
        /// </summary>
        private void dgvFormulaEntry_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    if (!dgvFormulaEntry.Rows[e.RowIndex].Selected)
                    {
                        dgvFormulaEntry.ClearSelection();
                        dgvFormulaEntry.Rows[e.RowIndex].Selected = true;
                    }
                    if (dgvFormulaEntry.SelectedRows.Count == 1)
                    {
                        dgvFormulaEntry.CurrentCell = dgvFormulaEntry.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    this.cms_FormulaEntry.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }

        /// <summary>
        /// Shows the entry menu for a right-click anywhere on the entry grid, including an empty
        /// grid where there is no cell to click.
        /// </summary>
        private void dgvFormulaEntry_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.cms_FormulaEntry.Show(MousePosition.X, MousePosition.Y);
            }
        }

        /// <summary>
        /// Changing the group reloads the list for that group and tries to reselect the last
        /// formula saved or edited.
        /// </summary>
        private void cmbFormulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindFormula(this.SelectedFormulaNo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as tsmiAdd2_Click but opens the manual-material entry dialog; it relies on a
        /// selected formula row for MachineCode.
        /// </summary>
        private void tsmiAddManualMaterial_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFormulaCode.Text))
                return;
            Formulas.Model.FormulaModel f = new Formulas.Model.FormulaModel();
            f.FormulaCode = txtFormulaCode.Text;
            f.GUID = txtFormulaCode.Tag.ToString();
            f.MachineCode = dgvFormula.SelectedRows[0].Cells["MachineCode"].Value.ToString();
            frm_FormulaEntryAddManual frm = new frm_FormulaEntryAddManual(f);
            frm.FrmAutoList = this.FrmAutoList;
            SelectedFormulaNo = txtFormulaCode.Text;
            frm.AfterAdd += new frm_FormulaEntryAddManual.ParamEventArgs(delegate
            {
                BindFormula(SelectedFormulaNo);
            });
            frm.ShowDialog();
        }

        /// <summary>
        /// Disposes the designer container, which owns the two context menus, before the base form
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 
        /// <summary>
        /// Builds the layout: a split container with the group combo, search box and formula grid
        /// on the left, and the entry grid under a hidden panel on the right. Column Name values
        /// are what the handlers use to find cells, and DataPropertyName values bind them to the
        /// table columns, so FGUID reads the GUID column and UpdateTime2 and CreateTime2 read the
        /// entry table's time columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvFormula = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FGUID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReviewState = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FormulaName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaGroupNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialTotalWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MachineCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReviewTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtFormulaQuery = new System.Windows.Forms.TextBox();
            this.cmbFormulaGroup = new System.Windows.Forms.ComboBox();
            this.dgvFormulaEntry = new System.Windows.Forms.DataGridView();
            this.EntryID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParamID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreateTime2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cms_Formula = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiVerify = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_FormulaEntry = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddManualMaterial = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).BeginInit();
            this.panel1.SuspendLayout();
            this.cms_Formula.SuspendLayout();
            this.cms_FormulaEntry.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgvFormula);
            this.splitContainer1.Panel1.Controls.Add(this.txtFormulaQuery);
            this.splitContainer1.Panel1.Controls.Add(this.cmbFormulaGroup);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvFormulaEntry);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(1049, 649);
            this.splitContainer1.SplitterDistance = 310;
            this.splitContainer1.TabIndex = 0;
            // 
            // dgvFormula
            // 
            this.dgvFormula.AllowUserToAddRows = false;
            this.dgvFormula.AllowUserToDeleteRows = false;
            this.dgvFormula.AllowUserToResizeRows = false;
            this.dgvFormula.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvFormula.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.FGUID,
            this.FormulaCode,
            this.ReviewState,
            this.FormulaName,
            this.FormulaGroupNo,
            this.FormulaVersion,
            this.MaterialTotalWeight,
            this.MachineCode,
            this.CreateTime,
            this.UpdateTime,
            this.ReviewTime});
            this.dgvFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFormula.GridColor = System.Drawing.Color.White;
            this.dgvFormula.Location = new System.Drawing.Point(0, 41);
            this.dgvFormula.MultiSelect = false;
            this.dgvFormula.Name = "dgvFormula";
            this.dgvFormula.RowHeadersVisible = false;
            this.dgvFormula.RowTemplate.Height = 23;
            this.dgvFormula.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFormula.Size = new System.Drawing.Size(310, 608);
            this.dgvFormula.TabIndex = 5;
            this.dgvFormula.TabStop = false;
            this.dgvFormula.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFormula_CellMouseDown);
            this.dgvFormula.SelectionChanged += new System.EventHandler(this.dgvFormula_SelectionChanged);
            this.dgvFormula.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFormula_MouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // FGUID
            // 
            this.FGUID.DataPropertyName = "GUID";
            this.FGUID.HeaderText = "GUID";
            this.FGUID.Name = "FGUID";
            this.FGUID.ReadOnly = true;
            this.FGUID.Visible = false;
            // 
            // FormulaCode
            // 
            this.FormulaCode.DataPropertyName = "FormulaCode";
            this.FormulaCode.HeaderText = "配方编号";
            this.FormulaCode.Name = "FormulaCode";
            this.FormulaCode.ReadOnly = true;
            // 
            // ReviewState
            // 
            this.ReviewState.DataPropertyName = "ReviewState";
            this.ReviewState.HeaderText = "审核状态";
            this.ReviewState.Name = "ReviewState";
            this.ReviewState.ReadOnly = true;
            this.ReviewState.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ReviewState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FormulaName
            // 
            this.FormulaName.DataPropertyName = "FormulaName";
            this.FormulaName.HeaderText = "配方名称";
            this.FormulaName.Name = "FormulaName";
            // 
            // FormulaGroupNo
            // 
            this.FormulaGroupNo.DataPropertyName = "FormulaGroupNo";
            this.FormulaGroupNo.HeaderText = "配方分组";
            this.FormulaGroupNo.Name = "FormulaGroupNo";
            this.FormulaGroupNo.ReadOnly = true;
            // 
            // FormulaVersion
            // 
            this.FormulaVersion.DataPropertyName = "FormulaVersion";
            this.FormulaVersion.HeaderText = "配方版本";
            this.FormulaVersion.Name = "FormulaVersion";
            this.FormulaVersion.ReadOnly = true;
            this.FormulaVersion.Visible = false;
            // 
            // MaterialTotalWeight
            // 
            this.MaterialTotalWeight.DataPropertyName = "MaterialTotalWeight";
            dataGridViewCellStyle2.Format = "N1";
            this.MaterialTotalWeight.DefaultCellStyle = dataGridViewCellStyle2;
            this.MaterialTotalWeight.HeaderText = "原料总重";
            this.MaterialTotalWeight.Name = "MaterialTotalWeight";
            this.MaterialTotalWeight.ReadOnly = true;
            // 
            // MachineCode
            // 
            this.MachineCode.DataPropertyName = "MachineCode";
            this.MachineCode.HeaderText = "机器编号";
            this.MachineCode.Name = "MachineCode";
            this.MachineCode.ReadOnly = true;
            this.MachineCode.Visible = false;
            // 
            // CreateTime
            // 
            this.CreateTime.DataPropertyName = "CreateTime";
            this.CreateTime.HeaderText = "创建时间";
            this.CreateTime.Name = "CreateTime";
            this.CreateTime.ReadOnly = true;
            // 
            // UpdateTime
            // 
            this.UpdateTime.DataPropertyName = "UpdateTime";
            this.UpdateTime.HeaderText = "修改时间";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.ReadOnly = true;
            // 
            // ReviewTime
            // 
            this.ReviewTime.DataPropertyName = "ReviewTime";
            this.ReviewTime.HeaderText = "审核时间";
            this.ReviewTime.Name = "ReviewTime";
            this.ReviewTime.ReadOnly = true;
            // 
            // txtFormulaQuery
            // 
            this.txtFormulaQuery.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtFormulaQuery.Location = new System.Drawing.Point(0, 20);
            this.txtFormulaQuery.Name = "txtFormulaQuery";
            this.txtFormulaQuery.Size = new System.Drawing.Size(310, 21);
            this.txtFormulaQuery.TabIndex = 4;
            this.txtFormulaQuery.TextChanged += new System.EventHandler(this.txtFormulaQuery_TextChanged);
            // 
            // cmbFormulaGroup
            // 
            this.cmbFormulaGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormulaGroup.FormattingEnabled = true;
            this.cmbFormulaGroup.Location = new System.Drawing.Point(0, 0);
            this.cmbFormulaGroup.Name = "cmbFormulaGroup";
            this.cmbFormulaGroup.Size = new System.Drawing.Size(310, 20);
            this.cmbFormulaGroup.TabIndex = 3;
            this.cmbFormulaGroup.SelectedIndexChanged += new System.EventHandler(this.cmbFormulaGroup_SelectedIndexChanged);
            // 
            // dgvFormulaEntry
            // 
            this.dgvFormulaEntry.AllowUserToAddRows = false;
            this.dgvFormulaEntry.AllowUserToDeleteRows = false;
            this.dgvFormulaEntry.AllowUserToResizeRows = false;
            this.dgvFormulaEntry.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFormulaEntry.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormulaEntry.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormulaEntry.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EntryID,
            this.MaterialNo,
            this.BucketNo,
            this.MaterialWeight,
            this.ParamID,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance,
            this.UpdateTime2,
            this.CreateTime2});
            this.dgvFormulaEntry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFormulaEntry.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvFormulaEntry.Location = new System.Drawing.Point(0, 44);
            this.dgvFormulaEntry.MultiSelect = false;
            this.dgvFormulaEntry.Name = "dgvFormulaEntry";
            this.dgvFormulaEntry.RowHeadersVisible = false;
            this.dgvFormulaEntry.RowTemplate.Height = 23;
            this.dgvFormulaEntry.Size = new System.Drawing.Size(735, 605);
            this.dgvFormulaEntry.TabIndex = 2;
            this.dgvFormulaEntry.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFormulaEntry_CellEndEdit);
            this.dgvFormulaEntry.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFormulaEntry_CellMouseDown);
            this.dgvFormulaEntry.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFormulaEntry_DataError);
            this.dgvFormulaEntry.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFormulaEntry_MouseDown);
            // 
            // EntryID
            // 
            this.EntryID.DataPropertyName = "EntryID";
            this.EntryID.HeaderText = "EntryID";
            this.EntryID.Name = "EntryID";
            this.EntryID.ReadOnly = true;
            this.EntryID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.EntryID.Visible = false;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "物料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            this.MaterialNo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.MaterialNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "桶号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            this.BucketNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle3.Format = "0.0";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle3;
            this.MaterialWeight.HeaderText = "重量(g)";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ParamID
            // 
            this.ParamID.DataPropertyName = "ParamID";
            this.ParamID.HeaderText = "ParamID";
            this.ParamID.Name = "ParamID";
            this.ParamID.ReadOnly = true;
            this.ParamID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ParamID.Visible = false;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle4.Format = "0.0";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle4;
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            this.Speed2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Speed2.Visible = false;
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle5.Format = "0.0";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle5;
            this.Speed3.HeaderText = "三段速";
            this.Speed3.Name = "Speed3";
            this.Speed3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Speed3.Visible = false;
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle6.Format = "0.0";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle6;
            this.Inching.HeaderText = "寸动";
            this.Inching.Name = "Inching";
            this.Inching.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Inching.Visible = false;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle7.Format = "0.0";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle7;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle8.Format = "0.0";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle8;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // UpdateTime2
            // 
            this.UpdateTime2.DataPropertyName = "UpdateTime";
            this.UpdateTime2.HeaderText = "修改时间";
            this.UpdateTime2.Name = "UpdateTime2";
            this.UpdateTime2.ReadOnly = true;
            this.UpdateTime2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CreateTime2
            // 
            this.CreateTime2.DataPropertyName = "CreateTime";
            this.CreateTime2.HeaderText = "创建时间";
            this.CreateTime2.Name = "CreateTime2";
            this.CreateTime2.ReadOnly = true;
            this.CreateTime2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtFormulaCode);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(735, 44);
            this.panel1.TabIndex = 1;
            this.panel1.Visible = false;
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Enabled = false;
            this.txtFormulaCode.Location = new System.Drawing.Point(99, 12);
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(100, 21);
            this.txtFormulaCode.TabIndex = 1;
            this.txtFormulaCode.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "配方编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Visible = false;
            // 
            // cms_Formula
            // 
            this.cms_Formula.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiDelete,
            this.tsmiCopy,
            this.tsmiImport,
            this.tsmiVerify,
            this.tsmiSaveName,
            this.tsmiChangeGroup});
            this.cms_Formula.Name = "cms_Formula";
            this.cms_Formula.Size = new System.Drawing.Size(118, 158);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new System.Drawing.Size(117, 22);
            this.tsmiAdd.Text = "新增(&A)";
            this.tsmiAdd.Click += new System.EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(117, 22);
            this.tsmiDelete.Text = "删除(&D)";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // tsmiCopy
            // 
            this.tsmiCopy.Name = "tsmiCopy";
            this.tsmiCopy.Size = new System.Drawing.Size(117, 22);
            this.tsmiCopy.Text = "复制(&C)";
            this.tsmiCopy.Click += new System.EventHandler(this.tsmiCopy_Click);
            // 
            // tsmiImport
            // 
            this.tsmiImport.Name = "tsmiImport";
            this.tsmiImport.Size = new System.Drawing.Size(117, 22);
            this.tsmiImport.Text = "导入(&I)";
            this.tsmiImport.Click += new System.EventHandler(this.tsmiImport_Click);
            // 
            // tsmiVerify
            // 
            this.tsmiVerify.Name = "tsmiVerify";
            this.tsmiVerify.Size = new System.Drawing.Size(117, 22);
            this.tsmiVerify.Text = "审核(&V)";
            this.tsmiVerify.Click += new System.EventHandler(this.tsmiVerify_Click);
            // 
            // tsmiSaveName
            // 
            this.tsmiSaveName.Name = "tsmiSaveName";
            this.tsmiSaveName.Size = new System.Drawing.Size(117, 22);
            this.tsmiSaveName.Text = "存档(&S)";
            this.tsmiSaveName.Click += new System.EventHandler(this.tsmiSaveName_Click);
            // 
            // tsmiChangeGroup
            // 
            this.tsmiChangeGroup.Name = "tsmiChangeGroup";
            this.tsmiChangeGroup.Size = new System.Drawing.Size(117, 22);
            this.tsmiChangeGroup.Text = "换组(&G)";
            this.tsmiChangeGroup.Click += new System.EventHandler(this.tsmiChangeGroup_Click);
            // 
            // cms_FormulaEntry
            // 
            this.cms_FormulaEntry.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd2,
            this.tsmiAddManualMaterial,
            this.tsmiDeleteEntry,
            this.tsmiSave});
            this.cms_FormulaEntry.Name = "cms_FormulaEntry";
            this.cms_FormulaEntry.Size = new System.Drawing.Size(181, 92);
            // 
            // tsmiAdd2
            // 
            this.tsmiAdd2.Name = "tsmiAdd2";
            this.tsmiAdd2.Size = new System.Drawing.Size(180, 22);
            this.tsmiAdd2.Text = "新增(&A)";
            this.tsmiAdd2.Click += new System.EventHandler(this.tsmiAdd2_Click);
            // 
            // tsmiAddManualMaterial
            // 
            this.tsmiAddManualMaterial.Name = "tsmiAddManualMaterial";
            this.tsmiAddManualMaterial.Size = new System.Drawing.Size(180, 22);
            this.tsmiAddManualMaterial.Text = "新增手工磅原料(&M)";
            this.tsmiAddManualMaterial.Click += new System.EventHandler(this.tsmiAddManualMaterial_Click);
            // 
            // tsmiDeleteEntry
            // 
            this.tsmiDeleteEntry.Name = "tsmiDeleteEntry";
            this.tsmiDeleteEntry.Size = new System.Drawing.Size(180, 22);
            this.tsmiDeleteEntry.Text = "删除(&D)";
            this.tsmiDeleteEntry.Click += new System.EventHandler(this.tsmiDeleteEntry_Click);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(180, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_Formula
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1049, 649);
            this.Controls.Add(this.splitContainer1);
            this.MinimizeBox = false;
            this.Name = "frm_Formula";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配方及参数";
            this.Load += new System.EventHandler(this.frm_Formula_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.cms_Formula.ResumeLayout(false);
            this.cms_FormulaEntry.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer fields; each grid column field is named after the Name the handlers look cells
        /// up by.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dgvFormula;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        /// <summary>
        /// Column named FGUID but bound to the GUID data field; handlers read the formula's GUID
        /// through this name.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn FGUID;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaCode;
        /// <summary>
        /// Check-box column bound to ReviewState; its value's text is compared with TRUE in
        /// dgvFormula_SelectionChanged.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn ReviewState;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaName;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaGroupNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialTotalWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn MachineCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpdateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReviewTime;
        private System.Windows.Forms.TextBox txtFormulaQuery;
        private System.Windows.Forms.ComboBox cmbFormulaGroup;
        private System.Windows.Forms.DataGridView dgvFormulaEntry;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntryID;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        /// <summary>
        /// Weight column shown in grams with one decimal; handlers divide its values by 1000 before
        /// passing them on.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParamID;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpdateTime2;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreateTime2;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Hidden and disabled text box used as storage: Text holds the loaded formula code and Tag
        /// its GUID.
        /// </summary>
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip cms_Formula;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmiImport;
        private System.Windows.Forms.ToolStripMenuItem tsmiVerify;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveName;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeGroup;
        /// <summary>
        /// Entry context menu; it is disabled as a whole for verified formulas when verification is
        /// required.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cms_FormulaEntry;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd2;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddManualMaterial;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteEntry;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose; it owns the context
        /// menus created with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #endregion
    }
}
