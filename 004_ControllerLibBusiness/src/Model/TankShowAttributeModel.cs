/*
 * Display model for one tank: its number, material code, stock, bucket-lock flag and low-level
 * flag. Each property raises PropertyChanged by name after every assignment, so a bound tank tile
 * updates.
 */
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class TankShowAttributeModel:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _TankNo = 0;
        private string _MaterialNo = "";
        private decimal _Stock = 0;
        private bool _BucketNoLock = false;
        /// <summary>
        /// 低料位.
        /// </summary>
        private bool _LowLevel = false;

        /// <summary>
        /// Every property below follows the same pattern. The equality test only guards the store,
        /// and the notification after it always runs, so rewriting an unchanged value still
        /// refreshes bindings.
        /// </summary>
        public int TankNo { get => _TankNo; set { if (_TankNo != value) { _TankNo = value; ; } OnPropertyChanged("TankNo"); } }
        public string MaterialNo { get => _MaterialNo; set { if (_MaterialNo != value) { _MaterialNo = value; ; } OnPropertyChanged("MaterialNo"); } }
        public decimal Stock { get => _Stock; set { if (_Stock != value) { _Stock = value;} OnPropertyChanged("Stock"); } }
        public bool BucketNoLock { get => _BucketNoLock; set { if (_BucketNoLock != value) { _BucketNoLock = value; ; } OnPropertyChanged("BucketNoLock"); } }
        /// <summary>
        /// 低料位.
        /// </summary>
        public bool LowLevel { get => _LowLevel; set { if (_LowLevel != value) { _LowLevel = value; ; } OnPropertyChanged("LowLevel"); } }
    }
}
