/*
 * Hosts six system-parameter tabs and fills each one, when it is selected, with a user control
 * bound to the device services and redisDbEx, to an OPC UA session, or to both. On load it reads
 * CommType from the system config, picks the server named "1" with that CommType from
 * OPCServers.opcServices, and opens a session for it. When the session reports completion, the
 * selected tab is filled on the UI thread. Tab switches refill through the same GetParameter path,
 * and closing the form disposes the session.
 */
using ComponentParts;
using Controller.Forms.Common;
using Controller.SystemConfig;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Log = FilesOperation.Log;

namespace Controller.Forms
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M029")]
    public partial class frm_CustomParameter : FrmTemp
    {
        public frm_CustomParameter()
        {
            InitializeComponent();
            Mtd.ScaleNum = 24;
            Mtd.EmptyScaleNum = 0;
            Mtd.EachScaleBucketNum = 1;
        }

        /// <summary>
        /// MEF uses this constructor and passes the config, login user and language dictionaries;
        /// only the parameterless constructor sets the Mtd counts.
        /// </summary>
        [ImportingConstructor]
        public frm_CustomParameter(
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
        /// 设备链接
        /// </summary>
        private IOpcuaSession OpcuaSession;

        /// <summary>
        /// 链接实体
        /// </summary>
        private OpcuaConfig OPCConfig { get; set; }

        /// <summary>
        /// OPC链接
        /// </summary>
        protected Opc.Ua.Reference.Client.Device.Server OpcServer { get; set; }

        /// <summary>
        /// 加载
        /// </summary>
        private void CustomParameter_Load(object sender, EventArgs e)
        {
            try
            {
                setForm();

                SetLanguage();

                // CommType stays 0 when the key is absent, and TryParse also leaves 0 when the
                // text is not an integer.
                int CommType = 0;
                if (_systemConfig != null && _systemConfig.ContainsKey("CommType"))
                {
                    int.TryParse(_systemConfig["CommType"], out CommType);
                }
                // Reading OPCServers.opcServices runs that class's static constructor on first
                // use, and that constructor loads the server list from XML.
                OpcServer = OPCServers.opcServices.Where(g => g.Name == "1" && g.CommType == CommType).FirstOrDefault();
                // CommType 0 selects a ZJSession; any other value builds an OpcuaConfig from the
                // server and opens an OpcuaSession tagged "Other". In both branches the handler is
                // attached before Create, so a completion raised during Create still reaches it.
                if (OpcServer.CommType == 0)
                {
                    OpcuaSession = new ZJSession(OpcServer);
                    OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    OpcuaSession.Create();
                }
                else
                {
                    OPCConfig = new OpcuaConfig(OpcServer);
                    OpcuaSession = new OpcuaSession(OPCConfig, OpcServer, "Other");
                    OpcuaSession.ConnectComplete += OpcuaSession_ConnectComplete;
                    OpcuaSession.Create();
                }

                if (deviceServices.Count > 0)
                {
                    if (redisDbEx != null)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        //重新连接
        private void OpcuaSession_ConnectComplete(bool Status)
        {
            try
            {
                // Load never calls GetParameter itself, so the first tab gets its content only
                // here; Invoke runs GetParameter on the form's UI thread, where its controls must
                // be created, whichever thread raises the event.
                this.Invoke(new Action(() =>
                {
                    GetParameter(tabControl.SelectedTab.Name);
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        /// <summary>
        /// tabControl
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler is already on the UI thread here, so Invoke runs the delegate
                // synchronously and the tab is filled before the handler returns.
                this.Invoke(new Action(() =>
                {
                    GetParameter(tabControl.SelectedTab.Name);
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        private void GetParameter(string name)
        {
            try
            {
                // The tab Name values from the designer pick both the target panel and the
                // control, and a name not listed here leaves the panel as it is.
                switch (name)
                {
                    case "tabVibrationOpen":
                        ReplaceControl(VibrationOpenpanel, new UCVibrationOpen(deviceServices, redisDbEx));
                        break;
                    case "tabVibrationOpenTime":
                        ReplaceControl(VibrationOpenTimepanel, new UCVibrationOpenTime(deviceServices, redisDbEx));
                        break;
                    case "tabVibrationCloseTime":
                        ReplaceControl(VibrationCloseTimepanel, new UCVibrationCloseTime(deviceServices, redisDbEx));
                        break;
                    case "tabTimeout":
                        ReplaceControl(Timeoutpanel, new UCTimeout(deviceServices, redisDbEx));
                        break;
                    case "tabBucketAlarm":
                        // The alarm control takes the OPC session, server, language and config
                        // data instead of deviceServices and redisDbEx, while tabOther below
                        // receives both kinds.
                        ReplaceControl(BucketAlarmpanel, new UCBucketAlarm(OpcuaSession, OpcServer, _languageDic, _systemConfig));
                        break;
                    case "tabOther":
                        ReplaceControl(Otherpanel, new UCOther(deviceServices, redisDbEx, OpcuaSession, OpcServer));
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FormParam);
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void frm_CustomParameter_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (OpcuaSession != null)
                {
                    // Failures here are shown in a message box rather than written to the log.
                    OpcuaSession.Dispose();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
