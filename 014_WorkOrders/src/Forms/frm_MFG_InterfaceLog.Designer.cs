namespace WorkOrders.Forms
{
    partial class frm_MFG_InterfaceLog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabWriteData = new System.Windows.Forms.TabPage();
            this.dgvInterfaceLog = new System.Windows.Forms.DataGridView();
            this.IFCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IFParams = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IFState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Notes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbIFType = new System.Windows.Forms.ComboBox();
            this.cbDateRange = new System.Windows.Forms.ComboBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCreateTime = new System.Windows.Forms.Label();
            this.lblIFType = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabWriteData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInterfaceLog)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabWriteData);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1233, 649);
            this.tabControl1.TabIndex = 2;
            // 
            // tabWriteData
            // 
            this.tabWriteData.Controls.Add(this.dgvInterfaceLog);
            this.tabWriteData.Controls.Add(this.panel1);
            this.tabWriteData.Location = new System.Drawing.Point(4, 22);
            this.tabWriteData.Name = "tabWriteData";
            this.tabWriteData.Padding = new System.Windows.Forms.Padding(3);
            this.tabWriteData.Size = new System.Drawing.Size(1225, 623);
            this.tabWriteData.TabIndex = 3;
            this.tabWriteData.Text = "写入数据接口";
            this.tabWriteData.UseVisualStyleBackColor = true;
            // 
            // dgvInterfaceLog
            // 
            this.dgvInterfaceLog.AllowUserToAddRows = false;
            this.dgvInterfaceLog.AllowUserToDeleteRows = false;
            this.dgvInterfaceLog.AllowUserToResizeRows = false;
            this.dgvInterfaceLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvInterfaceLog.BackgroundColor = System.Drawing.Color.White;
            this.dgvInterfaceLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInterfaceLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IFCode,
            this.IFParams,
            this.IFState,
            this.Notes,
            this.CreateTime});
            this.dgvInterfaceLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInterfaceLog.Location = new System.Drawing.Point(3, 48);
            this.dgvInterfaceLog.MultiSelect = false;
            this.dgvInterfaceLog.Name = "dgvInterfaceLog";
            this.dgvInterfaceLog.ReadOnly = true;
            this.dgvInterfaceLog.RowHeadersWidth = 65;
            this.dgvInterfaceLog.RowTemplate.Height = 23;
            this.dgvInterfaceLog.Size = new System.Drawing.Size(1219, 572);
            this.dgvInterfaceLog.TabIndex = 5;
            // 
            // IFCode
            // 
            this.IFCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IFCode.DataPropertyName = "IFCode";
            this.IFCode.HeaderText = "接口类型";
            this.IFCode.Name = "IFCode";
            this.IFCode.ReadOnly = true;
            this.IFCode.Width = 150;
            // 
            // IFParams
            // 
            this.IFParams.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IFParams.DataPropertyName = "IFParams";
            this.IFParams.HeaderText = "接口参数";
            this.IFParams.Name = "IFParams";
            this.IFParams.ReadOnly = true;
            this.IFParams.Width = 400;
            // 
            // IFState
            // 
            this.IFState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IFState.DataPropertyName = "IFState";
            this.IFState.HeaderText = "接口状态";
            this.IFState.Name = "IFState";
            this.IFState.ReadOnly = true;
            this.IFState.Width = 150;
            // 
            // Notes
            // 
            this.Notes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Notes.DataPropertyName = "Notes";
            this.Notes.HeaderText = "备注";
            this.Notes.Name = "Notes";
            this.Notes.ReadOnly = true;
            this.Notes.Width = 300;
            // 
            // CreateTime
            // 
            this.CreateTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreateTime.DataPropertyName = "CreateTime";
            this.CreateTime.HeaderText = "创建时间";
            this.CreateTime.Name = "CreateTime";
            this.CreateTime.ReadOnly = true;
            this.CreateTime.Width = 130;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbIFType);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblCreateTime);
            this.panel1.Controls.Add(this.lblIFType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1219, 45);
            this.panel1.TabIndex = 4;
            // 
            // cmbIFType
            // 
            this.cmbIFType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIFType.FormattingEnabled = true;
            this.cmbIFType.Location = new System.Drawing.Point(117, 12);
            this.cmbIFType.Name = "cmbIFType";
            this.cmbIFType.Size = new System.Drawing.Size(134, 20);
            this.cmbIFType.TabIndex = 15;
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new System.Drawing.Point(373, 14);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new System.Drawing.Size(103, 20);
            this.cbDateRange.TabIndex = 2;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(881, 12);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 23);
            this.btnQuery.TabIndex = 3;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Location = new System.Drawing.Point(659, 12);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(147, 21);
            this.dtpTo.TabIndex = 13;
            this.dtpTo.TabStop = false;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(489, 12);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(147, 21);
            this.dtpFrom.TabIndex = 11;
            this.dtpFrom.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(642, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "-";
            // 
            // lblCreateTime
            // 
            this.lblCreateTime.Location = new System.Drawing.Point(273, 12);
            this.lblCreateTime.Name = "lblCreateTime";
            this.lblCreateTime.Size = new System.Drawing.Size(94, 21);
            this.lblCreateTime.TabIndex = 8;
            this.lblCreateTime.Text = "创建时间";
            this.lblCreateTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblIFType
            // 
            this.lblIFType.Location = new System.Drawing.Point(16, 11);
            this.lblIFType.Name = "lblIFType";
            this.lblIFType.Size = new System.Drawing.Size(95, 20);
            this.lblIFType.TabIndex = 10;
            this.lblIFType.Text = "接口类别";
            this.lblIFType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frm_MFG_InterfaceLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1233, 649);
            this.Controls.Add(this.tabControl1);
            this.MinimizeBox = false;
            this.Name = "frm_MFG_InterfaceLog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据对接日志查询";
            this.Load += new System.EventHandler(this.frm_MFG_InterfaceLog_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabWriteData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInterfaceLog)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabWriteData;
        private System.Windows.Forms.DataGridView dgvInterfaceLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn IFCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn IFParams;
        private System.Windows.Forms.DataGridViewTextBoxColumn IFState;
        private System.Windows.Forms.DataGridViewTextBoxColumn Notes;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreateTime;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbIFType;
        private System.Windows.Forms.ComboBox cbDateRange;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblCreateTime;
        private System.Windows.Forms.Label lblIFType;
    }
}
