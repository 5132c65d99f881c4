/*
 * Starts the report module on its own with a test form, after hooking assembly resolution so that
 * shared assemblies are found outside the program directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Reports
{
    /// <summary>
    /// 报表模块的独立启动: frm_zzzTest (登录后按权限显示报表菜单)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // 程序目录 (ComposeParts 的上一级) 中的共用程序集, 如 ComponentParts
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                // Looks two levels above the base directory for a DLL named after the requested
                // assembly. Returning null lets the load fail as usual.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frm_zzzTest());
        }
    }
}
