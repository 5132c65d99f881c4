/*
 * Holds one PrintCodeType entry from the settings XML; BarcodeFlag and ValidFlag are true only
 * when their attribute is exactly "Y".
 */
using System;

namespace Printer.Common
{
    public class PrintCodeType
    {
        public int Order { get; set; }
        public bool ValidFlag { get; set; }
        public bool BarcodeFlag { get; set; }
        public int Length { get; set; }
        public string Format { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
    }
}
