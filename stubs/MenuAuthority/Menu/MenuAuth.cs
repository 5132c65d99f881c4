// Stand-in for the menu-rights part of the outside sign-in service MenuAuthority (MEF "MenuAuth", WPF main window):
// signs in through LoginComboBox, then builds one menu item per granted menu code and a language menu.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using ComponentParts;

namespace MenuAuthority
{
    [Export(typeof(IMenuCompose))]
    [ExportMetadata("name", "MenuAuth")]
    public class MenuAuth : IMenuCompose
    {
        public override event DelegEvent AuthCheckDelegentEvent;
        public override event DelegEvent MenuClickDelegentEvent;
        public override event DelegEvent LanguageDelegentEvent;

        private readonly Dictionary<string, string> systemConfig;
        private readonly Dictionary<string, Hashtable> languages;
        private readonly Dictionary<string, MenuItem> menus = new Dictionary<string, MenuItem>();

        [ImportingConstructor]
        public MenuAuth([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            this.systemConfig = systemConfig;
            this.languages = languages;
        }

        public override void IGenerateMenu(ref Menu mRoot)
        {
            LoginComboBox login = new LoginComboBox(systemConfig, languages);
            login.ShowDialog();
            AuthCheckDelegentEvent?.Invoke(login.Tag);
            foreach (string code in login.FrmAutoList)
                mRoot.Items.Add(menus[code] = Item(code, () => MenuClickDelegentEvent?.Invoke(code)));
            if (languages == null) return;
            MenuItem lang = new MenuItem { Header = "Language" };
            foreach (string l in languages.Keys)
                lang.Items.Add(Item(l, () => LanguageDelegentEvent?.Invoke(l)));
            mRoot.Items.Add(lang);
        }

        private static MenuItem Item(string header, System.Action click)
        {
            MenuItem mi = new MenuItem { Header = header };
            mi.Click += (s, e) => click();
            return mi;
        }

        public override MenuItem IGetMenu(string menuCode)
        {
            return menus.TryGetValue(menuCode, out MenuItem mi) ? mi : null;
        }
    }
}
