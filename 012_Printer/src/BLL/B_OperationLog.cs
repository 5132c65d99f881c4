/*
 * Forwards operation-log writes to a D_OperationLog built from the connection string and database
 * IP. Any exception from the data layer is written to the Printer error log and not rethrown, so
 * callers get no signal that a write failed.
 */
using FilesOperation;
using FrmTemp;
using Printer.DAL;
using System;
using System.Collections.Generic;

namespace Printer.BLL
{
    public class B_OperationLog
    {
        private D_OperationLog d_OperationLog;

        public B_OperationLog(string connStr, string dbIP)
        {
            d_OperationLog = new D_OperationLog(connStr, dbIP);
        }

        /// <summary>
        /// Passes both the list and the single entry through unchanged; how they are combined is
        /// decided in the data layer.
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            try
            {
                d_OperationLog.AddOperationLogs(listopear, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
            }
        }

        public void AddOperationLog(OperationLogModel olg)
        {
            try
            {
                d_OperationLog.AddOperationLog(olg);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
            }
        }

    }
}
