namespace Controller.Forms
{
    partial class frm_ManualMaterialParameter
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
            this.components = new System.ComponentModel.Container();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsSave = new System.Windows.Forms.ToolStripMenuItem();
            this.dgvBucket = new System.Windows.Forms.DataGridView();
            this.TankName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HighFrequency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LowFrequency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).BeginInit();
            this.SuspendLayout();
            // 
            // cms
            // 
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsSave});
            this.cms.Name = "cms";
            this.cms.Size = new System.Drawing.Size(101, 26);
            // 
            // cmsSave
            // 
            this.cmsSave.Name = "cmsSave";
            this.cmsSave.Size = new System.Drawing.Size(100, 22);
            this.cmsSave.Text = "存档";
            this.cmsSave.Click += new System.EventHandler(this.cmsSave_Click);
            // 
            // dgvBucket
            // 
            this.dgvBucket.AllowUserToAddRows = false;
            this.dgvBucket.AllowUserToDeleteRows = false;
            this.dgvBucket.BackgroundColor = System.Drawing.Color.White;
            this.dgvBucket.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBucket.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TankName,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.HighFrequency,
            this.LowFrequency});
            this.dgvBucket.ContextMenuStrip = this.cms;
            this.dgvBucket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBucket.Location = new System.Drawing.Point(0, 0);
            this.dgvBucket.Name = "dgvBucket";
            this.dgvBucket.RowTemplate.Height = 23;
            this.dgvBucket.Size = new System.Drawing.Size(923, 706);
            this.dgvBucket.TabIndex = 1;
            this.dgvBucket.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvBucket_DataError);
            this.dgvBucket.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // TankName
            // 
            this.TankName.DataPropertyName = "TankName";
            this.TankName.HeaderText = "桶号";
            this.TankName.Name = "TankName";
            this.TankName.ReadOnly = true;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            this.Speed3.HeaderText = "三段速";
            this.Speed3.Name = "Speed3";
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            this.Inching.HeaderText = "寸动";
            this.Inching.Name = "Inching";
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            // 
            // HighFrequency
            // 
            this.HighFrequency.DataPropertyName = "HighFrequency";
            this.HighFrequency.HeaderText = "最高频率";
            this.HighFrequency.Name = "HighFrequency";
            // 
            // LowFrequency
            // 
            this.LowFrequency.DataPropertyName = "LowFrequency";
            this.LowFrequency.HeaderText = "最低频率";
            this.LowFrequency.Name = "LowFrequency";
            // 
            // frm_ManualMaterialParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(923, 706);
            this.Controls.Add(this.dgvBucket);
            this.MinimizeBox = false;
            this.Name = "frm_ManualMaterialParameter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶手动计量参数";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frm_ManualMaterialParameter_FormClosed);
            this.Load += new System.EventHandler(this.frm_ManualMaterialParameter_Load);
            this.cms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvBucket;
        private System.Windows.Forms.DataGridViewTextBoxColumn TankName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn HighFrequency;
        private System.Windows.Forms.DataGridViewTextBoxColumn LowFrequency;
        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.ToolStripMenuItem cmsSave;
    }
}
