/*
 * Loads a login form as a MEF plug-in and shows it modally. LoadLogin first calls AddInFormParts.
 * That method builds a composition container over the MenuAuth folder under the assembly's parent
 * directory. It exports the system configuration and language tables under the contract names
 * "SystemConfig" and "Languages", then composes this object so ext_FormPartLists gets filled.
 * LoadLogin then picks the export whose "name" metadata is "LoginComboBox", creates an instance,
 * keeps it in LoginFrm and shows it as a dialog. Failures in either step are written to the log
 * rather than thrown.
 */
using AutoScale.Model;
using ComponentParts;
using FilesOperation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows.Forms;

namespace BaseData.Common
{
    public class LoginFrom
    {
        /// <summary>
        /// Filled by ComposeParts in AddInFormParts and null until then; each factory creates a new
        /// instance on CreateExport and carries the export's metadata as a dictionary.
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        /// <summary>
        /// Set to the instance created in LoadLogin and still held after the dialog closes.
        /// </summary>
        public IFormManageCompose LoginFrm;

        /// <summary>
        /// Each Catalogs entry is appended directly to AssemblyDirectoryPre, so it needs a leading
        /// backslash, as LoadLogin passes it.
        /// </summary>
        void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                //创建程序集合目录
                var aggregateCatalog = new AggregateCatalog();

                //加载程序集合
                foreach (var catalog in Catalogs)
                {
                    // Missing directories are skipped, so if none exist the container has no parts
                    // and no login form is found.
                    if (!Directory.Exists(Mtd.AssemblyDirectoryPre + catalog)) continue;

                    // The search pattern limits the catalog to MenuAuthority.exe in that
                    // directory; with AssemblyDirectoryPre "C:\App" the directory is
                    // "C:\App\MenuAuth".
                    aggregateCatalog.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + catalog, "MenuAuthority.exe"));//将目录添加到程序集合上下文
                }

                //创建导入容器，并将目录中部件添加至导入容器中
                var container = new CompositionContainer(aggregateCatalog);

                //添加系统配置参数
                AttributedModelServices.ComposeExportedValue(container, "SystemConfig", systemConfig);

                //添加系统多语
                AttributedModelServices.ComposeExportedValue(container, "Languages", languages);


                // Composition must follow the two ComposeExportedValue calls so parts importing
                // those contracts can be satisfied.
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                // Composition errors are logged and swallowed, leaving ext_FormPartLists
                // unchanged.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AddInComponentParts);
            }
        }


        /// <summary>
        /// 动态调用主窗口
        /// </summary>
        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AddInFormParts(new string[] {
                    @"\MenuAuth"}, SystemConfig, languages);

                // Stays null when composition failed before ComposeParts ran, in which case
                // nothing is shown.
                if (ext_FormPartLists != null)
                {
                    foreach (var item in ext_FormPartLists)
                    {
                        // Only the first export with this name is shown; the return below ends the
                        // search.
                        if (item.Metadata["name"] as string == "LoginComboBox")
                        {
                            var createMainForm = item;

                            if (createMainForm != null)
                            {
                                var dePartForm = createMainForm.CreateExport();

                                // The created export must be a Form, or the cast throws and the
                                // catch below logs it.
                                LoginFrm = dePartForm.Value;
                                ((Form)LoginFrm).ShowDialog();
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, under the "LoginComponent" name.
                ArrayList alMsg = new ArrayList();
                alMsg.Add(ex.Message);
                Log.GetIns().WriteReadmeLog(alMsg, Log.LogType.AddInComponentParts, "LoginComponent");
            }
        }
    }
}
