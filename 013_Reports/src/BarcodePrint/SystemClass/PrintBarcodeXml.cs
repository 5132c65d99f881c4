/*
 * Describes one station's label layout and drives a TSC label printer through TSCLib.dll. A
 * PrintBarcode holds the printer name, copy count, optional page setup, and lists of text fields,
 * 1D barcodes, 2D codes and 2D content parts; the caller fills their Content, Code and Text values
 * before printing. TSCBarcodePrint opens the port, applies the setup and clears the buffer. It
 * then draws every text field, then all 2D codes or, if there are none, all 1D barcodes, and
 * finally prints and closes the port. BaseTSCPrint exposes the DLL's exports as static stdcall
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Reports.BarcodePrint.SystemClass
{
    [Serializable]
    public class PrintBarcode
    {
        /// <summary>
        /// 打印Station
        /// </summary>
        public string StationName
        {
            // Matched exactly against a station name, or against that name plus "Error" or
            // "Multi", when a Printer is created.
            get;
            set;
        }
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrintName
        {
            // Passed to openport as the port name, so it must name a printer the TSC library can
            // open.
            get;
            set;
        }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintQty
        {
            // Sent as the second argument of printlabel, with the first fixed at "1"; the value is
            // passed as is.
            get;
            set;
        }

        /// <summary>
        /// 设定纸张大小，打印位置等，若不设置则使用打印机自身设定
        /// </summary>
        public PrintSetup printSetup
        {
            // When null, TSCBarcodePrint sends fixed values in setup's parameter order: width 76,
            // height 38, speed 4, density 8, sensor 0, vertical 3, offset 0.
            get;
            set;
        }
        /// <summary>
        /// 若打印机有字库打印格式可改变此属性
        /// </summary>
        public List<PrintWord> printWords
        {
            // Each word's Content is what gets printed; Text is only the key for the caption
            // lookup, and Key selects which value is appended.
            get;
            set;
        }

        /// <summary>
        /// 打印条码
        /// </summary>
        public List<PrintCode> printCodes
        {
            // Drawn only when print2DCodes is null or empty.
            get;
            set;
        }

        /// <summary>
        /// 打印2D条码
        /// </summary>
        public List<Print2DCode> print2DCodes
        {
            // When non-empty, these QR codes are printed and the 1D barcodes are skipped entirely.
            get;
            set;
        }
        /// <summary>
        /// 生成2D条码的类型，条码顺序,设置是否打印
        /// </summary>
        public List<Print2DCodeType> print2DCodeTypes
        {
            // Supplies the ordered, ValidFlag-filtered parts that a caller joins into each 2D
            // code's content; TSCBarcodePrint itself does not read them.
            get;
            set;
        }
        /// <summary>
        /// 使用的打印接口（料包用这个接口）
        /// </summary>
        public void TSCBarcodePrint()
        {
            try
            {
                // Every command up to closeport goes to this one port, and the image buffer is
                // cleared before any drawing.
                BaseTSCPrint.openport(this.PrintName);
                if (this.printSetup != null)
                {
                    BaseTSCPrint.setup(this.printSetup.Width, this.printSetup.Height, this.printSetup.Speed, this.printSetup.Density, this.printSetup.Sensor, this.printSetup.Vertical, this.printSetup.Pchar);
                }
                else
                {
                    BaseTSCPrint.setup("76", "38", "4", "8", "0", "3", "0");
                }
                BaseTSCPrint.clearbuffer();
                if (this.printWords != null)
                {
                    foreach (var word in printWords)
                    {
                        // Text fields are drawn with Windows fonts using the layout's integer
                        // position, height, rotation, style and underline values.
                        BaseTSCPrint.windowsfont(word.X, word.Y, word.FontHeight, word.Rotation, word.FontStype, word.FontUnderLine, word.FaceName, word.Content);
                    }
                }
                if (print2DCodes != null && print2DCodes.Count > 0)
                {
                    //QRCODE X,Y,ECC Level,cell width,mode,rotation,[model,mask,] “data string”
                    //X: 条码左上角的X坐标.
                    //Y: 条码左上角的Y坐标.
                    //ECC Level:纠错等级. ECC200 范围由"L"到"H".
                    //cell width: mil为单位.
                    //mode: 条码模式
                    //rotation: 旋转角度 "0"=0度 "90"=90度 "180"=180度"270"=270度
                    //data 条码内容
                    foreach (Print2DCode code2D in print2DCodes)
                    {
                        string str = string.Empty;
                        // Height fills the cell-width slot of the raw QRCODE command. For example,
                        // X "20", Y "30", Height "4", Code "W1,3" give QRCODE
                        // 20,30,L,4,A,0,M2,S3,"W1,3".
                        str = string.Format("QRCODE {0},{1},L,{2},A,0,M2,S3,\"{3}\"", code2D.X, code2D.Y, code2D.Height, code2D.Code);
                        BaseTSCPrint.sendcommand(str);
                    }
                }
                else if (printCodes != null && printCodes.Count > 0)
                {
                    foreach (PrintCode code in printCodes)
                    {
                        // Each 1D barcode passes its string settings straight to the library's
                        // barcode call, one call per entry.
                        BaseTSCPrint.barcode(code.X, code.Y, code.CodeType, code.Height, code.Readable, code.Rotation, code.Narrow, code.Wide, code.Code);
                    }
                }
                // Nothing reaches the paper until printlabel, and the port is closed only after it
                // returns.
                BaseTSCPrint.printlabel("1", PrintQty.ToString());
                BaseTSCPrint.closeport();
            }
            catch
            {
                // Any library exception propagates to the caller; in Printer it is logged.
                throw;
            }
        }
        /// <summary>
        /// 打印纸张设定
        /// </summary>
        public class PrintSetup
        {
            /// <summary>
            /// 纸张宽度
            /// </summary>
            public string Width
            {
                // All PrintSetup values are strings passed unchanged to BaseTSCPrint.setup in this
                // order: width, height, speed, density, sensor, vertical, offset.
                get;
                set;
            }
            /// <summary>
            /// 纸张高度
            /// </summary>
            public string Height
            {
                get;
                set;
            }
            /// <summary>
            /// 打印速度
            /// </summary>
            public string Speed
            {
                get;
                set;
            }
            /// <summary>
            /// 打印密度
            /// </summary>
            public string Density
            {
                get;
                set;
            }
            /// <summary>
            /// 感应器类型(0:自动感应器 1:定位孔 2:无)
            /// </summary>
            public string Sensor
            {
                get;
                set;
            }
            /// <summary>
            /// 垂直距离（mm）
            /// </summary>
            public string Vertical
            {
                get;
                set;
            }
            /// <summary>
            /// 垂直偏移量(如果没有定位孔，就没有用)
            /// </summary>
            public string Pchar
            {
                get;
                set;
            }

        }
        /// <summary>
        /// 基于打印字库设置的文字框
        /// </summary>
        public class PrintWord
        {
            /// <summary>
            /// PrintWord coordinates and styles are integers handed directly to windowsfont.
            /// </summary>
            public int X
            {
                get;
                set;
            }
            public int Y
            {
                get;
                set;
            }
            public int FontHeight
            {
                get;
                set;
            }
            /// <summary>
            /// 打印角度 0 90 180 270
            /// </summary>
            public int Rotation
            {
                get;
                set;
            }
            /// <summary>
            /// 文字样式（"0"=标准 . "1"=粗体. "16"=斜体. "17"=粗斜体. "32"=中空）
            /// </summary>
            public int FontStype
            {
                get;
                set;
            }
            /// <summary>
            /// 加底线 ("0"= 普通. "1"= 加横线)
            /// </summary>
            public int FontUnderLine
            {
                get;
                set;
            }
            /// <summary>
            /// 字体类型
            /// </summary>
            public string FaceName
            {
                get;
                set;
            }
            /// <summary>
            /// 内容（字符串）
            /// </summary>
            public string Content
            {
                // Overwritten on each print by Printer for words whose Key it recognizes.
                get;
                set;
            }
            /// <summary>
            /// 获取配置文件的KEY
            /// </summary>
            public string Text
            {
                // Matched against the WordCode column of the BarcodeLanguage table, and printed as
                // the caption itself when no match exists.
                get;
                set;
            }

            /// <summary>
            /// 文字类型
            /// </summary>
            public string Key
            {
                // Selects the appended value in Printer: WorkCommand, Batch, FormulaName,
                // MaterialPackageWeight, MachineName or WeighingTime.
                get;
                set;
            }

        }

        /// <summary>
        /// 条码设置
        /// </summary>
        public class PrintCode
        {
            /// <summary>
            /// X坐标
            /// </summary>
            public string X
            {
                get;
                set;
            }
            /// <summary>
            /// Y坐标
            /// </summary>
            public string Y
            {
                get;
                set;
            }
            /// <summary>
            /// 条码类型
            /// </summary>
            public string CodeType
            {
                get;
                set;
            }
            /// <summary>
            /// 条码高度
            /// </summary>
            public string Height
            {
                get;
                set;
            }
            /// <summary>
            /// 打印条码下的文字( "0"是否打印."1"是)
            /// </summary>
            public string Readable
            {
                get;
                set;
            }
            /// <summary>
            /// 角度（"0"=0度."90"=90度."180"=180度."270"=270度）
            /// </summary>
            public string Rotation
            {
                get;
                set;
            }
            /// <summary>
            /// 窄条和宽条比例(窄条和宽条比例)
            /// </summary>
            public string Narrow
            {
                get;
                set;
            }
            /// <summary>
            /// 宽条
            /// </summary>
            public string Wide
            {
                get;
                set;
            }
            /// <summary>
            /// 获取配置文件的KEY
            /// </summary>
            public string Text
            {
                get;
                set;
            }
            /// <summary>
            /// 条码内容
            /// </summary>
            public string Code
            {
                // Set to the package barcode before each 1D print.
                get;
                set;
            }

        }

        /// <summary>
        /// 2D条码设置
        /// </summary>
        public class Print2DCode
        {
            /// <summary>
            /// X坐标
            /// </summary>
            public string X
            {
                get;
                set;
            }
            /// <summary>
            /// Y坐标
            /// </summary>
            public string Y
            {
                get;
                set;
            }
            /// <summary>
            /// 条码宽度
            /// </summary>
            public string Height
            {
                // Used as the QR cell width in the QRCODE command, not as a height.
                get;
                set;
            }
            /// <summary>
            /// 条码内容
            /// </summary>
            public string Code
            {
                // Holds the comma-joined 2D content, which is placed inside double quotes in the
                // QRCODE command.
                get;
                set;
            }
        }
        /// <summary>
        /// 生成2D条码内容
        /// </summary>
        public class Print2DCodeType
        {
            /// <summary>
            /// 条码顺序
            /// </summary>
            public int Order
            {
                // Parts are joined in ascending Order; entries with equal values keep list order,
                // since LINQ OrderBy is stable.
                get;
                set;
            }
            /// <summary>
            /// 是否打印
            /// </summary>
            public bool ValidFlag
            {
                // Parts with ValidFlag false are neither filled nor included in the joined code.
                get;
                set;
            }
            /// <summary>
            /// 长度
            /// </summary>
            public int Length
            {
                get;
                set;
            }
            /// <summary>
            /// 格式
            /// </summary>
            public string Format
            {
                // Used as the DateTime.ToString format for the WeighingTime and ExDate parts.
                get;
                set;
            }
            /// <summary>
            /// 类型
            /// </summary>
            public string Type
            {
                // Matched against the fixed Type names in Printer's switch; unknown types keep
                // their old Text.
                get;
                set;
            }
            /// <summary>
            /// 名称与内容
            /// </summary>
            public string Text
            {
                get;
                set;
            }
        }
    }

    /// <summary>
    /// TSC打印机
    /// </summary>
    public class BaseTSCPrint
    {
        /// <summary>
        /// Each method binds by entry-point name to an export of TSCLib.dll with stdcall, and if
        /// the DLL cannot be loaded, the first call throws DllNotFoundException. TSCBarcodePrint
        /// does not read the int return values.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "openport", CallingConvention = CallingConvention.StdCall)]
        public static extern int openport(string port);
        [DllImport("TSCLib.dll", EntryPoint = "closeport", CallingConvention = CallingConvention.StdCall)]
        public static extern int closeport();
        [DllImport("TSCLib.dll", EntryPoint = "about", CallingConvention = CallingConvention.StdCall)]
        public static extern int about();
        [DllImport("TSCLib.dll", EntryPoint = "setup", CallingConvention = CallingConvention.StdCall)]
        public static extern int setup(string width, string height, string speed, string density, string sensor, string vertical, string pchar);

        [DllImport("TSCLib.dll", EntryPoint = "clearbuffer", CallingConvention = CallingConvention.StdCall)]
        public static extern int clearbuffer();

        [DllImport("TSCLib.dll", EntryPoint = "barcode", CallingConvention = CallingConvention.StdCall)]
        public static extern int barcode(string x, string y, string codeType, string height, string readable, string rotation, string narrow, string wide, string code);

        [DllImport("TSCLib.dll", EntryPoint = "printerfont", CallingConvention = CallingConvention.StdCall)]
        public static extern int printerfont(string x, string y, string fontName, string rotation, string xmul, string ymul, string content);

        [DllImport("TSCLib.dll", EntryPoint = "windowsfont", CallingConvention = CallingConvention.StdCall)]
        public static extern int windowsfont(int x, int y, int fontHeight, int rotation, int fontStyle, int fontUnderline, string faceName, string content);

        /// <summary>
        /// Sends a raw printer command string; TSCBarcodePrint uses it for QR codes, which have no
        /// dedicated wrapper here.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "sendcommand", CallingConvention = CallingConvention.StdCall)]
        public static extern int sendcommand(string command);

        [DllImport("TSCLib.dll", EntryPoint = "downloadpcx", CallingConvention = CallingConvention.StdCall)]
        public static extern int downloadpcx(string a, string b);

        [DllImport("TSCLib.dll", EntryPoint = "printlabel", CallingConvention = CallingConvention.StdCall)]
        public static extern int printlabel(string a, string b);

        [DllImport("TSCLib.dll", EntryPoint = "formfeed", CallingConvention = CallingConvention.StdCall)]
        public static extern int formfeed();

        [DllImport("TSCLib.dll", EntryPoint = "nobackfeed", CallingConvention = CallingConvention.StdCall)]
        public static extern int nobackfeed();
    }
}
