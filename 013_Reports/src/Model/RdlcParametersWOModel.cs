/*
 * Carries the values for a work-order report as fifteen plain strings, so times, batch counts and
 * weights arrive already formatted. The fields cover machine, print time and user, formula, work
 * order dates and times, and the set and completed values for batches and weight.
 */
namespace Reports.Model
{
    public class RdlcParametersWOModel
    {
        public string MachineID { get; set; }
        public string PrintTime { get; set; }
        public string LoginUser { get; set; }
        public string FormulaCode { get; set; }
        public string FormulaName { get; set; }
        public string WorkOrderNo { get; set; }
        public string WorkOrderDate { get; set; }
        public string WOBeginTime { get; set; }
        public string WOFinishTime { get; set; }
        public string BatchSetValue { get; set; }
        public string BatchCompleted { get; set; }
        public string FormulaCreateTime { get; set; }
        public string FormulaWeight { get; set; }
        public string WOWeightSetValue { get; set; }
        public string WOWeightCompleted { get; set; }
    }
}
