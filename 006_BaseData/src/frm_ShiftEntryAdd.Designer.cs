using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using BaseData.BLL;
namespace BaseData
{
    partial class frm_ShiftEntryAdd
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dtpStartTime = new System.Windows.Forms.DateTimePicker();
            this.chkIsMorrow = new System.Windows.Forms.CheckBox();
            this.cmbGroups = new System.Windows.Forms.ComboBox();
            this.lblGroups = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dtpEndTime = new System.Windows.Forms.DateTimePicker();
            this.txtShiftName = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblStartTime = new System.Windows.Forms.Label();
            this.lblShiftName = new System.Windows.Forms.Label();
            this.txtShiftNo = new System.Windows.Forms.TextBox();
            this.lblShiftNo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dtpStartTime
            // 
            this.dtpStartTime.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.dtpStartTime.CustomFormat = "HH:mm";
            this.dtpStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTime.Location = new System.Drawing.Point(187, 110);
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.ShowUpDown = true;
            this.dtpStartTime.Size = new System.Drawing.Size(87, 21);
            this.dtpStartTime.TabIndex = 24;
            this.dtpStartTime.Value = new System.DateTime(2017, 2, 17, 11, 23, 0, 0);
            // 
            // chkIsMorrow
            // 
            this.chkIsMorrow.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkIsMorrow.AutoSize = true;
            this.chkIsMorrow.Location = new System.Drawing.Point(116, 112);
            this.chkIsMorrow.Name = "chkIsMorrow";
            this.chkIsMorrow.Size = new System.Drawing.Size(48, 16);
            this.chkIsMorrow.TabIndex = 35;
            this.chkIsMorrow.Text = "次日";
            this.chkIsMorrow.UseVisualStyleBackColor = true;
            // 
            // cmbGroups
            // 
            this.cmbGroups.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGroups.FormattingEnabled = true;
            this.cmbGroups.Location = new System.Drawing.Point(115, 150);
            this.cmbGroups.Name = "cmbGroups";
            this.cmbGroups.Size = new System.Drawing.Size(285, 20);
            this.cmbGroups.TabIndex = 26;
            // 
            // lblGroups
            // 
            this.lblGroups.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblGroups.Location = new System.Drawing.Point(7, 150);
            this.lblGroups.Name = "lblGroups";
            this.lblGroups.Size = new System.Drawing.Size(102, 18);
            this.lblGroups.TabIndex = 34;
            this.lblGroups.Text = "组别编号";
            this.lblGroups.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.Location = new System.Drawing.Point(280, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(18, 18);
            this.label1.TabIndex = 33;
            this.label1.Text = "~";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtpEndTime
            // 
            this.dtpEndTime.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.dtpEndTime.CustomFormat = "HH:mm";
            this.dtpEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndTime.Location = new System.Drawing.Point(313, 110);
            this.dtpEndTime.Name = "dtpEndTime";
            this.dtpEndTime.ShowUpDown = true;
            this.dtpEndTime.Size = new System.Drawing.Size(87, 21);
            this.dtpEndTime.TabIndex = 25;
            this.dtpEndTime.Value = new System.DateTime(2017, 2, 17, 11, 23, 0, 0);
            // 
            // txtShiftName
            // 
            this.txtShiftName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtShiftName.Location = new System.Drawing.Point(115, 73);
            this.txtShiftName.MaxLength = 20;
            this.txtShiftName.Name = "txtShiftName";
            this.txtShiftName.Size = new System.Drawing.Size(285, 21);
            this.txtShiftName.TabIndex = 23;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(325, 187);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 32;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(244, 187);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 31;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblStartTime
            // 
            this.lblStartTime.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblStartTime.Location = new System.Drawing.Point(7, 112);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(102, 18);
            this.lblStartTime.TabIndex = 29;
            this.lblStartTime.Text = "班次时间";
            this.lblStartTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblShiftName
            // 
            this.lblShiftName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblShiftName.Location = new System.Drawing.Point(7, 73);
            this.lblShiftName.Name = "lblShiftName";
            this.lblShiftName.Size = new System.Drawing.Size(102, 18);
            this.lblShiftName.TabIndex = 28;
            this.lblShiftName.Text = "班次名称";
            this.lblShiftName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtShiftNo
            // 
            this.txtShiftNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtShiftNo.Enabled = false;
            this.txtShiftNo.Location = new System.Drawing.Point(115, 32);
            this.txtShiftNo.Name = "txtShiftNo";
            this.txtShiftNo.ReadOnly = true;
            this.txtShiftNo.Size = new System.Drawing.Size(285, 21);
            this.txtShiftNo.TabIndex = 30;
            this.txtShiftNo.TabStop = false;
            // 
            // lblShiftNo
            // 
            this.lblShiftNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblShiftNo.Location = new System.Drawing.Point(7, 32);
            this.lblShiftNo.Name = "lblShiftNo";
            this.lblShiftNo.Size = new System.Drawing.Size(102, 18);
            this.lblShiftNo.TabIndex = 27;
            this.lblShiftNo.Text = "班别编号";
            this.lblShiftNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frm_ShiftEntryAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 229);
            this.Controls.Add(this.dtpStartTime);
            this.Controls.Add(this.chkIsMorrow);
            this.Controls.Add(this.cmbGroups);
            this.Controls.Add(this.lblGroups);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dtpEndTime);
            this.Controls.Add(this.txtShiftName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.lblShiftName);
            this.Controls.Add(this.txtShiftNo);
            this.Controls.Add(this.lblShiftNo);
            this.MinimizeBox = false;
            this.Name = "frm_ShiftEntryAdd";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新增班别明细";
            this.Load += new System.EventHandler(this.frm_ShiftEntryAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DateTimePicker dtpStartTime;
        private System.Windows.Forms.CheckBox chkIsMorrow;
        private System.Windows.Forms.ComboBox cmbGroups;
        private System.Windows.Forms.Label lblGroups;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dtpEndTime;
        private System.Windows.Forms.TextBox txtShiftName;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblStartTime;
        private System.Windows.Forms.Label lblShiftName;
        private System.Windows.Forms.TextBox txtShiftNo;
        private System.Windows.Forms.Label lblShiftNo;
    }
}
