namespace Controller.Forms
{
    partial class UCOther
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvOther = new System.Windows.Forms.DataGridView();
            this.ClientHandle5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DecimalDigit5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuSave = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDefaults = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOther)).BeginInit();
            this.contextMenuSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvOther
            // 
            this.dgvOther.AllowUserToAddRows = false;
            this.dgvOther.AllowUserToDeleteRows = false;
            this.dgvOther.AllowUserToResizeRows = false;
            this.dgvOther.BackgroundColor = System.Drawing.Color.White;
            this.dgvOther.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOther.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle5,
            this.Description5,
            this.DecimalDigit5,
            this.Value5});
            this.dgvOther.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOther.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvOther.Location = new System.Drawing.Point(0, 0);
            this.dgvOther.Name = "dgvOther";
            this.dgvOther.RowTemplate.Height = 23;
            this.dgvOther.Size = new System.Drawing.Size(600, 674);
            this.dgvOther.TabIndex = 3;
            this.dgvOther.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvOther_DataError);
            this.dgvOther.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle5
            // 
            this.ClientHandle5.DataPropertyName = "ClientHandle";
            this.ClientHandle5.Frozen = true;
            this.ClientHandle5.HeaderText = "ClientHandle";
            this.ClientHandle5.Name = "ClientHandle5";
            this.ClientHandle5.Visible = false;
            // 
            // Description5
            // 
            this.Description5.DataPropertyName = "Description";
            this.Description5.Frozen = true;
            this.Description5.HeaderText = "参数名称";
            this.Description5.MinimumWidth = 200;
            this.Description5.Name = "Description5";
            this.Description5.ReadOnly = true;
            this.Description5.Width = 200;
            // 
            // DecimalDigit5
            // 
            this.DecimalDigit5.DataPropertyName = "DecimalDigit";
            this.DecimalDigit5.Frozen = true;
            this.DecimalDigit5.HeaderText = "小数位数";
            this.DecimalDigit5.Name = "DecimalDigit5";
            this.DecimalDigit5.ReadOnly = true;
            this.DecimalDigit5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Value5
            // 
            this.Value5.DataPropertyName = "Value";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.Value5.DefaultCellStyle = dataGridViewCellStyle1;
            this.Value5.Frozen = true;
            this.Value5.HeaderText = "参数值";
            this.Value5.MinimumWidth = 100;
            this.Value5.Name = "Value5";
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
            // UCOther
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuSave;
            this.Controls.Add(this.dgvOther);
            this.Name = "UCOther";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvOther)).EndInit();
            this.contextMenuSave.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected System.Windows.Forms.DataGridView dgvOther;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientHandle5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description5;
        private System.Windows.Forms.DataGridViewTextBoxColumn DecimalDigit5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value5;
        protected System.Windows.Forms.ContextMenuStrip contextMenuSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave2;
        private System.Windows.Forms.ToolStripMenuItem tsmiDefaults;
    }
}
