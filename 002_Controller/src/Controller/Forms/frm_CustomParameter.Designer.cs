namespace Controller.Forms
{
    partial class frm_CustomParameter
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
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabVibrationOpen = new System.Windows.Forms.TabPage();
            this.VibrationOpenpanel = new System.Windows.Forms.Panel();
            this.tabVibrationOpenTime = new System.Windows.Forms.TabPage();
            this.VibrationOpenTimepanel = new System.Windows.Forms.Panel();
            this.tabVibrationCloseTime = new System.Windows.Forms.TabPage();
            this.VibrationCloseTimepanel = new System.Windows.Forms.Panel();
            this.tabTimeout = new System.Windows.Forms.TabPage();
            this.Timeoutpanel = new System.Windows.Forms.Panel();
            this.tabOther = new System.Windows.Forms.TabPage();
            this.Otherpanel = new System.Windows.Forms.Panel();
            this.tabBucketAlarm = new System.Windows.Forms.TabPage();
            this.BucketAlarmpanel = new System.Windows.Forms.Panel();
            this.tabControl.SuspendLayout();
            this.tabVibrationOpen.SuspendLayout();
            this.tabVibrationOpenTime.SuspendLayout();
            this.tabVibrationCloseTime.SuspendLayout();
            this.tabTimeout.SuspendLayout();
            this.tabOther.SuspendLayout();
            this.tabBucketAlarm.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabVibrationOpen);
            this.tabControl.Controls.Add(this.tabVibrationOpenTime);
            this.tabControl.Controls.Add(this.tabVibrationCloseTime);
            this.tabControl.Controls.Add(this.tabTimeout);
            this.tabControl.Controls.Add(this.tabBucketAlarm);
            this.tabControl.Controls.Add(this.tabOther);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(614, 706);
            this.tabControl.TabIndex = 3;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabVibrationOpen
            // 
            this.tabVibrationOpen.Controls.Add(this.VibrationOpenpanel);
            this.tabVibrationOpen.Location = new System.Drawing.Point(4, 22);
            this.tabVibrationOpen.Name = "tabVibrationOpen";
            this.tabVibrationOpen.Padding = new System.Windows.Forms.Padding(3);
            this.tabVibrationOpen.Size = new System.Drawing.Size(606, 680);
            this.tabVibrationOpen.TabIndex = 0;
            this.tabVibrationOpen.Text = "震动吹气启动";
            this.tabVibrationOpen.UseVisualStyleBackColor = true;
            // 
            // VibrationOpenpanel
            // 
            this.VibrationOpenpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VibrationOpenpanel.Location = new System.Drawing.Point(3, 3);
            this.VibrationOpenpanel.Name = "VibrationOpenpanel";
            this.VibrationOpenpanel.Size = new System.Drawing.Size(600, 674);
            this.VibrationOpenpanel.TabIndex = 0;
            // 
            // tabVibrationOpenTime
            // 
            this.tabVibrationOpenTime.Controls.Add(this.VibrationOpenTimepanel);
            this.tabVibrationOpenTime.Location = new System.Drawing.Point(4, 22);
            this.tabVibrationOpenTime.Name = "tabVibrationOpenTime";
            this.tabVibrationOpenTime.Padding = new System.Windows.Forms.Padding(3);
            this.tabVibrationOpenTime.Size = new System.Drawing.Size(606, 680);
            this.tabVibrationOpenTime.TabIndex = 1;
            this.tabVibrationOpenTime.Text = "震动吹气开时间";
            this.tabVibrationOpenTime.UseVisualStyleBackColor = true;
            // 
            // VibrationOpenTimepanel
            // 
            this.VibrationOpenTimepanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VibrationOpenTimepanel.Location = new System.Drawing.Point(3, 3);
            this.VibrationOpenTimepanel.Name = "VibrationOpenTimepanel";
            this.VibrationOpenTimepanel.Size = new System.Drawing.Size(600, 674);
            this.VibrationOpenTimepanel.TabIndex = 0;
            // 
            // tabVibrationCloseTime
            // 
            this.tabVibrationCloseTime.Controls.Add(this.VibrationCloseTimepanel);
            this.tabVibrationCloseTime.Location = new System.Drawing.Point(4, 22);
            this.tabVibrationCloseTime.Name = "tabVibrationCloseTime";
            this.tabVibrationCloseTime.Padding = new System.Windows.Forms.Padding(3);
            this.tabVibrationCloseTime.Size = new System.Drawing.Size(606, 680);
            this.tabVibrationCloseTime.TabIndex = 2;
            this.tabVibrationCloseTime.Text = "震动吹气关时间";
            this.tabVibrationCloseTime.UseVisualStyleBackColor = true;
            // 
            // VibrationCloseTimepanel
            // 
            this.VibrationCloseTimepanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VibrationCloseTimepanel.Location = new System.Drawing.Point(3, 3);
            this.VibrationCloseTimepanel.Name = "VibrationCloseTimepanel";
            this.VibrationCloseTimepanel.Size = new System.Drawing.Size(600, 674);
            this.VibrationCloseTimepanel.TabIndex = 0;
            // 
            // tabTimeout
            // 
            this.tabTimeout.Controls.Add(this.Timeoutpanel);
            this.tabTimeout.Location = new System.Drawing.Point(4, 22);
            this.tabTimeout.Name = "tabTimeout";
            this.tabTimeout.Padding = new System.Windows.Forms.Padding(3);
            this.tabTimeout.Size = new System.Drawing.Size(606, 680);
            this.tabTimeout.TabIndex = 3;
            this.tabTimeout.Text = "超时时间";
            this.tabTimeout.UseVisualStyleBackColor = true;
            // 
            // Timeoutpanel
            // 
            this.Timeoutpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Timeoutpanel.Location = new System.Drawing.Point(3, 3);
            this.Timeoutpanel.Name = "Timeoutpanel";
            this.Timeoutpanel.Size = new System.Drawing.Size(600, 674);
            this.Timeoutpanel.TabIndex = 0;
            // 
            // tabOther
            // 
            this.tabOther.Controls.Add(this.Otherpanel);
            this.tabOther.Location = new System.Drawing.Point(4, 22);
            this.tabOther.Name = "tabOther";
            this.tabOther.Padding = new System.Windows.Forms.Padding(3);
            this.tabOther.Size = new System.Drawing.Size(606, 680);
            this.tabOther.TabIndex = 4;
            this.tabOther.Text = "其它参数";
            this.tabOther.UseVisualStyleBackColor = true;
            // 
            // Otherpanel
            // 
            this.Otherpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Otherpanel.Location = new System.Drawing.Point(3, 3);
            this.Otherpanel.Name = "Otherpanel";
            this.Otherpanel.Size = new System.Drawing.Size(600, 674);
            this.Otherpanel.TabIndex = 0;
            // 
            // tabBucketAlarm
            // 
            this.tabBucketAlarm.Controls.Add(this.BucketAlarmpanel);
            this.tabBucketAlarm.Location = new System.Drawing.Point(4, 22);
            this.tabBucketAlarm.Name = "tabBucketAlarm";
            this.tabBucketAlarm.Padding = new System.Windows.Forms.Padding(3);
            this.tabBucketAlarm.Size = new System.Drawing.Size(606, 680);
            this.tabBucketAlarm.TabIndex = 5;
            this.tabBucketAlarm.Text = "料位报警";
            this.tabBucketAlarm.UseVisualStyleBackColor = true;
            // 
            // BucketAlarmpanel
            // 
            this.BucketAlarmpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BucketAlarmpanel.Location = new System.Drawing.Point(3, 3);
            this.BucketAlarmpanel.Name = "BucketAlarmpanel";
            this.BucketAlarmpanel.Size = new System.Drawing.Size(600, 674);
            this.BucketAlarmpanel.TabIndex = 0;
            // 
            // frm_CustomParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 706);
            this.Controls.Add(this.tabControl);
            this.MinimizeBox = false;
            this.Name = "frm_CustomParameter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统参数设定";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frm_CustomParameter_FormClosed);
            this.Load += new System.EventHandler(this.CustomParameter_Load);
            this.tabControl.ResumeLayout(false);
            this.tabVibrationOpen.ResumeLayout(false);
            this.tabVibrationOpenTime.ResumeLayout(false);
            this.tabVibrationCloseTime.ResumeLayout(false);
            this.tabTimeout.ResumeLayout(false);
            this.tabOther.ResumeLayout(false);
            this.tabBucketAlarm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        protected System.Windows.Forms.TabControl tabControl;
        protected System.Windows.Forms.TabPage tabVibrationOpen;
        protected System.Windows.Forms.TabPage tabVibrationOpenTime;
        protected System.Windows.Forms.TabPage tabVibrationCloseTime;
        protected System.Windows.Forms.TabPage tabTimeout;
        private System.Windows.Forms.TabPage tabOther;
        private System.Windows.Forms.Panel VibrationOpenpanel;
        private System.Windows.Forms.Panel VibrationOpenTimepanel;
        private System.Windows.Forms.Panel VibrationCloseTimepanel;
        private System.Windows.Forms.Panel Timeoutpanel;
        private System.Windows.Forms.Panel Otherpanel;
        private System.Windows.Forms.TabPage tabBucketAlarm;
        private System.Windows.Forms.Panel BucketAlarmpanel;
    }
}
