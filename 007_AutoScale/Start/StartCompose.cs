using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using AutoScale.ComposeParts;
using AutoScale.Forms.Classes;
using ComponentParts;
using FilesOperation;

namespace AutoScale.Start
{
    /// <summary>
    /// 插件组合 (同 BaseMWindow): 系统配置 -> 多语言 -> 登录(MenuAuth 目录的 LoginComboBox) -> 补打印 -> 菜单编码对应的窗体
    /// </summary>
    public class StartCompose
    {
        public Dictionary<string, string> SystemConfig;
        public Dictionary<string, string> LoginUser;
        public Dictionary<string, Hashtable> LanguageDic;
        public IFormManageCompose LoginFrm;
        public IActionCompose PrinterSetting;

        /// <summary>
        /// 启动顺序: 系统配置 -> 多语言 -> 登录 -> 补打印; 登录失败时 false
        /// </summary>
        public bool Compose(Action<Form> shown = null)
        {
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
            if (export != null) SystemConfig = export.CreateExport().Value.GetAppSettings();
        }

        /// <summary>
        /// 加载多语言
        /// </summary>
        public void LoadMultilingual()
        {
            var export = new AddInMultilingualParts(new string[] { "ComposeParts\\Multilingual" }, SystemConfig).ext_MultilingualPartLists.FirstOrDefault(o => o.Metadata["name"] as string == "Multilingual");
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
            if (shown != null) frm.Shown += (s, e) => shown(frm);
            frm.ShowDialog();
            LoginUser = frm.Tag as Dictionary<string, string>;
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
            if (LoginFrm == null || !LoginFrm.FrmAutoList.Contains(menuCode)) return null;
            return FormParts.GetForm(menuCode, SystemConfig, LoginUser, LanguageDic, LoginFrm.FrmAutoList, null);
        }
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
                if (!start.Compose()) return 1;
                Form frm = start.GetForm(args.Length > 0 ? args[0] : "");
                if (frm == null)
                {
                    MessageBox.Show("No screen for menu code [" + (args.Length > 0 ? args[0] : "") + "]");
                    return 2;
                }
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
