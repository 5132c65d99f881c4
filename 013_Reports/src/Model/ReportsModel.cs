/*
 * Carries report query filters: string date bounds, work order, formula code and an integer batch.
 */
namespace Reports.Model
{
    public class ReportsModel
    {
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string WorkOrderNo { get; set; }
        public string FormulaCode { get; set; }
        public int Batch { get; set; }
    }
}
