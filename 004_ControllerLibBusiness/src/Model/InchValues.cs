/*
 * Plain record of a row number, an inching value, a decimal weight and a group text.
 */
namespace ControllerLib.Business.Model
{
    public class InchValues
    {
        public int RNum { get; set; }
        public int InchOn { get; set; }
        public decimal Weight { get; set; }
        public string HGroup { get; set; }
    }    
}
