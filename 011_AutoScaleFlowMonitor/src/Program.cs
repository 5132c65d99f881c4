/*
 * Entry point: enables visual styles, makes controls default to GDI TextRenderer text, and runs
 * Form1 as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace AutoScaleFlowMonitor
{
    static class Program
    {
        /// <summary>
        /// 计量过程履历程序入口
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
