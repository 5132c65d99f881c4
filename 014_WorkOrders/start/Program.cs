/*
 * Runs the work-order module on its own, with frm_Test as the main form, after the usual Windows
 * Forms visual-style setup.
 */
using System;
using System.Windows.Forms;

namespace WorkOrders
{
    /// <summary>
    /// 工单模块的独立启动: frm_Test (登录后按权限显示菜单 M010/M011/M044)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frm_Test());
        }
    }
}
