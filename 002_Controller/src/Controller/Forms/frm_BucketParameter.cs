/*
 * Hosts a single bucket-parameter tab whose panel is filled with a UCBucketParameter built from
 * deviceServices and redisDbEx. The form is exported through MEF under the name "M070". The
 * importing constructor receives the system config, login user and language dictionaries, while
 * the parameterless one sets the Mtd counts. Load calls setForm and SetLanguage, then fills the
 * selected tab only when at least one device service exists and redisDbEx is set, and changing
 * tabs fills it again.
 */
using ComponentParts;
using Controller.Forms.Common;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Log = FilesOperation.Log;

namespace Controller.Forms
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M070")]
    public partial class frm_BucketParameter : FrmTemp
    {
        public frm_BucketParameter()
        {
            InitializeComponent();
            Mtd.ScaleNum = 24;
            Mtd.EmptyScaleNum = 0;
            Mtd.EachScaleBucketNum = 1;
        }

        /// <summary>
        /// MEF calls this constructor and supplies the three shared dictionaries by contract name;
        /// it leaves Mtd untouched.
        /// </summary>
        [ImportingConstructor]
        public frm_BucketParameter(
           [Import("SystemConfig")] Dictionary<string, string> systemConfig,
           [Import("LoginUser")] Dictionary<string, string> loginUser,
           [Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _loginUser = loginUser;
            _languageDic = languages;
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void frm_BucketParameter_Load(object sender, EventArgs e)
        {
            try
            {
                setForm();

                SetLanguage();

                if (deviceServices.Count > 0)
                {
                    if (redisDbEx != null)
                    {
                        // The tab's Name, not its caption, selects the content, so renaming
                        // tabBucketParameter in the designer stops anything from loading.
                        GetParameter(tabControl1.SelectedTab.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        /// <summary>
        /// 获得参数
        /// </summary>
        private void GetParameter(string name)
        {
            switch (name)
            {
                case "tabBucketParameter":
                    // Each call adds a new UCBucketParameter to the panel's controls without
                    // removing the ones added before.
                    BucketParameterpanel.Controls.Add(new UCBucketParameter(deviceServices, redisDbEx));
                    break;
            }
        }

        /// <summary>
        /// tabControl
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetParameter(tabControl1.SelectedTab.Name);
        }

        //重新连接
        private void OpcuaSession_ConnectComplete(bool Status)
        {
            try
            {
                // Rebuilds the selected tab's content from the current device services.
                GetParameter(tabControl1.SelectedTab.Name);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void frm_BucketParameter_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }
    }
}
