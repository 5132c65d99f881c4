/*
 * Holds one 2D code's position, height and code text, read from the printer settings XML as
 * strings.
 */
namespace Printer.Common
{
    public class Print2DCode
    {
        public string X { get; set; }
        public string Y { get; set; }
        public string Height { get; set; }
        public string Code { get; set; }
    }
}
