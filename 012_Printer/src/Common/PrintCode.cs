/*
 * Holds one barcode element's attributes, copied as raw strings from the settings XML, so numeric
 * values such as X, Y or Height are not checked when the file is loaded.
 */
namespace Printer.Common
{
    public class PrintCode
    {
        public string X { get; set; }
        public string Y { get; set; }
        public string CodeType { get; set; }
        public string Height { get; set; }
        public string Readable { get; set; }
        public string Rotation { get; set; }
        public string Narrow { get; set; }
        public string Wide { get; set; }
        public string Text { get; set; }
        public string Code { get; set; }
    }
}
