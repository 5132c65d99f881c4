/*
 * Holds a PropertyChanged event raised through OnPropertyChanged, a Test method that shows an "OK"
 * message box, and an empty routed-event handler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AutoScale
{
    public class TestEvent : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Test()
        {
            MessageBox.Show("OK");
        }

        private void CStation_MyEvent(object sender, RoutedEventArgs e)
        {

        }
    }
}
