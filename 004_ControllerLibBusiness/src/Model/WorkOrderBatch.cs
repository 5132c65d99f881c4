/*
 * Tracks one work order as it is batched. It holds the identity (order, formula, line,
 * department), the batch counters, the empty and check weights, the weighing state flags and the
 * formula rows that need a trace. The counters and identity fields notify bound views through
 * PropertyChanged on every assignment. The state flags, enums, Barcode and FormulaModels are plain
 * auto-properties that never notify. Dispose releases nothing: it blanks the order number, formula
 * fields and batch counters through their setters, so views see the reset and the object stays
 * usable afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class WorkOrderBatch : INotifyPropertyChanged,IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is private, so a derived type cannot raise notifications for its own
        /// properties.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 工单排序.
        /// </summary>
        private int _Sort = 0;
        private string _WorkOrderNo = "";
        /// <summary>
        /// 已完成的配方数(只在完成的时候自加1) .
        /// </summary>
        private int _FinishBatch = 0;
        private int _Batch = 0;
        /// <summary>
        /// 配方执行到第几行.
        /// </summary>
        private int _CurrentBatch = 0;
        /// <summary>
        /// 起始批次.
        /// </summary>
        private int _StartBatch = 0;

        private string _FormulaNo = "";
        private string _FormulaName = "";
        private string _LineNo = "";
        /// <summary>
        /// 部门.
        /// </summary>
        private string _BU_Code = "";
        /// <summary>
        /// 空车重量.
        /// </summary>
        private double _EmptyWeight = 0;
        private double _CheckWeight = 0;
        /// <summary>
        /// 秤重状态信号.
        /// </summary>
        public CommonEnum.TotalWeightEnum totalWeightEnum { get; set; }
        /// <summary>
        /// 称量状态.
        /// </summary>
        public CommonEnum.ManualWeightEnum ManualWeightEnum { get; set; }
        /// <summary>
        /// UI手动跳料.
        /// </summary>
        public bool IsJump { get; set; }
        /// <summary>
        /// 秤重错误.
        /// </summary>
        public bool IsWeighingError { get; set; }
        /// <summary>
        /// 复称错误.
        /// </summary>
        public bool IsCheckingError { get; set; }

        /// <summary>
        /// 需要记批次执行轨迹的物料.
        /// </summary>
        public List<FormulaModel> FormulaModels { get; set; }

        /// <summary>
        /// Int and double properties compare by value, and string properties use string equality. A
        /// reassigned equal value is not stored again but still raises the notification.
        /// </summary>
        public int Sort { get => _Sort; set { if (_Sort != value) { _Sort = value; ; } OnPropertyChanged("Sort"); } }
        public string WorkOrderNo { get => _WorkOrderNo; set { if (_WorkOrderNo != value) { _WorkOrderNo = value; ; } OnPropertyChanged("WorkOrderNo"); } }
        /// <summary>
        /// 已完成的配方数(在完成和跳料的时候自加1) .
        /// </summary>
        public int FinishBatch { get => _FinishBatch; set { if (_FinishBatch != value) { _FinishBatch = value; ; } OnPropertyChanged("FinishBatch"); } }
        public int Batch { get => _Batch; set { if (_Batch != value) { _Batch = value; ; } OnPropertyChanged("Batch"); } }
        /// <summary>
        /// 配方执行到第几行.
        /// </summary>
        public int CurrentBatch { get => _CurrentBatch; set { if (_CurrentBatch != value) { _CurrentBatch = value; ; } OnPropertyChanged("CurrentBatch"); } }
        /// <summary>
        /// 起始批次.
        /// </summary>
        public int StartBatch { get => _StartBatch; set { if (_StartBatch != value) { _StartBatch = value; ; } OnPropertyChanged("StartBatch"); } }

        public string FormulaNo { get => _FormulaNo; set { if (_FormulaNo != value) { _FormulaNo = value; ; } OnPropertyChanged("FormulaNo"); } }
        public string FormulaName { get => _FormulaName; set { if (_FormulaName != value) { _FormulaName = value; ; } OnPropertyChanged("FormulaName"); } }
        public string LineNo { get => _LineNo; set { if (_LineNo != value) { _LineNo = value; ; } OnPropertyChanged("LineNo"); } }
        /// <summary>
        /// 部门.
        /// </summary>
        public string BU_Code { get => _BU_Code; set { if (_BU_Code != value) { _BU_Code = value; ; } OnPropertyChanged("BU_Code"); } }
        /// <summary>
        /// 空车重量.
        /// </summary>
        public double EmptyWeight { get => _EmptyWeight; set { if (_EmptyWeight != value) { _EmptyWeight = value; ; } OnPropertyChanged("EmptyWeight"); } }
        /// <summary>
        /// Neither CheckWeight nor EmptyWeight checks the range or sign of the weight it is given.
        /// </summary>
        public double CheckWeight { get => _CheckWeight; set { if (_CheckWeight != value) { _CheckWeight = value; ; } OnPropertyChanged("CheckWeight"); } }
        /// <summary>
        /// 称重标识.
        /// </summary>
        public bool IsWeigh { get; set; }
        /// <summary>
        /// 复称标识.
        /// </summary>
        public bool IsCheckWeight { get; set; }

        /// <summary>
        /// 称重物料编号.
        /// </summary>
        public string Barcode { get; set; }


        /// <summary>
        /// The resets go through the setters, so each one raises PropertyChanged. Sort, StartBatch,
        /// LineNo, BU_Code, the weights, the flags, Barcode and FormulaModels keep their values.
        /// </summary>
        public void Dispose()
        {
            // The order matters to listeners. WorkOrderNo is cleared first, so a handler reacting
            // to it still reads the old Batch, CurrentBatch and FinishBatch.
            this.WorkOrderNo = "";
            this.Batch = 0;
            this.CurrentBatch = 0;
            this.FinishBatch = 0;
            this.FormulaNo = "";
            this.FormulaName = "";
        }

    }
}
