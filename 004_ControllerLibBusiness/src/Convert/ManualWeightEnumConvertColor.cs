/*
 * One-way WPF converter that maps a ManualWeightEnum weighing state to a brush. Measuring gives
 * RGB 18,250,177 and Complete gives white. The defualt value, any other value, null, and a value
 * of another type all give RGB 230,146,4.
 */
using ControllerLib.Business.Model;
using System;
using System.Text;
using System.Windows.Data;
using System.Windows.Media;

namespace ControllerLib.Business.Convert
{
    [ValueConversion(typeof(object), typeof(SolidColorBrush))]
    public class ManualWeightEnumConvertColor : IValueConverter
    {
        /// <summary>
        /// Convert is implemented explicitly, so it can be called only through IValueConverter,
        /// which is how WPF bindings call it.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return new SolidColorBrush(Color.FromRgb(230, 146, 4));

                switch ((CommonEnum.ManualWeightEnum)value)
                {
                    case CommonEnum.ManualWeightEnum.defualt: return new SolidColorBrush(Color.FromRgb(230, 146, 4));
                    case CommonEnum.ManualWeightEnum.Measuring: return new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    case CommonEnum.ManualWeightEnum.Complete: return new SolidColorBrush(Colors.White);
                    default: return new SolidColorBrush(Color.FromRgb(230, 146, 4));
                }
            }
            catch
            {
                // A non-enum value, such as a string, makes the cast throw. The catch turns that
                // into the fallback colour instead of a binding error.
                return new SolidColorBrush(Color.FromRgb(230, 146, 4));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
