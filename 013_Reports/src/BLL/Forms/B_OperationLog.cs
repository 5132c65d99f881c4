/*
 * Forwards operation-log reads and writes to D_OperationLog, creating a new data-access object
 * inside each method, so nothing is kept between calls. The form list and the filtered log query
 * return DataTables. The two add methods write either a single entry or a list and return nothing.
 * Any exception from the data layer is rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Reports.DAL.Forms;
using Reports.Model;

namespace Reports.BLL.Forms
{
    public class B_OperationLog
    {
        public DataTable getOperationForm()
        {
            try
            {
                D_OperationLog DL = new D_OperationLog();
                DataTable dt =  DL.getOperationForm();
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        ///  操作日志查询
        /// </summary>
        public DataTable GetOperationLog(string Operator,DateTime From, DateTime To, string OperatingForm, string OperatingType) 
        {
            try
            {
                D_OperationLog DL = new D_OperationLog();
                // The five filters are passed positionally in the same order they arrive in, so
                // swapping two string arguments would change the query without any compile error.
                DataTable dt = DL.GetOperationLog(Operator, From, To, OperatingForm, OperatingType);
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 操作日志批量添加
        /// </summary>
        /// <param name="listopear">操作日志表集合</param>
        /// <param name="operationLog">操作日志表对象</param>
        public void AddOperationLogs(List<OperationLog> listopear, OperationLog operationLog)
        {
            try
            {
                D_OperationLog DL = new D_OperationLog();
                // The list and the single operationLog are both handed over as given; how they are
                // combined is decided in D_OperationLog.
                DL.AddOperationLogs(listopear, operationLog);
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// 操作日志单次写入
        /// </summary>
        /// <param name="olg">操作日志表对象</param>
        public void AddOperationLog(OperationLog olg)
        {
            try
            {
                D_OperationLog DL = new D_OperationLog();
                DL.AddOperationLog(olg);
            }
            catch
            {
                throw;
            }
        }
    }
}
