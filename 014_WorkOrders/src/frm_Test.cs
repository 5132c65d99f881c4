/*
 * Acts as a launcher window. On load it copies the application settings into a dictionary, fills
 * in a default user, asks the login component for permitted menu codes, and hides each menu item
 * whose Tag is not among them. Each menu click opens one child form modally and hands it the same
 * configuration, user and language dictionary instances. The child form is disposed once it
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using WorkOrders.Common;
using WorkOrders.Forms;

namespace WorkOrders
{
    public partial class frm_Test : Form
    {
        #region 成员变量

        /// <summary>
        /// These dictionaries start empty and are filled in the Load handler; that handler adds
        /// with Add, so running it twice on one instance would throw on duplicate keys.
        /// </summary>
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        private Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        private List<string> roleList = new List<string>();

        WorkOrders.Common.LoginFrom frm = new Common.LoginFrom();
        #endregion

        #region Init

        public frm_Test()
        {
            InitializeComponent();
        }

        #endregion Init

        #region Event

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_Test_Load(object sender, EventArgs e)
        {
            try
            {
                //将系统配置添加到字典
                foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                {
                    // Only these two settings go through Mtd.Decrypt before being stored; every
                    // other setting is copied as read.
                    if (key == "RedisConns" || key == "connstring")
                    {
                        _systemConfig.Add(key, Mtd.Decrypt("YOUR_DECRYPT_KEY", ConfigurationManager.AppSettings[key]));
                    }
                    else
                    {
                        _systemConfig.Add(key, ConfigurationManager.AppSettings[key]);
                    }
                }
                _loginUser.Add("UserName", "default");
                _loginUser.Add("UserNo", "default");
                // Uses the indexer rather than Add, so it overwrites any ComponentName read from
                // the settings instead of throwing on a duplicate key.
                _systemConfig["ComponentName"] = "Component";

                //权限
                frm.LoadLogin(_systemConfig, languageDic);

                // A null login result, a null list and an empty list all mean no permissions, so
                // the form closes and the rest of loading is skipped.
                if (frm.LoginFrm == null || frm.LoginFrm.FrmAutoList == null || frm.LoginFrm.FrmAutoList.Count <= 0)
                {
                    MessageBox.Show("没有权限操作");
                    this.Close();
                    return;
                }
                foreach (ToolStripMenuItem item in this.menuStrip1.Items)
                {
                    // An item stays visible when some list entry equals its Tag exactly. For
                    // example, Tag M011 with a list of M010 and M011 is shown, while M044 is
                    // hidden. The comparison is case-sensitive.
                    item.Visible = (from w in frm.LoginFrm.FrmAutoList where w == item.Tag.ToString() select w).Count() > 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading, such as a decryption or duplicate-key error, shows
                // its message and exits the whole application.
                MessageBox.Show(ex.Message);
                Application.Exit();
            }
        }

        #endregion

        #region Method

        private void 工单管理ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frm_WorkOrder frmWorkOrder = new frm_WorkOrder(_systemConfig, _loginUser, languageDic);
            // ShowDialog blocks until the child closes, and a form shown modally is not disposed
            // on close, so Dispose is called explicitly.
            frmWorkOrder.ShowDialog();
            frmWorkOrder.Dispose();
        }

        private void 工单完工上报ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frm_FinishWorkOrder frmWorkOrder = new frm_FinishWorkOrder(_systemConfig, _loginUser, languageDic);
            frmWorkOrder.ShowDialog();
            frmWorkOrder.Dispose();
        }

        private void 数据对接日志查询ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frm_MFG_InterfaceLog frmWorkOrder = new frm_MFG_InterfaceLog(_systemConfig, _loginUser, languageDic);
            frmWorkOrder.ShowDialog();
            frmWorkOrder.Dispose();
        }
        #endregion
    }
}
