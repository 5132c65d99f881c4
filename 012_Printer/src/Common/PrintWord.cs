/*
 * Holds one text element from the settings XML. Its six position and font fields are parsed as
 * integers, so a missing or non-numeric attribute stops the load.
 */
namespace Printer.Common
{
    public class PrintWord
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int FontHeight { get; set; }
        public int Rotation { get; set; }
        public int FontStype { get; set; }
        public int FontUnderLine { get; set; }
        public string FaceName { get; set; }
        public string Content { get; set; }
        public string Text { get; set; }
        public string Key { get; set; }
    }
}
