/*
 * Holds one work-order schedule row entirely as strings: serial number, work order, batch, formula
 * number and order state. Every setter stores the value and raises PropertyChanged
 * unconditionally, with no equality check. Dispose releases nothing. Instead it resets the row to
 * empty strings and OrderState back to "0", and each reset raises a notification, so views bound
 * to a reused instance show it cleared.
 */
using System;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 工单模型
    /// </summary>
    public class ScheduleModel : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 流水号
        /// </summary>
        private string _SerialNo;

        /// <summary>
        /// 工单ID
        /// </summary>
        private string _WorkOrderNo;

        /// <summary>
        /// 批量
        /// </summary>
        private string _Batch;

        /// <summary>
        /// 配方ID
        /// </summary>
        private string _FormulaNo;

        /// <summary>
        /// 工单状态
        /// </summary>
        private string _OrderState = "0";

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber, nothing is raised, but the setters have already stored their
            // values.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNo
        {
            get
            {
                return _SerialNo;
            }
            set
            {
                // Null is accepted and stored. A new instance starts with null here, not an empty
                // string.
                _SerialNo = value;
                OnPropertyChanged("SerialNo");
            }
        }

        /// <summary>
        /// 工单ID
        /// </summary>
        public string WorkOrderNo
        {
            get
            {
                return _WorkOrderNo;
            }
            set
            {
                _WorkOrderNo = value;
                OnPropertyChanged("WorkOrderNo");
            }
        }

        /// <summary>
        /// 批量
        /// </summary>
        public string Batch
        {
            get
            {
                return _Batch;
            }
            set
            {
                // Batch is text here, unlike the int Batch in FrequencySlope and StationParameter,
                // so no numeric range check applies.
                _Batch = value;
                OnPropertyChanged("Batch");
            }
        }

        /// <summary>
        /// 配方ID
        /// </summary>
        public string FormulaNo
        {
            get
            {
                return _FormulaNo;
            }
            set
            {
                _FormulaNo = value;
                OnPropertyChanged("FormulaNo");
            }
        }

        /// <summary>
        /// 工单状态
        /// </summary>
        public string OrderState
        {
            get
            {
                // Starts as "0", the same value Dispose restores.
                return this._OrderState;
            }
            set
            {
                this._OrderState = value;
                OnPropertyChanged("OrderState");
            }
        }

        public void Dispose()
        {
            // Each reset goes through the property setters, so five PropertyChanged notifications
            // fire synchronously inside Dispose. They fire in the order SerialNo, WorkOrderNo,
            // FormulaNo, Batch, OrderState.
            SerialNo = "";
            WorkOrderNo = "";
            FormulaNo = "";
            Batch = "";
            // OrderState returns to "0" rather than an empty string, matching its initial value.
            OrderState = "0";
            
        }
    }
}
