namespace Controller.Forms
{
    partial class UCVibrationOpen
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle valueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvVibrationOpen = new System.Windows.Forms.DataGridView();
            this.ClientHandle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.contextMenuSave = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiReset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVibrationOpen)).BeginInit();
            this.contextMenuSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvVibrationOpen
            // 
            this.dgvVibrationOpen.AllowUserToAddRows = false;
            this.dgvVibrationOpen.AllowUserToDeleteRows = false;
            this.dgvVibrationOpen.AllowUserToResizeRows = false;
            this.dgvVibrationOpen.BackgroundColor = System.Drawing.Color.White;
            this.dgvVibrationOpen.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVibrationOpen.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle,
            this.Description,
            this.Value});
            this.dgvVibrationOpen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvVibrationOpen.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvVibrationOpen.Location = new System.Drawing.Point(0, 0);
            this.dgvVibrationOpen.Name = "dgvVibrationOpen";
            this.dgvVibrationOpen.RowTemplate.Height = 23;
            this.dgvVibrationOpen.Size = new System.Drawing.Size(600, 674);
            this.dgvVibrationOpen.TabIndex = 1;
            this.dgvVibrationOpen.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvVibrationOpen_CellEndEdit);
            this.dgvVibrationOpen.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvVibrationOpen_DataError);
            this.dgvVibrationOpen.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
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
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Value.DataPropertyName = "Value";
            valueCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            valueCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            valueCellStyle.NullValue = false;
            this.Value.DefaultCellStyle = valueCellStyle;
            this.Value.Frozen = true;
            this.Value.HeaderText = "参数值";
            this.Value.MinimumWidth = 100;
            this.Value.Name = "Value";
            this.Value.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Value.CellTemplate = new StringCheckBoxCell();
            this.Value.CellTemplate.ValueType = typeof(string);
            // 
            // contextMenuSave
            // 
            this.contextMenuSave.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiReset,
            this.tsmiSave});
            this.contextMenuSave.Name = "cms1";
            this.contextMenuSave.Size = new System.Drawing.Size(151, 48);
            // 
            // tsmiReset
            // 
            this.tsmiReset.Name = "tsmiReset";
            this.tsmiReset.Size = new System.Drawing.Size(150, 22);
            this.tsmiReset.Tag = "SR";
            this.tsmiReset.Text = "复归设定值(&F)";
            this.tsmiReset.Click += new System.EventHandler(this.tsmiReset_Click);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(150, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // UCVibrationOpen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuSave;
            this.Controls.Add(this.dgvVibrationOpen);
            this.Name = "UCVibrationOpen";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvVibrationOpen)).EndInit();
            this.contextMenuSave.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvVibrationOpen;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientHandle;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Value;
        protected System.Windows.Forms.ContextMenuStrip contextMenuSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiReset;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
    }
}
