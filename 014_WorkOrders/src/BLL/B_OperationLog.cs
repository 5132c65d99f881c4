/*
 * Passes operation-log records to D_OperationLog, creating a new data object on each call. Any
 * exception is written to the error log as a DAL entry and swallowed, so callers never learn that
 * a log write failed.
 */
using FilesOperation;
using FrmTemp;
using System;                                                                                                
using System.Collections.Generic;    
using WorkOrders.DAL;

namespace WorkOrders.BLL
{
    public class B_OperationLog
    {
        /// <summary>
        /// 添加复制日志
        /// </summary>
        /// <param name="listopear"></param>
        /// <param name="operationLog"></param>
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            try
            {
                D_OperationLog dal = new D_OperationLog();
                // Both arguments go through unchanged; the data layer decides how the list and the
                // single model are combined.
                dal.AddOperationLogs(listopear, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DAL);
            }
        }
        /// <summary>
        /// 添加  增删改  日志
        /// </summary>
        /// <param name="olg"></param>
        public void AddOperationLog(OperationLogModel olg)
        {
            try
            {
                D_OperationLog dal = new D_OperationLog();
                dal.AddOperationLog(olg);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DAL);
            }
        }
    }
}
