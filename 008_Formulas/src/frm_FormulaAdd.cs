/*
 * A dialog for adding a formula and, through frm_FormulaCopy, for copying one under a new code. On
 * load it fills the group list. Save checks the code, builds a FormulaModel, rejects an existing
 * code through B_Formula, then adds or copies. After that it writes an operation log and raises
 * EndAddFormula. It then clears the code, so another formula can be entered unless the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Formulas.BLL;
using Formulas.BLL.Forms;
using Formulas.Common;
using Formulas.Model;
using FilesOperation;

namespace Formulas
{
    /// <summary>
    /// 配方新增 (AddFormula); 给出来源配方时为复制 (CopyFormula, 见 frm_FormulaCopy)
    /// </summary>
    public class frm_FormulaAdd : FrmTemp
    {
        public delegate void PopEventArgs(string s);
        /// <summary>
        /// 每次保存成功后以新配方编号通知主窗体刷新
        /// </summary>
        public event PopEventArgs EndAddFormula;

        private B_Formula bm = new B_Formula();
        /// <summary> 复制时的来源配方 </summary>
        private FormulaModel source;
        private string group;
        private Label lblFormulaCode, lblFormulaName, lblFormulaGroup;
        private TextBox txtFormulaCode, txtFormulaName;
        private ComboBox cmbFormulaGroup;
        private CheckBox cbClose;
        private Button btnSave, btnClose;

        public frm_FormulaAdd()
        {
            InitializeComponent();
        }

        public frm_FormulaAdd(string group) : this()
        {
            this.group = group;
        }

        /// <summary>
        /// Copy constructor: chaining to the group constructor preselects the source's group, and
        /// the name is prefilled while the code is left for the user to enter.
        /// </summary>
        protected frm_FormulaAdd(FormulaModel source) : this(source.FormulaGroupNo)
        {
            this.source = source;
            Text = "配方复制";
            txtFormulaName.Text = source.FormulaName;
        }

        private void frm_FormulaAdd_Load(object sender, EventArgs e)
        {
            try
            {
                // fromInitialize runs first because it fills Mtd, whose ConnString and DBIP the
                // group query needs.
                fromInitialize();
                cmbFormulaGroup.ValueMember = "GroupNo";
                cmbFormulaGroup.DisplayMember = "GroupNo";
                cmbFormulaGroup.DataSource = bm.GetFormulaGroup(true);
                // The group passed in is selected only after the list is bound, when the items
                // exist.
                if (!string.IsNullOrWhiteSpace(group)) cmbFormulaGroup.SelectedValue = group;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtFormulaCode.Text))
                {
                    MessageBox.Show(string.Format(Mtd.GetWordByCode("W0801", "请输入{0}"), lblFormulaCode.Text));
                    txtFormulaCode.Focus();
                    return;
                }
                // Checks run in order: an empty code first, then the character rules of
                // Mtd.isRegularWords.
                if (!new Mtd().isRegularWords(txtFormulaCode.Text))
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0820", "配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头"));
                    txtFormulaCode.Focus();
                    return;
                }
                FormulaModel fm = new FormulaModel();
                // A copy carries the source's GUID and machine code into the model handed to
                // CopyFormula; a new formula has a null GUID and this machine's ID.
                fm.GUID = source == null ? null : source.GUID;
                fm.FormulaCode = txtFormulaCode.Text.Trim();
                fm.FormulaName = txtFormulaName.Text.Trim();
                // The version is always stored empty.
                fm.FormulaVersion = string.Empty;
                fm.MachineCode = source == null ? Mtd.MachineID : source.MachineCode;
                fm.FormulaGroupNo = Convert.ToString(cmbFormulaGroup.SelectedValue);
                if (bm.isFormulaExisting(fm))
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0056", "该配方编号已存在,无法重复增加!"));
                    txtFormulaCode.Focus();
                    txtFormulaCode.SelectAll();
                    return;
                }
                if (source == null)
                    bm.AddFormula(fm);
                else
                    bm.CopyFormula(fm);
                // The log write has its own catch, so once the formula is saved, a logging failure
                // is only logged and the event and reset below still run.
                try
                {
                    //增加操作日志记录
                    global::FrmTemp.OperationLogModel o = new global::FrmTemp.OperationLogModel();
                    o.Operator = Mtd.UserName;
                    // Form, type and field are stored as word codes rather than display text.
                    o.OperatingForm = "W1193";
                    o.OperatingType = "W1189";
                    o.OperatingObject = fm.FormulaCode;
                    o.OperatingTime = DateTime.Now;
                    List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                    lo.Add(new global::FrmTemp.OperationLogModel { Field = "W0030", NewValue = fm.FormulaCode });
                    lo.Add(new global::FrmTemp.OperationLogModel { Field = "W0031", NewValue = fm.FormulaName });
                    new B_OperationLog().AddOperationLogs(lo, o);
                }
                catch (Exception et)
                {
                    Log.GetIns().WriteErrorLog(et, Log.LogType.ERROR);
                }
                // Subscribers get the new code. Clearing the code box lets the next formula be
                // entered if the dialog stays open.
                if (EndAddFormula != null) EndAddFormula(fm.FormulaCode);
                txtFormulaCode.Clear();
                // With cbClose checked, setting DialogResult closes the dialog when it was shown
                // modally.
                if (cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the controls in code: three label and input rows 30 pixels apart; for example,
        /// the third row has its label at y 80 and its input at y 78.
        /// </summary>
        private void InitializeComponent()
        {
            lblFormulaCode = new Label { Name = "lblFormulaCode", Text = "配方编号" };
            lblFormulaName = new Label { Name = "lblFormulaName", Text = "配方名称" };
            lblFormulaGroup = new Label { Name = "lblFormulaGroup", Text = "配方分组" };
            txtFormulaCode = new TextBox { Name = "txtFormulaCode" };
            txtFormulaName = new TextBox { Name = "txtFormulaName" };
            cmbFormulaGroup = new ComboBox { Name = "cmbFormulaGroup", DropDownStyle = ComboBoxStyle.DropDownList };
            Label[] labels = { lblFormulaCode, lblFormulaName, lblFormulaGroup };
            Control[] inputs = { txtFormulaCode, txtFormulaName, cmbFormulaGroup };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].TextAlign = ContentAlignment.MiddleRight;
                labels[i].SetBounds(17, 20 + i * 30, 118, 18);
                inputs[i].SetBounds(157, 18 + i * 30, 202, 21);
                Controls.Add(labels[i]);
                Controls.Add(inputs[i]);
            }
            cbClose = new CheckBox { Name = "cbClose", Text = "保存并关闭", Checked = true, AutoSize = true, Location = new Point(36, 118) };
            btnSave = new Button { Name = "btnSave", Text = "保存(&S)", Bounds = new Rectangle(203, 114, 75, 23) };
            btnClose = new Button { Name = "btnClose", Text = "关闭(&C)", Bounds = new Rectangle(284, 114, 75, 23), DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { cbClose, btnSave, btnClose });
            ClientSize = new Size(404, 160);
            MinimizeBox = false;
            Name = "frm_FormulaAdd";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "配方新增";
            Load += frm_FormulaAdd_Load;
        }
    }

    /// <summary>
    /// 配方复制: 以新编号复制来源配方的明细与参数
    /// </summary>
    public class frm_FormulaCopy : frm_FormulaAdd
    {
        /// <summary>
        /// EndCopyFormula is an alias: subscribing to it subscribes to EndAddFormula, so a copy
        /// raises the same event with the new code.
        /// </summary>
        public event PopEventArgs EndCopyFormula
        {
            add { EndAddFormula += value; }
            remove { EndAddFormula -= value; }
        }

        /// <summary>
        /// Runs the protected copy constructor; afterwards only the form's Name is changed.
        /// </summary>
        public frm_FormulaCopy(FormulaModel fm) : base(fm)
        {
            Name = "frm_FormulaCopy";
        }
    }
}
