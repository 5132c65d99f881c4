/*
 * Holds one Print2DCodeType entry from the settings XML, with ValidFlag true only when its
 * attribute is exactly "Y".
 */
using System;

namespace Printer.Common
{
    public class Print2DCodeType
    {
        public int Order { get; set; }
        public bool ValidFlag { get; set; }
        public int Length { get; set; }
        public string Format { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
    }
}
