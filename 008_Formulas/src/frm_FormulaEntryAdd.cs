/*
 * A dialog that adds one material line to a formula, either from materials in the buckets or,
 * through frm_FormulaEntryAddManual, from hand-weighed materials. The manual flag fixed at
 * construction decides which material list is loaded and is passed on to
 * B_Formula.AddFormulaEntry. Save checks the selection and the weight, converts grams, and rejects
 * a material already in the formula. It then adds the line, logs it and raises AfterAdd.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
    /// 配方明细新增: 料桶中的原料 (GetTankAndMaterials); 手工磅原料见 frm_FormulaEntryAddManual
    /// </summary>
    public class frm_FormulaEntryAdd : FrmTemp
    {
        public delegate void ParamEventArgs();
        /// <summary>
        /// 每次新增成功后通知主窗体刷新
        /// </summary>
        public event ParamEventArgs AfterAdd;

        private B_Formula bm = new B_Formula();
        private FormulaModel fm;
        /// <summary> 手工磅原料 </summary>
        private bool manual;
        private Label lblMaterialNo, lblMaterialWeight;
        private ComboBox cmbMaterialNo;
        private TextBox txtMaterialWeight;
        private CheckBox cbClose;
        private Button btnSave, btnClose;

        public frm_FormulaEntryAdd(FormulaModel fm) : this(fm, false)
        {
        }

        /// <summary>
        /// Protected, so only the manual subclass can pass true; the public constructor always
        /// passes false.
        /// </summary>
        protected frm_FormulaEntryAdd(FormulaModel fm, bool manual)
        {
            InitializeComponent();
            this.fm = fm;
            this.manual = manual;
        }

        private void frm_FormulaEntryAdd_Load(object sender, EventArgs e)
        {
            try
            {
                // fromInitialize must run before the material query because it fills the Mtd
                // settings the database connection uses.
                fromInitialize();
                cmbMaterialNo.ValueMember = "PartNo";
                cmbMaterialNo.DisplayMember = "PartName";
                cmbMaterialNo.DataSource = manual ? bm.GetManualMaterials() : bm.GetTankAndMaterials();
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
                // SelectedValue is null when the list is empty or nothing is chosen.
                if (cmbMaterialNo.SelectedValue == null)
                {
                    MessageBox.Show(string.Format(Mtd.GetWordByCode("W0801", "请输入{0}"), lblMaterialNo.Text));
                    return;
                }
                // Only unsigned decimals such as 12.5 pass, so decimal.Parse below sees digits
                // with an optional point.
                if (!new Mtd().isFloat(txtMaterialWeight.Text))
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0819", "配方重量不是小数"));
                    txtMaterialWeight.Focus();
                    return;
                }
                FormulaEntryParamModel fe = new FormulaEntryParamModel();
                fe.MFormulaGUID = fm.GUID;
                fe.FormulaCode = fm.FormulaCode;
                fe.FormulaVersion = fm.FormulaVersion ?? string.Empty;
                fe.MaterialNo = cmbMaterialNo.SelectedValue.ToString();
                // The weight is typed in grams and divided by 1000; for example, 12.5 becomes
                // 0.0125.
                fe.MaterialWeight = decimal.Parse(txtMaterialWeight.Text.Trim()) / 1000;
                if (bm.IsExistFormulaEntry(fe))
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0053", "配方中有重复料号"));
                    return;
                }
                // The manual flag goes with the entry to the add call.
                bm.AddFormulaEntry(fe, manual);
                try
                {
                    //增加操作日志记录
                    global::FrmTemp.OperationLogModel o = new global::FrmTemp.OperationLogModel();
                    o.Operator = Mtd.UserName;
                    o.OperatingForm = "W1194";
                    o.OperatingType = "W1189";
                    o.OperatingObject = fe.MaterialNo;
                    o.OperatingTime = DateTime.Now;
                    List<global::FrmTemp.OperationLogModel> lo = new List<global::FrmTemp.OperationLogModel>();
                    lo.Add(new global::FrmTemp.OperationLogModel { Field = "W0030", NewValue = fe.FormulaCode });
                    lo.Add(new global::FrmTemp.OperationLogModel { Field = "W0003", NewValue = fe.MaterialNo });
                    // The log keeps the weight as typed, in grams, not the divided value.
                    lo.Add(new global::FrmTemp.OperationLogModel { Field = "W0037", NewValue = txtMaterialWeight.Text.Trim() });
                    new B_OperationLog().AddOperationLogs(lo, o);
                }
                catch (Exception et)
                {
                    Log.GetIns().WriteErrorLog(et, Log.LogType.ERROR);
                }
                // AfterAdd fires only after a successful add. If cbClose is unchecked the form
                // stays open and keeps the current material and weight.
                if (AfterAdd != null) AfterAdd();
                if (cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void InitializeComponent()
        {
            lblMaterialNo = new Label { Name = "lblMaterialNo", Text = "物料编号", TextAlign = ContentAlignment.MiddleRight, Bounds = new Rectangle(17, 20, 118, 18) };
            lblMaterialWeight = new Label { Name = "lblMaterialWeight", Text = "重量(g)", TextAlign = ContentAlignment.MiddleRight, Bounds = new Rectangle(17, 50, 118, 18) };
            cmbMaterialNo = new ComboBox { Name = "cmbMaterialNo", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(157, 18, 202, 21) };
            txtMaterialWeight = new TextBox { Name = "txtMaterialWeight", Bounds = new Rectangle(157, 48, 202, 21) };
            cbClose = new CheckBox { Name = "cbClose", Text = "保存并关闭", Checked = true, AutoSize = true, Location = new Point(36, 88) };
            btnSave = new Button { Name = "btnSave", Text = "保存(&S)", Bounds = new Rectangle(203, 84, 75, 23) };
            btnClose = new Button { Name = "btnClose", Text = "关闭(&C)", Bounds = new Rectangle(284, 84, 75, 23), DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { lblMaterialNo, cmbMaterialNo, lblMaterialWeight, txtMaterialWeight, cbClose, btnSave, btnClose });
            ClientSize = new Size(404, 130);
            MinimizeBox = false;
            Name = "frm_FormulaEntryAdd";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "配方明细新增";
            Load += frm_FormulaEntryAdd_Load;
        }
    }

    /// <summary>
    /// 配方明细新增手工磅原料: 未放入料桶的原料 (GetManualMaterials), 参数按手工磅写入
    /// </summary>
    public class frm_FormulaEntryAddManual : frm_FormulaEntryAdd
    {
        /// <summary>
        /// Passes true, so the hand-weighed material list is loaded and the manual flag reaches
        /// AddFormulaEntry.
        /// </summary>
        public frm_FormulaEntryAddManual(FormulaModel fm) : base(fm, true)
        {
            Name = "frm_FormulaEntryAddManual";
            Text = "新增手工磅原料";
        }
    }
}
