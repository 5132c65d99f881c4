/*
 * Reloads the application configuration rows from the database into the static Mtd.AppConfigList.
 */
using FilesOperation;
using Reports.Common;
using Reports.DAL.Forms;
using Reports.Model;
using System;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_AppConfig
    {
        /// <summary>
        /// 读取 t_SYS_AppConfig 到 Mtd.AppConfigList
        /// </summary>
        public void GetAppConfigList()
        {
            try
            {
                // Cleared first so that repeated calls do not duplicate entries. If reading fails,
                // the exception is only logged, so the list may be left empty or partly filled.
                Mtd.AppConfigList.Clear();
                // Every row must provide all seven columns, and id must convert to an int.
                foreach (DataRow dr in new D_AppConfig().GetAppConfig(null).Rows)
                    Mtd.AppConfigList.Add(new AppConfigModel { id = Convert.ToInt32(dr["id"]), GroupCode = dr["GroupCode"].ToString(), ConfigItem = dr["ConfigItem"].ToString(), ConfigValue = dr["ConfigValue"].ToString(), ConfigTitle = dr["ConfigTitle"].ToString(), SerialNumber = dr["SerialNumber"].ToString(), LanguageWordCode = dr["LanguageWordCode"].ToString() });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }
    }
}
