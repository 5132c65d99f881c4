/*
 * Converts a bool to a Visibility, with the parameter choosing the mapping. Some keys show the
 * element on true and others on false. Some hide it with Hidden, which keeps its layout space, and
 * others with Collapsed, which gives the space up. A null value, a blank or unknown parameter, and
 * a value that is not a bool all give Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CommonControl.UserClass
{
    public class BoolConvertVisibility : IValueConverter
    {
        /// <summary>bool-Visibility
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>        
        /// <param name="parameter">
        /// ccWoBatch: Show batch line
        /// ccTankBarrelType:  Barrel type display
        /// ccWoBatchScaleImage:  volume bucket pop-ups weighing alarm images
        /// ccControlLevelShow:   Bucket wine barrel bucket pop-up alarm images
        /// ccWoScheduleT: Work applications are not used in batches 
        /// ccWoSchedule:  No work order is applied in batches 
        ///                (needed for display in small windows) 
        /// </param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    if (value == null)
                        return Visibility.Collapsed;
                    bool val = (bool)value;
                    switch (parameter.ToString())
                    {
                        // "ccWoBatch" is Visible on true. On false, the break leaves the switch
                        // and reaches the Collapsed return after it.
                        case "ccWoBatch":                           
                            if (val)
                            {
                                return Visibility.Visible;
                            }                            
                            break;
                        // "ccTankBarrelType" is inverted: the element is Visible only when the
                        // value is false.
                        case "ccTankBarrelType":
                            if (val)
                            {
                                return Visibility.Collapsed;
                            }                            
                            return Visibility.Visible;
                        case "ccWoBatchScaleImage":
                            if (val)
                                return Visibility.Visible;
                            return Visibility.Collapsed;
                        case "ccControlLevelShow":
                            if (val)
                                return Visibility.Visible;
                                // This return runs when the value is false. It is not part of the
                                // if above, despite the indentation.
                                return Visibility.Collapsed;
                        // "ccWoScheduleT" and "ccWoSchedule" are opposites, and both use Hidden
                        // rather than Collapsed. Binding both to the same bool shows exactly one
                        // of the two elements, while each keeps its size in the layout.
                        case "ccWoScheduleT":
                            if (val)
                                return Visibility.Visible;
                                return Visibility.Hidden;
                        case "ccWoSchedule":
                            if (val)
                                return Visibility.Hidden;
                                return Visibility.Visible;
                        default:
                            return Visibility.Collapsed;
                    }
                    // Reached only through the break from "ccWoBatch" when the value is false.
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            catch
            {
                return Visibility.Collapsed;
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
