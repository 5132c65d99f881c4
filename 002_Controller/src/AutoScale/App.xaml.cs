/*
 * Application class whose constructor does nothing; startup goes to the window named by StartupUri
 * in App.xaml.
 */
using System.Windows;

namespace AutoScale
{

    public partial class App : Application
    {
        
        public App()
        {
        }
    }
}
