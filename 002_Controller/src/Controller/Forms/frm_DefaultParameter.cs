/*
 * Hosts the system-parameter form. On load it applies configuration through the base form's
 * setForm and SetLanguage, picks the OPC server entry named "1" whose CommType matches the config,
 * and opens a session of the matching kind. When that session reports completion, and whenever the
 * user switches tabs, the selected tab's name decides which parameter control is built and put
 * into that tab's panel. OPC tabs get the session and server; the other tabs get the Redis
 * services, database or server that setForm created. The session is disposed when the form closes.
 */
using Common;
using Controller.Forms;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;

namespace Controller.Forms
{
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M030")]
    public partial class frm_DefaultParameter : FrmTemp
    {
        private IOpcuaSession OpcuaSession;

        /// <summary>
        /// Sets default scale counts of 24, 0 and 1 in the shared Mtd settings; setForm replaces
        /// each one only when its config key is present.
        /// </summary>
        public frm_DefaultParameter()
        {
            InitializeComponent();
            //磅桶本数
            Common.Mtd.ScaleNum = 24;
            //空桶本数
            Common.Mtd.EmptyScaleNum = 0;
            //每本磅桶数
            Common.Mtd.EachScaleBucketNum = 1;
        }
        /// <summary>
        /// MEF builds the form through this constructor. It injects the config, login and language
        /// dictionaries that setForm and SetLanguage read during Load.
        /// </summary>
        [ImportingConstructor]
        public frm_DefaultParameter([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();
            this._systemConfig = systemConfig;
            this._loginUser = loginUser;
            this._languageDic = languages;
        }

        OpcuaConfig OPCConfig { get; set; }

        protected Opc.Ua.Reference.Client.Device.Server OpcServer { get; set; }

        private void DefaultParameter_Load(object sender, EventArgs e)
        {
            try
            {
                // 设置窗口
                setForm();
                // 设置语系
                this.SetLanguage();
                // CommType stays 0 when the key is missing, and TryParse also writes 0 when it
                // fails, so a value of "abc" selects CommType 0.
                var CommType = 0;
                if(_systemConfig != null && _systemConfig.ContainsKey("CommType") )
                {
                    int.TryParse(_systemConfig["CommType"], out CommType);
                }
                OpcServer = Controller.SystemConfig.OPCServers.opcServices.Where(g => g.Name == "1" && g.CommType == CommType).FirstOrDefault();
                // CommType 0 builds a ZJSession straight from the server entry; any other value
                // wraps the entry in an OpcuaConfig and opens a session tagged "Parameter". In
                // both cases the handler is attached before Create.
                if (OpcServer.CommType == 0)
                {
                    OpcuaSession = new ZJSession(this.OpcServer);
                    this.OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    this.OpcuaSession.Create();
                }
                else
                {
                    OPCConfig = new OpcuaConfig(this.OpcServer);
                    this.OpcuaSession = new OpcuaSession(OPCConfig, OpcServer, "Parameter");
                    this.OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    this.OpcuaSession.Create();
                }
                if (this.deviceServices.Count <= 0) return;
                if (this.redisDbEx == null) return;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.TraceMode);
            }
        }
        private void OpcuaSession_ConnectComplete(bool Status)
        {
            try
            {
                // Invoke runs the control creation on the form's thread. Status is not checked, so
                // the current tab is rebuilt even when the connection fails.
                this.Invoke(new Action(() =>
                {
                    this.GetParameter(this.tabControl1.SelectedTab.Name);
                }));
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.TraceMode);
            }
        }

        /// <summary>
        /// Each case matches a tab Name set in the designer, and any other name does nothing.
        /// ReplaceControl disposes the panel's old control, so a tab's control and its state are
        /// rebuilt on every load.
        /// </summary>
        private void GetParameter(string name)
        {
            switch (name)
            {
                case "tabTableNum":
                    ReplaceControl(this.ParameterPanel, new UCParameter(OpcuaSession, OpcServer));
                    break;
                case "tabBlankingParameter":
                    ReplaceControl(this.BlankingParameterpanel, new UCBlankingParameter(deviceServices, redisDbEx));
                    break;
                case "tabEmptyRun":
                    ReplaceControl(this.EmptyCheckBoxpanel, new UCEmptyCheckBox(deviceServices, redisDbEx));
                    break;
                case "tabPointData":
                    ReplaceControl(this.InitPointDatapanel, new UCRedisSetting( RServer));
                    break;
                case "tabFeeding":
                    ReplaceControl(this.FeedingCheckBoxpanel, new UCFeedingCheckBox(OpcuaSession, OpcServer, _languageDic, _systemConfig));
                    break;
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GetParameter(this.tabControl1.SelectedTab.Name);
        }

        private void frm_DefaultParameter_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stays null if Load threw before a session was created.
            if (OpcuaSession != null)
            {
                OpcuaSession.Dispose();
            }
        }
    }
}
