/*
 * Builds INSERT statements for t_SYS_OperationLog as text and runs them through a DB helper held
 * in a field. The batch method takes form, type, operator, object and time from one shared model
 * and the field name and old and new values from each list entry, giving one row per entry. The
 * single method takes all eight values from one model. Every text value goes through EscapeSql
 * before being placed between single quotes, and the time is written as formatted text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WorkOrders.dbHelper;
using FrmTemp;

namespace WorkOrders.DAL
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class D_OperationLog
    {
        /// <summary>
        /// One DB instance is created per D_OperationLog and shared by both write methods.
        /// </summary>
        DB db = new DB();
        /// <summary>
        /// 通过列表写入操作日志
        /// </summary>
        /// <param name="listOper"></param>
        /// <param name="operationlog"></param>
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationlog)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                List<string> sbs = new List<string>();
                // Each list entry yields one complete INSERT string; an empty list yields an empty
                // batch that is still passed to ExecuteSqlTran.
                foreach (OperationLogModel item in listOper)
                {
                    // The builder is reused across iterations, so clearing it stops each statement
                    // from carrying the text of the ones before it.
                    sb.Clear();
                    sb.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]"
                            + "([OperatingForm],[OperatingType] "
                            + ",[Operator] ,[OperatingObject],[Field] "
                            + ",[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    // Only Field, OldValve and NewValue come from the item; the other columns
                    // repeat the shared model's values on every row. The time uses a 24-hour
                    // clock, so 2:05:09 PM is written as 14:05:09 after the date part.
                    sb.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
                                  EscapeSql(operationlog.OperatingForm),
                                  EscapeSql(operationlog.OperatingType),
                                  EscapeSql(operationlog.Operator),
                                  EscapeSql(operationlog.OperatingObject),
                                  EscapeSql(item.Field),
                                  EscapeSql(item.OldValve),
                                  EscapeSql(item.NewValue),
                                  operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")
                                 ));
                    sbs.Add(sb.ToString());
                }
                 // The statements are handed over together in one call rather than executed one by
                 // one.
                 db.ExecuteSqlTran(sbs);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 单条写入操作日志
        /// </summary>
        /// <param name="operationlog"></param>
        public void AddOperationLog( OperationLogModel operationlog)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                    sb.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]"
                            + "([OperatingForm],[OperatingType] "
                            + ",[Operator] ,[OperatingObject],[Field] "
                            + ",[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    sb.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
                                  EscapeSql(operationlog.OperatingForm),
                                  EscapeSql(operationlog.OperatingType),
                                  EscapeSql(operationlog.Operator),
                                  EscapeSql(operationlog.OperatingObject),
                                  EscapeSql(operationlog.Field),
                                  EscapeSql(operationlog.OldValve),
                                  EscapeSql(operationlog.NewValue),
                                  operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss"))
                                 );
           
                    // The single statement is run directly through ExecuteNonQuery, with no batch.
                    db.ExecuteNonQuery(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles every single quote so a value such as it's becomes it''s inside a quoted SQL
        /// literal; a null value becomes an empty string, so null fields are stored as ''.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
