/*
 * Moves one recipe, passed in as a FormulaModel, to another recipe group. On load it shows the
 * recipe code and fills two combo boxes from B_Formula.GetFormulaGroup(true): a disabled one that
 * shows the current group and an editable one for the new group. Saving sends only the code and
 * the chosen group to UpdataFormulaGroup and writes a history entry when the group differs. It
 * then raises EndCopyFormula with the recipe code, and it closes when the save-and-close box is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Formulas.BLL;
using Formulas.BLL.Forms;
using Formulas.Common;
using Formulas.Model;
using FilesOperation;
using FrmTemp;

namespace Formulas
{
    public class frm_FormulaGroupChange : FrmTemp
    {
        /// <summary>
        /// 当前配方
        /// </summary>
        private FormulaModel fm;

        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.Label lblFormulaCode;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Label lblNFormulaGroup;
        private System.Windows.Forms.ComboBox cmbNFormulaGroup;
        private System.Windows.Forms.ComboBox cmbFormulaGroup;
        private System.Windows.Forms.Label lblFormulaGroup;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public delegate void PopEventArgs(string s);
        /// <summary>
        /// Raised with the recipe code after every successful update, whether or not the history
        /// write worked.
        /// </summary>
        public event PopEventArgs EndCopyFormula;

        /// <summary>
        /// The model is kept as given and read on both load and save, so it must not be null; its
        /// FormulaCode identifies the recipe throughout.
        /// </summary>
        public frm_FormulaGroupChange( FormulaModel _fm)
        {
            InitializeComponent();
            fm = _fm;
        }

        private void frm_FormulaGroupChange_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();

                txtFormulaCode.Text = fm.FormulaCode;

                B_Formula bF = new B_Formula();
                // Each combo gets its own table, because binding both to one object would share a
                // binding position and choosing a new group would also move the current-group
                // display.
                cmbFormulaGroup.DataSource = bF.GetFormulaGroup(true);
                cmbFormulaGroup.ValueMember = "GroupNo";
                cmbFormulaGroup.DisplayMember = "GroupNo";
                // When the recipe has no group, the disabled combo keeps showing the first listed
                // group.
                if(!string.IsNullOrWhiteSpace(fm.FormulaGroupNo)) cmbFormulaGroup.SelectedValue = fm.FormulaGroupNo;

                cmbNFormulaGroup.DataSource = bF.GetFormulaGroup(true);
                cmbNFormulaGroup.ValueMember = "GroupNo";
                cmbNFormulaGroup.DisplayMember = "GroupNo";

            }
            catch (Exception ex)
            {
                // Load errors are shown but not written to the error log.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The fresh model carries only the code and the new group, so UpdataFormulaGroup
                // receives no other recipe fields.
                FormulaModel fm1 = new FormulaModel();
                fm1.FormulaCode = fm.FormulaCode;
                // With no groups listed, SelectedValue is null and ToString throws, so the outer
                // catch shows the message before anything is saved.
                fm1.FormulaGroupNo = cmbNFormulaGroup.SelectedValue.ToString();
                B_Formula bm = new B_Formula();
                bm.UpdataFormulaGroup(fm1);

                //日志记录
                try
                {
                    // The list always holds the recipe-code entry; the group entry is added only
                    // when the group changed.
                    List<OperationLogModel> list = new List<OperationLogModel>();
                    OperationLogModel model = new OperationLogModel();
                    model.Operator = Mtd.UserName;
                    model.OperatingForm = "W1193";
                    model.OperatingType = "W0816"; //修改
                    model.OperatingObject = fm.FormulaCode;
                    model.OperatingTime = DateTime.Now;
                    OperationLogModel model1 = new OperationLogModel();
                    model1.Field = "W0030";
                    model1.NewValue = fm.FormulaCode;
                    list.Add(model1);
                    // The old value comes from fm rather than from the disabled combo, so for a
                    // recipe without a group it is blank.
                    if (fm1.FormulaGroupNo != fm.FormulaGroupNo)
                    {
                        OperationLogModel model11 = new OperationLogModel();
                        model11.Field = "W0798";
                        // Blank values are recorded as the text "null"; OldValve is the model's
                        // own member name.
                        model11.OldValve = string.IsNullOrWhiteSpace(fm.FormulaGroupNo) ? "null" : fm.FormulaGroupNo;
                        model11.NewValue = string.IsNullOrWhiteSpace(fm1.FormulaGroupNo) ? "null" : fm1.FormulaGroupNo;
                        list.Add(model11);
                    }
                    // Example: moving from G1 to G2 gives two entries and a history write, while
                    // saving G1 over G1 leaves one entry and writes nothing.
                    if (list.Count > 1)
                        new B_OperationLog().AddOperationLogs(list, model);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
                }

                if (EndCopyFormula != null) EndCopyFormula(fm.FormulaCode);
                // Focus returns to the new-group combo so that another group can be chosen if the
                // dialog stays open.
                cmbNFormulaGroup.Focus();

                // cbClose starts checked, and setting DialogResult closes the modal dialog.
                if (cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so only base.Dispose does any
            // work here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.lblFormulaCode = new System.Windows.Forms.Label();
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.lblNFormulaGroup = new System.Windows.Forms.Label();
            this.cmbNFormulaGroup = new System.Windows.Forms.ComboBox();
            this.cmbFormulaGroup = new System.Windows.Forms.ComboBox();
            this.lblFormulaGroup = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtFormulaCode.Enabled = false;
            this.txtFormulaCode.Location = new System.Drawing.Point(164, 26);
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(211, 21);
            this.txtFormulaCode.TabIndex = 21;
            // 
            // lblFormulaCode
            // 
            this.lblFormulaCode.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblFormulaCode.Location = new System.Drawing.Point(12, 29);
            this.lblFormulaCode.Name = "lblFormulaCode";
            this.lblFormulaCode.Size = new System.Drawing.Size(141, 18);
            this.lblFormulaCode.TabIndex = 22;
            this.lblFormulaCode.Text = "配方编号";
            this.lblFormulaCode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbClose
            // 
            this.cbClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(56, 164);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 20;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // lblNFormulaGroup
            // 
            this.lblNFormulaGroup.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblNFormulaGroup.Location = new System.Drawing.Point(8, 98);
            this.lblNFormulaGroup.Name = "lblNFormulaGroup";
            this.lblNFormulaGroup.Size = new System.Drawing.Size(145, 18);
            this.lblNFormulaGroup.TabIndex = 19;
            this.lblNFormulaGroup.Text = "新配方分组";
            this.lblNFormulaGroup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmbNFormulaGroup
            // 
            this.cmbNFormulaGroup.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbNFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNFormulaGroup.FormattingEnabled = true;
            this.cmbNFormulaGroup.Location = new System.Drawing.Point(164, 98);
            this.cmbNFormulaGroup.Name = "cmbNFormulaGroup";
            this.cmbNFormulaGroup.Size = new System.Drawing.Size(211, 20);
            this.cmbNFormulaGroup.TabIndex = 18;
            // 
            // cmbFormulaGroup
            // 
            this.cmbFormulaGroup.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormulaGroup.Enabled = false;
            this.cmbFormulaGroup.FormattingEnabled = true;
            this.cmbFormulaGroup.Location = new System.Drawing.Point(164, 62);
            this.cmbFormulaGroup.Name = "cmbFormulaGroup";
            this.cmbFormulaGroup.Size = new System.Drawing.Size(211, 20);
            this.cmbFormulaGroup.TabIndex = 17;
            // 
            // lblFormulaGroup
            // 
            this.lblFormulaGroup.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblFormulaGroup.Location = new System.Drawing.Point(10, 62);
            this.lblFormulaGroup.Name = "lblFormulaGroup";
            this.lblFormulaGroup.Size = new System.Drawing.Size(143, 18);
            this.lblFormulaGroup.TabIndex = 16;
            this.lblFormulaGroup.Text = "配方分组";
            this.lblFormulaGroup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(300, 160);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 15;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(219, 160);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // frm_FormulaGroupChange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 201);
            this.Controls.Add(this.txtFormulaCode);
            this.Controls.Add(this.lblFormulaCode);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.lblNFormulaGroup);
            this.Controls.Add(this.cmbNFormulaGroup);
            this.Controls.Add(this.cmbFormulaGroup);
            this.Controls.Add(this.lblFormulaGroup);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.MinimizeBox = false;
            this.Name = "frm_FormulaGroupChange";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "配方分组修改";
            this.Load += new System.EventHandler(this.frm_FormulaGroupChange_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
