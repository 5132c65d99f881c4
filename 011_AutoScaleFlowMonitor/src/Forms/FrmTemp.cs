/*
 * Base form that, at run time, copies the scale layout and import path from app settings into Mtd.
 * This makes MachineNum and ImportPath ready before screens list tanks or import files. Under the
 * designer it stops after InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using AutoScaleFlowMonitor.Common;

namespace AutoScaleFlowMonitor.Forms
{
    public class FrmTemp : Form
    {
        private IContainer components;

        public FrmTemp()
        {
            InitializeComponent();
            if (Mtd.IsDesignMode())
            {
                return;
            }

            //光眼数量
            if (ConfigurationManager.AppSettings["ScaleNum"] != null)
            {
                Mtd.ScaleNum = Convert.ToInt32(ConfigurationManager.AppSettings["ScaleNum"]);
            }

            //每个光眼桶位数
            if (ConfigurationManager.AppSettings["EachScaleBucketNum"] != null)
            {
                Mtd.EachScaleBucketNum = Convert.ToInt32(ConfigurationManager.AppSettings["EachScaleBucketNum"]);
            }

            //导入文件路径
            Mtd.ImportPath = ConfigurationManager.AppSettings["ImportPath"].ToString();
        }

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
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "FrmTemp";
        }
    }
}
