/*
 * Test host form that loads application settings, runs a login component to get the permitted menu
 * codes, and shows only the menu items whose Tag code is in that list. Load builds _systemConfig
 * from every appSettings key, decrypting the two connection entries, and fills _loginUser with
 * fixed values. Each menu click creates one report form with the same three dictionaries, shows it
 * modally and disposes it afterwards. With no permissions the form closes itself, and any
 * exception during Load shows its message and exits the application.
 */
using Reports.Common;
using Reports.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Reports
{
    public partial class frm_zzzTest : Form
    {
        /// <summary>
        /// Keyed by appSettings names; the same instance goes to the login component and to every
        /// report form.
        /// </summary>
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        /// <summary>
        /// The same instance goes to LoadLogin and to every report form, so whatever one fills is
        /// seen by the others.
        /// </summary>
        private Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        private List<string> roleList = new List<string>();
        /// <summary>
        /// Created with the form; its LoginFrm result is read only after LoadLogin has run in Load.
        /// </summary>
        LoginFrom frm = new LoginFrom();
        public frm_zzzTest()
        {
            InitializeComponent();
        }
        private void frm_zzzTest_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                {
                    // Only these two entries are stored decrypted; all other settings are copied
                    // as plain text.
                    if (key == "RedisConns" || key == "connstring")
                    {
                        _systemConfig.Add(key, Reports.Common.Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings[key]));
                    }
                    else
                        _systemConfig.Add(key, ConfigurationManager.AppSettings[key]);
                }
                // Fixed user values, passed unchanged to every report form.
                _loginUser.Add("UserName", "default");
                _loginUser.Add("UserNo", "default");
                // Set after the appSettings loop, so it replaces any ComponentName value from the
                // configuration file.
                _systemConfig["ComponentName"] = "Component";
                frm.LoadLogin(_systemConfig, languageDic);

                // A null login result, a null list or an empty list all count as no permissions
                // and close the form.
                if (frm.LoginFrm == null || frm.LoginFrm.FrmAutoList == null || frm.LoginFrm.FrmAutoList.Count <= 0)
                {
                    MessageBox.Show("没有权限操作");
                    this.Close();
                }
                else
                {
                    // Every top-level item is cast to ToolStripMenuItem, and only each item's
                    // direct drop-down children are checked.
                    foreach (ToolStripMenuItem mi in menuStrip1.Items)
                    {
                        foreach (ToolStripMenuItem menuItem in mi.DropDownItems)
                        {
                            // Example: with FrmAutoList {"M013","M040"}, only 称量记录查询 and 批次称量报表
                            // stay visible; the match is exact and case-sensitive. Items without a
                            // Tag keep their designer visibility.
                            if (menuItem.Tag != null)
                                menuItem.Visible = frm.LoginFrm.FrmAutoList.Where(w => w == menuItem.Tag.ToString()).Count() > 0;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

                // Any failure in Load ends the whole application rather than just this form.
                MessageBox.Show(ex.Message);
                Application.Exit();
            }
        }

        /// <summary>
        /// Every handler follows this pattern: the using block disposes the report form once
        /// ShowDialog returns.
        /// </summary>
        private void 称量记录查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_WeighingRecord frm = new frm_Rpt_WeighingRecord(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 批次条码追溯ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_WeighingBarcode frm = new frm_WeighingBarcode(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 异常记录查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_ErrorLog frm = new frm_Rpt_ErrorLog(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 料桶存量调整记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_BucketStockAdjust frm = new frm_Rpt_BucketStockAdjust(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 工单耗用统计ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_WorkOrderCostAnalysis frm = new frm_Rpt_WorkOrderCostAnalysis(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 料桶入料记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_BucketStockInRecord frm = new frm_Rpt_BucketStockInRecord(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 原料耗用查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_MaterialConsumption frm = new frm_Rpt_MaterialConsumption(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 手动称量查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_ManualWeighingInquiry frm = new frm_Rpt_ManualWeighingInquiry(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 产量统计功能ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_ProductionStatistics frm = new frm_Rpt_ProductionStatistics(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 操作日志功能ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_OperationLog frm = new frm_Rpt_OperationLog(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void frmRptBatchReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_BatchReport frm = new frm_Rpt_BatchReport(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        /// <summary>
        /// Opens frm_Rpt_DataAnalyse, the form behind tag M047.
        /// </summary>
        private void 料桶手工入料ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_DataAnalyse frm = new frm_Rpt_DataAnalyse(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 空桶复秤记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_EmptyBucketCheckScaleRecord frm = new frm_Rpt_EmptyBucketCheckScaleRecord(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void frmRptAutoCheckScaleRecordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_Rpt_AutoCheckScaleRecord frm = new frm_Rpt_AutoCheckScaleRecord(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }

        private void 报表视图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_ReportView frm = new frm_ReportView(_systemConfig, _loginUser, languageDic))
            frm.ShowDialog();
        }

        private void 条码打印ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frm_PrintBarcode frm = new frm_PrintBarcode(_systemConfig, _loginUser,languageDic))
            frm.ShowDialog();
        }
    }
}
