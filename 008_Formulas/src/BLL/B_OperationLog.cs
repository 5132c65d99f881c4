/*
 * Writes operation-log rows to t_SYS_OperationLog; each row joins header data (form, type,
 * operator, object, time) with one field's old and new value. Both public methods catch and log
 * database errors, so a failed log write never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FilesOperation;
using FrmTemp;

namespace Formulas.BLL
{
    /// <summary>
    /// 操作日志 (t_SYS_OperationLog)
    /// </summary>
    public class B_OperationLog
    {
        /// <summary>
        /// 批量添加日志: 每个明细一行, 表头取 operationLog
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            try
            {
                // One INSERT per detail: header columns come from operationLog, Field, OldValve
                // and NewValue from the item. An exception stops the remaining inserts.
                foreach (OperationLogModel item in listopear) Insert(operationLog, item);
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
                // A single model serves as both header and detail.
                Insert(olg, olg);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
            }
        }

        private void Insert(OperationLogModel h, OperationLogModel d)
        {
            // Null strings are sent as DBNull so the column gets NULL; OperatingTime is passed as
            // it is.
            new dbHelper.DB().ExecuteNonQuery("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType],[Operator],[OperatingObject],[Field],[OldValve],[NewValue],[OperatingTime]) VALUES(@f,@t,@o,@obj,@fd,@ov,@nv,@tm)", CommandType.Text, new[] {
                new SqlParameter("@f", (object)h.OperatingForm ?? DBNull.Value), new SqlParameter("@t", (object)h.OperatingType ?? DBNull.Value),
                new SqlParameter("@o", (object)h.Operator ?? DBNull.Value), new SqlParameter("@obj", (object)h.OperatingObject ?? DBNull.Value),
                new SqlParameter("@fd", (object)d.Field ?? DBNull.Value), new SqlParameter("@ov", (object)d.OldValve ?? DBNull.Value),
                new SqlParameter("@nv", (object)d.NewValue ?? DBNull.Value), new SqlParameter("@tm", h.OperatingTime) });
        }
    }
}
