/*
 * Maps an int to an enabled flag: a positive value gives false, while zero, a negative value,
 * null, or a value that is not a boxed int (the unbox throws and is caught) give true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Controller.ConvertData
{
    /// <summary>
    /// 进度条转换
    /// </summary>
    public class IntConverterEnable : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    int val = (int)value;
                    // For example, 3 returns false and 0 returns true.
                    if (val > 0)
                    {
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
