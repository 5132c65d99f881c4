/*
 * Holds one material barcode record (its identity, material, batch, weight and usage state) plus
 * extra search fields, as a plain data class with no behaviour of its own. Most properties are
 * hand-written wrappers over private fields, so reading or writing a property only touches its own
 * field. A few defaults are set by field initialisers when an instance is created.
 */
using System;

namespace ControllerModel
{
    public class MaterialBarcodeModel
    {
        private int _id;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _barcode;

        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        /// <summary>
        /// 收料罐号
        /// </summary>
        public string BucketNo { get; set; }
        private string _materialno;

        public string MaterialNo
        {
            get { return _materialno; }
            set { _materialno = value; }
        }

        private string _MaterialName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }

        private string _MaterialType;

        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialType
        {
            get { return _MaterialType; }
            set { _MaterialType = value; }
        }

        private string _ProducedBatch;

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProducedBatch
        {
            get { return _ProducedBatch; }
            set { _ProducedBatch = value; }
        }

        /// <summary>
        /// 条码张数
        /// </summary>
        public int BarcodeNum { get => _BarcodeNum; set => _BarcodeNum = value; }

        private string _ProducedTime;
        /// <summary>
        /// 生产时间
        /// </summary>
        public string ProducedTime
        {
            get { return _ProducedTime; }
            set { _ProducedTime = value; }
        }
        /// <summary>
        /// Nullable, so a weight that has never been set stays null rather than reading as zero.
        /// </summary>
        private decimal? _unitbarcodeweight;
        /// <summary>
        /// 单条码重量
        /// </summary>
        public decimal? UnitBarcodeWeight
        {
            get { return _unitbarcodeweight; }
            set { _unitbarcodeweight = value; }
        }
        /// <summary>
        /// 有效期至
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Starts false on every new instance, so a freshly built record counts as unused until
        /// something sets it.
        /// </summary>
        private bool _beused = false;
        /// <summary>
        /// 是否已使用（去未到）
        /// </summary>
        public bool BeUsed
        {
            get { return _beused; }
            set { _beused = value; }
        }

        /// <summary>
        /// Filled from the local clock when the object is constructed, not when it is saved; each
        /// instance gets its own time, and the setter can override it.
        /// </summary>
        private DateTime _createtime = DateTime.Now;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }

        /// <summary>
        /// Backing field for BarcodeNum above; in C# it can be declared after the property that
        /// uses it, and it starts at zero.
        /// </summary>
        private int _BarcodeNum = 0;

        /// <summary>
        /// 以下是搜索代码接收变量
        /// </summary>
        public String DateFrom { get; set; }

        /// <summary>
        /// DateFrom and DateTo carry the range as text, while DateFrom2 and DateTo2 below carry it
        /// as nullable dates, where null leaves that end unset.
        /// </summary>
        public String DateTo { get; set; }

        public DateTime? DateFrom2 { get; set; }
        public DateTime? DateTo2 { get; set; }
        public bool OnlyShowNoUsed { get; set; }
        public bool QueryByDate { get; set; }
        public string WorkOrderNo { get; set; }
        public string MaterialIssueNo { get; set; }
        public string op1 { get; set; }
    }
}
