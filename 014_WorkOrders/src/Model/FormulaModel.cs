/*
 * Describes one formula header as a mutable data object. It holds identifiers, product and formula
 * codes, version, name, total weight, group, machine, process, a validity flag and timestamps.
 * Each property simply reads or writes its own backing field, with no checks or links between
 * members. The using directive is needed for DateTime, the type of the two timestamp properties.
 */
using System;

namespace WorkOrders.Model
{
    public class FormulaModel
    {
        /// <summary>		
        ///id			
        /// </summary>		
        private int _id;
        /// <summary>
        /// The property is named id in lower case, the same as its backing field, and it defaults
        /// to 0.
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>		
        /// guid			
        /// </summary>		
        private string _guid;
        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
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
        /// 配方代码			
        /// </summary>		
        private string _formulacode;
        public string FormulaCode
        {
            get { return _formulacode; }
            set { _formulacode = value; }
        }
        /// <summary>		
        /// 配方版本			
        /// </summary>		
        private string _formulaversion;
        public string FormulaVersion
        {
            get { return _formulaversion; }
            set { _formulaversion = value; }
        }
        /// <summary>		
        /// 配方名称			
        /// </summary>		
        private string _formulaname;
        public string FormulaName
        {
            get { return _formulaname; }
            set { _formulaname = value; }
        }
        /// <summary>		
        /// 总料重			
        /// </summary>		
        private decimal? _materialtotalweight;
        /// <summary>
        /// This value is nullable, so null means no total weight was set, which is distinct from 0.
        /// The value is stored as given and is not derived from any entry weights here.
        /// </summary>
        public decimal? MaterialTotalWeight
        {
            get { return _materialtotalweight; }
            set { _materialtotalweight = value; }
        }

        /// <summary>
        /// This field starts as an empty string, while the other string fields in this class
        /// default to null.
        /// </summary>
        private string formulaGroupNo = "";

        /// <summary>
        /// 配方组(任意混合，主要作为与班组绑定显示)
        /// </summary>
        public string FormulaGroupNo
        {
            get { return formulaGroupNo; }
            set { formulaGroupNo = value; }
        }


        /// <summary>		
        /// 机台代码			
        /// </summary>		
        private string _machinecode;
        public string MachineCode
        {
            get { return _machinecode; }
            set { _machinecode = value; }
        }

        /// <summary>		
        /// 工序			
        /// </summary>		
        private string _proccode;
        public string ProcCode
        {
            get { return _proccode; }
            set { _proccode = value; }
        }

        /// <summary>
        /// Defaults to true, so a newly built formula counts as valid until a caller clears the
        /// flag.
        /// </summary>
        private bool _validflag = true;

        public bool ValidFlag
        {
            get { return _validflag; }
            set { _validflag = value; }
        }

        /// <summary>		
        /// 创建时间			
        /// </summary>		
        private DateTime? _createtime;
        /// <summary>
        /// Both timestamps are nullable and unset by default; unlike WorkOrderModel, this class
        /// fills in no creation time at construction.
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

    }
}
