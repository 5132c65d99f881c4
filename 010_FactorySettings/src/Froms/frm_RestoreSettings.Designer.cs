namespace FactorySettings.Froms
{
    partial class frm_RestoreSettings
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
            this.cbOther = new System.Windows.Forms.CheckBox();
            this.cbWordBank = new System.Windows.Forms.CheckBox();
            this.cbMachineParameter = new System.Windows.Forms.CheckBox();
            this.cbIOConfig2 = new System.Windows.Forms.CheckBox();
            this.cbIOConfig1 = new System.Windows.Forms.CheckBox();
            this.cbBuckets = new System.Windows.Forms.CheckBox();
            this.btnClearDatabase = new System.Windows.Forms.Button();
            this.btnEmailConfig = new System.Windows.Forms.Button();
            this.cbBucket = new System.Windows.Forms.CheckBox();
            this.cbBucketFlow = new System.Windows.Forms.CheckBox();
            this.lblDog = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbOther
            // 
            this.cbOther.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbOther.AutoSize = true;
            this.cbOther.Checked = true;
            this.cbOther.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOther.Location = new System.Drawing.Point(200, 170);
            this.cbOther.Name = "cbOther";
            this.cbOther.Size = new System.Drawing.Size(108, 16);
            this.cbOther.TabIndex = 59;
            this.cbOther.Tag = "Other";
            this.cbOther.Text = "配方及生产数据";
            this.cbOther.UseVisualStyleBackColor = true;
            // 
            // cbWordBank
            // 
            this.cbWordBank.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbWordBank.AutoSize = true;
            this.cbWordBank.Checked = true;
            this.cbWordBank.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWordBank.Location = new System.Drawing.Point(200, 148);
            this.cbWordBank.Name = "cbWordBank";
            this.cbWordBank.Size = new System.Drawing.Size(48, 16);
            this.cbWordBank.TabIndex = 58;
            this.cbWordBank.Tag = "WordBank";
            this.cbWordBank.Text = "词库";
            this.cbWordBank.UseVisualStyleBackColor = true;
            // 
            // cbMachineParameter
            // 
            this.cbMachineParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbMachineParameter.AutoSize = true;
            this.cbMachineParameter.Checked = true;
            this.cbMachineParameter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMachineParameter.Location = new System.Drawing.Point(200, 126);
            this.cbMachineParameter.Name = "cbMachineParameter";
            this.cbMachineParameter.Size = new System.Drawing.Size(96, 16);
            this.cbMachineParameter.TabIndex = 57;
            this.cbMachineParameter.Tag = "MachineParameter";
            this.cbMachineParameter.Text = "默认下料参数";
            this.cbMachineParameter.UseVisualStyleBackColor = true;
            // 
            // cbIOConfig2
            // 
            this.cbIOConfig2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbIOConfig2.AutoSize = true;
            this.cbIOConfig2.Checked = true;
            this.cbIOConfig2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIOConfig2.Location = new System.Drawing.Point(200, 104);
            this.cbIOConfig2.Name = "cbIOConfig2";
            this.cbIOConfig2.Size = new System.Drawing.Size(72, 16);
            this.cbIOConfig2.TabIndex = 56;
            this.cbIOConfig2.Tag = "IOConfig2";
            this.cbIOConfig2.Text = "机械结构";
            this.cbIOConfig2.UseVisualStyleBackColor = true;
            // 
            // cbIOConfig1
            // 
            this.cbIOConfig1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbIOConfig1.AutoSize = true;
            this.cbIOConfig1.Checked = true;
            this.cbIOConfig1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIOConfig1.Location = new System.Drawing.Point(200, 82);
            this.cbIOConfig1.Name = "cbIOConfig1";
            this.cbIOConfig1.Size = new System.Drawing.Size(72, 16);
            this.cbIOConfig1.TabIndex = 55;
            this.cbIOConfig1.Tag = "IOConfig1";
            this.cbIOConfig1.Text = "设备参数";
            this.cbIOConfig1.UseVisualStyleBackColor = true;
            // 
            // cbBuckets
            // 
            this.cbBuckets.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbBuckets.AutoSize = true;
            this.cbBuckets.Checked = true;
            this.cbBuckets.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBuckets.Location = new System.Drawing.Point(200, 60);
            this.cbBuckets.Name = "cbBuckets";
            this.cbBuckets.Size = new System.Drawing.Size(72, 16);
            this.cbBuckets.TabIndex = 54;
            this.cbBuckets.Tag = "Buckets";
            this.cbBuckets.Text = "料桶资料";
            this.cbBuckets.UseVisualStyleBackColor = true;
            // 
            // btnClearDatabase
            // 
            this.btnClearDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.btnClearDatabase.Location = new System.Drawing.Point(193, 252);
            this.btnClearDatabase.Name = "btnClearDatabase";
            this.btnClearDatabase.Size = new System.Drawing.Size(194, 23);
            this.btnClearDatabase.TabIndex = 60;
            this.btnClearDatabase.Text = "恢复数据库出厂设置";
            this.btnClearDatabase.UseVisualStyleBackColor = true;
            this.btnClearDatabase.Click += new System.EventHandler(this.btnClearDatabase_Click);
            // 
            // btnEmailConfig
            // 
            this.btnEmailConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.btnEmailConfig.Location = new System.Drawing.Point(193, 281);
            this.btnEmailConfig.Name = "btnEmailConfig";
            this.btnEmailConfig.Size = new System.Drawing.Size(194, 23);
            this.btnEmailConfig.TabIndex = 61;
            this.btnEmailConfig.Text = "邮件设置";
            this.btnEmailConfig.UseVisualStyleBackColor = true;
            this.btnEmailConfig.Click += new System.EventHandler(this.btnEmailConfig_Click);
            // 
            // cbBucket
            // 
            this.cbBucket.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbBucket.AutoSize = true;
            this.cbBucket.Checked = true;
            this.cbBucket.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBucket.Location = new System.Drawing.Point(200, 192);
            this.cbBucket.Name = "cbBucket";
            this.cbBucket.Size = new System.Drawing.Size(84, 16);
            this.cbBucket.TabIndex = 63;
            this.cbBucket.Tag = "BucketParams";
            this.cbBucket.Text = "桶频率设置";
            this.cbBucket.UseVisualStyleBackColor = true;
            // 
            // cbBucketFlow
            // 
            this.cbBucketFlow.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.cbBucketFlow.AutoSize = true;
            this.cbBucketFlow.Checked = true;
            this.cbBucketFlow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBucketFlow.Location = new System.Drawing.Point(200, 216);
            this.cbBucketFlow.Name = "cbBucketFlow";
            this.cbBucketFlow.Size = new System.Drawing.Size(60, 16);
            this.cbBucketFlow.TabIndex = 64;
            this.cbBucketFlow.Tag = "BucketFlow";
            this.cbBucketFlow.Text = "桶流量";
            this.cbBucketFlow.UseVisualStyleBackColor = true;
            // 
            // lblDog
            // 
            this.lblDog.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.lblDog.AutoSize = true;
            this.lblDog.Location = new System.Drawing.Point(420, 496);
            this.lblDog.Name = "lblDog";
            this.lblDog.Size = new System.Drawing.Size(0, 12);
            this.lblDog.TabIndex = 65;
            // 
            // frm_RestoreSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 578);
            this.Controls.Add(this.lblDog);
            this.Controls.Add(this.cbBucketFlow);
            this.Controls.Add(this.cbBucket);
            this.Controls.Add(this.cbOther);
            this.Controls.Add(this.cbWordBank);
            this.Controls.Add(this.cbMachineParameter);
            this.Controls.Add(this.cbIOConfig2);
            this.Controls.Add(this.cbIOConfig1);
            this.Controls.Add(this.cbBuckets);
            this.Controls.Add(this.btnClearDatabase);
            this.Controls.Add(this.btnEmailConfig);
            this.MinimizeBox = false;
            this.Name = "frm_RestoreSettings";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "恢复数据库出厂设置";
            this.Load += new System.EventHandler(this.frm_RestoreSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbOther;
        private System.Windows.Forms.CheckBox cbWordBank;
        private System.Windows.Forms.CheckBox cbMachineParameter;
        private System.Windows.Forms.CheckBox cbIOConfig2;
        private System.Windows.Forms.CheckBox cbIOConfig1;
        private System.Windows.Forms.CheckBox cbBuckets;
        private System.Windows.Forms.Button btnClearDatabase;
        private System.Windows.Forms.Button btnEmailConfig;
        private System.Windows.Forms.CheckBox cbBucket;
        private System.Windows.Forms.CheckBox cbBucketFlow;
        private System.Windows.Forms.Label lblDog;
    }
}
