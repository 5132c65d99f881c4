/*
 * Holds label-level settings from a PrintSetup element as raw attribute strings; a missing
 * attribute becomes an empty string.
 */
namespace Printer.Common
{
    public class PrintSetup
    {
        public string Width { get; set; }
        public string Height { get; set; }
        public string Speed { get; set; }
        public string Density { get; set; }
        public string Sensor { get; set; }
        public string Vertical { get; set; }
        public string Pchar { get; set; }
    }
}
