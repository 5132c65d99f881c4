/*
 * Finds the login form through MEF. It builds a catalog over MenuAuthority.exe in the MenuAuth
 * folder one level above the install directory, and exports the system configuration and languages
 * for the part to import. After composition it scans the imported factories, creates the first one
 * whose metadata name is LoginComboBox and shows it modally. If the folder is missing, the catalog
 * stays empty, nothing is shown and LoginFrm stays null; errors go to the readme log.
 */
using ComponentParts;
using FilesOperation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows.Forms;

namespace Reports.Common
{
    /// <summary>
    /// 登录: 组合 ComposeParts\MenuAuth 中的 MenuAuthority.exe, 显示其 "LoginComboBox" 登录窗体
    /// </summary>
    public class LoginFrom
    {
        public IFormManageCompose LoginFrm;

        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                string dir = Path.Combine(Mtd.AssemblyDirectoryPre, "MenuAuth");
                AggregateCatalog catalogs = new AggregateCatalog();
                if (Directory.Exists(dir)) catalogs.Catalogs.Add(new DirectoryCatalog(dir, "MenuAuthority.exe"));
                CompositionContainer container = new CompositionContainer(catalogs);
                // Composed parts receive these two dictionaries only through imports under these
                // exact contract names.
                container.ComposeExportedValue("SystemConfig", SystemConfig);
                container.ComposeExportedValue("Languages", languages);
                // Fills ext_FormPartLists with every IFormManageCompose export found in the
                // catalog.
                container.ComposeParts(this);
                foreach (var item in ext_FormPartLists)
                {
                    // 菜单权限窗体
                    if (item.Metadata["name"] as string == "LoginComboBox")
                    {
                        // Each CreateExport builds a new instance. The cast requires that instance
                        // to be a Form, and ShowDialog blocks until it closes.
                        LoginFrm = item.CreateExport().Value;
                        ((Form)LoginFrm).ShowDialog();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Error, "LoginComponent");
            }
        }
    }
}
