/*
 * Builds MEF catalogs from the assemblies in plug-in folders under the program directory and fills
 * the import lists of a given object from them. Compose is the shared path: each wrapper class
 * below calls it from its constructor with its folders and an optional callback that adds exported
 * values to the container. Because composition happens inside the constructor, the ImportMany list
 * is ready as soon as the object exists. The lists hold export factories, so callers can read
 * metadata such as a name first and then create a fresh part instance with each CreateExport call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using ComponentParts;
using FilesOperation;

namespace AutoScale.ComposeParts
{
    /// <summary>
    /// 插件加载: 程序目录下各插件目录(如 ComposeParts\Config)中的程序集组成目录, 交给导入容器
    /// </summary>
    public static class AddInParts
    {
        /// <param name="part">带 ImportMany 属性的加载对象</param>
        /// <param name="Catalogs">插件目录(相对程序目录)</param>
        /// <param name="exports">向容器添加系统参数等导出值</param>
        /// <param name="searchPattern">插件文件</param>
        public static void Compose(object part, string[] Catalogs, Action<CompositionContainer> exports, string searchPattern = "*.dll")
        {
            AggregateCatalog catalog = new AggregateCatalog();
            foreach (string strCatalog in Catalogs)
            {
                // Backslashes in folder names such as ComposeParts\Config become the platform
                // separator before being joined to the base directory; a folder that does not
                // exist is skipped rather than treated as an error.
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strCatalog.Replace('\\', Path.DirectorySeparatorChar));
                if (!Directory.Exists(dir)) continue;
                foreach (string file in Directory.GetFiles(dir, searchPattern))
                {
                    try
                    {
                        AssemblyCatalog ac = new AssemblyCatalog(file);
                        // Enumerating Parts forces the assembly's types to load now, so a failure
                        // is caught and logged for this one file here.
                        ac.Parts.ToList();//读不出类型的程序集(如 Mono 下的 WPF 插件)不加入
                        catalog.Catalogs.Add(ac);
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged with the file path and message, and the loop goes
                        // on with the remaining files.
                        Log.GetIns().WriteReadmeLog(new ArrayList() { file, ex.Message }, Log.LogType.AddInComponentParts, "ComposeParts");
                    }
                }
            }
            CompositionContainer container = new CompositionContainer(catalog);
            // Exported values must be added before ComposeParts; parts whose imports they satisfy
            // would otherwise be rejected and left out of the lists. A null callback, as from
            // AddInConfigParts, adds nothing.
            exports?.Invoke(container);
            // Fills the ImportMany properties of part; with no usable assemblies the lists are
            // simply empty.
            container.ComposeParts(part);
        }
    }

    /// <summary>
    /// 系统配置插件
    /// </summary>
    public class AddInConfigParts
    {
        [ImportMany(typeof(IAppSettingCompose))]
        public IEnumerable<ExportFactory<IAppSettingCompose, IDictionary<string, object>>> ext_ConfigPartLists { get; set; }

        public AddInConfigParts(string[] Catalogs)
        {
            AddInParts.Compose(this, Catalogs, null);
        }
    }

    /// <summary>
    /// 多语言插件
    /// </summary>
    public class AddInMultilingualParts
    {
        /// <summary>
        /// Uses the same IActionCompose contract as AddInPrinterParts, so which parts land here
        /// depends only on the folders passed in.
        /// </summary>
        [ImportMany(typeof(IActionCompose))]
        public IEnumerable<ExportFactory<IActionCompose, IDictionary<string, object>>> ext_MultilingualPartLists { get; set; }

        public AddInMultilingualParts(string[] Catalogs, Dictionary<string, string> systemConfig)
        {
            AddInParts.Compose(this, Catalogs, c => c.ComposeExportedValue("SystemConfig", systemConfig));
        }
    }

    /// <summary>
    /// 菜单栏权限插件 (MenuAuth)
    /// </summary>
    public class AddInMenuParts
    {
        [ImportMany(typeof(IMenuCompose))]
        public IEnumerable<ExportFactory<IMenuCompose, IDictionary<string, object>>> ext_MenuPartLists { get; set; }

        public AddInMenuParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages, IComposeEvent.ActionReturnEventArgs getExpiryDateDog)
        {
            // The menu parts get the settings, languages and the expiry-date dongle callback, but
            // no signed-in user.
            AddInParts.Compose(this, Catalogs, c =>
            {
                c.ComposeExportedValue("SystemConfig", systemConfig);
                c.ComposeExportedValue("Languages", languages);
                c.ComposeExportedValue("GetExpiryDateDog", getExpiryDateDog);
            });
        }
    }

    /// <summary>
    /// 补打印插件
    /// </summary>
    public class AddInPrinterParts
    {
        [ImportMany(typeof(IActionCompose))]
        public IEnumerable<ExportFactory<IActionCompose, IDictionary<string, object>>> ext_PrinterPartLists { get; set; }

        public AddInPrinterParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            AddInParts.Compose(this, Catalogs, c =>
            {
                c.ComposeExportedValue("SystemConfig", systemConfig);
                c.ComposeExportedValue("Languages", languages);
            });
        }
    }

    /// <summary>
    /// 窗体插件: 按菜单编码("name")导出的 Windows Forms 窗体, 登录窗体(LoginComboBox)也由此加载
    /// </summary>
    public class AddInFormParts
    {
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        /// <summary>
        /// searchPattern lets a caller scan fewer files than every *.dll, for example a single
        /// assembly name.
        /// </summary>
        public AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languages, IComposeEvent.ActionReturnEventArgs getExpiryDateDog, string searchPattern = "*.dll")
        {
            AddInParts.Compose(this, Catalogs, c =>
            {
                c.ComposeExportedValue("SystemConfig", systemConfig);
                c.ComposeExportedValue("LoginUser", loginUser);
                c.ComposeExportedValue("Languages", languages);
                c.ComposeExportedValue("GetExpiryDateDog", getExpiryDateDog);
            }, searchPattern);
        }
    }
}
