/*
 * 主窗体 (AutoScale.Window2): the main window that App.xaml starts (StartupUri="Window2.xaml"), on BaseMWindow.
 * Start: settings, languages, licence dongle, menus (sign-in), printer service, controller display.
 * A menu click runs the main window's own menu codes, then opens the Windows Forms screen exported under the code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
                // FORMS
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        protected override void ChangeLanguage(object pLan)
        {
            base.ChangeLanguage(pLan);
            this.controllerCompose?.IChangeLanguage();
        }
    }
}
