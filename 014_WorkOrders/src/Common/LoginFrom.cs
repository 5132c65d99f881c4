/*
 * Loads the login window as a MEF plug-in and shows it modally. LoadLogin first calls
 * AddInFormParts, which builds a catalog from plug-in folders, registers the shared configuration
 * and language tables as named exports, and composes this object so that ext_FormPartLists is
 * filled. LoadLogin then picks the export whose metadata name is LoginComboBox, keeps the instance
 * in LoginFrm and blocks in ShowDialog until the window closes. Failures are logged, not thrown.
 */
using System;
using ComponentParts;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using FilesOperation;

namespace WorkOrders.Common
{
    /// <summary>
    /// 登录窗体对象
    /// 初始化完成后调用登录窗体的 ShowDialog()
    /// </summary>
    public class LoginFrom
    {
        /// <summary>
        /// 窗体接口 使用前实例化 这个是登录窗体的接口对象
        /// </summary>
        public IFormManageCompose LoginFrm;

        /// <summary>
        /// 窗体接口 使用前实例化
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }
        /// <summary>
        /// 扫描指定的文件夹 
        /// </summary>
        /// <param name="Catalogs"></param>
        private void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                // 检查不同的目录 把这些目录加不到列表里
                AggregateCatalog catalogs = new AggregateCatalog();
                foreach (string item in Catalogs)
                {
                    // Folders are resolved against AssemblyDirectoryPre, the parent of the
                    // executable's folder. A missing folder is skipped, and in an existing one
                    // only files named MenuAuthority.exe are scanned.
                    if (!Directory.Exists(Mtd.AssemblyDirectoryPre + item))
                        continue;
                    else
                        catalogs.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + item, "MenuAuthority.exe"));
                }

                // 按照列表创建组合
                CompositionContainer compositionContainer = new CompositionContainer(catalogs);

                // 添加共用的系统参数
                compositionContainer.ComposeExportedValue("SystemConfig", systemConfig);

                // 添加多语言
                compositionContainer.ComposeExportedValue("Languages", languages);

                // 补充组合部件的导出值
                compositionContainer.ComposeParts(this);
            }
            catch (Exception ex)
            {
                // When composition fails, ComposeParts never sets ext_FormPartLists, so it stays
                // null.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DAL);
            }
        }
        /// <summary>
        /// 加载登录窗体组件
        /// </summary>
        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                AddInFormParts(new string[] { "\\MenuAuth" }, SystemConfig, languages);
                // Null means composition did not finish; a catalog with no matching parts still
                // yields an empty sequence.
                if (ext_FormPartLists != null)
                {
                    foreach (ExportFactory<IFormManageCompose, IDictionary<string, object>> f in ext_FormPartLists)
                    {
                        // An export with no name metadata entry makes the indexer throw, which
                        // ends the search through the catch below.
                        if ((f.Metadata["name"] as string) == "LoginComboBox")
                        {
                            // ExportFactory with metadata derives from
                            // ExportFactory<IFormManageCompose>, so this cast succeeds for a
                            // matching entry.
                            var login = f as ExportFactory<IFormManageCompose>;
                            if (login != null)
                            {
                                var export = login.CreateExport();
                                this.LoginFrm = export.Value;
                                ((Form)this.LoginFrm).ShowDialog();

                                // Only the first matching export is created and shown; later
                                // matches are ignored.
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message goes to the LoginComponent readme log, not the stack
                // trace.
                Log.GetIns().WriteReadmeLog(new ArrayList { ex.Message }, Log.LogType.DAL, "LoginComponent");
            }
        }
    }
}
