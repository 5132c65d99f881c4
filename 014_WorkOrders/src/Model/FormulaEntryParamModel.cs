/*
 * Holds one parameter entry of a formula as a plain data object. It carries weights, three speed
 * values, tolerance, drop difference and inching as decimals, plus identifiers, a bin number and
 * timestamps. Every property is a get/set pair over a backing field or an auto-property, with no
 * validation, computation or shared state, so values stay exactly as callers assign them. Numeric
 * members start at zero. Most string members start as an empty string rather than null, so a fresh
 * instance can be read without null checks on them.
 */
namespace WorkOrders.Model
{
    public class FormulaEntryParamModel
    {
        /// <summary>		
        ///id			
        /// </summary>		
        private int _EntryID;
        public int EntryID
        {
            get { return _EntryID; }
            set { _EntryID = value; }
        }

        /// <summary>		
        /// 料重			
        /// </summary>		
        private decimal _MaterialWeight;
        /// <summary>
        /// Decimal stores base-ten values exactly, so a weight such as 12.5 is kept as given. There
        /// is no unit or range check, and negative numbers are accepted.
        /// </summary>
        public decimal MaterialWeight
        {
            get { return _MaterialWeight; }
            set { _MaterialWeight = value; }
        }

        /// <summary>		
        /// 参数id			
        /// </summary>		
        private int _ParamID;
        public int ParamID
        {
            get { return _ParamID; }
            set { _ParamID = value; }
        }

        /// <summary>		
        /// 一速			
        /// </summary>		
        private decimal _Speed1;
        /// <summary>
        /// Speed1, Speed2 and Speed3 are independent settings; nothing here enforces an order or
        /// any relation among them.
        /// </summary>
        public decimal Speed1
        {
            get { return _Speed1; }
            set { _Speed1 = value; }
        }

        /// <summary>		
        /// 二速			
        /// </summary>		
        private decimal _Speed2;
        public decimal Speed2
        {
            get { return _Speed2; }
            set { _Speed2 = value; }
        }

        /// <summary>		
        /// 三速			
        /// </summary>		
        private decimal _Speed3;
        public decimal Speed3
        {
            get { return _Speed3; }
            set { _Speed3 = value; }
        }

        /// <summary>		
        /// 公差			
        /// </summary>		
        private decimal _Tolerance;
        /// <summary>
        /// Tolerance, DropDiff and Inching default to 0 like the other decimals, so an unset value
        /// cannot be told apart from an explicit zero.
        /// </summary>
        public decimal Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        /// <summary>		
        /// 落差			
        /// </summary>		
        private decimal _DropDiff;
        public decimal DropDiff
        {
            get { return _DropDiff; }
            set { _DropDiff = value; }
        }

        /// <summary>		
        /// 点动			
        /// </summary>		
        private decimal _Inching;
        public decimal Inching
        {
            get { return _Inching; }
            set { _Inching = value; }
        }


        /// <summary>		
        /// 料仓号			
        /// </summary>		
        public string BucketNo { get; set; }

        /// <summary>		
        /// 机台ID			
        /// </summary>		
        private int _MachineID;
        public int MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }

        /// <summary>
        /// BucketNo starts as null, but this field and the string fields below start as
        /// string.Empty. A setter can still store null, since none of them checks its value.
        /// </summary>
        private string _FormulaType = string.Empty;
        public string FormulaType
        {
            get { return _FormulaType; }
            set { _FormulaType = value; }
        }

        private string _MaterialNo = string.Empty;
        public string MaterialNo
        {
            get { return _MaterialNo; }
            set { _MaterialNo = value; }
        }

        /// <summary>
        /// Kept as an unchecked string, so any text, or null, replaces the empty default.
        /// </summary>
        private string _MFormulaGUID = string.Empty;
        /// <summary>
        /// 配方GUID
        /// 配方唯一性标识
        /// </summary>
        public string MFormulaGUID
        {
            get { return _MFormulaGUID; }
            set { _MFormulaGUID = value; }
        }

        private string _FormulaCode = string.Empty;
        /// <summary>
        /// 配方代码
        /// 指大配方
        /// </summary>
        public string FormulaCode
        {
            get { return _FormulaCode; }
            set { _FormulaCode = value; }
        }
        private string _FormulaVersion = string.Empty;
        /// <summary>
        /// 配方版本
        /// </summary>
        public string FormulaVersion
        {
            get { return _FormulaVersion; }
            set { _FormulaVersion = value; }
        }

        /// <summary>
        /// Both timestamps are plain strings, not DateTime, so any format is accepted and nothing
        /// here parses or validates them.
        /// </summary>
        private string _UpdateTime = string.Empty;
        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }

        private string _CreateTime = string.Empty;
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
    }
}
