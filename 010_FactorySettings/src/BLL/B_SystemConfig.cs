/*
 * Passes system-configuration requests from the business layer to D_SystemConfig, creating a new
 * data-access object on every call. Clearing tables and saving bucket parameters hand any failure
 * back to the caller, while reading bucket parameters logs the error and returns null instead.
 */
using System;
using System.Data;
using FactorySettings.DAL;
using FactorySettings.Model;
using System.Collections.Generic;

namespace FactorySettings.BLL
{
    public class B_SystemConfig
    {
        /// <summary>
        /// 清空数据库表
        /// </summary>
        public void ClearDatabase(List<string> ltTables)
        {
            try
            {
                D_SystemConfig dalSystemConfig = new D_SystemConfig();
                dalSystemConfig.ClearDatabase(ltTables);
            }
            catch
            {
                // The bare throw keeps the original stack trace, so callers must handle failed
                // table resets themselves.
                throw;
            }
        }

        /// <summary>
        /// 获取料斗参数设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetBucketParamSetting()
        {
            try
            {
                D_SystemConfig dalSystemConfig = new D_SystemConfig();
                return dalSystemConfig.GetBucketParamSetting();
            }
            catch (Exception ex)
            {
                // Callers must check for null, since every read failure ends here after being
                // logged.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.LOGIN);
                return null;
            }
        }
        /// <summary>
        /// 保存料斗参数设置
        /// </summary>
        public void SaveBucketParamSetting(List<MachineParametersModel> ltMpm)
        {
            try
            {
                D_SystemConfig dalSystemConfig = new D_SystemConfig();
                dalSystemConfig.SaveBucketParamSetting(ltMpm);
            }
            catch
            {
                throw;
            }
        }
    }
}
