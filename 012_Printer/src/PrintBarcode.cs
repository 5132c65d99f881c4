/*
 * Describes one label template and sends it to a TSC printer through BaseTSCPrint. A caller fills
 * the public lists, then TSCBarcodePrint opens the named printer, applies setup, clears the buffer
 * and draws every text entry. It then draws the QR codes, or the 1D barcodes if there are none,
 * prints PrintQty copies and closes the port.
 */
using Printer.Common;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Printer
{
    /// <summary>
    /// Plain data holder plus one print method; the list entries are mutable and Printer overwrites
    /// their contents between prints.
    /// </summary>
    public class PrintBarcode
    {
        /// <summary>
        /// 工位名称
        /// </summary>
        public string StationName { get; set; }
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrintName { get; set; }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintQty { get; set; }
        /// <summary>
        /// 打印信息
        /// </summary>
        public PrintSetup printSetup { get; set; }
        /// <summary>
        /// 打印文字列表
        /// </summary>
        public List<PrintWord> printWords { get; set; }
        /// <summary>
        /// 打印条码内容列表
        /// </summary>
        public List<PrintCode> printCodes { get; set; }
        /// <summary>
        /// 打印条码属性列表
        /// </summary>
        public List<PrintCodeType> printCodeTypes { get; set; }
        /// <summary>
        /// 打印二维码内容列表
        /// </summary>
        public List<Print2DCode> print2DCodes { get; set; }
        /// <summary>
        /// 打印二维码属性列表
        /// </summary>
        public List<Print2DCodeType> print2DCodeTypes { get; set; }


        /// <summary>
        /// 打印一维码
        /// </summary>
        public void TSCBarcodePrint()
        {
            try
            {

                BaseTSCPrint.openport(PrintName);    // 打开打印机端口
                // Without a PrintSetup, fixed defaults are sent in the parameter order of setup,
                // e.g. width "76" and height "38".
                if (this.printSetup != null)
                {
                    BaseTSCPrint.setup(printSetup.Width, printSetup.Height, printSetup.Speed, printSetup.Density, printSetup.Sensor, printSetup.Vertical, printSetup.Pchar);      //设定打印机参数
                }
                else
                {
                    BaseTSCPrint.setup("76", "38", "4", "8", "0", "3", "0");      //设定打印机参数
                }
                BaseTSCPrint.clearbuffer();                   //清除打印机缓冲区

                //打印文字
                if (this.printWords != null)
                {
                    // Text is drawn with Windows fonts using integer coordinates, unlike the
                    // string-based barcode call.
                    foreach (PrintWord barcodeWord in this.printWords)
                    {
                        BaseTSCPrint.windowsfont(barcodeWord.X, barcodeWord.Y, barcodeWord.FontHeight, barcodeWord.Rotation, barcodeWord.FontStype,
                            barcodeWord.FontUnderLine, barcodeWord.FaceName, barcodeWord.Content);      //打印windows字体
                    }
                }

                //根据打印类型选择打印条码还是打印二维码
                if (this.print2DCodes != null && this.print2DCodes.Count > 0)
                {
                    // When any QR entry exists, every 1D barcode is skipped for this label.
                    foreach (Print2DCode print2DCode in this.print2DCodes)
                    {
                        // Builds a raw QRCODE command with the entry's position, cell width taken
                        // from Height and the code text in double quotes; the other options are
                        // fixed.
                        BaseTSCPrint.sendcommand(string.Format("QRCODE {0},{1},L,{2},A,0,M2,S3,\"{3}\"", print2DCode.X, print2DCode.Y, print2DCode.Height, print2DCode.Code));

                    }
                }
                else if (this.printCodes != null && this.printCodes.Count > 0)
                {
                    foreach (PrintCode barcode in this.printCodes)
                    {
                        BaseTSCPrint.barcode(barcode.X, barcode.Y, barcode.CodeType, barcode.Height, barcode.Readable, barcode.Rotation, barcode.Narrow, barcode.Wide, barcode.Code);    //打印一维条码
                    }
                }

                // The first argument is fixed at "1"; the second is the copy count, e.g. PrintQty
                // 2 is sent as "2".
                BaseTSCPrint.printlabel("1", this.PrintQty.ToString());          //打印标签  打印份数
                BaseTSCPrint.closeport();            //关闭打印机端口
            }
            catch
            {
                // Rethrows unchanged, so the caller sees the original exception; Printer catches
                // and logs it.
                throw;
            }

        }


    }
}
