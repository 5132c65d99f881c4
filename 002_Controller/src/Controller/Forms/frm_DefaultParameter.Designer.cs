namespace Controller.Forms
{
    partial class frm_DefaultParameter
    {
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabTableNum;
        private System.Windows.Forms.TabPage tabBlankingParameter;
        private System.Windows.Forms.TabPage tabEmptyRun;
        private System.Windows.Forms.Panel ParameterPanel;
        private System.Windows.Forms.Panel BlankingParameterpanel;
        private System.Windows.Forms.Panel EmptyCheckBoxpanel;
        private System.Windows.Forms.TabPage tabPointData;
        private System.Windows.Forms.Panel InitPointDatapanel;
        private System.Windows.Forms.TabPage tabFeeding;
        private System.Windows.Forms.Panel FeedingCheckBoxpanel;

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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabTableNum = new System.Windows.Forms.TabPage();
            this.ParameterPanel = new System.Windows.Forms.Panel();
            this.tabBlankingParameter = new System.Windows.Forms.TabPage();
            this.BlankingParameterpanel = new System.Windows.Forms.Panel();
            this.tabPointData = new System.Windows.Forms.TabPage();
            this.InitPointDatapanel = new System.Windows.Forms.Panel();
            this.tabEmptyRun = new System.Windows.Forms.TabPage();
            this.EmptyCheckBoxpanel = new System.Windows.Forms.Panel();
            this.tabFeeding = new System.Windows.Forms.TabPage();
            this.FeedingCheckBoxpanel = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tabTableNum.SuspendLayout();
            this.tabBlankingParameter.SuspendLayout();
            this.tabPointData.SuspendLayout();
            this.tabEmptyRun.SuspendLayout();
            this.tabFeeding.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabTableNum);
            this.tabControl1.Controls.Add(this.tabBlankingParameter);
            this.tabControl1.Controls.Add(this.tabPointData);
            this.tabControl1.Controls.Add(this.tabEmptyRun);
            this.tabControl1.Controls.Add(this.tabFeeding);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(614, 706);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabTableNum
            // 
            this.tabTableNum.Controls.Add(this.ParameterPanel);
            this.tabTableNum.Location = new System.Drawing.Point(4, 22);
            this.tabTableNum.Name = "tabTableNum";
            this.tabTableNum.Padding = new System.Windows.Forms.Padding(3);
            this.tabTableNum.Size = new System.Drawing.Size(606, 680);
            this.tabTableNum.TabIndex = 0;
            this.tabTableNum.Text = "表头数量";
            this.tabTableNum.UseVisualStyleBackColor = true;
            // 
            // ParameterPanel
            // 
            this.ParameterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ParameterPanel.Location = new System.Drawing.Point(3, 3);
            this.ParameterPanel.Name = "ParameterPanel";
            this.ParameterPanel.Size = new System.Drawing.Size(600, 674);
            this.ParameterPanel.TabIndex = 0;
            // 
            // tabBlankingParameter
            // 
            this.tabBlankingParameter.Controls.Add(this.BlankingParameterpanel);
            this.tabBlankingParameter.Location = new System.Drawing.Point(4, 22);
            this.tabBlankingParameter.Name = "tabBlankingParameter";
            this.tabBlankingParameter.Padding = new System.Windows.Forms.Padding(3);
            this.tabBlankingParameter.Size = new System.Drawing.Size(606, 680);
            this.tabBlankingParameter.TabIndex = 1;
            this.tabBlankingParameter.Text = "磅桶传送型式";
            this.tabBlankingParameter.UseVisualStyleBackColor = true;
            // 
            // BlankingParameterpanel
            // 
            this.BlankingParameterpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BlankingParameterpanel.Location = new System.Drawing.Point(3, 3);
            this.BlankingParameterpanel.Name = "BlankingParameterpanel";
            this.BlankingParameterpanel.Size = new System.Drawing.Size(600, 674);
            this.BlankingParameterpanel.TabIndex = 0;
            // 
            // tabPointData
            // 
            this.tabPointData.Controls.Add(this.InitPointDatapanel);
            this.tabPointData.Location = new System.Drawing.Point(4, 22);
            this.tabPointData.Name = "tabPointData";
            this.tabPointData.Padding = new System.Windows.Forms.Padding(3);
            this.tabPointData.Size = new System.Drawing.Size(606, 680);
            this.tabPointData.TabIndex = 2;
            this.tabPointData.Text = "初始化点位数据";
            this.tabPointData.UseVisualStyleBackColor = true;
            // 
            // InitPointDatapanel
            // 
            this.InitPointDatapanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InitPointDatapanel.Location = new System.Drawing.Point(3, 3);
            this.InitPointDatapanel.Name = "InitPointDatapanel";
            this.InitPointDatapanel.Size = new System.Drawing.Size(600, 674);
            this.InitPointDatapanel.TabIndex = 0;
            // 
            // tabEmptyRun
            // 
            this.tabEmptyRun.Controls.Add(this.EmptyCheckBoxpanel);
            this.tabEmptyRun.Location = new System.Drawing.Point(4, 22);
            this.tabEmptyRun.Name = "tabEmptyRun";
            this.tabEmptyRun.Padding = new System.Windows.Forms.Padding(3);
            this.tabEmptyRun.Size = new System.Drawing.Size(606, 680);
            this.tabEmptyRun.TabIndex = 3;
            this.tabEmptyRun.Text = "空车试机";
            this.tabEmptyRun.UseVisualStyleBackColor = true;
            // 
            // EmptyCheckBoxpanel
            // 
            this.EmptyCheckBoxpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EmptyCheckBoxpanel.Location = new System.Drawing.Point(3, 3);
            this.EmptyCheckBoxpanel.Name = "EmptyCheckBoxpanel";
            this.EmptyCheckBoxpanel.Size = new System.Drawing.Size(600, 674);
            this.EmptyCheckBoxpanel.TabIndex = 0;
            // 
            // tabFeeding
            // 
            this.tabFeeding.Controls.Add(this.FeedingCheckBoxpanel);
            this.tabFeeding.Location = new System.Drawing.Point(4, 22);
            this.tabFeeding.Name = "tabFeeding";
            this.tabFeeding.Padding = new System.Windows.Forms.Padding(3);
            this.tabFeeding.Size = new System.Drawing.Size(606, 680);
            this.tabFeeding.TabIndex = 4;
            this.tabFeeding.Text = "入料防呆";
            this.tabFeeding.UseVisualStyleBackColor = true;
            // 
            // FeedingCheckBoxpanel
            // 
            this.FeedingCheckBoxpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FeedingCheckBoxpanel.Location = new System.Drawing.Point(3, 3);
            this.FeedingCheckBoxpanel.Name = "FeedingCheckBoxpanel";
            this.FeedingCheckBoxpanel.Size = new System.Drawing.Size(600, 674);
            this.FeedingCheckBoxpanel.TabIndex = 0;
            // 
            // frm_DefaultParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 706);
            this.Controls.Add(this.tabControl1);
            this.MinimizeBox = false;
            this.Name = "frm_DefaultParameter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统参数设定";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frm_DefaultParameter_FormClosed);
            this.Load += new System.EventHandler(this.DefaultParameter_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabTableNum.ResumeLayout(false);
            this.tabBlankingParameter.ResumeLayout(false);
            this.tabPointData.ResumeLayout(false);
            this.tabEmptyRun.ResumeLayout(false);
            this.tabFeeding.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
