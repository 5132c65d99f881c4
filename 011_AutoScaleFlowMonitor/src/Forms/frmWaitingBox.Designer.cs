namespace AutoScaleFlowMonitor.Forms
{
    partial class frmWaitingBox
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox pbProcess;

        private System.Windows.Forms.Timer timer1;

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
            this.pbProcess = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbProcess)).BeginInit();
            this.SuspendLayout();
            // 
            // pbProcess
            // 
            this.pbProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbProcess.Image = global::MeasurementProcess.Properties.Resources.process;
            this.pbProcess.Location = new System.Drawing.Point(0, 0);
            this.pbProcess.Name = "pbProcess";
            this.pbProcess.Size = new System.Drawing.Size(280, 25);
            this.pbProcess.TabIndex = 1;
            this.pbProcess.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmWaitingBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(280, 25);
            this.Controls.Add(this.pbProcess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWaitingBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmWaitingBox";
            this.TransparencyKey = System.Drawing.Color.Transparent;
            this.Shown += new System.EventHandler(this.frmWaitingBox_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pbProcess)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
