/*
 * Modal dialog that adds one recipe group per save, keyed by the trimmed text of txtGroupNo.
 * Saving runs its checks in order: first the input must not be blank, then B_Formula must not
 * already report the group as existing. Only then does it add the group and write an operation
 * history entry. After each successful add it raises EndAddFormulaGroup so the caller can reload,
 * clears the text box, and closes only when the save-and-close box is checked; otherwise the user
 * can enter further groups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Formulas.BLL;
using Formulas.BLL.Forms;
using Formulas.Model;
using Formulas.Common;
using System.ComponentModel;
using System.Drawing;
using ComponentParts;
using FilesOperation;
using FrmTemp;
using System.ComponentModel.Composition;

namespace Formulas
{
    public class frm_FormulaGroupAdd : FrmTemp
    {
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtGroupNo;
        private System.Windows.Forms.Label lblGroupNo;

        /// <summary>
        /// Raised with no arguments after each successful add and before the text box is cleared;
        /// it stays null when no caller subscribed.
        /// </summary>
        public event PopEventArgs EndAddFormulaGroup;

        private B_Formula bm = new B_Formula();
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frm_FormulaGroupAdd()
        {
            InitializeComponent();
        }

        private void frm_FormulaGroupAdd_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only input counts as empty, and the prompt is built by inserting the
                // label text into the localized template.
                if (string.IsNullOrWhiteSpace(txtGroupNo.Text.Trim()))
                {
                    string ss = Mtd.GetWordByCode("W0801", "请输入{0}");
                    MessageBox.Show(string.Format(ss, lblGroupNo.Text));
                    txtGroupNo.Focus();
                    txtGroupNo.SelectAll();
                    return;
                }
                // The duplicate check and the insert both use the trimmed text, so " A1 " is
                // checked and stored as "A1".
                if (bm.isFormulaGroupExisting(txtGroupNo.Text.Trim()))
                {
                    string ss = Mtd.GetWordByCode("W0802", "该{0}已存在,无法重复增加!");
                    MessageBox.Show(string.Format(ss, lblGroupNo.Text));
                    txtGroupNo.Focus();
                    txtGroupNo.SelectAll();
                    return;
                }
                //新增
                bm.AddFormulaGroup(txtGroupNo.Text.Trim());

                #region 添加操作履历
                try
                {
                    List<OperationLogModel> list = new List<OperationLogModel>();
                    OperationLogModel model = new OperationLogModel();
                    model.Operator = Mtd.UserName;
                    model.OperatingForm = "W0796";
                    model.OperatingType = "W1189"; //新增
                    model.OperatingObject = txtGroupNo.Text.Trim();
                    model.OperatingTime = DateTime.Now;
                    model.Field = "W0797";
                    model.NewValue = txtGroupNo.Text.Trim();

                    // This local bm is the log service and hides the B_Formula field only inside
                    // this block.
                    B_OperationLog bm = new B_OperationLog();
                    bm.AddOperationLog(model);
                    #endregion
                }
                catch (Exception ex)
                {
                    // A failed history write is only logged; the new group stays saved and the
                    // caller is still notified.
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
                }

                if (EndAddFormulaGroup != null) EndAddFormulaGroup();
                txtGroupNo.Clear();

                // cbClose starts checked; setting DialogResult closes the modal dialog, while with
                // the box unchecked the dialog stays open for the next entry.
                if (cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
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
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtGroupNo = new System.Windows.Forms.TextBox();
            this.lblGroupNo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbClose
            // 
            this.cbClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(36, 112);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 20;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(284, 108);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 18;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(203, 108);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 17;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtGroupNo
            // 
            this.txtGroupNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtGroupNo.Location = new System.Drawing.Point(157, 42);
            this.txtGroupNo.Name = "txtGroupNo";
            this.txtGroupNo.Size = new System.Drawing.Size(202, 21);
            this.txtGroupNo.TabIndex = 16;
            // 
            // lblGroupNo
            // 
            this.lblGroupNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblGroupNo.Location = new System.Drawing.Point(17, 45);
            this.lblGroupNo.Name = "lblGroupNo";
            this.lblGroupNo.Size = new System.Drawing.Size(118, 18);
            this.lblGroupNo.TabIndex = 19;
            this.lblGroupNo.Text = "配方分组编号";
            this.lblGroupNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frm_FormulaGroupAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 167);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtGroupNo);
            this.Controls.Add(this.lblGroupNo);
            this.MinimizeBox = false;
            this.Name = "frm_FormulaGroupAdd";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配方分组新增";
            this.Load += new System.EventHandler(this.frm_FormulaGroupAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Parameterless signature for EndAddFormulaGroup, which lets the caller subscribe its bind
        /// method directly.
        /// </summary>
        public delegate void PopEventArgs();
    }
}
