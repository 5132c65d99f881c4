/*
 * Writes rows to t_SYS_OperationLog, either one row per changed field or a single row.
 * AddOperationLogs takes form, type, operator, object and time from one shared model, and field,
 * old and new values from each list entry. It then passes all statements to ExecuteSqlTran in one
 * call. AddOperationLog builds one statement from a single model. Values are quoted after SqlText,
 * and the time is written as yyyy-MM-dd HH:mm:ss text.
 */
using BaseData.dbHelper;
using BaseData.Model; using BaseData.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using FrmTemp;


namespace BaseData.DAL
{
    public class D_OperationLog
    {
        /// <summary>
        /// Used by AddOperationLogs; AddOperationLog creates its own DB object.
        /// </summary>
        private DB db = new DB();

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles single quotes for quoted literals, so O'Neil becomes O''Neil. Null returns
            // null, which string.Format renders as an empty literal.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 增加日志信息
        /// </summary>
        /// <param name="listOper"></param>
        /// <param name="operationlog"></param>
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationlog)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                List<string> list = new List<string>();
                foreach (OperationLogModel item in listOper)
                {
                    // The builder is reused and cleared per item, so each list entry holds exactly
                    // one insert. An empty listOper passes an empty list to ExecuteSqlTran.
                    sbSQL.Clear();
                    sbSQL.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    // HH gives a 24-hour clock with whole seconds, and fractional seconds are
                    // dropped. Every row built in one call gets the same OperatingTime from the
                    // shared model.
                    sbSQL.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType), SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(item.Field), SqlText(item.OldValve), SqlText(item.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    list.Add(sbSQL.ToString());
                }

                db.ExecuteSqlTran(list);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 增加单条日志信息
        /// </summary>
        /// <param name="operationlog"></param>
        public void AddOperationLog(OperationLogModel operationlog)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();

                sbSQL.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                // Field, OldValve and NewValue come from the same model as the header fields,
                // giving exactly one log row.
                sbSQL.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType), SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(operationlog.Field), SqlText(operationlog.OldValve), SqlText(operationlog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));

                DB db = new DB();
                db.ExecuteNonQuery(sbSQL.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
