/*
 * Maps a bool to a GridLength for a grid row or column chosen by the parameter. "ccWoBatchI" gives
 * Auto size when true and zero pixels when false. "ccWoBatchB" gives one star when true and zero
 * pixels when false. A null value, a blank or unknown parameter, and a value that is not a bool
 * all give zero star.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CommonControl.UserClass
{
    public class BoolConvertGridLength : IValueConverter
    {
        /// <summary> bool类型转GridLength类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>        
        /// <param name="parameter">
        /// ccWoBatchI: 工单卡片高度
        /// ccWoBatchB: 工单卡片高度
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
                    // A value that is not a boxed bool throws here and ends in the catch's
                    // zero-star result.
                    bool val = (bool)value;

                    switch (parameter.ToString())
                    {
                        case "ccWoBatchI":                           
                            if (val)
                            {
                                // With Auto the number is ignored, and the row or column takes the
                                // size of its content.
                                return new GridLength(0, GridUnitType.Auto);
                            }
                            return new GridLength(0, GridUnitType.Pixel);
                        case "ccWoBatchB":
                             if (val)
                            {
                                // One star takes all the remaining space, shared by ratio with any
                                // other star-sized rows.
                                return new GridLength(1, GridUnitType.Star);
                            }                            
                            return new GridLength(0, GridUnitType.Pixel);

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
            // Only source-to-target conversion is supported, so a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
