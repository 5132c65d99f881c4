/*
 * Writes operation log entries through D_OperationLog and swallows any failure: exceptions are
 * recorded with Log.GetIns().WriteErrorLog under LogType.DB and never reach the caller.
 */
using BaseData.DAL;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;

namespace BaseData.BLL
{
    public class B_OperationLog
    {
        /// <summary>
        /// 批量添加日志
        /// </summary>
        /// <param name="listopear"></param>
        /// <param name="operationLog"></param>
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            try
            {
                // Passes the list together with a single model in one call; how the two are
                // combined is left to D_OperationLog.
                new D_OperationLog().AddOperationLogs(listopear, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
            }
        }

        public void AddOperationLog(OperationLogModel olg)
        {
            try
            {
                new D_OperationLog().AddOperationLog(olg);
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
            }
        }
    }
}
