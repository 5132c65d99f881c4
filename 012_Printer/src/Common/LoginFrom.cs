/*
 * Loads a login dialog as a MEF plug-in and shows it modally. LoadLogin first composes this object
 * against directory catalogs built from folders beside the install directory, passing the system
 * configuration and language tables to the container as named exports, which fills
 * ext_FormPartLists. It then takes the first export whose "name" metadata is "LoginComboBox",
 * creates an instance, keeps it in LoginFrm and shows it with ShowDialog. Composition errors go to
 * the error log, while errors during loading go to a readme log with only the message.
 */
using ComponentParts;
using FilesOperation;
using Printer.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Windows.Forms;


namespace Printer.Common
{
    public class LoginFrom
    {
        public IFormManageCompose LoginFrm;

        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }


        /// <summary>
        /// 组合窗体
        /// </summary>
        /// <param name="Catalogs"></param>
        private void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AggregateCatalog catalogs = new AggregateCatalog();
                foreach (string item in Catalogs)
                {
                    // Mtd.AssemblyDirectoryPre is the parent of the install folder, so
                    // "\\MenuAuth" is a sibling folder; a missing folder is skipped rather than
                    // failing, and only files matching MenuAuthority.exe are scanned.
                    if (Directory.Exists(Mtd.AssemblyDirectoryPre + item))
                        catalogs.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + item, "MenuAuthority.exe"));
                }
                CompositionContainer container = new CompositionContainer(catalogs);
                // These values are registered before ComposeParts so that any part importing the
                // "SystemConfig" or "Languages" contract can be satisfied during composition.
                container.ComposeExportedValue("SystemConfig", systemConfig);
                container.ComposeExportedValue("Languages", languages);
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
            }
        }

        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AddInFormParts(new string[] { "\\MenuAuth" }, SystemConfig, languages);

                // Stays null when composition threw inside AddInFormParts, and then no dialog is
                // shown.
                if (ext_FormPartLists != null)
                {
                    // A part with no "name" metadata makes the indexer throw, which ends the loop
                    // and goes to the catch below.
                    foreach (var item in ext_FormPartLists)
                    {
                        // 菜单权限窗体
                        if (item.Metadata["name"] as String == "LoginComboBox")
                        {
                            ExportFactory<IFormManageCompose> formPart = item;
                            if (formPart != null)
                            {
                                // CreateExport builds a new instance of the part on each call.
                                ExportLifetimeContext<IFormManageCompose> p = formPart.CreateExport();
                                LoginFrm = p.Value;
                                ((Form)LoginFrm).ShowDialog();
                                // Returns once the first matching dialog closes, so any later
                                // matching parts are ignored.
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Printer, "LoginComponent");
            }
        }

    }
}
