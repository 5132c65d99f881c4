namespace Controller.Forms
{
    partial class UCFeedingCheckBox
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FeedingcheckBox = new System.Windows.Forms.CheckBox();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.Defaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // FeedingcheckBox
            // 
            this.FeedingcheckBox.AutoSize = true;
            this.FeedingcheckBox.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FeedingcheckBox.Location = new System.Drawing.Point(47, 52);
            this.FeedingcheckBox.Name = "FeedingcheckBox";
            this.FeedingcheckBox.Size = new System.Drawing.Size(104, 23);
            this.FeedingcheckBox.TabIndex = 4;
            this.FeedingcheckBox.Text = "入料防呆";
            this.FeedingcheckBox.UseVisualStyleBackColor = true;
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
            // UCFeedingCheckBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.Defaults;
            this.Controls.Add(this.FeedingcheckBox);
            this.Name = "UCFeedingCheckBox";
            this.Size = new System.Drawing.Size(606, 680);
            this.Defaults.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected System.Windows.Forms.ContextMenuStrip Defaults;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.CheckBox FeedingcheckBox;

        #endregion
    }
}
