/*
 * Holds bindable values for one calibration run: the scale number, the target and tolerance, the
 * measured value, and the start and end times.
 */
using System;
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class CalibratingModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is invoked only when at least one listener is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public int _ScaleNO = 0;
        public int ScaleNO
        {
            get { return _ScaleNO; }
            set
            {
                // The value is stored only when it differs, but PropertyChanged is raised on every
                // assignment, so assigning the same value still notifies bindings. The other
                // properties follow the same pattern.
                if (_ScaleNO != value)
                {
                    _ScaleNO = value;
                }
                OnPropertyChanged("ScaleNO");
            }
        }

        public double _SetValue = 0;

        public double SetValue
        {
            get { return _SetValue; }
            set
            {
                if (_SetValue != value)
                {
                    _SetValue = value;
                }
                OnPropertyChanged("SetValue");
            }
        }

        public double _Tolerance = 0;
        public double Tolerance
        {
            get { return _Tolerance; }
            set
            {
                if (_Tolerance != value)
                {
                    _Tolerance = value;

                }
                OnPropertyChanged("Tolerance");
            }
        }

        public double _ActualValue = 0;
        public double ActualValue
        {
            get { return _ActualValue; }
            set
            {
                if (_ActualValue != value)
                {
                    _ActualValue = value;
                }
                OnPropertyChanged("ActualValue");
            }
        }

        /// <summary>
        /// Both times default to the moment the object is created.
        /// </summary>
        public DateTime _StartTime = DateTime.Now;
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                }
                OnPropertyChanged("StartTime");
            }
        }

        public DateTime _EndTime = DateTime.Now;
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                if (_EndTime != value)
                {
                    _EndTime = value;

                }
                OnPropertyChanged("EndTime");
            }
        }
    }
}
