namespace Reports
{
    partial class frm_Rpt_ErrorLog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPrint = new System.Windows.Forms.Button();
            this.lblShiftEntry = new System.Windows.Forms.Label();
            this.cmbShiftEntry = new System.Windows.Forms.ComboBox();
            this.cbDateRange = new System.Windows.Forms.ComboBox();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.btnQuery = new System.Windows.Forms.Button();
            this.cbErrorGroup = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dgvAlarmLog = new System.Windows.Forms.DataGridView();
            this.AlarmGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AlarmTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AlarmCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AlarmMsg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Notes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmLog)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.lblShiftEntry);
            this.panel1.Controls.Add(this.cmbShiftEntry);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.cbErrorGroup);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(961, 81);
            this.panel1.TabIndex = 1;
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(851, 39);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 22;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // lblShiftEntry
            // 
            this.lblShiftEntry.Location = new System.Drawing.Point(573, 9);
            this.lblShiftEntry.Name = "lblShiftEntry";
            this.lblShiftEntry.Size = new System.Drawing.Size(95, 20);
            this.lblShiftEntry.TabIndex = 20;
            this.lblShiftEntry.Text = "班别明细";
            this.lblShiftEntry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbShiftEntry
            // 
            this.cmbShiftEntry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShiftEntry.FormattingEnabled = true;
            this.cmbShiftEntry.Location = new System.Drawing.Point(575, 41);
            this.cmbShiftEntry.Name = "cmbShiftEntry";
            this.cmbShiftEntry.Size = new System.Drawing.Size(112, 20);
            this.cmbShiftEntry.TabIndex = 17;
            this.cmbShiftEntry.SelectedValueChanged += new System.EventHandler(this.cmbShiftEntry_SelectedValueChanged);
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new System.Drawing.Point(94, 44);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new System.Drawing.Size(103, 20);
            this.cbDateRange.TabIndex = 4;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Location = new System.Drawing.Point(373, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(147, 21);
            this.dtpTo.TabIndex = 2;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(203, 44);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            this.dtpFrom.ValueChanged += new System.EventHandler(this.dtpFrom_ValueChanged);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(770, 39);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 23);
            this.btnQuery.TabIndex = 3;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // cbErrorGroup
            // 
            this.cbErrorGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbErrorGroup.FormattingEnabled = true;
            this.cbErrorGroup.Location = new System.Drawing.Point(94, 14);
            this.cbErrorGroup.Name = "cbErrorGroup";
            this.cbErrorGroup.Size = new System.Drawing.Size(426, 20);
            this.cbErrorGroup.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(356, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "异常时间";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "异常类别";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dgvAlarmLog
            // 
            this.dgvAlarmLog.AllowUserToAddRows = false;
            this.dgvAlarmLog.AllowUserToDeleteRows = false;
            this.dgvAlarmLog.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAlarmLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAlarmLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAlarmLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AlarmGroup,
            this.AlarmTime,
            this.AlarmCode,
            this.AlarmMsg,
            this.Notes});
            this.dgvAlarmLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAlarmLog.Location = new System.Drawing.Point(0, 81);
            this.dgvAlarmLog.Name = "dgvAlarmLog";
            this.dgvAlarmLog.ReadOnly = true;
            this.dgvAlarmLog.RowHeadersWidth = 60;
            this.dgvAlarmLog.RowTemplate.Height = 23;
            this.dgvAlarmLog.Size = new System.Drawing.Size(961, 578);
            this.dgvAlarmLog.TabIndex = 2;
            this.dgvAlarmLog.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgvAlarmLog_RowStateChanged);
            // 
            // AlarmGroup
            // 
            this.AlarmGroup.DataPropertyName = "AlarmGroup";
            this.AlarmGroup.Frozen = true;
            this.AlarmGroup.HeaderText = "异常类别";
            this.AlarmGroup.Name = "AlarmGroup";
            this.AlarmGroup.ReadOnly = true;
            this.AlarmGroup.Width = 80;
            // 
            // AlarmTime
            // 
            this.AlarmTime.DataPropertyName = "AlarmTime";
            this.AlarmTime.Frozen = true;
            this.AlarmTime.HeaderText = "异常时间";
            this.AlarmTime.Name = "AlarmTime";
            this.AlarmTime.ReadOnly = true;
            this.AlarmTime.Width = 150;
            // 
            // AlarmCode
            // 
            this.AlarmCode.DataPropertyName = "AlarmCode";
            this.AlarmCode.Frozen = true;
            this.AlarmCode.HeaderText = "异常代码";
            this.AlarmCode.Name = "AlarmCode";
            this.AlarmCode.ReadOnly = true;
            this.AlarmCode.Width = 80;
            // 
            // AlarmMsg
            // 
            this.AlarmMsg.DataPropertyName = "AlarmMsg";
            this.AlarmMsg.Frozen = true;
            this.AlarmMsg.HeaderText = "异常内容";
            this.AlarmMsg.Name = "AlarmMsg";
            this.AlarmMsg.ReadOnly = true;
            this.AlarmMsg.Width = 450;
            // 
            // Notes
            // 
            this.Notes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Notes.DataPropertyName = "Notes";
            this.Notes.HeaderText = "备注";
            this.Notes.Name = "Notes";
            this.Notes.ReadOnly = true;
            // 
            // frm_Rpt_ErrorLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(961, 659);
            this.Controls.Add(this.dgvAlarmLog);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "frm_Rpt_ErrorLog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "异常记录查询";
            this.Load += new System.EventHandler(this.frm_Rpt_ErrorLog_Load);
            this.Shown += new System.EventHandler(this.frm_Rpt_ErrorLog_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblShiftEntry;
        private System.Windows.Forms.ComboBox cmbShiftEntry;
        private System.Windows.Forms.ComboBox cbDateRange;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.ComboBox cbErrorGroup;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvAlarmLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn AlarmGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn AlarmTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn AlarmCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn AlarmMsg;
        private System.Windows.Forms.DataGridViewTextBoxColumn Notes;
        private System.Windows.Forms.Button btnPrint;
    }
}
