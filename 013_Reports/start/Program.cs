using System;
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
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frm_zzzTest());
        }
    }
}
