/*
 * Holds the text values for one barcode label: barcode, material number, name and type, produced
 * batch and time, barcode count and unit weight. Counts, weights and times are all strings, so
 * they pass through as given with no parsing or formatting.
 */
namespace Reports.Model
{
    public class RdlcParametersBarcodeModel
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 物料类别
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProducedBatch { get; set; }
        /// <summary>
        /// 条码数量
        /// </summary>
        public string BarcodeNum { get; set; }
        /// <summary>
        /// 生产时间
        /// </summary>
        public string ProducedTime { get; set; }
        /// <summary>
        /// 单捆重量
        /// </summary>
        public string UnitBarcodeWeight { get; set; }
    }
}
