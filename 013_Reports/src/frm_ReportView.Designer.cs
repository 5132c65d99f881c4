namespace Reports
{
    partial class frm_ReportView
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbReportNames = new System.Windows.Forms.ComboBox();
            this.lblReportName = new System.Windows.Forms.Label();
            this.dgvReportColumnVisible = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportColumnVisible)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbReportNames);
            this.panel1.Controls.Add(this.lblReportName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(513, 44);
            this.panel1.TabIndex = 1;
            // 
            // cmbReportNames
            // 
            this.cmbReportNames.DropDownHeight = 200;
            this.cmbReportNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReportNames.FormattingEnabled = true;
            this.cmbReportNames.IntegralHeight = false;
            this.cmbReportNames.Location = new System.Drawing.Point(141, 10);
            this.cmbReportNames.Name = "cmbReportNames";
            this.cmbReportNames.Size = new System.Drawing.Size(278, 20);
            this.cmbReportNames.TabIndex = 1;
            this.cmbReportNames.SelectedIndexChanged += new System.EventHandler(this.cmbReportNames_SelectedIndexChanged);
            // 
            // lblReportName
            // 
            this.lblReportName.Location = new System.Drawing.Point(12, 9);
            this.lblReportName.Name = "lblReportName";
            this.lblReportName.Size = new System.Drawing.Size(123, 23);
            this.lblReportName.TabIndex = 0;
            this.lblReportName.Text = "报表选择:";
            this.lblReportName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dgvReportColumnVisible
            // 
            this.dgvReportColumnVisible.AllowUserToAddRows = false;
            this.dgvReportColumnVisible.AllowUserToDeleteRows = false;
            this.dgvReportColumnVisible.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvReportColumnVisible.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvReportColumnVisible.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvReportColumnVisible.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnCaption,
            this.ColumnVisible});
            this.dgvReportColumnVisible.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvReportColumnVisible.Location = new System.Drawing.Point(0, 44);
            this.dgvReportColumnVisible.Name = "dgvReportColumnVisible";
            this.dgvReportColumnVisible.ReadOnly = true;
            this.dgvReportColumnVisible.RowHeadersVisible = false;
            this.dgvReportColumnVisible.RowTemplate.Height = 23;
            this.dgvReportColumnVisible.Size = new System.Drawing.Size(513, 603);
            this.dgvReportColumnVisible.TabIndex = 2;
            this.dgvReportColumnVisible.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvReportColumnVisible_CellClick);
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "ColumnName";
            this.ColumnName.HeaderText = "ColumnName";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            this.ColumnName.Visible = false;
            // 
            // ColumnCaption
            // 
            this.ColumnCaption.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnCaption.DataPropertyName = "ColumnCaption";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnCaption.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnCaption.HeaderText = "列名";
            this.ColumnCaption.MinimumWidth = 300;
            this.ColumnCaption.Name = "ColumnCaption";
            this.ColumnCaption.ReadOnly = true;
            // 
            // ColumnVisible
            // 
            this.ColumnVisible.DataPropertyName = "Visible";
            this.ColumnVisible.HeaderText = "列名可见";
            this.ColumnVisible.MinimumWidth = 200;
            this.ColumnVisible.Name = "ColumnVisible";
            this.ColumnVisible.ReadOnly = true;
            this.ColumnVisible.Width = 200;
            // 
            // frm_ReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 647);
            this.Controls.Add(this.dgvReportColumnVisible);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "frm_ReportView";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "报表列名配置";
            this.Load += new System.EventHandler(this.frm_ReportView_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportColumnVisible)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbReportNames;
        private System.Windows.Forms.Label lblReportName;
        private System.Windows.Forms.DataGridView dgvReportColumnVisible;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCaption;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnVisible;
    }
}
