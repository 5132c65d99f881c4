/*
 * Turns a bound double into a GridLength, with the parameter choosing the unit.
 * "ccTankRowLineWidth" and "ccWoBatch" give a fixed pixel size, while "ccTankContent" and
 * "ccWoBatchContent" give a star weight. A null value, a blank or unknown parameter, and any
 * failure all give zero star.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CommonControl.UserClass
{
    public class DoubleConvertGridLength : IValueConverter
    {
        /// <param name="value"></param>
        /// <param name="targetType"></param>        
        /// <param name="parameter">
        /// ccTankContent: 
        /// ccTankRowLineWidth:
        /// ccWoBatch:
        /// ccWoBatchContent:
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
                        return new GridLength(0, GridUnitType.Star);
                    // Unboxing needs a boxed double. An int source such as 5 throws
                    // InvalidCastException here and ends as zero star.
                    double val = (double)value;

                    switch (parameter.ToString())
                    {
                        // This label has no body, so it falls through and shares the pixel result
                        // with "ccWoBatch".
                        case "ccTankRowLineWidth":                           
                        case "ccWoBatch":
                            return new GridLength(val, GridUnitType.Pixel);
                        case "ccTankContent":
                            // Example: 2 gives 2*, which takes twice the space of a 1* sibling. A
                            // negative or non-finite value makes the GridLength constructor throw,
                            // which also ends as zero star.
                            return  new GridLength(val, GridUnitType.Star);
                        case "ccWoBatchContent":
                            return new GridLength(val, GridUnitType.Star);
                        default:
                            return new GridLength(0, GridUnitType.Star);
                    }

                }
                else
                {
                    return new GridLength(0, GridUnitType.Star);
                }
            }
            catch
            {
                return new GridLength(0, GridUnitType.Star);
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
