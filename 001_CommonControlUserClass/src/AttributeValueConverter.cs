/*
 * Produces a number for the "ccWorkOrderNo" parameter. It reads a flag from values[0] and a text
 * value from values[1], parses the text only when it is all digits, and doubles the result when
 * the flag is true. Any other parameter, a missing or blank parameter, or any exception gives
 * null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Text.RegularExpressions;


namespace CommonControl.UserClass
{
    public class AttributeValueConverter : IMultiValueConverter
    {
        /// <summary> 全屏转换判断
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">
        /// ccWorkOrderNo : 工单文字长度处理
        /// </param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or blank parameter returns null before the values are looked at.
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    if (values == null && values.Count() > 1)
                        return null;

                    switch (parameter.ToString())
                    {
                        case "ccWorkOrderNo":
                            // values[0] must be a boxed bool. Anything else throws, and the catch
                            // returns null.
                            bool isAutoDouble = (bool)values[0];
                            double textLen = 60;
                            Regex isNumberRegex = new Regex("^[0-9]+$");
                            // Example: "45" gives 45, or 90 when doubled. "4.5", "-3", null and an
                            // empty string all keep the default 60, or 120 when doubled. Trim only
                            // affects the regex test, because double.Parse itself accepts
                            // surrounding whitespace.
                            string textLenStr = values[1] != null ? values[1].ToString() : "60";
                            if (isNumberRegex.Match(textLenStr.Trim()).Success)
                            {
                                textLen = double.Parse(textLenStr);
                            }

                            if (isAutoDouble)
                            {
                                return textLen * 2;
                            }
                            else
                            {
                                return textLen;
                            }
                        default:
                            return null;
                    }

                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target conversion is supported, so a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
