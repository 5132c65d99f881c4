/*
 * Loads MEF plugin parts from folders under ComposeParts, connects their events to overridable
 * handlers, and gates startup and machine running with dongle checks. The loaders depend on each
 * other in order: LoadConfig fills SystemConfig, and LoadMultilingual reads it and fills
 * LanguageDic. The menu, printer and controller loaders then pass both on to their parts. The menu
 * plugin reports login, clicks and language changes through events routed to the virtual handlers,
 * and OnMenuClickEvent maps menu codes to exiting, launching tools or OnMenuAfterMenuClick. Dongle
 * results reach plugins through the SystemRunDog and GetExpiryDateDog callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Documents;
using System.ComponentModel;
using AutoScale.UserControls;
using AutoScale.ComposeParts;
using ComponentParts;
using AutoScale.Forms.Classes;
using AutoScaleEncryptDogMtd;
using System.Windows.Threading;
using FilesOperation;
using AutoScale.Forms;
using System.Runtime;
using System.Timers;
using System.Dynamic;
using AutoScale.Common;

namespace AutoScale
{
    public class BaseMWindow : System.Windows.Window
    {
        /// <summary>
        /// Menu control whose mRoot field is handed by reference to the menu plugin; LoadMenuAuth
        /// does nothing while this is null.
        /// </summary>
        protected ucMenu4 menu;
        /// <summary>
        /// Container that receives the controller plugin's element; if it is still null when
        /// LoadScaleController runs, the Add call throws and the error is only logged.
        /// </summary>
        protected System.Windows.Controls.Grid bodyGrid;
        /// <summary>
        /// Created in the constructor and used without null checks by every dongle method below.
        /// </summary>
        protected EncryptDog encryptDog;

        #region MEF实现插件化

        protected AddInMenuParts MenuParts;
        public IMenuCompose MenuAuth;
        public AddInControlParts ControlParts;
        public ICustomCompose controllerCompose;
        public AddInConfigParts ConfigParts;
        public IAppSettingCompose AppSettingConfig;
        /// <summary>
        /// Settings returned by the config plugin; null until LoadConfig succeeds, and passed to
        /// each later loader as it is at that moment.
        /// </summary>
        public Dictionary<string, string> SystemConfig;
        public Dictionary<string, string> LoginUser;
        public List<string> AuthList;
        public AddInMultilingualParts MultilingualParts;
        public IActionCompose MultilingualSetting;
        /// <summary>
        /// Language code mapped to its resource table; filled by LoadMultilingual and looked up
        /// with the SystemConfig "Language" value in InitLoadDog.
        /// </summary>
        public Dictionary<string, System.Collections.Hashtable> LanguageDic;
        public AddInPrinterParts PrinterParts;
        public IActionCompose PrinterSetting;
        #endregion

        #region 系统参数

        /// <summary>
        /// Run-time parameters keyed by area, handed to the controller plugin and read back in
        /// OnMenuClickEvent under "ScaleController". With only a getter, the dictionary reference
        /// is fixed in the constructor, while its contents can still change.
        /// </summary>
        protected Dictionary<string, System.Collections.Hashtable> SystemRealParams { get; }
        #endregion


        public BaseMWindow()
        {
            encryptDog = new EncryptDog();
            SystemRealParams = new Dictionary<string, System.Collections.Hashtable>();
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
        }


        #region 插件加载

        /// <summary>
        /// 加载配置信息
        /// </summary>
        protected void LoadConfig()
        {
            try
            {
                // Scans the ComposeParts\Config folder; if several parts are named
                // "AppSettingConfig", each match overwrites the last, so the final one wins.
                ConfigParts = new AddInConfigParts(new string[] { "ComposeParts\\Config" });
                if (ConfigParts != null && ConfigParts.ext_ConfigPartLists != null)
                {
                    foreach (var o in ConfigParts.ext_ConfigPartLists)
                    {
                        if (o.Metadata["name"] as string == "AppSettingConfig")
                        {
                            var c = o;
                            if (c != null)
                            {
                                // CreateExport makes a new export instance, and only its Value is
                                // kept.
                                var export = c.CreateExport();
                                AppSettingConfig = export.Value;
                            }
                        }

                    }
                }

                // With no matching part, SystemConfig stays null and the later loaders receive
                // null.
                if (AppSettingConfig != null)
                {
                    SystemConfig = AppSettingConfig.GetAppSettings();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under the AppSettingConfig tag and swallowed, so startup
                // continues with whatever was assigned before the exception.
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Error, "AppSettingConfig");
            }
        }

        /// <summary>
        /// 加载多语言
        /// </summary>
        protected void LoadMultilingual()
        {
            try
            {
                // Reads SystemConfig, so this has to run after LoadConfig to get real settings.
                MultilingualParts = new AddInMultilingualParts(new string[] { "ComposeParts\\Multilingual" }, SystemConfig);
                if (MultilingualParts != null && MultilingualParts.ext_MultilingualPartLists != null)
                {
                    foreach (var o in MultilingualParts.ext_MultilingualPartLists)
                    {
                        if (o.Metadata["name"] as string == "Multilingual")
                        {
                            var c = o;
                            if (c != null)
                            {
                                var export = c.CreateExport();
                                MultilingualSetting = export.Value;
                            }
                        }

                    }
                }

                // LanguageDic stays null when no part named "Multilingual" exists; InitLoadDog and
                // the later loaders then get null.
                if (MultilingualSetting != null)
                {
                    MultilingualSetting.Action();
                    LanguageDic = MultilingualSetting.GetMultilingual();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Error, "Multilingual");
            }

        }

        /// <summary>
        /// 加载菜单栏权限插件
        /// </summary>
        protected void LoadMenuAuth()
        {
            try
            {
                // Without a menu control nothing is loaded and MenuAuth stays null, which
                // OnMenuInitLoad does not tolerate.
                if (menu != null)
                {
                    // GetExpiryDateDog goes in as a callback rather than a value, so the expiry is
                    // read from the dongle each time the plugin invokes it.
                    this.MenuParts = new AddInMenuParts(new string[] { "ComposeParts\\MenuAuth" }, SystemConfig, LanguageDic, GetExpiryDateDog);
                    if (this.MenuParts != null && this.MenuParts.ext_MenuPartLists != null)
                    {
                        foreach (var o in this.MenuParts.ext_MenuPartLists)
                        {
                            if (o.Metadata["name"] as string == "MenuAuth")
                            {
                                var c = o;
                                if (c != null)
                                {
                                    var export = c.CreateExport();
                                    this.MenuAuth = export.Value;
                                }
                            }

                        }
                    }

                    if (this.MenuAuth != null)
                    {
                        // Handlers are attached before IGenerateMenu builds into mRoot; since
                        // mRoot is passed by ref, the plugin can replace the field's value on the
                        // menu control.
                        this.MenuAuth.AuthCheckDelegentEvent += new IMenuCompose.DelegEvent(this.UserLoginOutEvent);
                        this.MenuAuth.MenuClickDelegentEvent += new IMenuCompose.DelegEvent(this.MenuClickEvent);
                        this.MenuAuth.LanguageDelegentEvent += new IMenuCompose.DelegEvent(this.ChangeLanguage);
                        this.MenuAuth.IGenerateMenu(ref menu.mRoot);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Error, "MenuAuth");
            }
        }

        /// <summary>
        /// 加载补打印插件
        /// </summary>
        protected void LoadPrinter()
        {
            try
            {
                // Needs SystemConfig and LanguageDic, so it belongs after LoadConfig and
                // LoadMultilingual; a found part gets a single Action call.
                this.PrinterParts = new AddInPrinterParts(new string[] { "ComposeParts\\Printer" }, this.SystemConfig, this.LanguageDic);
                if (this.PrinterParts != null && this.PrinterParts.ext_PrinterPartLists != null)
                {
                    foreach (var o in this.PrinterParts.ext_PrinterPartLists)
                    {
                        if (o.Metadata["name"] as string == "Printer")
                        {
                            var c = o;
                            if (c != null)
                            {
                                var export = c.CreateExport();
                                this.PrinterSetting = export.Value;
                            }
                        }

                    }
                }

                if (this.PrinterSetting != null)
                {
                    this.PrinterSetting.Action();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Error, "Printer");
            }
        }

        /// <summary>
        /// 加载放行控制插件
        /// </summary>
        protected void LoadScaleController()
        {
            try
            {
                // Besides settings and language tables, the controller part gets the logged-in
                // user, the SystemRunDog callback and the shared SystemRealParams dictionary.
                this.ControlParts = new AddInControlParts(new string[] { "ComposeParts\\ScaleController" }, this.SystemConfig, this.LoginUser, this.LanguageDic, this.SystemRunDog, this.SystemRealParams);

                if (this.ControlParts != null && this.ControlParts.ext_CustomPartLists != null)
                {
                    foreach (var o in this.ControlParts.ext_CustomPartLists)
                    {
                        // Unlike the other loaders, each matching part is added to bodyGrid inside
                        // the loop, so several parts named "Controller" would all be shown while
                        // controllerCompose keeps the last.
                        if (o.Metadata["name"] as string == "Controller")
                        {
                            var c = o;
                            if (c != null)
                            {
                                var export = c.CreateExport();
                                this.controllerCompose = export.Value;

                                if (this.controllerCompose != null)
                                {
                                    this.bodyGrid.Children.Add(this.controllerCompose as UIElement);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the whole exception, while the other loaders log only its message.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #endregion

        #region 右侧菜单权限分配
        /// <summary>
        /// Empty hook for derived windows; reached through the menu plugin's auth event once
        /// LoadMenuAuth has subscribed it.
        /// </summary>
        protected virtual void UserLoginOutEvent(object obj)
        {


        }

        #endregion

        #region

        /// <summary>
        /// Receives the menu plugin's click event; this base version does nothing with it.
        /// </summary>
        protected virtual void MenuClickEvent(object pMenuNo)
        {

        }

        protected virtual void ChangeLanguage(object pLan)
        {
            // Only an existing "Language" entry is updated; a missing key is not added, and a null
            // SystemConfig makes this throw.
            if (this.SystemConfig.ContainsKey("Language"))
            {
                this.SystemConfig["Language"] = pLan.ToString();
            }
        }

        /// <summary>
        /// Hook that OnMenuClickEvent calls with a page name such as "SystemConfig"; empty here.
        /// </summary>
        protected virtual void OnMenuAfterMenuClick(string MenuCode)
        {

        }

        protected virtual void OnMenuClickEvent(string pMenuNo)
        {
            // Maps menu codes to actions; codes not listed do nothing.
            switch (pMenuNo)
            {
                case "M005":
                    // Exit is held back only when the controller has published both "RunButton"
                    // and "Running" and Running reads "1". If the ScaleController entry or either
                    // key is missing, the process exits at once without asking. Example: Running
                    // "0" leads to a Yes/No prompt, while Running "1" only shows message A0050.
                    if (this.SystemRealParams != null && this.SystemRealParams.ContainsKey("ScaleController"))
                    {
                        if (this.SystemRealParams["ScaleController"].ContainsKey("RunButton") && this.SystemRealParams["ScaleController"].ContainsKey("Running"))
                        {
                            if (this.SystemRealParams["ScaleController"]["Running"].ToString() == "1")
                            {
                                // Texts come from application resources, falling back to the
                                // built-in strings when a key is not found.
                                MessageBox.Show(Application.Current.TryFindResource("A0050") == null ? "机台正在运转,无法退出" : Application.Current.TryFindResource("A0050").ToString());
                            }
                            else
                            {
                                // The "?" is appended only to the resource text, because + binds
                                // tighter than the conditional operator, so the fallback question
                                // is shown without it.
                                if (MessageBox.Show(Application.Current.TryFindResource("A0051") == null ? "确认退出系统" : Application.Current.TryFindResource("A0051").ToString() + "?", (Application.Current.TryFindResource("A0049") == null ? "提示" : Application.Current.TryFindResource("A0049").ToString()), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                {
                                    Environment.Exit(0);
                                }
                            }
                        }
                        else
                        {
                            Environment.Exit(0);
                        }
                    }
                    else
                    {
                        Environment.Exit(0);
                    }
                    break;
                case "M029":
                    this.OnMenuAfterMenuClick("SystemConfig");
                    break;
                case "M030":
                    this.OnMenuAfterMenuClick("FactoryParaConf");
                    break;
                case "M060":
                    this.OnMenuAfterMenuClick("MachineVATParameters");
                    break;
                case "M063":
                    // Starts an executable from the application base folder; Process.Start throws
                    // if it is missing, and this method does not catch that.
                    System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\TeamViewerPY.exe");
                    break;
                case "M064":
                    new Common.Mtd().CmdExecute(Common.Mtd.OpenFile);
                    break;
                case "M065":
                    new Common.Mtd().CmdExecute(Common.Mtd.NetConnections);
                    break;
                case "M066":
                    // Does nothing outside security mode; inside it, explorer is started when no
                    // such process exists, otherwise a left Windows key press and release is sent.
                    if (Common.Mtd.SysSecurityMode)
                    {
                        if (!new Common.Mtd().IsExistProcess("explorer"))
                        {
                            new Common.Mtd().CmdExecute(Common.Mtd.OpenExplorer);
                        }
                        else
                        {
                            KeyboardSendGroup.KeyboardSend.KeyDown(System.Windows.Forms.Keys.LWin);
                            KeyboardSendGroup.KeyboardSend.KeyUp(System.Windows.Forms.Keys.LWin);
                        }
                    }
                    break;
                case "M067":
                    this.OnMenuAfterMenuClick("WindowsShutDown");
                    break;
                case "M068":
                    this.OnMenuAfterMenuClick("Monitorflow");
                    break;
                default:
                    break;
            }
        }

        protected void OnMenuInitLoad()
        {
            // Uses MenuAuth without a null check, so LoadMenuAuth must have set it; each item is
            // looked up and, if found, shown or hidden by the FoolProofing, SysSecurityMode or
            // IsUseFinger flag.
            if (this.MenuAuth.IGetMenu("M007") != null)
            {
                this.MenuAuth.IGetMenu("M007").Visibility = (Common.Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed);
            }
            if (this.MenuAuth.IGetMenu("M041") != null)
            {
                this.MenuAuth.IGetMenu("M041").Visibility = (Common.Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible);
            }
            // The exit item M005 mirrors the tools M063 to M067: it is hidden in security mode,
            // where those are shown.
            if (this.MenuAuth.IGetMenu("M005") != null)
            {
                this.MenuAuth.IGetMenu("M005").Visibility = (Common.Mtd.SysSecurityMode ? Visibility.Collapsed : Visibility.Visible);
            }
            // M048 and M049 are hidden whatever the flags are.
            if (this.MenuAuth.IGetMenu("M048") != null)
            {
                this.MenuAuth.IGetMenu("M048").Visibility = Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M049") != null)
            {
                this.MenuAuth.IGetMenu("M049").Visibility = Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M063") != null)
            {
                this.MenuAuth.IGetMenu("M063").Visibility = Common.Mtd.SysSecurityMode ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M064") != null)
            {
                this.MenuAuth.IGetMenu("M064").Visibility = Common.Mtd.SysSecurityMode ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M065") != null)
            {
                this.MenuAuth.IGetMenu("M065").Visibility = Common.Mtd.SysSecurityMode ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M066") != null)
            {
                this.MenuAuth.IGetMenu("M066").Visibility = Common.Mtd.SysSecurityMode ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M067") != null)
            {
                this.MenuAuth.IGetMenu("M067").Visibility = Common.Mtd.SysSecurityMode ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.MenuAuth.IGetMenu("M069") != null)
            {
                this.MenuAuth.IGetMenu("M069").Visibility = Common.Mtd.IsUseFinger ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region 加密狗

        /// <summary>
        /// Startup dongle check. A machine whose UUID is in EncryptDog.NBCodes skips it entirely. A
        /// failed dongle login shows an error and exits. Factory test only shows a notice, and an
        /// expired date is only logged, after which startup continues.
        /// </summary>
        protected void InitLoadDog()
        {
            try
            {
                if (EncryptDog.NBCodes.Contains(Common.FingerPrint.GetUUID()))
                {
                    return;
                }

                if (encryptDog.DogLogin())
                {
                    if (encryptDog.CheckFactoryTest())
                    {
                        //厂内试机
                        MessageBox.Show("厂内试机中", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        if (!encryptDog.CheckExpiryDate())
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("加密狗有效期验证失败,已过期");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, logFileName);
                        }
                    }
                }
                else
                {
                    // Keeps the built-in text unless LanguageDic, SystemConfig, its "Language"
                    // entry and that language's A0030 all exist, so this works even before
                    // LoadMultilingual has run.
                    string txt = "加密狗登录验证失败";
                    if (LanguageDic != null && SystemConfig != null && SystemConfig.ContainsKey("Language"))
                    {
                        if (LanguageDic.ContainsKey(SystemConfig["Language"]))
                        {
                            var dic = LanguageDic[SystemConfig["Language"]];
                            if (dic != null && dic.ContainsKey("A0030"))
                            {
                                txt = dic["A0030"].ToString();
                            }
                        }
                    }

                    MessageBox.Show(txt, "", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // An exception during the check also ends the process, after it is logged.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 返回是否厂内试机
        /// </summary>
        /// <returns></returns>
        protected bool TipFactoryTestDog()
        {
            // True only when the dongle logs in and reports factory test; login failure, normal
            // mode and exceptions all give false.
            bool result = false;
            try
            {
                if (encryptDog.DogLogin())
                {
                    if (encryptDog.CheckFactoryTest())
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return result;
        }

        /// <summary>
        /// 试机方法
        /// </summary>
        /// <returns></returns>
        protected bool RunButtonDog()
        {
            // True when the dongle logs in and is either in factory test or within its expiry
            // date. A failed login or expired date writes a line to EncryptDogLog, an exception
            // goes to the error log, and all of these return false.
            bool result = false;
            try
            {
                if (encryptDog.DogLogin())
                {
                    if (encryptDog.CheckFactoryTest())
                    {
                        //厂内试机
                        arrLog = new ArrayList();
                        arrLog.Add("厂内试机中");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, logFileName);
                        result = true;
                    }
                    else
                    {
                        if (!encryptDog.CheckExpiryDate())
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("加密狗有效期验证失败,已过期");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, logFileName);
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("加密狗登录验证失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, logFileName);
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return result;
        }

        /// <summary>
        /// Callback for the controller plugin, with args[0] choosing the mode. With true (start
        /// check), a listed UUID gives true, otherwise RunButtonDog decides. With false (repeated
        /// check after start), a listed UUID gives false, otherwise TipFactoryTestDog, so the
        /// result is true only in factory test. Null or empty args, or a first argument that is not
        /// a bool, end up as false.
        /// </summary>
        protected object SystemRunDog(params object[] args)
        {
            try
            {
                if (args != null && args.Count() > 0)
                {
                    if ((bool)args[0] == true)
                    {
                        //启动验证
                        if (EncryptDog.NBCodes.Contains(Common.FingerPrint.GetUUID()))
                        {
                            return true;
                        }
                        return this.RunButtonDog();
                    }
                    //启动后循环验证
                    if (EncryptDog.NBCodes.Contains(Common.FingerPrint.GetUUID()))
                    {
                        return false;
                    }
                    return this.TipFactoryTestDog();
                }

                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        protected object GetExpiryDateDog()
        {
            try
            {
                // Returns an empty string instead of throwing when the read fails; the object
                // return type matches the callback handed to the menu plugin.
                return encryptDog.GetExpiryDate();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return "";
            }
        }

        #endregion


        /// <summary>
        /// Replaced before each log write in the dongle methods; logFileName names the log those
        /// lines go to.
        /// </summary>
        private ArrayList arrLog = new ArrayList();
        private string logFileName = "EncryptDogLog";

    }
}
