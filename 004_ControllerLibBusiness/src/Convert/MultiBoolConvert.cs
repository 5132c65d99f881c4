/*
 * Multi-binding converter that, with parameter BatchAlarm, returns true when any bound value is
 * true, acting as a logical OR. Any other parameter, no values, a null parameter or a non-bool
 * value returns false.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace ControllerLib.Business.Convert
{
    public class MultiBoolConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Count() > 0 && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    switch (parameter.ToString())
                    {
                        case "BatchAlarm":
                            // Every value must be a bool. A null or unset binding value makes the
                            // cast throw, and the catch then returns false for the whole set.
                            bool[] bools = values.Select(v => (bool)v).ToArray();
                            if (bools.Count(s=>s) > 0)
                                return true;
                            return false;
                        default:
                            return false;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
