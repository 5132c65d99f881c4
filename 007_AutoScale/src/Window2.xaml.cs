/*
 * 主窗体 (AutoScale.Window2): the main window that App.xaml starts (StartupUri="Window2.xaml"), on BaseMWindow.
 * Start: settings, languages (also as WPF resources), licence dongle, menus (sign-in), printer service, controller display.
 * A menu click runs the main window's own menu codes, then opens the Windows Forms screen exported under the code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using AutoScale.Forms.Classes;
using FilesOperation;

namespace AutoScale
{
    public partial class Window2 : BaseMWindow
    {
        public Window2()
        {
            InitializeComponent();
            this.menu = this.ucMenu;
            this.bodyGrid = this.BodyGrid;
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.LoginUser = new Dictionary<string, string>();
            this.AuthList = new List<string>();
            LoadConfig();
            LoadMultilingual();
            LoadLanguageResource();
            InitLoadDog();
            LoadMenuAuth();
            if (this.MenuAuth != null)
            {
                OnMenuInitLoad();
            }
            LoadPrinter();
            LoadScaleController();
        }

        /// <summary>
        /// 登录/注销: the menu part hands over the signed-in user (UserNo, UserName)
        /// </summary>
        protected override void UserLoginOutEvent(object obj)
        {
            this.LoginUser.Clear();
            if (obj is Dictionary<string, string> user)
            {
                foreach (var kv in user)
                {
                    this.LoginUser[kv.Key] = kv.Value;
                }
            }
        }

        protected override void MenuClickEvent(object pMenuNo)
        {
            try
            {
                OnMenuClickEvent(pMenuNo.ToString());
                var frm = FormParts.GetForm(pMenuNo.ToString(), this.SystemConfig, this.LoginUser, this.LanguageDic, this.AuthList, this.GetExpiryDateDog);
                frm?.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        protected override void ChangeLanguage(object pLan)
        {
            base.ChangeLanguage(pLan);
            LoadLanguageResource();
            this.controllerCompose?.IChangeLanguage();
        }

        private ResourceDictionary languageResource;

        /// <summary>
        /// 界面语言 (FindResource): the language part's MultiLanguageXml\AWS\Resources.{Language}.xaml in the application resources
        /// </summary>
        private void LoadLanguageResource()
        {
            try
            {
                if (this.languageResource != null)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(this.languageResource);
                }
                this.languageResource = new ResourceDictionary() { Source = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts\\Multilingual\\MultiLanguageXml\\AWS\\Resources." + this.SystemConfig["Language"] + ".xaml")) };
                Application.Current.Resources.MergedDictionaries.Add(this.languageResource);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
    }
}
