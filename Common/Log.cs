/*
 * 日志: one implementation for the two namespaces the code imports it from
 * (Common.Log and FilesOperation.Log). The FilesOperation project compiles this same file with
 * FILESOPERATION defined. Each log type writes to its own folder under the program's folder:
 * Log\<LogType>\<yyyyMMdd>[_<name>].log
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

#if FILESOPERATION
namespace FilesOperation
#else
namespace Common
#endif
{
    public class Log
    {
        public enum LogType
        {
            All, AddInComponentParts, AUTOMATIC, Barcode, BASESYSTEM, BUG, Business, ComponentsError, ConsoleGetData,
            Controller, CRITICAL, DAL, DataBase, DataChange, DB, DbError, Debug, ERR, Error, ERROR, errorlog, Exception,
            F_Main, FatalError, FormParam, IMPORTANT, KeyEvent, Log, LOGIN, LogToDB, Main, Manage, MiddleLayer, MS, Normal,
            OpcUa, Operate, PLCHAND_EX, Printer, ReadWriteOutReg, ScaleMsg, Service, SQLExecError, Station, StationRun,
            Stoop, string5, SysMessage, System, TankControl, TraceMode, UI, WARN, WORK, WorkOrders, WriteLog,
            配料控制器, 异常消息, 方法执行日志, 操作, 称量中控
        }

        private static readonly Log instance = new Log();
        private static readonly object locker = new object();

        public static Log GetIns()
        {
            return instance;
        }

        public void WriteErrorLog(Exception ex, LogType logType = LogType.Error)
        {
            if (ex == null)
            {
                return;
            }
            Write(logType, "Error", new[] { ex.GetType().FullName + ": " + ex.Message, ex.StackTrace });
        }

        public void WriteReadmeLog(ArrayList lines, LogType logType = LogType.Log, string name = "")
        {
            var texts = new List<string>();
            if (lines != null)
            {
                foreach (var o in lines)
                {
                    texts.Add(Convert.ToString(o));
                }
            }
            Write(logType, name, texts);
        }

        public void WriteReadmeLog(List<string> lines, LogType logType = LogType.Log, string name = "")
        {
            Write(logType, name, lines ?? new List<string>());
        }

        private void Write(LogType logType, string name, IEnumerable<string> lines)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", logType.ToString());
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + (string.IsNullOrEmpty(name) ? "" : "_" + name) + ".log");
                var sb = new StringBuilder();
                foreach (string line in lines)
                {
                    sb.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line);
                }
                lock (locker)
                {
                    File.AppendAllText(file, sb.ToString(), Encoding.UTF8);
                }
            }
            catch
            {
                // 日志写不了时不影响业务
            }
        }
    }
}
