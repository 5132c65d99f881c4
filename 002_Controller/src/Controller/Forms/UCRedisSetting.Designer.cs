namespace Controller.Forms
{
    partial class UCRedisSetting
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnPLCConnection = new System.Windows.Forms.Button();
            this.btnPLCAddr = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgvPort = new System.Windows.Forms.DataGridView();
            this.IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Port = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PortTypName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceStaNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceLength = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmsPort = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSavePort = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTemple = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReTemple = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPort)).BeginInit();
            this.cmsPort.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnPLCConnection);
            this.groupBox2.Controls.Add(this.btnPLCAddr);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(594, 145);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "初始化点位";
            // 
            // btnPLCConnection
            // 
            this.btnPLCConnection.Location = new System.Drawing.Point(176, 37);
            this.btnPLCConnection.Name = "btnPLCConnection";
            this.btnPLCConnection.Size = new System.Drawing.Size(169, 26);
            this.btnPLCConnection.TabIndex = 0;
            this.btnPLCConnection.Text = "初始化连接";
            this.btnPLCConnection.UseVisualStyleBackColor = true;
            this.btnPLCConnection.Click += new System.EventHandler(this.btnPLCConnection_Click);
            // 
            // btnPLCAddr
            // 
            this.btnPLCAddr.Location = new System.Drawing.Point(176, 89);
            this.btnPLCAddr.Name = "btnPLCAddr";
            this.btnPLCAddr.Size = new System.Drawing.Size(169, 26);
            this.btnPLCAddr.TabIndex = 1;
            this.btnPLCAddr.Text = "初始化参数点位";
            this.btnPLCAddr.UseVisualStyleBackColor = true;
            this.btnPLCAddr.Click += new System.EventHandler(this.btnPLCAddr_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dgvPort);
            this.groupBox1.Location = new System.Drawing.Point(3, 154);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(590, 515);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "有人模块配置";
            // 
            // dgvPort
            // 
            this.dgvPort.AllowUserToAddRows = false;
            this.dgvPort.AllowUserToDeleteRows = false;
            this.dgvPort.BackgroundColor = System.Drawing.Color.White;
            this.dgvPort.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPort.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IP,
            this.Port,
            this.PortType,
            this.PortTypName,
            this.DeviceStaNum,
            this.DeviceLength});
            this.dgvPort.ContextMenuStrip = this.cmsPort;
            this.dgvPort.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPort.Location = new System.Drawing.Point(3, 17);
            this.dgvPort.Name = "dgvPort";
            this.dgvPort.RowTemplate.Height = 23;
            this.dgvPort.Size = new System.Drawing.Size(584, 495);
            this.dgvPort.TabIndex = 0;
            this.dgvPort.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPort_CellMouseDown);
            this.dgvPort.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvPort_DataError);
            this.dgvPort.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvPort_EditingControlShowing);
            // 
            // IP
            // 
            this.IP.DataPropertyName = "IP";
            this.IP.HeaderText = "IP地址";
            this.IP.Name = "IP";
            this.IP.ReadOnly = true;
            // 
            // Port
            // 
            this.Port.DataPropertyName = "Port";
            this.Port.HeaderText = "端口";
            this.Port.Name = "Port";
            this.Port.ReadOnly = true;
            // 
            // PortType
            // 
            this.PortType.DataPropertyName = "PortType";
            this.PortType.HeaderText = "类型";
            this.PortType.Name = "PortType";
            this.PortType.ReadOnly = true;
            this.PortType.Visible = false;
            // 
            // PortTypName
            // 
            this.PortTypName.DataPropertyName = "PortTypName";
            this.PortTypName.HeaderText = "类型";
            this.PortTypName.Name = "PortTypName";
            this.PortTypName.ReadOnly = true;
            // 
            // DeviceStaNum
            // 
            this.DeviceStaNum.DataPropertyName = "DeviceStaNum";
            this.DeviceStaNum.HeaderText = "起始站号";
            this.DeviceStaNum.Name = "DeviceStaNum";
            // 
            // DeviceLength
            // 
            this.DeviceLength.DataPropertyName = "DeviceLength";
            this.DeviceLength.HeaderText = "长度";
            this.DeviceLength.Name = "DeviceLength";
            // 
            // cmsPort
            // 
            this.cmsPort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiSavePort,
            this.tsmiDel,
            this.tsmiAddTemple,
            this.tsmiReTemple});
            this.cmsPort.Name = "cmsPort";
            this.cmsPort.Size = new System.Drawing.Size(149, 114);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new System.Drawing.Size(148, 22);
            this.tsmiAdd.Text = "新增";
            this.tsmiAdd.Click += new System.EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiSavePort
            // 
            this.tsmiSavePort.Name = "tsmiSavePort";
            this.tsmiSavePort.Size = new System.Drawing.Size(148, 22);
            this.tsmiSavePort.Text = "存档";
            this.tsmiSavePort.Click += new System.EventHandler(this.tsmiSavePort_Click);
            // 
            // tsmiDel
            // 
            this.tsmiDel.Name = "tsmiDel";
            this.tsmiDel.Size = new System.Drawing.Size(148, 22);
            this.tsmiDel.Text = "删除";
            this.tsmiDel.Click += new System.EventHandler(this.tsmiDel_Click);
            // 
            // tsmiAddTemple
            // 
            this.tsmiAddTemple.Name = "tsmiAddTemple";
            this.tsmiAddTemple.Size = new System.Drawing.Size(148, 22);
            this.tsmiAddTemple.Text = "模板数据添加";
            this.tsmiAddTemple.Click += new System.EventHandler(this.tsmiAddTemple_Click);
            // 
            // tsmiReTemple
            // 
            this.tsmiReTemple.Name = "tsmiReTemple";
            this.tsmiReTemple.Size = new System.Drawing.Size(148, 22);
            this.tsmiReTemple.Text = "模板数据复归";
            this.tsmiReTemple.Click += new System.EventHandler(this.tsmiReTemple_Click);
            // 
            // UCRedisSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "UCRedisSetting";
            this.Size = new System.Drawing.Size(606, 680);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPort)).EndInit();
            this.cmsPort.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnPLCConnection;
        private System.Windows.Forms.Button btnPLCAddr;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView dgvPort;
        private System.Windows.Forms.DataGridViewTextBoxColumn IP;
        private System.Windows.Forms.DataGridViewTextBoxColumn Port;
        private System.Windows.Forms.DataGridViewTextBoxColumn PortType;
        private System.Windows.Forms.DataGridViewTextBoxColumn PortTypName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceStaNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceLength;
        private System.Windows.Forms.ContextMenuStrip cmsPort;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmiSavePort;
        private System.Windows.Forms.ToolStripMenuItem tsmiDel;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTemple;
        private System.Windows.Forms.ToolStripMenuItem tsmiReTemple;
    }
}
