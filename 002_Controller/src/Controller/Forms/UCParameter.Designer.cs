namespace Controller.Forms
{
    partial class UCParameter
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
            System.Windows.Forms.DataGridViewCellStyle ioValueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvParameter = new System.Windows.Forms.DataGridView();
            this.ClientHandle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameter)).BeginInit();
            this.Defaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvParameter
            // 
            this.dgvParameter.AllowUserToAddRows = false;
            this.dgvParameter.AllowUserToDeleteRows = false;
            this.dgvParameter.AllowUserToResizeRows = false;
            this.dgvParameter.BackgroundColor = System.Drawing.Color.White;
            this.dgvParameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle,
            this.Description,
            this.IOValue});
            this.dgvParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvParameter.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvParameter.Location = new System.Drawing.Point(0, 0);
            this.dgvParameter.Name = "dgvParameter";
            this.dgvParameter.RowTemplate.Height = 23;
            this.dgvParameter.Size = new System.Drawing.Size(600, 674);
            this.dgvParameter.TabIndex = 2;
            this.dgvParameter.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvParameter_DataError);
            this.dgvParameter.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle
            // 
            this.ClientHandle.DataPropertyName = "ClientHandle";
            this.ClientHandle.Frozen = true;
            this.ClientHandle.HeaderText = "ClientHandle";
            this.ClientHandle.Name = "ClientHandle";
            this.ClientHandle.Visible = false;
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Description.DataPropertyName = "Description";
            this.Description.FillWeight = 200F;
            this.Description.Frozen = true;
            this.Description.HeaderText = "参数名称";
            this.Description.MinimumWidth = 200;
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Description.Width = 200;
            // 
            // IOValue
            // 
            this.IOValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.IOValue.DataPropertyName = "Value";
            ioValueCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue.DefaultCellStyle = ioValueCellStyle;
            this.IOValue.Frozen = true;
            this.IOValue.HeaderText = "参数值";
            this.IOValue.MinimumWidth = 100;
            this.IOValue.Name = "IOValue";
            this.IOValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Defaults
            // 
            this.Defaults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.Defaults.Name = "cms1";
            this.Defaults.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // UCParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.Defaults;
            this.Controls.Add(this.dgvParameter);
            this.Name = "UCParameter";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameter)).EndInit();
            this.Defaults.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientHandle;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOValue;
        protected System.Windows.Forms.ContextMenuStrip Defaults;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
    }
}
