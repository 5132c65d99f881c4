/*
 * Holds three manual dosing speed settings (Speed2, Speed3, Inching) as doubles that a WPF view
 * can bind to. Each setter stores the value and then raises PropertyChanged with the property
 * name, so bound controls refresh. The notification fires on every assignment, even when the value
 * is unchanged.
 */
using System;
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class TankManualParamModel : INotifyPropertyChanged,IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// 中速.
        /// </summary>
        public double Speed2 {
            get => this._Speed2; set {
                if (this._Speed2 != value)
                {
                    this._Speed2 = value;
                }
                // This call sits outside the inequality check, so assigning the same value still
                // notifies listeners.
                this.OnPropertyChanged("Speed2");
            }
        }

        /// <summary>
        /// 慢速.
        /// </summary>
        public double Speed3 {
            get => this._Speed3; set {
                if (this._Speed3 != value)
                {
                    this._Speed3 = value;
                }
                this.OnPropertyChanged("Speed3");
            }
        }

        /// <summary>
        /// 寸动.
        /// </summary>
        public double Inching {
            get => this._Inching; set {
                if (this._Inching != value)
                {
                    this._Inching = value;
                }
                this.OnPropertyChanged("Inching");
            }

        }

        /// <summary>
        /// The backing fields are public. Writing one directly changes the value without raising
        /// PropertyChanged, so bound views keep showing the old number.
        /// </summary>
        public double _Speed2 = 0;

        public double _Speed3 = 0;

        public double _Inching = 0;
    }
}
