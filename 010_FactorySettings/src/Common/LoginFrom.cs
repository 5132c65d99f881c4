/*
 * Finds form parts with MEF and shows the one tagged as the login dialog. LoadLogin first calls
 * AddInFormParts, which scans a folder under the program's parent directory, hands the
 * configuration and language dictionaries to the container as named exports, and fills
 * ext_FormPartLists. LoadLogin then looks for the factory whose "name" metadata is LoginComboBox,
 * creates that part, stores it in LoginFrm and shows it modally. Failures are logged rather than
 * thrown.
 */
using ComponentParts;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows.Forms;

namespace FactorySettings.Common
{
    public class LoginFrom
    {
        /// <summary>
        /// Holds the created login part after LoadLogin returns, so the caller can read it once the
        /// dialog closes; it stays null when no matching part is found.
        /// </summary>
        public IFormManageCompose LoginFrm;
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        private void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {

                AggregateCatalog catCatalog = new AggregateCatalog();
                foreach (string strCatalog in Catalogs)
                {
                    // Folders that don't exist are skipped, and inside each folder only files
                    // named MenuAuthority.exe are scanned.
                    if (Directory.Exists(Mtd.AssemblyDirectoryPre + strCatalog))
                        catCatalog.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + strCatalog, "MenuAuthority.exe"));
                }
                CompositionContainer compositionContainer = new CompositionContainer(catCatalog);
                // Registered under the contract names "SystemConfig" and "Languages" so that
                // imported parts asking for those names receive these dictionaries.
                AttributedModelServices.ComposeExportedValue(compositionContainer, "SystemConfig", systemConfig);
                AttributedModelServices.ComposeExportedValue(compositionContainer, "Languages", languages);
                AttributedModelServices.ComposeParts(compositionContainer, this);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.LOGIN);
            }
        }


        #region 原分割线
        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AddInFormParts(new string[1] { "\\MenuAuth" }, SystemConfig, languages);

                // If composition failed, the import was never filled and stays null, so nothing is
                // shown.
                if (ext_FormPartLists != null)
                {
                    foreach (ExportFactory<IFormManageCompose, IDictionary<string, object>> export in ext_FormPartLists)
                    {
                        if ((export.Metadata["name"] as string) == "LoginComboBox")
                        {
                            ExportFactory<IFormManageCompose> loginBox = export as ExportFactory<IFormManageCompose>;
                            if (loginBox != null)
                            {
                                ExportLifetimeContext<IFormManageCompose> login = loginBox.CreateExport();
                                LoginFrm = login.Value;
                                ((Form)LoginFrm).ShowDialog();
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.LOGIN, "LoginComponent");
            }
        }
        #endregion
    }
}
