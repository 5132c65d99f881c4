/*
 * Writes operation-log detail rows into t_SYS_OperationLog through the DB helper, using one
 * parameterized insert per detail.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using dbHelper;
using FrmTemp;

namespace Printer.DAL
{
    public class D_OperationLog
    {
        private DB db;

        public D_OperationLog(string connStr, string dbIP)
        {
            // The connection string is a format template: {0} receives dbIP and {1} receives 15.
            db = new DB(string.Format(connStr, dbIP, 15));
        }

        /// <summary>
        /// 写入操作日志: 每个明细(字段/旧值/新值)一行, 窗体/类型/操作人/对象/时间取 operationLog
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            // Each detail is inserted by its own ExecuteNonQuery, so an empty list writes nothing.
            foreach (OperationLogModel item in listopear)
            {
                db.ExecuteNonQuery("insert into t_SYS_OperationLog(OperatingForm,OperatingType,Operator,OperatingObject,Field,OldValve,NewValue,OperatingTime) values(@f,@t,@o,@ob,@fd,@ov,@nv,@tm)",
                    CommandType.Text, new[] { P("@f", operationLog.OperatingForm), P("@t", operationLog.OperatingType), P("@o", operationLog.Operator), P("@ob", operationLog.OperatingObject),
                        P("@fd", item.Field), P("@ov", item.OldValve), P("@nv", item.NewValue), P("@tm", operationLog.OperatingTime) });
            }
        }

        public void AddOperationLog(OperationLogModel olg)
        {
            // A single log supplies both the shared header columns and its own field, old value
            // and new value.
            AddOperationLogs(new List<OperationLogModel> { olg }, olg);
        }

        private static SqlParameter P(string name, object value)
        {
            // Null becomes DBNull.Value so that the column is written as SQL NULL, since a
            // parameter holding plain null is not sent.
            return new SqlParameter(name, value ?? (object)System.DBNull.Value);
        }
    }
}
