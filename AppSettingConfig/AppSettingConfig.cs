/*
 * Exported through MEF as the IAppSettingCompose part named AppSettingConfig. Each call copies
 * every appSettings key into a new dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using AutoScaleFlowMonitor.Common;
using ComponentParts;

namespace AppSettingConfig
{
    /// <summary>
    /// 系统配置插件: 程序 appSettings 的全部键值, RedisConns 与 connstring 解密后给出
    /// </summary>
    [Export(typeof(IAppSettingCompose))]
    [ExportMetadata("name", "AppSettingConfig")]
    public class AppSettingConfig : IAppSettingCompose
    {
        public Dictionary<string, string> GetAppSettings()
        {
            Dictionary<string, string> systemConfig = new Dictionary<string, string>();
            foreach (string v in ConfigurationManager.AppSettings.AllKeys)
            {
                // Only RedisConns and connstring go through Mtd.Decrypt before being stored; every
                // other value is copied as written.
                if (v == "RedisConns" || v == "connstring")
                    systemConfig.Add(v, Mtd.Decrypt("<DECRYPTION_KEY>", ConfigurationManager.AppSettings[v]));
                else
                    systemConfig.Add(v, ConfigurationManager.AppSettings[v]);
            }
            return systemConfig;
        }
    }
}
