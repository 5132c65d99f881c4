namespace Reports
{
    partial class frm_Rpt_WeighingRecord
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPrint = new System.Windows.Forms.Button();
            this.lblShiftEntry = new System.Windows.Forms.Label();
            this.cmbShiftEntry = new System.Windows.Forms.ComboBox();
            this.cbDateRange = new System.Windows.Forms.ComboBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.txtWorkOrderNo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dgvWeighing = new System.Windows.Forms.DataGridView();
            this.WorkOrderNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Batch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WeighTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EPN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsCheckingError = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWeighing)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.lblShiftEntry);
            this.panel1.Controls.Add(this.cmbShiftEntry);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.txtFormulaCode);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1008, 77);
            this.panel1.TabIndex = 1;
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(883, 40);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 21;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // lblShiftEntry
            // 
            this.lblShiftEntry.Location = new System.Drawing.Point(573, 9);
            this.lblShiftEntry.Name = "lblShiftEntry";
            this.lblShiftEntry.Size = new System.Drawing.Size(95, 20);
            this.lblShiftEntry.TabIndex = 19;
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
            this.cbDateRange.Location = new System.Drawing.Point(113, 43);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new System.Drawing.Size(103, 20);
            this.cbDateRange.TabIndex = 3;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(791, 40);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 23);
            this.btnQuery.TabIndex = 4;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Location = new System.Drawing.Point(399, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(147, 21);
            this.dtpTo.TabIndex = 2;
            this.dtpTo.TabStop = false;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(229, 43);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            this.dtpFrom.TabStop = false;
            this.dtpFrom.ValueChanged += new System.EventHandler(this.dtpFrom_ValueChanged);
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Location = new System.Drawing.Point(386, 13);
            this.txtFormulaCode.MaxLength = 50;
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(160, 21);
            this.txtFormulaCode.TabIndex = 1;
            // 
            // txtWorkOrderNo
            // 
            this.txtWorkOrderNo.Location = new System.Drawing.Point(113, 13);
            this.txtWorkOrderNo.MaxLength = 20;
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.Size = new System.Drawing.Size(160, 21);
            this.txtWorkOrderNo.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(382, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "称量时间";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(283, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 20);
            this.label4.TabIndex = 0;
            this.label4.Text = "配方编号";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "工单编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dgvWeighing
            // 
            this.dgvWeighing.AllowUserToAddRows = false;
            this.dgvWeighing.AllowUserToDeleteRows = false;
            this.dgvWeighing.AllowUserToResizeRows = false;
            this.dgvWeighing.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvWeighing.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvWeighing.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvWeighing.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWeighing.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.WorkOrderNo,
            this.FormulaCode,
            this.Batch,
            this.WeighTime,
            this.EPN,
            this.IsCheckingError});
            this.dgvWeighing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWeighing.Location = new System.Drawing.Point(0, 77);
            this.dgvWeighing.Name = "dgvWeighing";
            this.dgvWeighing.ReadOnly = true;
            this.dgvWeighing.RowHeadersWidth = 60;
            this.dgvWeighing.RowTemplate.Height = 23;
            this.dgvWeighing.Size = new System.Drawing.Size(1008, 575);
            this.dgvWeighing.TabIndex = 2;
            this.dgvWeighing.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgvWeighing_RowStateChanged);
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.WorkOrderNo.DefaultCellStyle = dataGridViewCellStyle2;
            this.WorkOrderNo.HeaderText = "工单编号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 78;
            // 
            // FormulaCode
            // 
            this.FormulaCode.DataPropertyName = "FormulaCode";
            this.FormulaCode.HeaderText = "配方编号";
            this.FormulaCode.Name = "FormulaCode";
            this.FormulaCode.ReadOnly = true;
            this.FormulaCode.Width = 78;
            // 
            // Batch
            // 
            this.Batch.DataPropertyName = "Batch";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Batch.DefaultCellStyle = dataGridViewCellStyle3;
            this.Batch.HeaderText = "批次";
            this.Batch.Name = "Batch";
            this.Batch.ReadOnly = true;
            this.Batch.Width = 54;
            // 
            // WeighTime
            // 
            this.WeighTime.DataPropertyName = "WeighTime";
            this.WeighTime.HeaderText = "称量时间";
            this.WeighTime.Name = "WeighTime";
            this.WeighTime.ReadOnly = true;
            this.WeighTime.Width = 78;
            // 
            // EPN
            // 
            this.EPN.DataPropertyName = "EPN";
            this.EPN.HeaderText = "出错料号";
            this.EPN.Name = "EPN";
            this.EPN.ReadOnly = true;
            this.EPN.Visible = false;
            this.EPN.Width = 78;
            // 
            // IsCheckingError
            // 
            this.IsCheckingError.DataPropertyName = "IsCheckingError";
            this.IsCheckingError.HeaderText = "检重错误";
            this.IsCheckingError.Name = "IsCheckingError";
            this.IsCheckingError.ReadOnly = true;
            this.IsCheckingError.Width = 59;
            // 
            // frm_Rpt_WeighingRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 652);
            this.Controls.Add(this.dgvWeighing);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "frm_Rpt_WeighingRecord";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "称量记录查询";
            this.Load += new System.EventHandler(this.frm_Rpt_WeighingRecord_Load);
            this.Shown += new System.EventHandler(this.frm_Rpt_WeighingRecord_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWeighing)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblShiftEntry;
        private System.Windows.Forms.ComboBox cmbShiftEntry;
        private System.Windows.Forms.ComboBox cbDateRange;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.TextBox txtWorkOrderNo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvWeighing;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.DataGridViewTextBoxColumn WorkOrderNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn Batch;
        private System.Windows.Forms.DataGridViewTextBoxColumn WeighTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn EPN;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsCheckingError;
    }
}
