/*
 * Carries one bucket stock adjustment: material, area and bucket numbers, a decimal quantity, an
 * integer adjust flag and the adjustment time as text.
 */
namespace Reports.Model
{
    public class BucketStockAdjustmentModel
    {
        public int id { get; set; }
        public string MaterialNo { get; set; }
        public int AreaNo { get; set; }
        public string BucketNo { get; set; }
        public decimal Qty { get; set; }
        public int AdjustFlag { get; set; }
        public string AdjustTime { get; set; }
    }
}
