/*
 * Holds one barcode string and notifies bound views on every assignment, whether or not the value
 * changed.
 */
using System;

namespace ControllerLib.Business.Model
{
    /// 条码工单编号对照
    public class BarcodeSchedule : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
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
            // With no subscriber the value is still stored.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 条码编号
        /// </summary>
        private string _Barcode;

        /// <summary>
        /// 条码编号
        /// </summary>
        public string Barcode
        {
            get
            {
                return _Barcode;
            }
            set
            {
                _Barcode = value;
                OnPropertyChanged("Barcode");
            }
        }

        /// <summary>
        /// Dispose leaves Barcode as it is and does nothing else, so disposing an instance does not
        /// change its state.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
