/*
 * Holds one tank's feed-frequency limits and clear weight as bindable values. ManualTank reads
 * MinFrequency, MaxFrequency and FrequencyInterval through ReadTankFrequency and ClearWeight
 * through WriteTankFrequency when it picks the next frequency or decides to stop.
 */
using System.ComponentModel;

namespace ControllerLib.Business.Component
{
    public class TankFrequency : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is attached. The name passed must equal the property name
        /// for bound listeners to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        private int _MinFrequency = 5;
        public int MinFrequency
        {
            get
            {
                return this._MinFrequency;
            }
            set
            {
                // Every setter stores only a changed value but raises PropertyChanged on each
                // assignment, so writing the same number again still notifies listeners.
                if (this._MinFrequency != value)
                {
                    this._MinFrequency = value;
                }
                this.OnPropertyChanged("MinFrequency");
            }
        }

        private int _MaxFrequency = 55;
        public int MaxFrequency
        {
            get
            {
                return this._MaxFrequency;
            }
            set
            {
                if (this._MaxFrequency != value)
                {
                    this._MaxFrequency = value;
                }
                this.OnPropertyChanged("MaxFrequency");
            }
        }

        private int _FrequencyInterval = 10;
        /// <summary>
        /// With the defaults, stepping down by FrequencyInterval from MaxFrequency gives 55, 45,
        /// 35, 25, 15, 5. ManualTank stops stepping once the frequency is no longer above
        /// MinFrequency.
        /// </summary>
        public int FrequencyInterval
        {
            get
            {
                return this._FrequencyInterval;
            }
            set
            {
                if (this._FrequencyInterval != value)
                {
                    this._FrequencyInterval = value;
                }
                this.OnPropertyChanged("FrequencyInterval");
            }
        }

        private int _FrequencyLength = 5;
        public int FrequencyLength
        {
            get
            {
                return this._FrequencyLength;
            }
            set
            {
                if (this._FrequencyLength != value)
                {
                    this._FrequencyLength = value;
                }
                this.OnPropertyChanged("FrequencyLength");
            }
        }

        private double _ClearWeight = 0;
        /// <summary>
        /// Zero makes ManualTank's empty-barrel test use timed frequency steps; any other value
        /// makes it stop once the actual weight exceeds this figure.
        /// </summary>
        public double ClearWeight
        {
            get
            {
                return this._ClearWeight;
            }
            set
            {
                if (this._ClearWeight != value)
                {
                    this._ClearWeight = value;
                }
                this.OnPropertyChanged("ClearWeight");
            }
        }
    }
}
