/*
 * Runs the p_ExecuteUploadTasks stored procedure for a task code and writes start, running and end
 * messages to the DAL readme log around it. A static lock lets only one call in this process run
 * the procedure at a time.
 */
using FilesOperation;
using System;
using System.Collections.Generic;
using WorkOrders.Common;
using WorkOrders.dbHelper;

namespace WorkOrders.DAL.CommonClass
{
    public class D_Mtd
    {
        public static void ExecuteUploadTasks(string TaskCode)
        {
            try
            {                
                List<string> strlogBoth = new List<string>();                
                strlogBoth.Clear();
                strlogBoth.Add("数据上传队列(p_ExecuteUploadTasks)执行开始……");
                Log.GetIns().WriteReadmeLog(strlogBoth, Log.LogType.DAL);
                // The start message is logged before waiting, so a blocked caller's start can
                // appear well before its running message.
                lock (lockf)
                {
                    strlogBoth.Clear();
                    strlogBoth.Add("数据上传队列(p_ExecuteUploadTasks)执行中……");
                    Log.GetIns().WriteReadmeLog(strlogBoth, Log.LogType.DAL);
                    DB db = new DB();
                    // Single quotes are doubled and null becomes empty, so A'B is sent as 'A''B'.
                    db.ExecuteNonQuery(string.Format("EXEC p_ExecuteUploadTasks '{0}'", (TaskCode ?? string.Empty).Replace("'", "''")));
                }
                strlogBoth.Clear();
                strlogBoth.Add("数据上传队列(p_ExecuteUploadTasks)执行结束……");
                Log.GetIns().WriteReadmeLog(strlogBoth, Log.LogType.DAL);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DAL);
                // The error is logged first, then rethrown to the caller.
                throw ex;
            }
        }        
        static object lockf = new object();        
    }
}
