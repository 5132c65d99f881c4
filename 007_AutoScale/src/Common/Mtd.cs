/*
 * 主程序常用方法 (AutoScale.Common.Mtd): the switches the main window's menus follow, read from the program's
 * appSettings (Y/N), and the shell commands of the system-maintenance menus (M064 files, M065 network, M066 desktop).
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using FilesOperation;

namespace AutoScale.Common
{
    public class Mtd
    {
        /// <summary>防呆模式</summary>
        public static bool FoolProofing = ConfigurationManager.AppSettings["FoolProofing"] == "Y";

        /// <summary>系统安全模式 (the operator has no Windows desktop; maintenance goes through the menus)</summary>
        public static bool SysSecurityMode = ConfigurationManager.AppSettings["SysSecurityMode"] == "Y";

        /// <summary>启用指纹登录</summary>
        public static bool IsUseFinger = ConfigurationManager.AppSettings["IsUseFinger"] == "Y";

        /// <summary>打开文件管理</summary>
        public static string OpenFile = "explorer.exe /e,";

        /// <summary>网络连接</summary>
        public static string NetConnections = "control.exe ncpa.cpl";

        /// <summary>启动桌面</summary>
        public static string OpenExplorer = "explorer.exe";

        /// <summary>
        /// 执行命令行
        /// </summary>
        public void CmdExecute(string cmd)
        {
            try
            {
                Process.Start(new ProcessStartInfo("cmd.exe", "/c " + cmd) { UseShellExecute = false, CreateNoWindow = true });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { cmd, ex.Message }, Log.LogType.Error, "CmdExecute");
            }
        }

        /// <summary>
        /// 进程是否存在
        /// </summary>
        public bool IsExistProcess(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }
    }
}
