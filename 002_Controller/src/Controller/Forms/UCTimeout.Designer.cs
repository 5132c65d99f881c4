namespace Controller.Forms
{
    partial class UCTimeout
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle valueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvTimeout = new System.Windows.Forms.DataGridView();
            this.ClientHandle4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DecimalDigit4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuSave = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDefaults = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeout)).BeginInit();
            this.contextMenuSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvTimeout
            // 
            this.dgvTimeout.AllowUserToAddRows = false;
            this.dgvTimeout.AllowUserToDeleteRows = false;
            this.dgvTimeout.AllowUserToResizeRows = false;
            this.dgvTimeout.BackgroundColor = System.Drawing.Color.White;
            this.dgvTimeout.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTimeout.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle4,
            this.Description4,
            this.DecimalDigit4,
            this.Value4});
            this.dgvTimeout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTimeout.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvTimeout.Location = new System.Drawing.Point(0, 0);
            this.dgvTimeout.Name = "dgvTimeout";
            this.dgvTimeout.RowTemplate.Height = 23;
            this.dgvTimeout.Size = new System.Drawing.Size(600, 674);
            this.dgvTimeout.TabIndex = 2;
            this.dgvTimeout.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvTimeout_DataError);
            this.dgvTimeout.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle4
            // 
            this.ClientHandle4.DataPropertyName = "ClientHandle";
            this.ClientHandle4.Frozen = true;
            this.ClientHandle4.HeaderText = "ClientHandle";
            this.ClientHandle4.Name = "ClientHandle4";
            this.ClientHandle4.Visible = false;
            // 
            // Description4
            // 
            this.Description4.DataPropertyName = "Description";
            this.Description4.Frozen = true;
            this.Description4.HeaderText = "参数名称";
            this.Description4.MinimumWidth = 200;
            this.Description4.Name = "Description4";
            this.Description4.ReadOnly = true;
            this.Description4.Width = 200;
            // 
            // DecimalDigit4
            // 
            this.DecimalDigit4.DataPropertyName = "DecimalDigit";
            this.DecimalDigit4.Frozen = true;
            this.DecimalDigit4.HeaderText = "小数位数";
            this.DecimalDigit4.Name = "DecimalDigit4";
            this.DecimalDigit4.ReadOnly = true;
            this.DecimalDigit4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Value4
            // 
            this.Value4.DataPropertyName = "Value";
            valueCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.Value4.DefaultCellStyle = valueCellStyle;
            this.Value4.Frozen = true;
            this.Value4.HeaderText = "参数值";
            this.Value4.MinimumWidth = 100;
            this.Value4.Name = "Value4";
            // 
            // contextMenuSave
            // 
            this.contextMenuSave.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave2,
            this.tsmiDefaults});
            this.contextMenuSave.Name = "cms1";
            this.contextMenuSave.Size = new System.Drawing.Size(157, 48);
            // 
            // tsmiSave2
            // 
            this.tsmiSave2.Name = "tsmiSave2";
            this.tsmiSave2.Size = new System.Drawing.Size(156, 22);
            this.tsmiSave2.Text = "存档(&S)";
            this.tsmiSave2.Click += new System.EventHandler(this.tsmiSave2_Click);
            // 
            // tsmiDefaults
            // 
            this.tsmiDefaults.Name = "tsmiDefaults";
            this.tsmiDefaults.Size = new System.Drawing.Size(156, 22);
            this.tsmiDefaults.Text = "复归默认值(&M)";
            this.tsmiDefaults.Click += new System.EventHandler(this.tsmiDefaults_Click);
            // 
            // UCTimeout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuSave;
            this.Controls.Add(this.dgvTimeout);
            this.Name = "UCTimeout";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeout)).EndInit();
            this.contextMenuSave.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected System.Windows.Forms.DataGridView dgvTimeout;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientHandle4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description4;
        private System.Windows.Forms.DataGridViewTextBoxColumn DecimalDigit4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value4;
        protected System.Windows.Forms.ContextMenuStrip contextMenuSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave2;
        private System.Windows.Forms.ToolStripMenuItem tsmiDefaults;
    }
}
