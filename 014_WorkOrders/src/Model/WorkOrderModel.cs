/*
 * Represents one work order as a mutable record. It holds plant, order number, production date,
 * line, product, formula reference, planned and actual batch counts and weights, machine, state,
 * times and a sort key. Properties map one to one onto backing fields or an auto-property, with no
 * validation, so planned and finished figures are never checked against each other. Most
 * value-type members are nullable, so null can mean not yet known; id, SortID and RejectsWeight
 * always hold a number. CreateTime is the only member given a value when the object is
 * constructed.
 */
using System;

namespace WorkOrders.Model
{
    public class WorkOrderModel
    {
        /// <summary>		
        ///id			
        /// </summary>		
        private long _id;
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>		
        /// 工厂			
        /// </summary>		
        private string _bu_code;
        public string BU_Code
        {
            get { return _bu_code; }
            set { _bu_code = value; }
        }

        /// <summary>		
        /// 工单号			
        /// </summary>		
        private string _workorderno;
        public string WorkOrderNo
        {
            get { return _workorderno; }
            set { _workorderno = value; }
        }

        /// <summary>		
        /// 生产日期			
        /// </summary>		
        private string _formdate;
        /// <summary>
        /// The production date is stored twice, as text in FormDate and as a nullable DateTime in
        /// FormDate2. Neither setter updates the other, so callers must keep the two in step.
        /// </summary>
        public string FormDate
        {
            get { return _formdate; }
            set { _formdate = value; }
        }

        /// <summary>		
        /// 生产日期2			
        /// </summary>		
        private DateTime? _formdate2;
        public DateTime? FormDate2
        {
            get { return _formdate2; }
            set { _formdate2 = value; }
        }

        /// <summary>		
        /// 产线id			
        /// </summary>		
        private string _lineid;
        public string LineID
        {
            get { return _lineid; }
            set { _lineid = value; }
        }

        /// <summary>		
        /// 物料号			
        /// </summary>		
        private string _productno;
        public string ProductNo
        {
            get { return _productno; }
            set { _productno = value; }
        }

        /// <summary>		
        /// 配方			
        /// </summary>		
        private string _formulaguid;
        /// <summary>
        /// Holds the formula identifier as a string; nothing here checks that it refers to an
        /// existing formula.
        /// </summary>
        public string FormulaGUID
        {
            get { return _formulaguid; }
            set { _formulaguid = value; }
        }

        /// <summary>		
        /// 计划数量			
        /// </summary>		
        private int? _orderbatchnum;
        public int? OrderBatchNum
        {
            get { return _orderbatchnum; }
            set { _orderbatchnum = value; }
        }

        /// <summary>		
        /// 计划重量			
        /// </summary>		
        private decimal? _orderweight;
        public decimal? OrderWeight
        {
            get { return _orderweight; }
            set { _orderweight = value; }
        }

        /// <summary>		
        /// 机台id			
        /// </summary>		
        private int? _machineid;
        public int? MachineID
        {
            get { return _machineid; }
            set { _machineid = value; }
        }

        /// <summary>		
        /// 机台号			
        /// </summary>		
        private int? _machinecode;
        /// <summary>
        /// MachineCode is a nullable int here, whereas FormulaModel stores its machine code as a
        /// string, so matching the two needs a conversion.
        /// </summary>
        public int? MachineCode
        {
            get { return _machinecode; }
            set { _machinecode = value; }
        }

        /// <summary>		
        /// 目标投料数			
        /// </summary>		
        private int? _targetbatchnum;
        /// <summary>
        /// Target and finished batch counts are independent. Nothing caps FinishBatchNum at
        /// TargetBatchNum, so a reading such as 7 of 10, or 12 of 10, is left for callers to
        /// interpret.
        /// </summary>
        public int? TargetBatchNum
        {
            get { return _targetbatchnum; }
            set { _targetbatchnum = value; }
        }

        /// <summary>		
        /// 实际投料数			
        /// </summary>		
        private int? _finishbatchnum;
        public int? FinishBatchNum
        {
            get { return _finishbatchnum; }
            set { _finishbatchnum = value; }
        }

        /// <summary>		
        /// 实际投料重量			
        /// </summary>		
        private decimal? _finishweight;
        /// <summary>
        /// FinishWeight is nullable, but RejectsWeight below is a plain decimal starting at 0, so
        /// it is never null.
        /// </summary>
        public decimal? FinishWeight
        {
            get { return _finishweight; }
            set { _finishweight = value; }
        }
        /// <summary>		
        /// 返点物料重量			
        /// </summary>		
        public decimal RejectsWeight { get; set; }

        /// <summary>		
        /// 开始时间			
        /// </summary>		
        private DateTime? _starttime;
        public DateTime? StartTime
        {
            get { return _starttime; }
            set { _starttime = value; }
        }

        /// <summary>		
        /// 完工时间			
        /// </summary>		
        private DateTime? _finishtime;
        public DateTime? FinishTime
        {
            get { return _finishtime; }
            set { _finishtime = value; }
        }

        /// <summary>		
        /// 工单状态			
        /// </summary>		
        private int? _orderstate;
        /// <summary>
        /// The state is an int? with no named values defined here; null means no state has been
        /// set.
        /// </summary>
        public int? OrderState
        {
            get { return _orderstate; }
            set { _orderstate = value; }
        }

        /// <summary>		
        /// 创建时间			
        /// </summary>		
        private DateTime? _createtime = DateTime.Now;
        /// <summary>
        /// DateTime.Now gives local time at construction, so every new instance carries its
        /// creation moment. A caller can still overwrite it with another time or with null.
        /// </summary>
        public DateTime? CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }

        /// <summary>		
        /// 更新时间			
        /// </summary>		
        private DateTime? _updatetime;
        public DateTime? UpdateTime
        {
            get { return _updatetime; }
            set { _updatetime = value; }
        }
        /// <summary>		
        /// 排序id			
        /// </summary>		
        private long _sortid;
        /// <summary>
        /// A long that starts at 0; nothing here keeps sort ids unique or ordered.
        /// </summary>
        public long SortID
        {
            get { return _sortid; }
            set { _sortid = value; }
        }
    }
}
