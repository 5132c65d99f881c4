/*
 * Wraps one bool state that reports each real change both to binding listeners and, with its fixed
 * index, to a ValueChange subscriber.
 */
using System;
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class StateValueModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
        }
        public delegate void ValueChangeEventArgs(int AttributeIndex, bool Value);
        public event ValueChangeEventArgs ValueChange;

        /// <summary>
        /// Set only by the constructor; lets one handler tell apart several instances that raise
        /// ValueChange.
        /// </summary>
        private int Index { get; set; }
        public StateValueModel(int Index)
        {
            this.Index = Index;
        }
        private bool _Value = false;
        public bool Value
        {
            get { return _Value; }
            set
            {
                // Assigning the current value raises nothing. On a change, PropertyChanged fires
                // first, then ValueChange.
                if (!_Value.Equals(value))
                {
                    _Value = value;
                    OnPropertyChanged("Value");
                    ValueChange?.Invoke(Index, value);
                }
            }
        }
    }
}
