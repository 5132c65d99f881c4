namespace WorkOrders
{
    partial class frm_Test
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.工单管理ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.工单完工上报ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.数据对接日志查询ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.工单管理ToolStripMenuItem1,
            this.工单完工上报ToolStripMenuItem1,
            this.数据对接日志查询ToolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(490, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 工单管理ToolStripMenuItem1
            // 
            this.工单管理ToolStripMenuItem1.Name = "工单管理ToolStripMenuItem1";
            this.工单管理ToolStripMenuItem1.Size = new System.Drawing.Size(68, 21);
            this.工单管理ToolStripMenuItem1.Tag = "M010";
            this.工单管理ToolStripMenuItem1.Text = "工单管理";
            this.工单管理ToolStripMenuItem1.Click += new System.EventHandler(this.工单管理ToolStripMenuItem1_Click);
            // 
            // 工单完工上报ToolStripMenuItem1
            // 
            this.工单完工上报ToolStripMenuItem1.Name = "工单完工上报ToolStripMenuItem1";
            this.工单完工上报ToolStripMenuItem1.Size = new System.Drawing.Size(92, 21);
            this.工单完工上报ToolStripMenuItem1.Tag = "M011";
            this.工单完工上报ToolStripMenuItem1.Text = "工单完工上报";
            this.工单完工上报ToolStripMenuItem1.Click += new System.EventHandler(this.工单完工上报ToolStripMenuItem1_Click);
            // 
            // 数据对接日志查询ToolStripMenuItem1
            // 
            this.数据对接日志查询ToolStripMenuItem1.Name = "数据对接日志查询ToolStripMenuItem1";
            this.数据对接日志查询ToolStripMenuItem1.Size = new System.Drawing.Size(116, 21);
            this.数据对接日志查询ToolStripMenuItem1.Tag = "M044";
            this.数据对接日志查询ToolStripMenuItem1.Text = "数据对接日志查询";
            this.数据对接日志查询ToolStripMenuItem1.Click += new System.EventHandler(this.数据对接日志查询ToolStripMenuItem1_Click);
            // 
            // frm_Test
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 327);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frm_Test";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frm_Test";
            this.Load += new System.EventHandler(this.frm_Test_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 工单管理ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 工单完工上报ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 数据对接日志查询ToolStripMenuItem1;
    }
}
