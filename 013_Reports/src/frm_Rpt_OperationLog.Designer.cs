namespace Reports
{
    partial class frm_Rpt_OperationLog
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPrint = new System.Windows.Forms.Button();
            this.cmbOperatingForm = new System.Windows.Forms.ComboBox();
            this.lblOperationContent = new System.Windows.Forms.Label();
            this.cmb1 = new System.Windows.Forms.ComboBox();
            this.cbUsers = new System.Windows.Forms.ComboBox();
            this.cbDateRange = new System.Windows.Forms.ComboBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.lblOperationTime = new System.Windows.Forms.Label();
            this.lblOperationTyppe = new System.Windows.Forms.Label();
            this.lblOperator = new System.Windows.Forms.Label();
            this.dgvOperationLog = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OperatingForm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OperatingType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OperatingObject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Field = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Operator = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OperatingTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOperationLog)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.cmbOperatingForm);
            this.panel1.Controls.Add(this.lblOperationContent);
            this.panel1.Controls.Add(this.cmb1);
            this.panel1.Controls.Add(this.cbUsers);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblOperationTime);
            this.panel1.Controls.Add(this.lblOperationTyppe);
            this.panel1.Controls.Add(this.lblOperator);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1429, 76);
            this.panel1.TabIndex = 19;
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(969, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 11;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // cmbOperatingForm
            // 
            this.cmbOperatingForm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperatingForm.FormattingEnabled = true;
            this.cmbOperatingForm.Location = new System.Drawing.Point(211, 6);
            this.cmbOperatingForm.Name = "cmbOperatingForm";
            this.cmbOperatingForm.Size = new System.Drawing.Size(103, 20);
            this.cmbOperatingForm.TabIndex = 9;
            this.cmbOperatingForm.SelectedIndexChanged += new System.EventHandler(this.cmbOperatingForm_SelectedIndexChanged);
            // 
            // lblOperationContent
            // 
            this.lblOperationContent.Location = new System.Drawing.Point(43, 5);
            this.lblOperationContent.Name = "lblOperationContent";
            this.lblOperationContent.Size = new System.Drawing.Size(162, 20);
            this.lblOperationContent.TabIndex = 8;
            this.lblOperationContent.Text = "操作内容";
            this.lblOperationContent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmb1
            // 
            this.cmb1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb1.FormattingEnabled = true;
            this.cmb1.Location = new System.Drawing.Point(485, 5);
            this.cmb1.Name = "cmb1";
            this.cmb1.Size = new System.Drawing.Size(103, 20);
            this.cmb1.TabIndex = 7;
            this.cmb1.SelectedIndexChanged += new System.EventHandler(this.cmb1_SelectedIndexChanged);
            // 
            // cbUsers
            // 
            this.cbUsers.FormattingEnabled = true;
            this.cbUsers.Location = new System.Drawing.Point(748, 6);
            this.cbUsers.Name = "cbUsers";
            this.cbUsers.Size = new System.Drawing.Size(103, 20);
            this.cbUsers.TabIndex = 6;
            this.cbUsers.SelectedIndexChanged += new System.EventHandler(this.cbUsers_SelectedIndexChanged);
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new System.Drawing.Point(212, 40);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new System.Drawing.Size(103, 20);
            this.cbDateRange.TabIndex = 3;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(877, 4);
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
            this.dtpTo.Location = new System.Drawing.Point(497, 40);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(147, 21);
            this.dtpTo.TabIndex = 2;
            this.dtpTo.TabStop = false;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(327, 40);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            this.dtpFrom.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(480, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // lblOperationTime
            // 
            this.lblOperationTime.Location = new System.Drawing.Point(43, 39);
            this.lblOperationTime.Name = "lblOperationTime";
            this.lblOperationTime.Size = new System.Drawing.Size(160, 21);
            this.lblOperationTime.TabIndex = 0;
            this.lblOperationTime.Text = "操作时间";
            this.lblOperationTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblOperationTyppe
            // 
            this.lblOperationTyppe.Location = new System.Drawing.Point(331, 6);
            this.lblOperationTyppe.Name = "lblOperationTyppe";
            this.lblOperationTyppe.Size = new System.Drawing.Size(148, 20);
            this.lblOperationTyppe.TabIndex = 0;
            this.lblOperationTyppe.Text = "操作功能";
            this.lblOperationTyppe.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblOperator
            // 
            this.lblOperator.Location = new System.Drawing.Point(596, 7);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(146, 20);
            this.lblOperator.TabIndex = 0;
            this.lblOperator.Text = "操作人员";
            this.lblOperator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dgvOperationLog
            // 
            this.dgvOperationLog.AllowUserToAddRows = false;
            this.dgvOperationLog.AllowUserToDeleteRows = false;
            this.dgvOperationLog.AllowUserToResizeRows = false;
            this.dgvOperationLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvOperationLog.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvOperationLog.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvOperationLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvOperationLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOperationLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.OperatingForm,
            this.OperatingType,
            this.OperatingObject,
            this.Field,
            this.Operator,
            this.OperatingTime});
            this.dgvOperationLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOperationLog.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvOperationLog.Location = new System.Drawing.Point(0, 76);
            this.dgvOperationLog.Name = "dgvOperationLog";
            this.dgvOperationLog.ReadOnly = true;
            this.dgvOperationLog.RowHeadersVisible = false;
            this.dgvOperationLog.RowTemplate.Height = 23;
            this.dgvOperationLog.Size = new System.Drawing.Size(1429, 646);
            this.dgvOperationLog.StandardTab = true;
            this.dgvOperationLog.TabIndex = 20;
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            this.id.Width = 23;
            // 
            // OperatingForm
            // 
            this.OperatingForm.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.OperatingForm.DataPropertyName = "OperatingForm";
            this.OperatingForm.HeaderText = "操作内容";
            this.OperatingForm.Name = "OperatingForm";
            this.OperatingForm.ReadOnly = true;
            this.OperatingForm.Width = 150;
            // 
            // OperatingType
            // 
            this.OperatingType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.OperatingType.DataPropertyName = "OperatingType";
            this.OperatingType.HeaderText = "操作功能";
            this.OperatingType.Name = "OperatingType";
            this.OperatingType.ReadOnly = true;
            this.OperatingType.Width = 150;
            // 
            // OperatingObject
            // 
            this.OperatingObject.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.OperatingObject.DataPropertyName = "OperatingObject";
            this.OperatingObject.HeaderText = "操作内容";
            this.OperatingObject.Name = "OperatingObject";
            this.OperatingObject.ReadOnly = true;
            this.OperatingObject.Visible = false;
            this.OperatingObject.Width = 150;
            // 
            // Field
            // 
            this.Field.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Field.DataPropertyName = "Field";
            dataGridViewCellStyle2.Format = "0.00";
            dataGridViewCellStyle2.NullValue = null;
            this.Field.DefaultCellStyle = dataGridViewCellStyle2;
            this.Field.HeaderText = "内容详细";
            this.Field.Name = "Field";
            this.Field.ReadOnly = true;
            this.Field.Width = 800;
            // 
            // Operator
            // 
            this.Operator.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Operator.DataPropertyName = "Operator";
            this.Operator.HeaderText = "操作人员";
            this.Operator.Name = "Operator";
            this.Operator.ReadOnly = true;
            this.Operator.Width = 150;
            // 
            // OperatingTime
            // 
            this.OperatingTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.OperatingTime.DataPropertyName = "OperatingTime";
            this.OperatingTime.HeaderText = "操作时间";
            this.OperatingTime.Name = "OperatingTime";
            this.OperatingTime.ReadOnly = true;
            this.OperatingTime.Width = 150;
            // 
            // frm_Rpt_OperationLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1429, 722);
            this.Controls.Add(this.dgvOperationLog);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "frm_Rpt_OperationLog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "操作日志查询";
            this.Load += new System.EventHandler(this.frm_Rpt_OperationLog_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOperationLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbOperatingForm;
        private System.Windows.Forms.Label lblOperationContent;
        private System.Windows.Forms.ComboBox cmb1;
        private System.Windows.Forms.ComboBox cbUsers;
        private System.Windows.Forms.ComboBox cbDateRange;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblOperationTime;
        private System.Windows.Forms.Label lblOperationTyppe;
        private System.Windows.Forms.Label lblOperator;
        private System.Windows.Forms.DataGridView dgvOperationLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperatingForm;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperatingType;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperatingObject;
        private System.Windows.Forms.DataGridViewTextBoxColumn Field;
        private System.Windows.Forms.DataGridViewTextBoxColumn Operator;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperatingTime;
        private System.Windows.Forms.Button btnPrint;
    }
}
