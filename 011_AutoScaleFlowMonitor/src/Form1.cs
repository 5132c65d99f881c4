/*
 * Reads the application settings into a shared configuration dictionary, runs the login step
 * through LoginFrom, and then shows or hides each top-level menu item by matching its tag against
 * the list the login component returns. The configuration, user and language dictionaries filled
 * here are passed on to the report form that the menu item opens. If login yields no permitted
 * tags, the form closes before any menu can be used.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using MeasurementProcess.Common;
using System.Collections;
using AutoScaleFlowMonitor.Common;
using AutoScaleFlowMonitor.Forms;

namespace AutoScaleFlowMonitor
{
    /// <summary>
    /// this is MEF framwork demo.MEF is a component service container.
    /// </summary>
    public partial class Form1 : Form
    {
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        private Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        private List<string> roleList = new List<string>();
        private LoginFrom frm = new LoginFrom();
        public Form1()
        {
            InitializeComponent();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (var v in ConfigurationManager.AppSettings.AllKeys)
                {
                    // Only the RedisConns and connstring values go through Mtd.Decrypt before
                    // storage; every other key is copied as read.
                    if (v == "RedisConns" || v == "connstring")
                    {
                        _systemConfig.Add(v, Mtd.Decrypt("<DECRYPTION_KEY>", ConfigurationManager.AppSettings[v]));
                    }
                    else
                    {
                        _systemConfig.Add(v, ConfigurationManager.AppSettings[v]);
                    }
                }
                _loginUser.Add("UserName", "default");
                _loginUser.Add("UserNo", "default");

                // Set by indexer rather than Add, so it overwrites any ComponentName read from the
                // settings instead of throwing on a duplicate key.
                _systemConfig["ComponentName"] = "Component";
                //launch the login page
                frm.LoadLogin(_systemConfig, languageDic);
                
                //set buttons' visible by user's authority
                if (frm.LoginFrm == null || frm.LoginFrm.FrmAutoList == null || frm.LoginFrm.FrmAutoList.Count <= 0)
                {
                    MessageBox.Show("没有权限操作");
                    Close();
                    return;
                }
                else
                {
                    foreach (ToolStripMenuItem item in menuStrip1.Items)
                    {
                        // An item stays visible only when its Tag string appears in FrmAutoList;
                        // for example, flow1 carries the tag M073, so it is shown only if that
                        // exact string is in the list.
                        item.Visible = frm.LoginFrm.FrmAutoList.Where(w => w == item.Tag.ToString()).Count() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading settings or logging in shows the message and exits the
                // whole application, not just this form.
                MessageBox.Show(ex.Message);
                Application.Exit();
            }
        }
        private void flow1_Click(object sender, EventArgs e)
        {
            using (var frm = new frm_Rpt_MeasurementProcess(_systemConfig,_loginUser,languageDic))
            {
                frm.ShowDialog();
            }
        }
    }
}
