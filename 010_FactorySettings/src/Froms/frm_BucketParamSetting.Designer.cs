namespace FactorySettings.Froms
{
    partial class frm_BucketParamSetting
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvScrewUse = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvScrewUse)).BeginInit();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvScrewUse
            // 
            this.dgvScrewUse.AllowUserToAddRows = false;
            this.dgvScrewUse.AllowUserToDeleteRows = false;
            this.dgvScrewUse.AllowUserToResizeRows = false;
            this.dgvScrewUse.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvScrewUse.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvScrewUse.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvScrewUse.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.BucketNo,
            this.pid,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance,
            this.UpdateTime});
            this.dgvScrewUse.ContextMenuStrip = this.cms1;
            this.dgvScrewUse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvScrewUse.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvScrewUse.Location = new System.Drawing.Point(0, 0);
            this.dgvScrewUse.Name = "dgvScrewUse";
            this.dgvScrewUse.RowTemplate.Height = 23;
            this.dgvScrewUse.Size = new System.Drawing.Size(817, 582);
            this.dgvScrewUse.TabIndex = 4;
            this.dgvScrewUse.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvScrewUse_DataError);
            this.dgvScrewUse.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvScrewUse_EditingControlShowing);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.Frozen = true;
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "ChannelNo";
            this.BucketNo.HeaderText = "磅桶桶号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            this.BucketNo.Width = 129;
            // 
            // pid
            // 
            this.pid.DataPropertyName = "pid";
            this.pid.HeaderText = "参数ID";
            this.pid.Name = "pid";
            this.pid.ReadOnly = true;
            this.pid.Visible = false;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle2.Format = "N1";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle2;
            this.Speed2.HeaderText = "二段速(g)";
            this.Speed2.Name = "Speed2";
            this.Speed2.Width = 129;
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle3.Format = "N1";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle3;
            this.Speed3.HeaderText = "三段速(g)";
            this.Speed3.Name = "Speed3";
            this.Speed3.Width = 129;
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle4.Format = "N1";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle4;
            this.Inching.HeaderText = "寸动(g)";
            this.Inching.Name = "Inching";
            this.Inching.Width = 129;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle5.Format = "N1";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle5;
            this.DropDiff.HeaderText = "落差(g)";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.Width = 129;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle6.Format = "N1";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle6;
            this.Tolerance.HeaderText = "超差(g)";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.Width = 129;
            // 
            // UpdateTime
            // 
            this.UpdateTime.DataPropertyName = "UpdateTime";
            dataGridViewCellStyle7.Format = "yyyy-MM-dd HH:mm:ss";
            this.UpdateTime.DefaultCellStyle = dataGridViewCellStyle7;
            this.UpdateTime.HeaderText = "修改时间";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.ReadOnly = true;
            this.UpdateTime.Visible = false;
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_BucketParamSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(817, 582);
            this.Controls.Add(this.dgvScrewUse);
            this.MinimizeBox = false;
            this.Name = "frm_BucketParamSetting";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶默认参数";
            this.Load += new System.EventHandler(this.frm_BucketParamSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvScrewUse)).EndInit();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.DataGridView dgvScrewUse;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn pid;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpdateTime;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
    }
}
