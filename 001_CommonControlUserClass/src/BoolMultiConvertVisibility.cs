/*
 * Shows an element only when two bound flags are both true, for the "Overproof" parameter. Every
 * other outcome gives Hidden, so the element keeps its layout space while invisible. That includes
 * either flag being false, a blank or unknown parameter, fewer than two values, or a value that is
 * not a bool.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace CommonControl.UserClass
{
    public class BoolMultiConvertVisibility : IMultiValueConverter
    {

        /// <summary> 图片/字体显示/隐藏转换器
        /// </summary>   
        /// <param name="parameter">
        /// Overproof: 超限/在线中间显示切换
        /// </param>
        /// <param name="culture"></param>      
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    if (values.Count() > 1)
                    {                    
                        switch (parameter.ToString())
                        {
                            case "Overproof":
                                bool isControlLevel = (bool)values[0];
                                bool isControlLevelShow = (bool)values[1];
                                // Example: true and true gives Visible. True and false breaks out
                                // of the switch to the Hidden return below.
                                if (isControlLevel && isControlLevelShow)
                                {
                                    return System.Windows.Visibility.Visible;
                                }                               
                                break;
                        default :
                            return System.Windows.Visibility.Hidden;
                        }
                    // Reached only through the break in "Overproof".
                    return System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        return System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception) { return System.Windows.Visibility.Hidden; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
