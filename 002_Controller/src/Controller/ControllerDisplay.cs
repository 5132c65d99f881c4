/*
 * Hosts the weighing-controller screen as a composable WPF control, exported through MEF under the
 * name "Controller". The constructors collect configuration, the login user, language tables, the
 * CheckDog callback and the shared real-time parameter table. OnApplyTemplate then does the main
 * setup. It resolves the named template parts, opens Redis databases and finds the OPC UA server
 * entry, and creates one Stations object (automatic, total-check or manual weighing). It builds
 * the batch and tank controls with binding paths into that object, wires the run, function and
 * alarm buttons, and starts a background thread that polls CheckDog. Every button handler and the
 * language switch use WoBatchStation, so they only work after OnApplyTemplate has created it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommonControl;
using ComponentParts;
using Common;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Component;
using System.Configuration;
using Microsoft.Win32;
using RedisService.Redis;
using RedisService.DeviceItem;
using System.ComponentModel;
using ControllerLib.MsgBox;
using RedisService.Factory;
using System.Windows.Media;
using System.Net.Sockets;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using Controller.SystemConfig;

namespace Controller
{
    /// <summary>
    /// OnApplyTemplate looks up the named parts below with GetTemplateChild and casts each one, so
    /// every name must match an element in the control template. A part missing from the template
    /// comes back as null. A part of a different type makes the cast throw, and the rest of the
    /// setup is skipped.
    /// </summary>
    [TemplatePart(Name = "PART_Body", Type = typeof(Grid)),
        TemplatePart(Name = "PATH_GridTanksBody", Type = typeof(Grid)),
        TemplatePart(Name = "PATH_GridWoBatchsBody", Type = typeof(Grid)),
        TemplatePart(Name = "PART_Run", Type = typeof(ccSRun)),
        TemplatePart(Name = "PATH_Fun", Type = typeof(ccFuncButton)),
        TemplatePart(Name = "PATH_GridTankWorkBatch", Type = typeof(Grid)),
        TemplatePart(Name = "PATH_GridTotalWoBatchsBody", Type = typeof(Grid)),//场景运行上仓称总重
        TemplatePart(Name = "PATH_GridManualRealTime", Type = typeof(Grid)),//手动称重上部实时数据信息
        TemplatePart(Name = "PART_ErrorButton", Type = typeof(Grid)),//报警信息显示按钮
        TemplatePart(Name = "Path_RealTimeParameter", Type = typeof(Grid)), //手动称量实时重量显示
        TemplatePart(Name = "PART_ManualWorkOrder", Type = typeof(DataGrid)),
        TemplatePart(Name = "PART_ManualMaterials", Type = typeof(DataGrid)),
        TemplatePart(Name = "PART_ShowSelect", Type = typeof(System.Windows.Controls.TabControl))]
    [Export(typeof(ICustomCompose))]
    [ExportMetadata("name", "Controller")]
    public class ControllerDisplay : ICustomCompose, IDisposable
    {
        #region private
        #region 系统设备配置信息
        /// <summary>
        /// Redis服务器(查询)
        /// </summary>
        private RedisServer RServer = null;

        /// <summary>
        /// 报警组
        /// </summary>
        private RedisService.DeviceItem.Group AlarmGroup = null;

        /// <summary>
        /// PLC Redis (采样数据)
        /// </summary>
        private RedisDatabaseEx PLCRedis = null;

        /// <summary>
        /// TI Redis (运行数据)
        /// </summary>
        private RedisDatabaseEx TIRedis = null;

        /// <summary>
        /// 开机关机
        /// </summary>
        private RedisDatabaseEx Redis14 = null;

        /// <summary>
        /// 准备完成
        /// </summary>
        private RedisDatabaseEx Redis15 = null;

        /// <summary>
        /// DeviceService
        /// </summary>
        private List<DeviceService> deviceServices = null;
        /// <summary>
        /// OPCS
        /// </summary>
        private List<Opc.Ua.Reference.Client.Device.Server> opcServices = null;
        /// <summary>
        /// 报警组
        /// </summary>
        protected Opc.Ua.Reference.Client.Device.Group UAAlarmGroup = null;
        #endregion
        /// <summary>
        /// 系统配置
        /// </summary>
        private Dictionary<string, string> systemConfig = null;

        /// <summary>
        /// 当前登录用户
        /// </summary>
        private Dictionary<string, string> loginUser = null;

        /// <summary>
        /// 报警多语言
        /// </summary>
        private Dictionary<string, string> AlarmLanguage = null;

        /// <summary>
        /// 多语言文件
        /// </summary>
        private ResourceDictionary resourceLanguage = null;

        /// <summary>
        /// Maps a language code to a Hashtable of resource key → translated text. IChangeLanguage
        /// picks the table for systemConfig["Language"]. The parameterless constructor sets this to
        /// null, and then IChangeLanguage builds no dictionary at all.
        /// </summary>
        private Dictionary<string, Hashtable> LanguageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 系统设备运行实时参数
        /// </summary>
        private ComponentParts.IComposeEvent.ActionReturnParamsEventArgs CheckDog = null;

        /// <summary>
        /// 系统运行实时参数
        /// </summary>
        private Dictionary<string, Hashtable> SystemRealParams = new Dictionary<string, Hashtable>();
        /// <summary>
        /// Scratch list for the log entries in P_Run_ccClick. Each logged click replaces it with a
        /// new list before writing, so no entries carry over from one click to the next.
        /// </summary>
        private ArrayList arrLog = null;
        #endregion

        #region 窗口控件

        /// <summary>
        /// Root part. Its DataContext becomes WoBatchStation. The ArrStation[...] and
        /// TankShowAttributes[...] paths built in InitLoadStations set no Source, so they resolve
        /// against whatever DataContext the generated controls inherit from their grid.
        /// </summary>
        private Grid p_Body;
        /// <summary>
        /// Grid that receives the header tank(s) in column 0 and one column of Each tank controls
        /// per weighing station.
        /// </summary>
        private Grid p_GridTanksBody;
        /// <summary>
        /// Grid that receives one ccWoBatch per station plus a header batch in column 0. The alarm
        /// list window also takes its size from this grid.
        /// </summary>
        private Grid p_GridWoBatchsBody;
        /// <summary>
        /// Manual-weighing part. Its DataContext is set only in the manual branch, where it is used
        /// without a null check.
        /// </summary>
        private Grid p_RealTimeParameter;
        /// <summary>
        /// Manual-weighing work-order grid, bound to ManualShowWorkOrderBatchs.
        /// </summary>
        private DataGrid p_ManualWorkOrder;
        /// <summary>
        /// Manual-weighing material grid, bound to ManualScaleStationParameter.ManualFormulaModels.
        /// </summary>
        private DataGrid p_ManualMaterials;
        /// <summary>
        /// Outer grid. Its first row height and, in total-check mode, its column ratio are set from
        /// Each and StationNumber in InitLoadStations.
        /// </summary>
        private Grid p_GridTankWorkBatch;
        /// <summary>
        /// Receives the single total-weight ccWoBatch when MachineAttribute.TotalCheck is set.
        /// </summary>
        private Grid p_GridTotalWoBatchsBody;
        private Grid p_GridManualRealTime;//手动称重上部实时数据信息
        /// <summary>
        /// Run/pause/manual state control. Its click and state-change events drive P_Run_ccClick
        /// and P_Run_ccRunStateChange.
        /// </summary>
        private ccSRun p_Run;
        /// <summary>
        /// Function button strip. Reset, cut order, jump order and AM arrive through P_Fun_ccClick.
        /// </summary>
        private ccFuncButton p_Fun;
        /// <summary>
        /// Fetched from "PART_ErrorButton" with a cast to Image. A left click opens the alarm list
        /// window.
        /// </summary>
        private System.Windows.Controls.Image p_ErrorButton;//手动称重信息显示
        /// <summary>
        /// Worker running ReadThread. It is marked as a background thread so it does not keep the
        /// process alive, and it loops without an exit condition.
        /// </summary>
        private Thread thread;
        private System.Windows.Controls.TabControl p_ShowSelect;
        #endregion

        #region Public Property
        /// <summary>
        /// 称量工位数
        /// </summary>
        public int StationNumber
        {
            // Number of weighing stations, backed by StationNumberProperty (default 8). Both
            // constructors overwrite it from "ScaleNum". InitLoadStations adds one grid column per
            // station after the header column.
            get { return (int)GetValue(StationNumberProperty); }
            set { SetValue(StationNumberProperty, value); }
        }

        /// <summary>
        /// 称量斗数
        /// </summary>
        public int Each
        {
            // Buckets per station, backed by EachProperty (default 2). It sets the number of tank
            // rows per station and the tank numbering, and the value 2 also adds a second header
            // tank.
            get { return (int)GetValue(EachProperty); }
            set { SetValue(EachProperty, value); }
        }

        /// <summary>
        /// Line label shown as "#" + MachineID. Only the importing constructor sets it; otherwise
        /// it keeps the registered default "#1".
        /// </summary>
        public string LineNo
        {
            get { return (string)GetValue(LineNoProperty); }
            set { SetValue(LineNoProperty, value); }
        }

        /// <summary>
        /// 工厂试机
        /// </summary>
        public Visibility FactoryDog
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }


        /// <summary>
        /// Runtime station model chosen in OnApplyTemplate. It stays null until then, or for good
        /// when either server lookup fails, and every handler below dereferences it.
        /// </summary>
        private Stations WoBatchStation { get; set; }

        #endregion Public Property

        #region Constructors

        /// <summary>
        /// Builds the control without MEF. All appSettings are copied into systemConfig. The
        /// int.Parse calls run outside any try block, so a missing or non-numeric "ScaleNum" or
        /// "EachScaleBucketNum" throws out of the constructor. The login user is filled with fixed
        /// values.
        /// </summary>
        public ControllerDisplay()
        {
            systemConfig = new Dictionary<string, string>();
            // AllKeys comes from a NameValueCollection, whose keys are already distinct, so the
            // Add calls below cannot hit a duplicate key.
            var AllKeys = ConfigurationManager.AppSettings.AllKeys;
            foreach(var Key in AllKeys)
            {
                systemConfig.Add(Key, ConfigurationManager.AppSettings[Key]);
            }
            this.StationNumber = int.Parse(systemConfig["ScaleNum"]);
            this.Each = int.Parse(systemConfig["EachScaleBucketNum"]);
            loginUser = new Dictionary<string, string>();
            loginUser.Add("UserName", "TestName");
            loginUser.Add("UserNo", "TestNo");
            // A null LanguageDic makes IChangeLanguage skip the language merge. CheckDog also
            // stays null, so starting is never gated.
            this.LanguageDic = null;
            this.SystemRealParams = new Dictionary<string, Hashtable>();
        }

        /// <summary>
        /// MEF fills every parameter from the export with the matching contract name. The
        /// dictionaries are kept by reference, so entries written to SystemRealParams here are
        /// visible to whichever part exported it. A failure is logged and swallowed and leaves a
        /// half-set object. For example, a missing "MachineID" leaves StationNumber and Each parsed
        /// but LineNo at "#1".
        /// </summary>
        [ImportingConstructor]
        public ControllerDisplay([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser
            , [Import("LanguageDic")] Dictionary<string, Hashtable> LanguageDic
            , [Import("CheckDog")] ComponentParts.IComposeEvent.ActionReturnParamsEventArgs CheckDog
            , [Import("SystemRealParams")] Dictionary<string, Hashtable> SystemRealParams)
        {
            try
            {
                this.systemConfig = systemConfig;
                this.loginUser = loginUser;
                this.LanguageDic = LanguageDic;
                this.CheckDog = CheckDog;
                this.SystemRealParams = SystemRealParams;
                StationNumber = int.Parse(systemConfig["ScaleNum"]);
                Each = int.Parse(systemConfig["EachScaleBucketNum"]);
                this.LineNo = "#" + systemConfig["MachineID"];
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion Constructors
        #region Dependency Property
        /// <summary>
        /// Registered with default 8. Either constructor replaces it once the config value parses.
        /// </summary>
        public static readonly DependencyProperty StationNumberProperty =
            DependencyProperty.Register("StationNumber", typeof(int), typeof(ControllerDisplay), new UIPropertyMetadata(8));

        /// <summary>
        /// Default of 2 buckets per station, replaced by "EachScaleBucketNum".
        /// </summary>
        public static readonly DependencyProperty EachProperty =
            DependencyProperty.Register("Each", typeof(int), typeof(ControllerDisplay), new UIPropertyMetadata(2));

        /// <summary>
        /// Default label "#1", used whenever the importing constructor does not reach its LineNo
        /// assignment.
        /// </summary>
        public static readonly DependencyProperty LineNoProperty =
            DependencyProperty.Register("LineNo", typeof(string), typeof(ControllerDisplay), new UIPropertyMetadata("#1"));

        public static readonly DependencyProperty FactoryDogProperty =
            DependencyProperty.Register("FactoryDog", typeof(Visibility), typeof(ControllerDisplay), new UIPropertyMetadata(Visibility.Visible));
        #endregion Dependency Property

        #region Extenal Event Handling

        #endregion Event Handling

        #region Control Logic

        /// <summary>
        /// Runs once before the first instance is built. It merges five resource dictionaries from
        /// this assembly into the application resources. Among merged dictionaries, later ones win
        /// for duplicate keys, so the TabControl and DataGrid resources added last take precedence.
        /// A failure here, for example no Application.Current, is logged, and the remaining steps
        /// including the style key override are skipped.
        /// </summary>
        static ControllerDisplay()
        {
            try
            {
                string Image = "/Controller;component/Resources/ImageDictionary.xaml";
                string Language = "/Controller;component/Resources/LanguageDictionary.xaml";
                string DataGrid = "/Controller;component/Resources/DataGridDictionary.xaml";
                string style = "/Controller;component/Resources/TabControlResource.xaml";
                string stylesheet = "/Controller;component/Resources/DataGridResource.xaml";
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(Image, UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(DataGrid, UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(Language, UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(style, UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(stylesheet, UriKind.RelativeOrAbsolute) });
                // Overrides the default style key so WPF looks for a style keyed by this type when
                // applying the template. That style is where the named parts come from.
                DefaultStyleKeyProperty.OverrideMetadata(typeof(ControllerDisplay), new FrameworkPropertyMetadata(typeof(ControllerDisplay)));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Main setup, called by WPF once the template is applied. The order is fixed: resolve
        /// parts, load the device and OPC configuration, pick the station model, load alarm texts,
        /// bind data contexts, build the station grids, wire the events, apply the language, and
        /// start the CheckDog thread. Any exception is logged and ends the setup at that point.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            try
            {
                // Direct casts. A missing part gives null, but a part of another type throws
                // InvalidCastException and aborts the whole setup through the outer catch.
                this.p_Body = (Grid)this.GetTemplateChild("PART_Body");
                this.p_GridTanksBody = (Grid)this.GetTemplateChild("PATH_GridTanksBody");
                this.p_GridWoBatchsBody = (Grid)this.GetTemplateChild("PATH_GridWoBatchsBody");
                p_GridTankWorkBatch = (Grid)this.GetTemplateChild("PATH_GridTankWorkBatch");
                p_GridTotalWoBatchsBody = (Grid)this.GetTemplateChild("PATH_GridTotalWoBatchsBody");
                p_GridManualRealTime = (Grid)this.GetTemplateChild("PATH_GridManualRealTime");
                p_RealTimeParameter = (Grid)this.GetTemplateChild("Path_RealTimeParameter");//手动称量-实时重量
                p_ManualWorkOrder = (DataGrid)this.GetTemplateChild("PART_ManualWorkOrder");
                p_ManualMaterials = (DataGrid)this.GetTemplateChild("PART_ManualMaterials");
                p_ErrorButton = (System.Windows.Controls.Image)this.GetTemplateChild("PART_ErrorButton");
                p_ShowSelect = (System.Windows.Controls.TabControl)this.GetTemplateChild("PART_ShowSelect");
                this.p_Run = (ccSRun)this.GetTemplateChild("PART_Run");
                this.p_Fun = (ccFuncButton)this.GetTemplateChild("PATH_Fun");
                // In the designer only the parts are fetched. No file, Redis connection, station
                // model or thread is created there.
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    // DeviceService.xml is read from the directory of the running assembly and
                    // deserialised into the list of device services.
                    var FilePath = Common.FilesOperation.AssemblyDirectory + "\\DeviceService.xml";
                    deviceServices = ControllerLib.Business.Convert.XMLConvert.XMLFileConvertClass<List<DeviceService>>(FilePath);
                    opcServices = SystemConfig.OPCServers.opcServices;
                    // CommType stays 0 when the key is missing or does not parse, because TryParse
                    // writes 0 on failure.
                    var CommType = 0;
                    if (systemConfig.ContainsKey("CommType"))
                    {
                        int.TryParse(systemConfig["CommType"], out CommType);
                    }
                    // Both lookups want the entry named "1". The OPC UA entry must also match
                    // CommType; for example, CommType "2" skips a Name "1" entry whose CommType is
                    // 0.
                    var UAServer = opcServices.Where(n => n.Name == "1" && n.CommType == CommType).FirstOrDefault();
                    var server = deviceServices.Where(n => n.Name == "1").FirstOrDefault();
                    // Everything up to the event wiring needs both entries. If either is missing,
                    // no station model, bindings or handlers exist. IChangeLanguage and the thread
                    // still run, and the thread's first use of WoBatchStation fails into its outer
                    // catch and ends.
                    if (server != null && UAServer != null)
                    {
                        // One RedisServer connection serves four database handles. TIRedis uses
                        // fixed index 1, PLCRedis uses the index configured on the device service,
                        // and Redis14 and Redis15 use fixed indexes 14 and 15.
                        RServer = new RedisServer(server.IP);
                        TIRedis = RServer.GetDataBase(1);
                        PLCRedis = RServer.GetDataBase(server.DBIndex);
                        Redis14 = RServer.GetDataBase(14);
                        Redis15 = RServer.GetDataBase(15);
                        // The Redis alarm group must be named "Alarm" with Num 1. The OPC UA alarm
                        // group is matched by name only. Either can be null, and
                        // InitLoadDALanguage checks for that.
                        AlarmGroup = server.Groups.Where(g => g.Name == "Alarm" && g.Num == 1).FirstOrDefault();
                        UAAlarmGroup = UAServer.Groups.Where(n => n.Name == "Alarm").FirstOrDefault();
                        // A new, empty map handed to every station constructor below.
                        // InitLoadDALanguage and IChangeLanguage later fill and update this same
                        // instance, so the station sees alarm texts added after it was built.
                        AlarmLanguage = new Dictionary<string, string>();

                        // MachineAttribute is static. When the key is absent, the value left from
                        // earlier initialisation decides between online and manual weighing below.
                        if (systemConfig.ContainsKey("OnLineManualScaleType"))
                        {
                            MachineAttribute.OnLineManualScaleType = int.Parse(systemConfig["OnLineManualScaleType"]);
                        }
                        //判断是否在线运行还是手动称量
                        if (MachineAttribute.OnLineManualScaleType == 0)
                        {
                            // Online mode swaps in the underline tab style by resource reference,
                            // so a later change to that resource is picked up.
                            if (p_ShowSelect != null)
                            {
                                p_ShowSelect.SetResourceReference(Control.StyleProperty, "TabControlWithUnderLineStyle");
                            }
                            // Only the exact string "Y" selects the total-check station model. "y"
                            // or "Yes" fall through to the plain PLC model.
                            if (systemConfig.ContainsKey("TotalCheck") && systemConfig["TotalCheck"] == "Y")
                            {
                                WoBatchStation = new StationTotalCheck(StationNumber, Each, PLCRedis, TIRedis, server,
                                     systemConfig, loginUser, Redis14, Redis15, AlarmLanguage, UAServer);
                            }
                            else
                            {
                                WoBatchStation = new StationsPLC(StationNumber, Each, PLCRedis, TIRedis, server,
                                     systemConfig, loginUser, Redis14, Redis15, AlarmLanguage, UAServer);
                            }
                        }
                        else
                        {
                            // Manual weighing uses its own tab style and builds StationManual. The
                            // same constructor arguments are passed in every branch.
                            if (p_ShowSelect != null)
                            {
                                p_ShowSelect.SetResourceReference(Control.StyleProperty, "TabControlWithUnderLineStyle_Manual");//启动手动称量的样式
                            }
                            //手动称量初始化
                            WoBatchStation = new StationManual(StationNumber, Each, PLCRedis, TIRedis, server,
                                systemConfig, loginUser, Redis14, Redis15, AlarmLanguage, UAServer);

                            // These three parts are used without a null check. A template lacking
                            // any of them throws here, so the language load, grid build and button
                            // wiring below never happen.
                            p_RealTimeParameter.DataContext = WoBatchStation.ManualScaleStationParameter;

                            p_ManualWorkOrder.DataContext = WoBatchStation.ManualShowWorkOrderBatchs;
                            p_ManualMaterials.DataContext = WoBatchStation.ManualScaleStationParameter.ManualFormulaModels;
                            if (p_GridManualRealTime != null)
                                p_GridManualRealTime.DataContext = WoBatchStation.ManualScaleStationParameter;
                        }

                        // Must come before IChangeLanguage further down. It sets resourceLanguage
                        // and fills AlarmLanguage, and IChangeLanguage does nothing while
                        // resourceLanguage is null.
                        InitLoadDALanguage();
                        if (p_Body != null)
                        {
                            // Becomes the source for every relative binding path built by
                            // InitLoadStations, as long as those grids inherit it.
                            p_Body.DataContext = WoBatchStation;
                        }

                        // The station grids are built only when both target grids exist in the
                        // template.
                        if (p_GridTanksBody != null && p_GridWoBatchsBody != null)
                        {
                            InitLoadStations(p_GridTanksBody, p_GridWoBatchsBody);
                        }

                        // The handlers are attached only here, after WoBatchStation exists,
                        // because each handler dereferences it.
                        if (p_Run != null)
                            {
                                p_Run.ccClick += P_Run_ccClick;
                                p_Run.ccRunStateChange += P_Run_ccRunStateChange;
                            }

                            if (p_Fun != null)
                            {
                                p_Fun.ccClick += P_Fun_ccClick;
                            }

                            // PART_ErrorButton opens the alarm list. No handler is attached when
                            // the part is absent or was never reached.
                            if (p_ErrorButton != null)
                            {
                                p_ErrorButton.MouseLeftButtonDown += P_ErrorButton_MouseLeftButtonDown;
                            }

                    }
                    // Applies the configured language on top of the base resources. It runs even
                    // when the server lookup failed, but then returns early because
                    // resourceLanguage was never loaded.
                    IChangeLanguage();
                    // Starts the CheckDog polling loop. It is a background thread, so closing the
                    // application does not wait for its 30-minute sleep.
                    thread = new Thread(new ParameterizedThreadStart(ReadThread));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Handles the function strip. WorkOrderNo and CurrentBatchIndex are filled from the
        /// station before the order-changing cases act. Texts come from resource keys, with a
        /// fallback literal when a key is not found.
        /// </summary>
        private void P_Fun_ccClick(FuncButtonEnum FuncButton)
        {
            string WorkOrderNo = "";
            int CurrentBatchIndex = 0;
            switch (FuncButton)
            {
                case FuncButtonEnum.ccFunBtnReset:
                    {
                        // Asks Yes/No before resetting. When the resource is missing, the key name
                        // itself is shown, followed by "?".
                        if (MessageBox.Show((Application.Current.TryFindResource("A0048") == null ? "A0048" : Application.Current.TryFindResource("A0048").ToString()) + "?",
                            Application.Current.TryFindResource("A0049") == null ? "提示" : Application.Current.TryFindResource("A0049").ToString(),
                             MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            WoBatchStation.Reset();
                        }
                        break;
                    }
                // Cut order acts only while a work order is running. Steps: confirm, log, close
                // the current batch, update that order with the returned batch number, then
                // refresh the order list with the parameterless UpdateWorkOrder.
                case FuncButtonEnum.ccFunBtnCutOrder:
                    {
                        WoBatchStation.GetCurrentWorkOrder(out WorkOrderNo, out CurrentBatchIndex);
                        // An empty or null work order number means nothing is in production, so an
                        // alarm box is shown and nothing changes.
                        if (string.IsNullOrEmpty(WorkOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.TryFindResource("A0045") == null ? "当前无正在生产的工单" : Application.Current.TryFindResource("A0045").ToString()).ShowDialog();
                            break;
                        }
                        var result = MessageBox.Show(Application.Current.TryFindResource("A0046") == null ? "确认执行" : Application.Current.TryFindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        // "No" leaves the method. "Yes" continues, since a YesNo box returns only
                        // those two results.
                        if (result == MessageBoxResult.No)
                            return;
                        // A local list, separate from the arrLog field, holding the single log
                        // line for this click.
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("点击砍单");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        // Passing true marks the batch as cut. The returned batch number then goes
                        // into the per-order update below.
                        var JumpWoBatchNO = WoBatchStation.UpdateWorkOrderBatch(true);
                        WoBatchStation.UpdateWorkOrder(WorkOrderNo, JumpWoBatchNO);
                        WoBatchStation.UpdateWorkOrder();
                        break;
                    }
                // Jump order needs two conditions: a queued order that has not been produced yet,
                // and a running order. Each missing condition gets its own alarm text, checked in
                // that order before the confirmation.
                case FuncButtonEnum.ccFunBtnJumpOrder:
                    {
                        //如果缓存清单中没有未执行的工单
                        if (!WoBatchStation.CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", Application.Current.TryFindResource("A0044") == null ? "工单排程中无未生产工单" : Application.Current.TryFindResource("A0044").ToString()).ShowDialog();
                            break;
                        }
                        WoBatchStation.GetCurrentWorkOrder(out WorkOrderNo, out CurrentBatchIndex);
                        if (string.IsNullOrEmpty(WorkOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.TryFindResource("A0045") == null ? "当前无正在生产的工单" : Application.Current.TryFindResource("A0045").ToString()).ShowDialog();
                            break;
                        }
                        var result = MessageBox.Show(Application.Current.TryFindResource("A0046") == null ? "确认执行" : Application.Current.TryFindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.No)
                            return;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add("点击插单");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        // Passing false updates the batch without the cut flag. The jump target is
                        // read only after that update.
                        var JumpWoBatchNO = WoBatchStation.UpdateWorkOrderBatch(false);
                        var JumpWorkOrderNo = WoBatchStation.GetJumpWorkOrderNo();

                        // A blank jump target skips the state change and shows the "no order in
                        // production" alarm instead.
                        if (!string.IsNullOrWhiteSpace(JumpWorkOrderNo))
                        {
                            //将缓存的工单留下
                            WoBatchStation.UpdateJumpState(WorkOrderNo, JumpWorkOrderNo);
                            WoBatchStation.UpdateWorkOrder();
                            new WMsgBox("Message", Application.Current.TryFindResource("A0047") == null ? "执行成功" : Application.Current.TryFindResource("A0047").ToString()).ShowDialog();
                        }
                        else
                        {
                            new WMsgBox("ALARM", Application.Current.TryFindResource("A0045") == null ? "当前无正在生产的工单" : Application.Current.TryFindResource("A0045").ToString()).ShowDialog();
                        }
                        break;
                    }
                // Forwards to the station's AM operation with no confirmation and no logging.
                case FuncButtonEnum.ccFunBtnAM:
                    {
                        WoBatchStation.AM();
                        break;
                    }
            }
        }
        #endregion

        #region 运行控制
        /// <summary>
        /// 运行状态相应
        /// </summary>
        /// <param name="sRun"></param>
        private void P_Run_ccRunStateChange(SRunEnum sRun)
        {
            // Mirrors the run control into the shared SystemRealParams under "ScaleController":
            // "RunButton" holds the enum as an int, and "Running" holds "1" or "0" from the
            // station state. The entry is updated in place when present; otherwise a new Hashtable
            // with both keys is added. A null WoBatchStation makes this throw, and the exception
            // is logged.
            try
            {
                if (SystemRealParams.ContainsKey("ScaleController"))
                {
                    var ScaleController = SystemRealParams["ScaleController"];
                    if (ScaleController.ContainsKey("RunButton"))
                    {
                        // The Hashtable indexer would add a missing key as well; the ContainsKey
                        // branch only makes the update-or-add choice explicit.
                        ScaleController["RunButton"] = (int)sRun;
                    }
                    else
                    {
                        ScaleController.Add("RunButton", (int)sRun);
                    }
                    if (ScaleController.ContainsKey("Running"))
                    {
                        ScaleController["Running"] = WoBatchStation.SystemState.Running ? "1" : "0";
                    }
                    else
                    {
                        ScaleController.Add("Running", WoBatchStation.SystemState.Running ? "1" : "0");
                    }
                }
                else
                {
                    // First call: both values go into a new table, so readers of SystemRealParams
                    // always find the two keys together.
                    Hashtable RealParams = new Hashtable();
                    RealParams.Add("RunButton", (int)sRun);
                    RealParams.Add("Running", WoBatchStation.SystemState.Running ? "1" : "0");
                    SystemRealParams.Add("ScaleController", RealParams);
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 状态控制
        /// </summary>
        /// <param name="sRun"></param>
        private void P_Run_ccClick(SRunEnum sRun)
        {
            // Handles clicks on the run control. Start, manual, pause and cancel each log one line
            // and then act on the station. Maintenance and initial are accepted without any
            // action.
            try
            {
                switch (sRun)
                {
                    case SRunEnum.STATE_START:
                        arrLog = new ArrayList();
                        arrLog.Add("点击启动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        //工厂试机，系统启动改为工厂试机
                        bool RunCompete = true;
                        // With a CheckDog callback, starting needs it to return exactly true when
                        // called with {true}. A null result blocks the start, and a non-bool
                        // result throws in the cast and is logged. Without a callback, RunCompete
                        // stays true and the system starts.
                        if (CheckDog != null)
                        {
                            var state = CheckDog?.Invoke(new object[] { true });
                            RunCompete = state != null && (bool)state;
                        }
                        if (RunCompete)
                        {
                            WoBatchStation.SystemRun();
                        }
                        break;
                    case SRunEnum.STATE_MANUAL: //执行手动操作
                        arrLog = new ArrayList();
                        arrLog.Add("点击手动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        // Opens the manual dialog modally over the main window. This handler does
                        // not return until that dialog closes.
                        Manual ctlManual = new Manual(WoBatchStation, systemConfig);
                        ctlManual.Owner = Application.Current.MainWindow;
                        ctlManual.ShowDialog();
                        break;
                    case SRunEnum.STATE_MAINTENANCE://计量校验
                        break;
                    case SRunEnum.STATE_PAUSE:
                        arrLog = new ArrayList();
                        arrLog.Add("点击暂停");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        // Pause(true) pauses and the cancel case calls Pause(false) to resume.
                        // Both go through the same station call.
                        WoBatchStation.Pause(true);
                        break;
                    case SRunEnum.STATE_CANCEL:
                        arrLog = new ArrayList();
                        arrLog.Add("点击取消暂停");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.方法执行日志, "Station");
                        WoBatchStation.Pause(false);
                        break;
                    case SRunEnum.STATE_INITIAL://点击初始化
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region 动态加载称量工位和称量料斗

        /// <summary>
        /// 初始化加载称量工位和称量料斗 TANK
        /// </summary>
        /// <param name="GridTanksBody"></param>
        /// <param name="GridWoBatchsBody"></param>
        private void InitLoadStations(Grid GridTanksBody, Grid GridWoBatchsBody)
        {
            // Builds the station display in code. Column 0 holds header controls whose labels are
            // resource references. Columns 1..StationNumber each hold one ccWoBatch and Each
            // ccTank rows. Station i binds to ArrStation[i-1] and its tanks to Tanks[j]. Per-tank
            // display data comes from TankShowAttributes by flat index. With StationNumber 8 and
            // Each 2, it creates 9 batch controls and 2 + 16 tank controls.
            try
            {
                var WoBatchCornerRadius = new CornerRadius(3, 3, 0, 3);
                var TankCornerRadius = new CornerRadius(3, 3, 0, 3);
                var WoBatchOutsideThickness = new System.Windows.Thickness(0, 2, 0, 2);
                var TankOutsideThickness = new System.Windows.Thickness(0, 2, 0, 2);
                // The first row of the outer grid gets 0.5·Each star height, for example 1* for
                // two buckets. RowDefinitions[0] must exist in the template, or this throws and
                // nothing is built.
                p_GridTankWorkBatch.RowDefinitions[0].Height = new GridLength(0.5 * Each, GridUnitType.Star);
                // Reads the static MachineAttribute.TotalCheck, not the "TotalCheck" config key
                // used to choose the station model.
                if (MachineAttribute.TotalCheck)
                {
                    //实现实时总重
                    p_GridTankWorkBatch.ColumnDefinitions[0].Width = new GridLength(StationNumber + 1, GridUnitType.Star);
                    p_GridTankWorkBatch.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
                    //创建实时总重
                    ccWoBatch ccTotalWoBatch = new ccWoBatch();
                    ccTotalWoBatch.ScaleImageVisibility = true;
                    ccTotalWoBatch.TitleScale = true;
                    ccTotalWoBatch.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccTotalWoBatch.OutsideThickness = new System.Windows.Thickness(2, 2, 2, 2);
                    ccTotalWoBatch.InsideCornerRadius = new CornerRadius(1.5);
                    ccTotalWoBatch.InsideThickness = new System.Windows.Thickness(2, 2, 2, 2);
                    ccTotalWoBatch.RowContentWidth2 = 2; //与批次保持一致
                    // These paths go through TotalCheckStationParameter on the data context, which
                    // a StationTotalCheck-style model must expose.
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.WorkOrderNoProperty, "TotalCheckStationParameter.WorkOrderNo");
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.BatchProperty, "TotalCheckStationParameter.CurrentBatch");
                    ccTotalWoBatch.SetResourceReference(CommonControl.ccWoBatch.MeterProperty, "Meter");
                    ccTotalWoBatch.SetResourceReference(CommonControl.ccWoBatch.MeterRedProperty, "MeterRed");

                    var QueueModels = new Binding("TotalCheckStationParameter.FormulaModels");
                    var Number = new Binding("TotalCheckStationParameter.Number");
                    // Inside this block the local Each is a Binding to the data context's "Each"
                    // path, and it hides the Each property. The property is used again after the
                    // block.
                    var Each = new Binding("Each");
                    var Completed = new Binding("TotalCheckStationParameter.IsComplete");
                    //执行设定值计算
                    var SetValueBinding = new MultiBinding();
                    SetValueBinding.StringFormat = "N1";
                    SetValueBinding.Bindings.Add(QueueModels);
                    SetValueBinding.Bindings.Add(Number);
                    SetValueBinding.Bindings.Add(Each);
                    SetValueBinding.Bindings.Add(Completed);
                    SetValueBinding.Converter = new IListSum();
                    SetValueBinding.ConverterParameter = "S";
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.SetTotalValueProperty, SetValueBinding);

                    //执行实际计算
                    var ActualValueBinding = new MultiBinding();
                    ActualValueBinding.StringFormat = "N1";
                    ActualValueBinding.Bindings.Add(QueueModels);
                    ActualValueBinding.Bindings.Add(Number);
                    ActualValueBinding.Bindings.Add(Each);
                    ActualValueBinding.Bindings.Add(Completed);
                    ActualValueBinding.Converter = new IListSum();
                    ActualValueBinding.ConverterParameter = "A";
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.ActualTotalValueProperty, ActualValueBinding);

                    //执行报警计算
                    var BatchAlarmBinding = new MultiBinding();

                    BatchAlarmBinding.Bindings.Add(QueueModels);
                    BatchAlarmBinding.Bindings.Add(Number);
                    BatchAlarmBinding.Bindings.Add(Each);
                    var ScaleValueBinding = new Binding("TotalCheckStationParameter.ActualWeight");
                    ScaleValueBinding.StringFormat = "N1";
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.ScaleRealValueProperty, ScaleValueBinding);

                    var SetScaleValueBinding = new Binding("TotalCheckStationParameter.SetValue");
                    SetScaleValueBinding.StringFormat = "N1";
                    ccTotalWoBatch.SetBinding(CommonControl.ccWoBatch.SettingValueProperty, SetScaleValueBinding);
                    ccTotalWoBatch.SetValue(Grid.ColumnProperty, 0);
                    ccTotalWoBatch.SetValue(Grid.RowProperty, 0);
                    // Added to the total-weight grid without a null check, so that part is
                    // required when TotalCheck is on.
                    p_GridTotalWoBatchsBody.Children.Add(ccTotalWoBatch);

                }

                //创建料斗
                ccTank ccTank = new ccTank();
                ccTank.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                ccTank.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                ccTank.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                ccTank.SetResourceReference(ccTank.BarrelTypeProperty, "Conveyor"); //输送方式
                ccTank.SetResourceReference(ccTank.ViewContentWidthProperty, "TankWoBatchContentWidth");
                ccTank.BucketTitle = true;
                ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ccTank.InsideCornerRadius = new CornerRadius(1.5);
                ccTank.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 2);
                ccTank.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                ccTank.RowLineWidth3 = 1;
                ccTank.RowContentWidth4 = 2;

                ccTank.SetValue(Grid.ColumnProperty, 0);
                ccTank.SetValue(Grid.RowProperty, 0);

                GridTanksBody.Children.Add(ccTank);

                // The grid gets its first row and the header column here. Each station adds one
                // more column in the loop below.
                GridTanksBody.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
                GridTanksBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
                // With two buckets, a second header tank goes in row 1. The first tank's bottom
                // border and the second's top border drop to 1, so the seam between them matches
                // the 2-wide outer edge.
                if (Each == 2)
                {
                    ccTank.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 1);
                    //创建料斗
                    ccTank ccTank_Two = new ccTank();
                    ccTank_Two.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                    ccTank_Two.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ccTank_Two.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ccTank_Two.SetResourceReference(ccTank.BarrelTypeProperty, "Conveyor"); //输送方式
                    ccTank_Two.SetResourceReference(ccTank.ViewContentWidthProperty, "TankWoBatchContentWidth");
                    ccTank_Two.BucketTitle = true;
                    ccTank_Two.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccTank_Two.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank_Two.OutsideThickness = new System.Windows.Thickness(2, 1, 0, 2);
                    ccTank_Two.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                    ccTank_Two.RowLineWidth3 = 1;
                    ccTank_Two.RowContentWidth4 = 2;

                    ccTank_Two.SetValue(Grid.ColumnProperty, 0);
                    ccTank_Two.SetValue(Grid.RowProperty, 1);

                    GridTanksBody.Children.Add(ccTank_Two);
                    GridTanksBody.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                }

                //创建批次
                ccWoBatch ccWoBatch = new ccWoBatch();

                ccWoBatch.SetResourceReference(ccWoBatch.SettingValueProperty, "SettingValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ScaleRealValueProperty, "RealTimeValue");
                ccWoBatch.SetResourceReference(ccWoBatch.WorkOrderNoProperty, "WorkOrder");
                ccWoBatch.SetResourceReference(ccWoBatch.BatchProperty, "ExecutingBatch");
                ccWoBatch.SetResourceReference(ccWoBatch.SetTotalValueProperty, "SettingTotalValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ActualTotalValueProperty, "ActualTotalValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ViewContentWidthProperty, "TankWoBatchContentWidth");
                ccWoBatch.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ccWoBatch.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 2);
                ccWoBatch.InsideCornerRadius = new CornerRadius(1.5);
                ccWoBatch.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                ccWoBatch.RowContentWidth2 = 2;
                ccWoBatch.ScaleImageVisibility = false;
                ccWoBatch.ScaleDefaultBrush = new SolidColorBrush(Colors.White);
                ccWoBatch.SetValue(Grid.ColumnProperty, 0);
                ccWoBatch.SetValue(Grid.RowProperty, 0);
                GridWoBatchsBody.Children.Add(ccWoBatch);
                GridWoBatchsBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                // i counts grid columns from 1. The station index in the binding paths is i-1, so
                // column 1 shows ArrStation[0].
                for (int i = 1; i <= StationNumber; i++)
                {
                    GridWoBatchsBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
                    GridTanksBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                    ccWoBatch = new ccWoBatch();
                    ccWoBatch.ScaleImageVisibility = true;
                    ccWoBatch.TitleScale = true;
                    ccWoBatch.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccWoBatch.OutsideThickness = new System.Windows.Thickness(0, 2, 0, 2);
                    ccWoBatch.InsideCornerRadius = new CornerRadius(1.5);
                    ccWoBatch.InsideThickness = new System.Windows.Thickness(1, 2, 1, 2);
                    ccWoBatch.RowContentWidth2 = 2;
                    //最后一列
                    if (i == StationNumber)
                    {
                        ccWoBatch.InsideThickness = new System.Windows.Thickness(1, 2, 2, 2);
                        ccWoBatch.OutsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                    }
                    ccWoBatch.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("ArrStation[{0}].Parameter.WorkOrderNo", i - 1));
                    ccWoBatch.SetBinding(ccWoBatch.BatchProperty, string.Format("ArrStation[{0}].Parameter.CurrentBatch", i - 1));
                    ccWoBatch.SetResourceReference(ccWoBatch.MeterProperty, "Meter");
                    ccWoBatch.SetResourceReference(ccWoBatch.MeterRedProperty, "MeterRed");

                    // These four Bindings are shared by the three MultiBindings below. Their
                    // inputs start in the order FormulaModels, Number, Each, IsComplete.
                    var QueueModels = new Binding(string.Format("ArrStation[{0}].Parameter.FormulaModels", i - 1));
                    var Number = new Binding(string.Format("ArrStation[{0}].Number", i - 1));
                    var EachBinding = new Binding(string.Format("ArrStation[{0}].Each", i - 1));
                    var Completed = new Binding(string.Format("ArrStation[{0}].Parameter.IsComplete", i - 1));
                    //执行设定值计算
                    var SetValueBinding = new MultiBinding();
                    SetValueBinding.StringFormat = "N1";
                    SetValueBinding.Bindings.Add(QueueModels);
                    SetValueBinding.Bindings.Add(Number);
                    SetValueBinding.Bindings.Add(EachBinding);
                    SetValueBinding.Bindings.Add(Completed);

                    //执行实际计算
                    var ActualValueBinding = new MultiBinding();
                    ActualValueBinding.StringFormat = "N1";
                    ActualValueBinding.Bindings.Add(QueueModels);
                    ActualValueBinding.Bindings.Add(Number);
                    ActualValueBinding.Bindings.Add(EachBinding);
                    ActualValueBinding.Bindings.Add(Completed);

                    //执行报警计算
                    var BatchAlarmBinding = new MultiBinding();
                    BatchAlarmBinding.Bindings.Add(QueueModels);
                    BatchAlarmBinding.Bindings.Add(Number);
                    BatchAlarmBinding.Bindings.Add(EachBinding);
                    BatchAlarmBinding.Bindings.Add(Completed);
                    //设置称量工位总重，实际重量
                    var ScaleValueBinding = new Binding(string.Format("ArrStation[{0}].Parameter.ActualWeight", i - 1));
                    ScaleValueBinding.StringFormat = "N1";
                    ccWoBatch.SetBinding(ccWoBatch.ScaleRealValueProperty, ScaleValueBinding);

                    var SetScaleValueBinding = new Binding(string.Format("ArrStation[{0}].Parameter.SetValue", i - 1));
                    SetScaleValueBinding.StringFormat = "N1";
                    ccWoBatch.SetBinding(ccWoBatch.SettingValueProperty, SetScaleValueBinding);

                    // Alarm state of the station = StationAlarm followed by every tank's
                    // AlarmOverproof. MultiBoolConvert combines them after the loop with the
                    // parameter "BatchAlarm".
                    var ScaleAlarmBinding = new MultiBinding();

                    var AlarmInfo = new Binding(string.Format("ArrStation[{0}].Parameter.StationAlarm", i - 1));
                    ScaleAlarmBinding.Bindings.Add(AlarmInfo);

                    ccWoBatch.SetValue(Grid.ColumnProperty, i);
                    ccWoBatch.SetValue(Grid.RowProperty, 0);
                    GridWoBatchsBody.Children.Add(ccWoBatch);


                    //料斗
                    for (int j = 0; j < Each; j++)
                    {
                        ccTank = new CommonControl.ccTank();
                        ccTank.BucketTitle = false;
                        ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                        ccTank.InsideCornerRadius = new CornerRadius(1.5);
                        // Default tank borders: top 2 and bottom 1, with a right border of 2 only
                        // in the last station column. The last bucket is then switched to top 1
                        // and bottom 2. With Each 1, the single bucket is both first and last and
                        // ends up with top 1 and bottom 2.
                        if (i == StationNumber)
                        {
                            ccTank.OutsideThickness = new System.Windows.Thickness(0, 2, 2, 1);
                            ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new System.Windows.Thickness(0, 2, 0, 1);
                            ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 1, 2);
                        }
                        if (j == (Each - 1))
                        {
                            if (i == StationNumber)
                            {
                                ccTank.OutsideThickness = new System.Windows.Thickness(0, 1, 2, 2);
                                ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                            }
                            else
                            {
                                ccTank.OutsideThickness = new System.Windows.Thickness(0, 1, 0, 2);
                                ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 1, 2);
                            }
                        }
                        ccTank.RowLineWidth3 = 1;
                        ccTank.RowContentWidth4 = 2;
                        // The bucket lock icon shows only when systemConfig has "FoolProofing"
                        // equal to "Y"; otherwise it is collapsed.
                        if (systemConfig != null && systemConfig.ContainsKey("FoolProofing") && systemConfig["FoolProofing"] == "Y")
                        {
                            ccTank.ShowBucketLock = Visibility.Visible;
                        }
                        else
                        {
                            ccTank.ShowBucketLock = Visibility.Collapsed;
                        }
                        // Tank numbers are 1-based across the machine: (i-1)·Each + j + 1. Station
                        // 3 with Each 2 and j 1 gives tank 6. TankShowAttributes uses the same
                        // value minus one, here 5.
                        ccTank.TankNo = ((i - 1) * Each + j + 1).ToString();
                        ccTank.SetResourceReference(ccTank.ContinueProperty, "W1311");
                        ccTank.SetResourceReference(ccTank.BreakProperty, "W1312");
                        // Each tank's start, stop, manual and error buttons bind to command
                        // objects on its own entry in Tanks.
                        ccTank.SetBinding(ccTank.CommandStartProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandStart", i - 1, j));//W00025
                        ccTank.SetBinding(ccTank.CommandStopProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandStop", i - 1, j));//W00026
                        ccTank.SetBinding(ccTank.CommandManualProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandManual", i - 1, j));//W00001
                        ccTank.SetBinding(ccTank.CommandErrorContinueProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickErrorContinue", i - 1, j));
                        ccTank.SetBinding(ccTank.CommandErrorDischargeProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickErrorDischarge", i - 1, j));


                        var TotalElapsedMillisecondsBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].TotalElapsedMilliseconds", i - 1, j));
                        ccTank.SetBinding(ccTank.TotalElapsedMillisecondsProperty, TotalElapsedMillisecondsBinding);

                        var ElapsedMillisecondsBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ElapsedMilliseconds", i - 1, j));
                        ccTank.SetBinding(ccTank.ElapsedMillisecondsProperty, ElapsedMillisecondsBinding);

                        var FlowProperty = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Flow", i - 1, j));
                        ccTank.SetBinding(ccTank.FlowProperty, FlowProperty);

                        // Frequency, actual weight, gross weight and tare are station-level
                        // values. Every tank of the same station binds to the same
                        // ArrStation[i-1].Parameter source.
                        var FreqBinding = new Binding(string.Format("ArrStation[{0}].Parameter.Frequency", i - 1));
                        ccTank.SetBinding(ccTank.FrequencyProperty, FreqBinding);


                        var ACTBinding = new Binding(string.Format("ArrStation[{0}].Parameter.ActualWeight", i - 1));
                        ccTank.SetBinding(ccTank.ActualWeightProperty, ACTBinding);

                        var StationWBinding = new Binding(string.Format("ArrStation[{0}].Parameter.Weight", i - 1));
                        ccTank.SetBinding(ccTank.WeightProperty, StationWBinding);

                        var StationTBinding = new Binding(string.Format("ArrStation[{0}].Parameter.TareWeight", i - 1));
                        ccTank.SetBinding(ccTank.TareWeightProperty, StationTBinding);

                        var BarrelSpeedBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Speed", i - 1, j));
                        ccTank.SetBinding(ccTank.SpeedProperty, BarrelSpeedBinding);

                        var BarrelWeightBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ActualValue", i - 1, j));
                        ccTank.SetBinding(ccTank.ActualValueProperty, BarrelWeightBinding);

                        var BarrelMeasurementBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Running", i - 1, j));
                        ccTank.SetBinding(ccTank.MeasurementProperty, BarrelMeasurementBinding);

                        // Each tank's Running flag is appended to all three station MultiBindings.
                        // Their input list grows to 4 + Each items before the converters are
                        // attached.
                        SetValueBinding.Bindings.Add(new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Running", i - 1, j)));
                        ActualValueBinding.Bindings.Add(new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Running", i - 1, j)));
                        BatchAlarmBinding.Bindings.Add(new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Running", i - 1, j)));

                        var BarrelTypeBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.FeedMode", i - 1, j));
                        ccTank.SetBinding(ccTank.BucketTypeProperty, BarrelTypeBinding);

                        var BarrelMaterialBinding = new Binding(string.Format("TankShowAttributes[{0}].MaterialNo", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.MaterialNoProperty, BarrelMaterialBinding);

                        // Copied once when the grid is built. A later change to
                        // MachineAttribute.ConfirmOverproof does not reach tanks that already
                        // exist.
                        ccTank.ConfirmOverproof = MachineAttribute.ConfirmOverproof;
                        var OverBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.AlarmOverproof", i - 1, j));
                        ccTank.SetBinding(ccTank.OverproofProperty, OverBinding);

                        var BarrelStockBinding = new Binding(string.Format("TankShowAttributes[{0}].Stock", (i - 1) * Each + j));
                        BarrelStockBinding.StringFormat = "N1";
                        ccTank.SetBinding(ccTank.MaterialStockProperty, BarrelStockBinding);

                        var BarrelLockBinding = new Binding(string.Format("TankShowAttributes[{0}].BucketNoLock", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.BucketUnLockProperty, BarrelLockBinding);

                        ccTank.SetResourceReference(ccTank.HelixProperty, "Helix");//料斗类型为螺杆

                        ccTank.SetResourceReference(ccTank.pulleyProperty, "pulley");//料斗类型为皮带

                        ccTank.SetResourceReference(ccTank._LockProperty, "_lock");
                        //获取料斗解锁图片
                        ccTank.SetResourceReference(ccTank.UnlockProperty, "Unlock");

                        // TwoWay, so a set weight edited on the tank control is written back to
                        // Tanks[j].Parameter.SetValue.
                        var SetBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Parameter.SetValue", i - 1, j));
                        SetBinding.Mode = BindingMode.TwoWay;
                        ccTank.SetBinding(ccTank.SetWeightProperty, SetBinding);

                        //合并过程变量用于报警监视
                        ccTank.ViewContentWidth = "75";
                        // Feeds this tank's overproof flag into the station alarm MultiBinding
                        // started before the loop.
                        ScaleAlarmBinding.Bindings.Add(new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.AlarmOverproof", i - 1, j)));
                        var LLBinding = new Binding(string.Format("TankShowAttributes[{0}].LowLevel", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.LowLevelProperty, LLBinding);

                        // Bucket j goes in row j of station column i, beside the header tanks in
                        // column 0.
                        ccTank.SetValue(Grid.ColumnProperty, i);
                        ccTank.SetValue(Grid.RowProperty, j);
                        GridTanksBody.Children.Add(ccTank);
                    }

                    // All converters and bindings are attached here, once every tank input has
                    // been added. "BA" asks IListSum for the batch alarm value.
                    ScaleAlarmBinding.Converter = new MultiBoolConvert();
                    ScaleAlarmBinding.ConverterParameter = "BatchAlarm";
                    ccWoBatch.SetBinding(ccWoBatch.ScaleAlarmProperty, ScaleAlarmBinding);

                    SetValueBinding.Converter = new IListSum();
                    SetValueBinding.ConverterParameter = "S";
                    ccWoBatch.SetBinding(ccWoBatch.SetTotalValueProperty, SetValueBinding);

                    ActualValueBinding.Converter = new IListSum();
                    ActualValueBinding.ConverterParameter = "A";
                    ccWoBatch.SetBinding(ccWoBatch.ActualTotalValueProperty, ActualValueBinding);

                    BatchAlarmBinding.Converter = new IListSum();
                    BatchAlarmBinding.ConverterParameter = "BA";
                    ccWoBatch.SetBinding(ccWoBatch.BatchAlarmProperty, BatchAlarmBinding);
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void InitLoadDoubleTanks(Grid GridTanksBody)
        {
            try
            {
                ccTank ccTank;
                for (int i = 0; i <= StationNumber; i++)
                {
                    for (int j = 0; j < Each; j++)
                    {
                        if (i == 0) //称量工位通用信息
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void InitLoadSingleTanks(Grid GridTanksBody)
        {

        }

        /// <summary>
        /// 料斗动态绑定
        /// </summary>
        /// <param name="ccTank">料斗控件</param>
        /// <param name="StaionNo">称量工位编号</param>
        /// <param name="TankIndex">料斗量程索引</param>
        private void SetBindingTank(ccTank ccTank, int StaionNo, int TankIndex)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void InitLoadDoubleStations(Grid GridWoBatchsBody)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void InitLoadSingleStations(Grid GridWoBatchsBody)
        {

        }

        /// <summary>
        /// 初始化加载称量工位和称量料斗
        /// </summary>
        /// <param name="GridTanksBody"></param>
        /// <param name="GridWoBatchsBody"></param>
        private void InitLoadStationsOLD(Grid GridTanksBody, Grid GridWoBatchsBody)
        {
            try
            {
                //创建料斗
                ccTank ccTank = new ccTank();
                ccTank.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                ccTank.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                ccTank.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                ccTank.SetResourceReference(ccTank.BarrelTypeProperty, "Conveyor"); //输送方式
                ccTank.SetResourceReference(ccTank.ViewContentWidthProperty, "TankWoBatchContentWidth");
                ccTank.BucketTitle = true;
                ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ccTank.InsideCornerRadius = new CornerRadius(1.5);
                ccTank.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 2);
                ccTank.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                ccTank.RowLineWidth3 = 1;
                ccTank.RowContentWidth4 = 2;

                ccTank.SetValue(Grid.ColumnProperty, 0);
                ccTank.SetValue(Grid.RowProperty, 0);

                GridTanksBody.Children.Add(ccTank);

                GridTanksBody.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
                GridTanksBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                if (Each == 2)
                {
                    ccTank.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 1);
                    //创建料斗
                    ccTank ccTank_Two = new ccTank();
                    ccTank_Two.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                    ccTank_Two.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ccTank_Two.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ccTank_Two.SetResourceReference(ccTank.BarrelTypeProperty, "Conveyor"); //输送方式
                    ccTank_Two.SetResourceReference(ccTank.ViewContentWidthProperty, "TankWoBatchContentWidth");
                    ccTank_Two.BucketTitle = true;
                    ccTank_Two.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccTank_Two.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank_Two.OutsideThickness = new System.Windows.Thickness(2, 1, 0, 2);
                    ccTank_Two.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                    ccTank_Two.RowLineWidth3 = 1;
                    ccTank_Two.RowContentWidth4 = 2;

                    ccTank_Two.SetValue(Grid.ColumnProperty, 0);
                    ccTank_Two.SetValue(Grid.RowProperty, 1);

                    GridTanksBody.Children.Add(ccTank_Two);
                    GridTanksBody.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                }

                //创建批次
                ccWoBatch ccWoBatch = new ccWoBatch();
                ccWoBatch.SetResourceReference(ccWoBatch.SettingValueProperty, "SettingValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ScaleRealValueProperty, "RealTimeValue");
                ccWoBatch.SetResourceReference(ccWoBatch.WorkOrderNoProperty, "WorkOrder");
                ccWoBatch.SetResourceReference(ccWoBatch.BatchProperty, "ExecutingBatch");
                ccWoBatch.SetResourceReference(ccWoBatch.SetTotalValueProperty, "SettingTotalValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ActualTotalValueProperty, "ActualTotalValue");
                ccWoBatch.SetResourceReference(ccWoBatch.ViewContentWidthProperty, "TankWoBatchContentWidth");
                ccWoBatch.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ccWoBatch.OutsideThickness = new System.Windows.Thickness(2, 2, 0, 2);
                ccWoBatch.InsideCornerRadius = new CornerRadius(1.5);
                ccWoBatch.InsideThickness = new System.Windows.Thickness(2, 2, 1, 2);
                ccWoBatch.RowContentWidth2 = 2;
                ccWoBatch.ScaleImageVisibility = false;
                ccWoBatch.ScaleDefaultBrush = new SolidColorBrush(Colors.White);
                ccWoBatch.SetValue(Grid.ColumnProperty, 0);
                ccWoBatch.SetValue(Grid.RowProperty, 0);
                GridWoBatchsBody.Children.Add(ccWoBatch);
                GridWoBatchsBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                for (int i = 1; i <= StationNumber; i++)
                {
                    GridWoBatchsBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
                    GridTanksBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                    ccWoBatch = new ccWoBatch();
                    ccWoBatch.ScaleImageVisibility = true;
                    ccWoBatch.TitleScale = true;
                    ccWoBatch.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccWoBatch.OutsideThickness = new System.Windows.Thickness(0, 2, 0, 2);
                    ccWoBatch.InsideCornerRadius = new CornerRadius(1.5);
                    ccWoBatch.InsideThickness = new System.Windows.Thickness(1, 2, 1, 2);
                    ccWoBatch.RowContentWidth2 = 2;
                    //最后一列
                    if (i == StationNumber)
                    {
                        ccWoBatch.InsideThickness = new System.Windows.Thickness(1, 2, 2, 2);
                        ccWoBatch.OutsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                    }
                    ccWoBatch.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("ArrStation[{0}].Parameter.WorkOrderNo", i - 1));
                    ccWoBatch.SetBinding(ccWoBatch.BatchProperty, string.Format("ArrStation[{0}].Parameter.CurrentBatch", i - 1));
                    ccWoBatch.SetResourceReference(ccWoBatch.MeterProperty, "Meter");
                    ccWoBatch.SetResourceReference(ccWoBatch.MeterRedProperty, "MeterRed");

                    var QueueModels = new Binding(string.Format("ArrStation[{0}].Parameter.FormulaModels", i - 1));
                    var Number = new Binding(string.Format("ArrStation[{0}].Number", i - 1));
                    var EachBinding = new Binding(string.Format("ArrStation[{0}].Each", i - 1));
                    var Completed = new Binding(string.Format("ArrStation[{0}].Parameter.IsComplete", i - 1));
                    //执行设定值计算
                    var SetValueBinding = new MultiBinding();
                    SetValueBinding.StringFormat = "N1";
                    SetValueBinding.Bindings.Add(QueueModels);
                    SetValueBinding.Bindings.Add(Number);
                    SetValueBinding.Bindings.Add(EachBinding);
                    SetValueBinding.Bindings.Add(Completed);
                    SetValueBinding.Converter = new IListSum();
                    SetValueBinding.ConverterParameter = "S";
                    ccWoBatch.SetBinding(ccWoBatch.SetTotalValueProperty, SetValueBinding);

                    //执行实际计算
                    var ActualValueBinding = new MultiBinding();
                    ActualValueBinding.StringFormat = "N1";
                    ActualValueBinding.Bindings.Add(QueueModels);
                    ActualValueBinding.Bindings.Add(Number);
                    ActualValueBinding.Bindings.Add(EachBinding);
                    ActualValueBinding.Bindings.Add(Completed);
                    ActualValueBinding.Converter = new IListSum();
                    ActualValueBinding.ConverterParameter = "A";
                    ccWoBatch.SetBinding(ccWoBatch.ActualTotalValueProperty, ActualValueBinding);

                    //执行报警计算
                    var BatchAlarmBinding = new MultiBinding();
                    BatchAlarmBinding.Bindings.Add(QueueModels);
                    BatchAlarmBinding.Bindings.Add(Number);
                    BatchAlarmBinding.Bindings.Add(EachBinding);
                    BatchAlarmBinding.Bindings.Add(Completed);
                    BatchAlarmBinding.Converter = new IListSum();
                    BatchAlarmBinding.ConverterParameter = "BA";
                    ccWoBatch.SetBinding(ccWoBatch.BatchAlarmProperty, BatchAlarmBinding);
                    //设置称量工位总重，实际重量
                    var ScaleValueBinding = new Binding(string.Format("ArrStation[{0}].Parameter.ActualWeight", i - 1));
                    ScaleValueBinding.StringFormat = "N1";
                    ccWoBatch.SetBinding(ccWoBatch.ScaleRealValueProperty, ScaleValueBinding);

                    var SetScaleValueBinding = new Binding(string.Format("ArrStation[{0}].Parameter.SetValue", i - 1));
                    SetScaleValueBinding.StringFormat = "N1";
                    ccWoBatch.SetBinding(ccWoBatch.SettingValueProperty, SetScaleValueBinding);

                    var ScaleAlarmBinding = new MultiBinding();

                    var AlarmInfo = new Binding(string.Format("ArrStation[{0}].Parameter.StationAlarm", i - 1));
                    ScaleAlarmBinding.Bindings.Add(AlarmInfo);

                    ccWoBatch.SetValue(Grid.ColumnProperty, i);
                    ccWoBatch.SetValue(Grid.RowProperty, 0);
                    GridWoBatchsBody.Children.Add(ccWoBatch);

                    //料斗
                    for (int j = 0; j < Each; j++)
                    {
                        ccTank = new CommonControl.ccTank();
                        ccTank.BucketTitle = false;
                        ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                        ccTank.InsideCornerRadius = new CornerRadius(1.5);
                        if (i == StationNumber)
                        {
                            ccTank.OutsideThickness = new System.Windows.Thickness(0, 2, 2, 1);
                            ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new System.Windows.Thickness(0, 2, 0, 1);
                            ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 1, 2);
                        }
                        if (j == (Each - 1))
                        {
                            if (i == StationNumber)
                            {
                                ccTank.OutsideThickness = new System.Windows.Thickness(0, 1, 2, 2);
                                ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 2, 2);
                            }
                            else
                            {
                                ccTank.OutsideThickness = new System.Windows.Thickness(0, 1, 0, 2);
                                ccTank.InsideThickness = new System.Windows.Thickness(0, 2, 1, 2);
                            }
                        }
                        ccTank.RowLineWidth3 = 1;
                        ccTank.RowContentWidth4 = 2;
                        ccTank.ShowBucketLock = Visibility.Visible;
                        ccTank.TankNo = ((i - 1) * Each + j + 1).ToString();
                        ccTank.SetBinding(ccTank.CommandStartProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandStart", i - 1, j));//W00025
                        ccTank.SetBinding(ccTank.CommandStopProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandStop", i - 1, j));//W00026
                        ccTank.SetBinding(ccTank.CommandManualProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickCommandManual", i - 1, j));//W00001
                        ccTank.SetBinding(ccTank.CommandErrorContinueProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickErrorContinue", i - 1, j));
                        ccTank.SetBinding(ccTank.CommandErrorDischargeProperty, string.Format("ArrStation[{0}].Tanks[{1}].ClickErrorDischarge", i - 1, j));


                        var TotalElapsedMillisecondsBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].TotalElapsedMilliseconds", i - 1, j));
                        ccTank.SetBinding(ccTank.TotalElapsedMillisecondsProperty, TotalElapsedMillisecondsBinding);

                        var ElapsedMillisecondsBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ElapsedMilliseconds", i - 1, j));
                        ccTank.SetBinding(ccTank.ElapsedMillisecondsProperty, ElapsedMillisecondsBinding);

                        var FlowProperty = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Flow", i - 1, j));
                        ccTank.SetBinding(ccTank.FlowProperty, FlowProperty);

                        var FreqBinding = new Binding(string.Format("ArrStation[{0}].Parameter.Frequency", i - 1));
                        ccTank.SetBinding(ccTank.FrequencyProperty, FreqBinding);


                        var ACTBinding = new Binding(string.Format("ArrStation[{0}].Parameter.ActualWeight", i - 1));
                        ccTank.SetBinding(ccTank.ActualWeightProperty, ACTBinding);

                        var StationWBinding = new Binding(string.Format("ArrStation[{0}].Parameter.Weight", i - 1));
                        ccTank.SetBinding(ccTank.WeightProperty, StationWBinding);

                        var StationTBinding = new Binding(string.Format("ArrStation[{0}].Parameter.TareWeight", i - 1));
                        ccTank.SetBinding(ccTank.TareWeightProperty, StationTBinding);

                        var BarrelSpeedBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Speed", i - 1, j));
                        ccTank.SetBinding(ccTank.SpeedProperty, BarrelSpeedBinding);

                        var BarrelWeightBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ActualValue", i - 1, j));
                        ccTank.SetBinding(ccTank.ActualValueProperty, BarrelWeightBinding);

                        var BarrelMeasurementBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Running", i - 1, j));
                        ccTank.SetBinding(ccTank.MeasurementProperty, BarrelMeasurementBinding);

                        var BarrelTypeBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.FeedMode", i - 1, j));
                        ccTank.SetBinding(ccTank.BucketTypeProperty, BarrelTypeBinding);

                        var BarrelMaterialBinding = new Binding(string.Format("TankShowAttributes[{0}].MaterialNo", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.MaterialNoProperty, BarrelMaterialBinding);

                        ccTank.ConfirmOverproof = MachineAttribute.ConfirmOverproof;
                        var OverBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.AlarmOverproof", i - 1, j));
                        ccTank.SetBinding(ccTank.OverproofProperty, OverBinding);

                        var BarrelStockBinding = new Binding(string.Format("TankShowAttributes[{0}].Stock", (i - 1) * Each + j));
                        BarrelStockBinding.StringFormat = "N1";
                        ccTank.SetBinding(ccTank.MaterialStockProperty, BarrelStockBinding);
                        var BarrelLockBinding = new Binding(string.Format("TankShowAttributes[{0}].BucketNoLock", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.BucketUnLockProperty, BarrelLockBinding);

                        ccTank.SetResourceReference(ccTank.HelixProperty, "Helix");//料斗类型为螺杆
                       
                        ccTank.SetResourceReference(ccTank.pulleyProperty, "pulley");//料斗类型为皮带
                        
                        ccTank.SetResourceReference(ccTank._LockProperty, "_lock");
                        //获取料斗解锁图片
                        ccTank.SetResourceReference( ccTank.UnlockProperty, "Unlock");

                        var SetBinding = new Binding(string.Format("ArrStation[{0}].Tanks[{1}].Parameter.SetValue", i - 1, j));
                        SetBinding.Mode = BindingMode.TwoWay;
                        ccTank.SetBinding(ccTank.SetWeightProperty, SetBinding);

                        //合并过程变量用于报警监视
                        ccTank.ViewContentWidth = "75";
                        ScaleAlarmBinding.Bindings.Add(new Binding(string.Format("ArrStation[{0}].Tanks[{1}].ReadControlAddress.AlarmOverproof", i - 1, j)));
                        var LLBinding = new Binding(string.Format("TankShowAttributes[{0}].LowLevel", (i - 1) * Each + j));
                        ccTank.SetBinding(ccTank.LowLevelProperty, LLBinding);

                        ccTank.SetValue(Grid.ColumnProperty, i);
                        ccTank.SetValue(Grid.RowProperty, j);
                        GridTanksBody.Children.Add(ccTank);
                    }

                    ScaleAlarmBinding.Converter = new MultiBoolConvert();
                    ScaleAlarmBinding.ConverterParameter = "BatchAlarm";
                    ccWoBatch.SetBinding(ccWoBatch.ScaleAlarmProperty, ScaleAlarmBinding);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region 多语言统一组装      
        /// <summary>
        /// 换语言
        /// </summary>
        public override void IChangeLanguage()
        {
            // Applies the configured language. It first removes any dictionary merged earlier for
            // this language, found by the marker key "ControllerResourcesDictionary_<lang>". It
            // then builds a new dictionary from every base key, with the translation when the
            // language table has one and the base value otherwise, and appends it last so it
            // overrides the base. Example: Language "en" with "A0045" in the en table makes the
            // alarm boxes show that text.
            try
            {
                if (resourceLanguage != null && systemConfig != null && systemConfig.ContainsKey("Language"))
                {
                    var Theme = GetThemeDictionary("ControllerResourcesDictionary_" + systemConfig["Language"]);
                    if (Theme != null)
                    {
                        // Removes only the first merged dictionary carrying the marker. Calling
                        // this twice therefore replaces the earlier translation instead of
                        // stacking another copy.
                        Application.Current.Resources.MergedDictionaries.Remove(Theme);
                    }
                    if (LanguageDic != null)
                    {
                        // The Dictionary indexer throws for an unknown language code, and the
                        // exception is logged. A null table for a known code skips the merge.
                        Hashtable NewLanguageList = LanguageDic[systemConfig["Language"]];
                        if (NewLanguageList != null)
                        {
                            ResourceDictionary resources = new ResourceDictionary();
                            // Marker entry, so the next call can find and remove this dictionary
                            // through GetThemeDictionary.
                            resources.Add("ControllerResourcesDictionary_" + systemConfig["Language"], "ChangeLanguage");
                            foreach (var key in resourceLanguage.Keys)
                            {
                                if (NewLanguageList.ContainsKey(key.ToString()))
                                {
                                    resources.Add(key, NewLanguageList[key.ToString()]);
                                    // Only keys already in AlarmLanguage, that is the alarm codes
                                    // gathered by InitLoadDALanguage, get translated text. The
                                    // station shares this map, so its alarm texts change too.
                                    if (AlarmLanguage.ContainsKey(key.ToString()))
                                        AlarmLanguage[key.ToString()] = NewLanguageList[key.ToString()].ToString();
                                }
                                else if (key.ToString() != "ControllerResourcesDictionary")//防止将本身覆盖上去了
                                {
                                    // Untranslated keys keep their base value. The base marker key
                                    // "ControllerResourcesDictionary" is left out, so lookups for
                                    // it still return the base dictionary.
                                    resources.Add(key, resourceLanguage[key.ToString()]);
                                }
                            }
                            Application.Current.Resources.MergedDictionaries.Add(resources);

                            // Lets the station refresh its own texts after the new dictionary is
                            // merged.
                            this.WoBatchStation.ChangeLanguage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void ChangeLanguage(string Language)
        {
            var Theme = GetThemeDictionary(Language);
            if (Theme != null)
            {
            }
        }
        private void InitLoadDALanguage()
        {
            try
            {
                // Finds the base language dictionary by its marker key. The alarm codes are then
                // added into that merged dictionary, so resource lookups for an alarm code find
                // its description.
                resourceLanguage = GetThemeDictionary("ControllerResourcesDictionary");
                if (UAAlarmGroup != null && UAAlarmGroup.Items != null && AlarmLanguage != null && resourceLanguage != null)
                {
                    // OPC UA alarm items are read before the Redis alarm devices. Because both
                    // maps add a code only when it is missing, the first description seen wins. A
                    // code present in both groups keeps the OPC UA text.
                    foreach (var alarm in UAAlarmGroup.Items)
                    {
                        // Items with a blank code or blank description are ignored, so no empty
                        // key or empty text is registered.
                        if (!string.IsNullOrWhiteSpace(alarm.LanguageCode) && !string.IsNullOrWhiteSpace(alarm.Description))
                        {
                            if (!AlarmLanguage.ContainsKey(alarm.LanguageCode))
                            {
                                AlarmLanguage.Add(alarm.LanguageCode, alarm.Description);
                            }
                            if (!resourceLanguage.Contains(alarm.LanguageCode))
                            {
                                resourceLanguage.Add(alarm.LanguageCode, alarm.Description);
                            }
                        }
                    }
                }
                if (AlarmGroup != null && AlarmGroup.Devices != null && AlarmLanguage != null && resourceLanguage != null)
                {
                    foreach (var alarm in AlarmGroup.Devices)
                    {
                        if (!string.IsNullOrWhiteSpace(alarm.LanguageCode) && !string.IsNullOrWhiteSpace(alarm.Description))
                        {
                            if (!AlarmLanguage.ContainsKey(alarm.LanguageCode))
                            {
                                AlarmLanguage.Add(alarm.LanguageCode, alarm.Description);
                            }
                            if (!resourceLanguage.Contains(alarm.LanguageCode))
                            {
                                resourceLanguage.Add(alarm.LanguageCode, alarm.Description);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private ResourceDictionary GetThemeDictionary(string LanguageType)
        {
            // Returns the first top-level merged dictionary that contains the given key, or null
            // when none does.
            return (from dict in Application.Current.Resources.MergedDictionaries
                    where dict.Contains(LanguageType)
                    select dict).FirstOrDefault();
        }
        #endregion

        private void P_ErrorButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the alarm list as a non-modal, topmost window the same size as the batch grid.
            // It is placed at the batch grid's offset from PART_Body. Convert.ToInt64 rounds sizes
            // half-to-even, so 300.5 becomes 300 and 301.5 becomes 302.
            try
            {
                System.Windows.Point pAbsolute = p_GridWoBatchsBody.TranslatePoint(new System.Windows.Point(0, 0), p_Body);

                AlarmList alarmList = new AlarmList(systemConfig);
                // The list binds directly to the station's AlarmLists collection, so new alarms
                // appear while the window is open.
                alarmList.dgAlarmList.DataContext = WoBatchStation.AlarmMsg.AlarmLists;
                alarmList.WindowStartupLocation = WindowStartupLocation.Manual;
                alarmList.Left = pAbsolute.X;
                alarmList.Top = pAbsolute.Y;
                alarmList.Topmost = true;
                alarmList.Height = Convert.ToInt64(p_GridWoBatchsBody.ActualHeight);
                alarmList.Width = Convert.ToInt64(p_GridWoBatchsBody.ActualWidth);
                alarmList.Show();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Most recent CheckDog message box, replaced each time ReadThread shows one.
        /// </summary>
        private WMsgBox wMsgBoxDog;//工厂试机，对话框

        #region 工厂试机
        private void ReadThread(object obj)
        {

            // Runs on the worker thread. CheckDog is called with {false}, unlike the {true} used
            // when starting. A null result, including having no callback at all, counts as true.
            // So without CheckDog the flag is Visible and the dialog appears every cycle.
            try
            {
                //获取初始工厂试机状态
                var state = CheckDog?.Invoke(new object[] { false });
                bool FactoryDog = state != null ? (bool)state : true;
                // Set from the worker thread before the loop, so the state is known right after
                // startup instead of after the first sleep.
                WoBatchStation.SystemState.FactoryDog = FactoryDog ? Visibility.Visible : Visibility.Collapsed;
                while (true)
                {
                    try
                    {
                        // 30 × 60000 ms = 1,800,000 ms, one check every 30 minutes.
                        Thread.Sleep(30 * 60000); //参数加载频率
                        state = CheckDog?.Invoke(new object[] { false });
                        FactoryDog = state != null ? (bool)state : true;
                        WoBatchStation.SystemState.FactoryDog = FactoryDog ? Visibility.Visible : Visibility.Collapsed;
                        if (FactoryDog)
                        {
                            // The dialog must be created on the UI thread, so it goes through the
                            // dispatcher. Invoke waits for ShowDialog, so the next 30-minute sleep
                            // starts only after the user closes the box.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                wMsgBoxDog = new WMsgBox("系统状态", "厂内试机中");
                                ((Window)wMsgBoxDog).ShowDialog();

                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner catch logs and keeps the loop running, so one failed check
                        // does not stop polling.
                        Log.GetIns().WriteErrorLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
            finally
            {

            }
        }
        #endregion
        /// <summary>
        /// Disposes the station model only. WoBatchStation is null when the template was never
        /// applied or the server lookup failed, and then nothing is disposed.
        /// </summary>
        public void Dispose()
        {
            if (WoBatchStation != null)
                WoBatchStation.Dispose();
        }
    }
}
