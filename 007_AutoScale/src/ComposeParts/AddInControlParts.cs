/*
 * Loads the controller parts: each exported ICustomCompose found in the given plug-in folders,
 * composed with the system settings, signed-in user, language tables, a dongle-check callback and
 * the live system parameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using ComponentParts;

namespace AutoScale.ComposeParts
{
    /// <summary>
    /// 放行控制插件 (WPF 控件 ICustomCompose, "Controller")
    /// </summary>
    public class AddInControlParts
    {
        [ImportMany(typeof(ICustomCompose))]
        public IEnumerable<ExportFactory<ICustomCompose, IDictionary<string, object>>> ext_CustomPartLists { get; set; }

        public AddInControlParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languageDic, IComposeEvent.ActionReturnParamsEventArgs checkDog, Dictionary<string, Hashtable> systemRealParams)
        {
            // Each value is exported under a string contract name, so a part receives it only if
            // its import asks for that same name; the five names here must match the controller
            // parts' imports.
            AddInParts.Compose(this, Catalogs, c =>
            {
                c.ComposeExportedValue("SystemConfig", systemConfig);
                c.ComposeExportedValue("LoginUser", loginUser);
                c.ComposeExportedValue("LanguageDic", languageDic);
                c.ComposeExportedValue("CheckDog", checkDog);
                c.ComposeExportedValue("SystemRealParams", systemRealParams);
            });
        }
    }
}
