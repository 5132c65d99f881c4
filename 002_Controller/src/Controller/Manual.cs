/*
 * WPF window built in code that shows one button per manual action of a Stations object; each
 * button just runs the matching Action when clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ControllerLib.Business.Component;

namespace Controller
{
    /// <summary>
    /// 手动操作：手动/自动、输送带、称升降 (总检时总称升降)
    /// </summary>
    public class Manual : Window
    {
        public Manual(Stations station, Dictionary<string, string> systemConfig)
        {
            Title = "Manual";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(10) };
            Add(panel, "A/M", station.AM);
            Add(panel, "Conveyor", station.MConveyor);
            Add(panel, "Scale Up/Down", station.ScaleUpDown);
            // TotalCheck is compared after upper-casing, so "y" counts too; a missing key leaves
            // the extra button out.
            if (systemConfig.ContainsKey("TotalCheck") && systemConfig["TotalCheck"].ToUpper() == "Y")
                Add(panel, "Total Scale Up/Down", station.TotalScaleUpDown);
            Content = panel;
        }

        private static void Add(StackPanel panel, string text, Action action)
        {
            var button = new Button { Content = text, Margin = new Thickness(5), Padding = new Thickness(10, 5, 10, 5) };
            // The lambda captures this call's action, so each button runs its own delegate.
            button.Click += (s, e) => action();
            panel.Children.Add(button);
        }
    }
}
