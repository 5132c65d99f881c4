/*
 * Declares P/Invoke entry points into the native TSCLib.dll printer library, which PrintBarcode
 * calls in a fixed sequence: open the port, set up the label, clear the buffer, add text, barcodes
 * or raw commands, print, then close. Each function returns an int from the native side, and most
 * arguments are passed as strings.
 */
using System.Runtime.InteropServices;

namespace Printer
{
    /// <summary>
    /// Static declarations only; the class keeps no state of its own.
    /// </summary>
    public class BaseTSCPrint
    {
        /// <summary>
        /// Opens the printer by the name or port given; PrintBarcode passes its PrintName here and
        /// calls closeport after printing.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "openport")]
        public static extern int openport(string port);

        [DllImport("TSCLib.dll", EntryPoint = "closeport")]
        public static extern int closeport();

        [DllImport("TSCLib.dll", EntryPoint = "about")]
        public static extern int about();

        /// <summary>
        /// All seven label settings are strings; PrintBarcode passes them in this order, either
        /// from PrintSetup or from fixed defaults.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "setup")]
        public static extern int setup(string width, string height, string speed, string density, string sensor, string vertical, string pchar);

        //清除打印机缓冲区
        [DllImport("TSCLib.dll", EntryPoint = "clearbuffer")]
        public static extern int clearbuffer();

        //条形码命令
        [DllImport("TSCLib.dll", EntryPoint = "barcode")]
        public static extern int barcode(string x, string y, string codeType,
                                string height, string readable, string rotation,
                            string narrow, string wide, string code);

        //打印文字
        [DllImport("TSCLib.dll", EntryPoint = "printerfont")]
        public static extern int printerfont(string x, string y, string fontName, string rotation,
                                                string xmul, string ymul, string content);

        //使用Windows字体打印
        [DllImport("TSCLib.dll", EntryPoint = "windowsfont")]
        public static extern int windowsfont(int x, int y, int fontHeight, int rotation,
                                int fontStyle, int fontUnderline, string faceName, string content);

        //发送指令
        [DllImport("TSCLib.dll", EntryPoint = "sendcommand")]
        public static extern int sendcommand(string command); //可通过此指令，发送QRCODE、BITMAP和DMATRIX等二维码指令

        [DllImport("TSCLib.dll", EntryPoint = "downloadpcx")]
        public static extern int downloadpcx(string a, string b);


        //打印标签
        [DllImport("TSCLib.dll", EntryPoint = "printlabel")]
        public static extern int printlabel(string a, string b);


        //走纸换行
        [DllImport("TSCLib.dll", EntryPoint = "formfeed")]
        public static extern int formfeed();	//走纸换行


        //设置为撕纸模式
        [DllImport("TSCLib.dll", EntryPoint = "nobackfeed")]
        public static extern int nobackfeed();
    }
}
