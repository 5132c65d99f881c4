/*
 * 插件接口: the contracts under which the parts are exported and imported.
 *   IFormManageCompose  a Windows Forms screen exported under its menu code ("name" metadata)
 *   IActionCompose      a part that does its work in Action() (languages, printer service)
 *   ICustomCompose      a WPF control hosted in the main window (the controller display)
 *   IMenuCompose        the menu and rights part of the main window
 *   IAppSettingCompose  the part that hands out the program's settings (SystemConfig)
 *   IComposeEvent       the delegates the main window hands to the parts
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ComponentParts
{
    public interface IFormManageCompose
    {
        /// <summary>
        /// 当前用户可用的菜单编码
        /// </summary>
        List<string> FrmAutoList { get; set; }
    }

    public abstract class IActionCompose
    {
        public abstract void Action();

        public virtual Dictionary<string, Hashtable> GetMultilingual()
        {
            return null;
        }
    }

    public abstract class ICustomCompose : Control
    {
        public virtual void IChangeLanguage()
        {
        }
    }

    public abstract class IMenuCompose
    {
        public delegate void DelegEvent(object obj);

        public abstract event DelegEvent AuthCheckDelegentEvent;

        public abstract event DelegEvent MenuClickDelegentEvent;

        public abstract event DelegEvent LanguageDelegentEvent;

        public abstract void IGenerateMenu(ref Menu mRoot);

        public abstract MenuItem IGetMenu(string menuCode);
    }

    public interface IAppSettingCompose
    {
        Dictionary<string, string> GetAppSettings();
    }

    public class IComposeEvent
    {
        public delegate object ActionReturnEventArgs();

        public delegate object ActionReturnParamsEventArgs(params object[] args);
    }
}
