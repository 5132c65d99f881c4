/*
 * Holds one row of default bucket feeding parameters: an integer id plus speed, inching, drop
 * difference and tolerance values as decimals.
 */
namespace FactorySettings.Model
{
    /// <summary>
    /// 料桶默认下料参数 (t_BAS_MachineParameter, 单位g)
    /// </summary>
    public class MachineParametersModel
    {
        public int id { get; set; }
        public decimal Speed2 { get; set; }
        public decimal Speed3 { get; set; }
        public decimal Inching { get; set; }
        public decimal DropDiff { get; set; }
        public decimal Tolerance { get; set; }
    }
}
