/*
 * Plain data classes for parts, shifts, shift time entries and groups; they hold values only and
 * do no validation or conversion.
 */
namespace BaseData.Model
{
    /// <summary>
    /// 物料 (t_BAS_Parts)
    /// </summary>
    public class PartsModel
    {
        public string PartNo { get; set; }
        public string PartName { get; set; }
        public string PartClass { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// Weights are decimal, so decimal fractions are stored exactly.
        /// </summary>
        public decimal UnitBarcodeWeight { get; set; }
        public decimal UnitBagWeight { get; set; }
        public string BarcodeFormat { get; set; }
        public int UsefulLife { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// 班次 (t_BAS_Shifts)
    /// </summary>
    public class ShiftsModel
    {
        public string GUID { get; set; }
        public string ShiftNo { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// 班次时间段 (t_BAS_ShiftsEntry)
    /// </summary>
    public class ShiftsEntryModel
    {
        public int ID { get; set; }
        public string ShiftGuid { get; set; }
        public string ShiftName { get; set; }
        /// <summary>
        /// Times are held both as text and as integer Minutes fields, with IsMorrow as a separate
        /// flag; nothing here keeps them in step.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public int StartTimeMinutes { get; set; }
        public int EndTimeMinutes { get; set; }
        public bool IsMorrow { get; set; }
        public string GroupNo { get; set; }
    }

    /// <summary>
    /// 组别 (t_BAS_Groups)
    /// </summary>
    public class GroupsModel
    {
        public string GroupNo { get; set; }
        public string Notes { get; set; }
    }
}
