/*
 * Starts the application by loading add-in parts from subfolders of ComposeParts in a fixed order:
 * configuration, language tables, the login dialog, then the printer part, with later steps
 * reading what earlier ones stored in the public fields. Each loader takes the first export whose
 * metadata name matches and leaves its field null when none is found. After login, GetForm returns
 * a screen only for menu codes the login part allowed. Program.Main runs the same steps itself
 * with the dongle check inserted before login and maps each failure to its own exit code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using AutoScale.ComposeParts;
using AutoScale.Forms.Classes;
using AutoScaleEncryptDogMtd;
using ComponentParts;
using FilesOperation;

namespace AutoScale.Start
{
    /// <summary>
    /// 插件组合 (同 BaseMWindow): 系统配置 -> 多语言 -> 加密狗 -> 登录(MenuAuth 目录的 LoginComboBox) -> 补打印 -> 菜单编码对应的窗体
    /// (Compose: 加密狗验证之后的组合, 不含加密狗验证)
    /// </summary>
    public class StartCompose
    {
        /// <summary>
        /// Filled by the loaders in call order; each stays null until its step finds a part.
        /// </summary>
        public Dictionary<string, string> SystemConfig;
        public Dictionary<string, string> LoginUser;
        public Dictionary<string, Hashtable> LanguageDic;
        public IFormManageCompose LoginFrm;
        public IActionCompose PrinterSetting;
        private readonly EncryptDog encryptDog = new EncryptDog();

        /// <summary>
        /// 启动顺序: 系统配置 -> 多语言 -> 登录 -> 补打印; 登录失败时 false
        /// </summary>
        public bool Compose(Action<Form> shown = null)
        {
            // Config first, since the language and login parts receive SystemConfig; printer last,
            // only after a successful login. The dongle check is not part of this sequence.
            LoadConfig();
            LoadMultilingual();
            if (!Login(shown)) return false;
            LoadPrinter();
            return true;
        }

        /// <summary>
        /// 加载配置信息
        /// </summary>
        public void LoadConfig()
        {
            var export = new AddInConfigParts(new string[] { "ComposeParts\\Config" }).ext_ConfigPartLists.FirstOrDefault(o => o.Metadata["name"] as string == "AppSettingConfig");
            // If no matching part exists, SystemConfig stays null and is passed on as null.
            if (export != null) SystemConfig = export.CreateExport().Value.GetAppSettings();
        }

        /// <summary>
        /// 加载多语言
        /// </summary>
        public void LoadMultilingual()
        {
            var export = new AddInMultilingualParts(new string[] { "ComposeParts\\Multilingual" }, SystemConfig).ext_MultilingualPartLists.FirstOrDefault(o => o.Metadata["name"] as string == "Multilingual");
            // LanguageDic stays null when the part is missing.
            if (export == null) return;
            IActionCompose multilingual = export.CreateExport().Value;
            multilingual.Action();
            LanguageDic = multilingual.GetMultilingual();
        }

        /// <summary>
        /// 登录: 显示 LoginComboBox, 登录用户与可用菜单编码由它给出
        /// </summary>
        /// <param name="shown">登录窗体显示后调用(测试用它填写并确认)</param>
        public bool Login(Action<Form> shown = null)
        {
            var export = new AddInFormParts(new string[] { "ComposeParts\\MenuAuth" }, SystemConfig, null, LanguageDic, null, "MenuAuthority.exe").ext_FormPartLists.FirstOrDefault(o => o.Metadata["name"] as string == "LoginComboBox");
            if (export == null) return false;
            LoginFrm = export.CreateExport().Value;
            Form frm = (Form)LoginFrm;
            // Shown is hooked before ShowDialog because ShowDialog blocks until the dialog closes.
            if (shown != null) frm.Shown += (s, e) => shown(frm);
            frm.ShowDialog();
            // The login dialog reports the user through its Tag; anything other than a
            // Dictionary<string, string> counts as no login.
            LoginUser = frm.Tag as Dictionary<string, string>;
            // Success also needs a non-null, non-empty menu code list, so a user with no menu
            // rights fails login.
            return LoginUser != null && LoginFrm.FrmAutoList != null && LoginFrm.FrmAutoList.Count > 0;
        }

        /// <summary>
        /// 加载补打印插件
        /// </summary>
        public void LoadPrinter()
        {
            var export = new AddInPrinterParts(new string[] { "ComposeParts\\Printer" }, SystemConfig, LanguageDic).ext_PrinterPartLists.FirstOrDefault(o => o.Metadata["name"] as string == "Printer");
            if (export == null) return;
            PrinterSetting = export.CreateExport().Value;
            PrinterSetting.Action();
        }

        /// <summary>
        /// 菜单编码对应的窗体 (ComposeParts 下各目录); 无此编码或无权限时为 null
        /// </summary>
        public Form GetForm(string menuCode)
        {
            // Returns null before a login and for codes absent from the allowed list;
            // GetExpiryDateDog is handed over as a callback, not called here.
            if (LoginFrm == null || !LoginFrm.FrmAutoList.Contains(menuCode)) return null;
            return FormParts.GetForm(menuCode, SystemConfig, LoginUser, LanguageDic, LoginFrm.FrmAutoList, GetExpiryDateDog);
        }

        #region 加密狗

        /// <summary>
        /// 加密狗验证 (同 BaseMWindow.InitLoadDog): 登录失败时提示 A0030, 返回 false (程序结束)
        /// </summary>
        public bool InitLoadDog()
        {
            try
            {
                // On failure the message uses the A0030 text of the configured language when
                // config and tables are loaded, otherwise a built-in text, so language should be
                // loaded before this check.
                if (!encryptDog.DogLogin())
                {
                    string txt = "加密狗登录验证失败";
                    if (LanguageDic != null && SystemConfig != null && SystemConfig.ContainsKey("Language") && LanguageDic.ContainsKey(SystemConfig["Language"]))
                    {
                        var dic = LanguageDic[SystemConfig["Language"]];
                        if (dic != null && dic.ContainsKey("A0030")) txt = dic["A0030"].ToString();
                    }
                    MessageBox.Show(txt, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Factory test mode only warns and an expired date only writes a log entry; both
                // still return true, so the program continues.
                if (encryptDog.CheckFactoryTest())
                    MessageBox.Show("厂内试机中", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (!encryptDog.CheckExpiryDate())
                    Log.GetIns().WriteReadmeLog(new ArrayList { "加密狗有效期验证失败,已过期" }, Log.LogType.Normal, "EncryptDogLog");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the dongle calls, counts as a failed check.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 加密狗有效期 (同 BaseMWindow.GetExpiryDateDog)
        /// </summary>
        public object GetExpiryDateDog()
        {
            try
            {
                return encryptDog.GetExpiryDate();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                // Errors give an empty string, so callers receive either the dongle's value or "".
                return "";
            }
        }

        #endregion
    }

    internal static class Program
    {
        /// <summary>
        /// AutoScaleStart.exe 菜单编码 (如 M003)
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                StartCompose start = new StartCompose();
                start.LoadConfig();
                start.LoadMultilingual();
                // Exit codes: 4 dongle failed, 1 login failed, 2 no screen for the menu code, 3
                // exception, 0 normal end after the screen closes.
                if (!start.InitLoadDog()) return 4;
                if (!start.Login()) return 1;
                start.LoadPrinter();
                // The first argument is the menu code; without an argument an empty code is looked
                // up.
                Form frm = start.GetForm(args.Length > 0 ? args[0] : "");
                if (frm == null)
                {
                    MessageBox.Show("No screen for menu code [" + (args.Length > 0 ? args[0] : "") + "]");
                    return 2;
                }
                // Runs the chosen screen as the main form; Main returns only after it closes.
                Application.Run(frm);
                return 0;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.F_Main);
                MessageBox.Show(ex.Message);
                return 3;
            }
        }
    }
}
