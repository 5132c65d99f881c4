namespace Controller.Forms
{
    partial class frm_BucketParameter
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabBucketParameter = new System.Windows.Forms.TabPage();
            this.BucketParameterpanel = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tabBucketParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabBucketParameter);
            this.tabControl1.Location = new System.Drawing.Point(-2, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(927, 710);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabBucketParameter
            // 
            this.tabBucketParameter.Controls.Add(this.BucketParameterpanel);
            this.tabBucketParameter.Location = new System.Drawing.Point(4, 22);
            this.tabBucketParameter.Name = "tabBucketParameter";
            this.tabBucketParameter.Padding = new System.Windows.Forms.Padding(3);
            this.tabBucketParameter.Size = new System.Drawing.Size(919, 684);
            this.tabBucketParameter.TabIndex = 0;
            this.tabBucketParameter.Text = "料桶参数";
            this.tabBucketParameter.UseVisualStyleBackColor = true;
            // 
            // BucketParameterpanel
            // 
            this.BucketParameterpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BucketParameterpanel.Location = new System.Drawing.Point(3, 3);
            this.BucketParameterpanel.Name = "BucketParameterpanel";
            this.BucketParameterpanel.Size = new System.Drawing.Size(913, 678);
            this.BucketParameterpanel.TabIndex = 0;
            // 
            // frm_BucketParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(923, 706);
            this.Controls.Add(this.tabControl1);
            this.MinimizeBox = false;
            this.Name = "frm_BucketParameter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶参数设置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frm_BucketParameter_FormClosed);
            this.Load += new System.EventHandler(this.frm_BucketParameter_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabBucketParameter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabBucketParameter;
        private System.Windows.Forms.Panel BucketParameterpanel;
    }
}
