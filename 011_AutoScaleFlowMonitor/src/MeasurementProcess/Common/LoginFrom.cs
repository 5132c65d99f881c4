/*
 * Uses MEF to find an exported IFormManageCompose login form and shows it modally. LoadLogin first
 * calls AddInFormParts, which builds a catalog from the MenuAuth folder under
 * Mtd.AssemblyDirectoryPre. It exports the configuration and language dictionaries into the
 * container as SystemConfig and Languages, and composes this object so that ext_FormPartLists is
 * filled. LoadLogin then picks the export whose name metadata is LoginComboBox, creates it, stores
 * it in LoginFrm and shows it. Callers read LoginFrm afterwards, and it stays null if no matching
 * part is found or a step fails.
 */
using ComponentParts;
using FilesOperation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Forms;

namespace MeasurementProcess.Common
{
    /// <summary>
    /// this is log form
    /// </summary>
    public class LoginFrom
    {
        /// <summary>
        /// login page object
        /// </summary>
        public IFormManageCompose LoginFrm = null;
        /// <summary>
        /// Filled by ComposeParts; each entry is a factory, so metadata can be read without
        /// creating a part, and an instance exists only after CreateExport.
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }
        /// <summary>
        /// referenced MEF framewrok export login page object
        /// </summary>
        private void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AggregateCatalog aggregateCatalog = new AggregateCatalog();
                foreach (string Catalog in Catalogs)
                {
                    // Folders that do not exist are skipped, so the catalog can end up empty and
                    // the import list then has no entries.
                    if (System.IO.Directory.Exists(AutoScaleFlowMonitor.Common.Mtd.AssemblyDirectoryPre + Catalog))
                    {
                        // Only files matching MenuAuthority.exe in each folder are scanned for
                        // exports.
                        aggregateCatalog.Catalogs.Add(new DirectoryCatalog(AutoScaleFlowMonitor.Common.Mtd.AssemblyDirectoryPre + Catalog, "MenuAuthority.exe"));
                    }
                }
                var container = new CompositionContainer(aggregateCatalog);
                // These named values must be in the container before ComposeParts so that parts
                // importing SystemConfig or Languages can be satisfied when created.
                AttributedModelServices.ComposeExportedValue<Dictionary<string, string>>(container, "SystemConfig", systemConfig);
                AttributedModelServices.ComposeExportedValue<Dictionary<string, Hashtable>>(container, "Languages", languages);
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; LoadLogin then finds no factories to use.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CRITICAL);
            }
        }
        /// <summary>
        /// open login page
        /// </summary>
        /// <param name="SystemConfig">system parameters</param>
        /// <param name="languages">language</param>
        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AddInFormParts(new string[] { @"\MenuAuth" }, SystemConfig, languages);
                if (ext_FormPartLists != null)
                {
                    // The first factory whose name metadata equals LoginComboBox is used; later
                    // matches are ignored because the method returns after showing it.
                    foreach (ExportFactory<IFormManageCompose, IDictionary<string, object>> ep in ext_FormPartLists)
                    {
                        //find Login Component
                        if (ep.Metadata["name"] as string == "LoginComboBox")
                        {
                            var formFactory = ep; 
                            if (formFactory != null)
                            {
                                //launch  login page
                                var form = formFactory.CreateExport();

                                // LoginFrm is set before ShowDialog, so it holds the part however
                                // the dialog is closed; Form1 checks its FrmAutoList afterwards.
                                LoginFrm = form.Value;
                                ((Form)LoginFrm).ShowDialog();
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ArrayList sMessage = new ArrayList();
                sMessage.Add(ex.Message);
                // Failures here are written to the readme log under the LoginComponent name and
                // not rethrown, leaving LoginFrm as it was.
                Log.GetIns().WriteReadmeLog(sMessage, Log.LogType.CRITICAL, "LoginComponent");
            }
        }
    }
}
