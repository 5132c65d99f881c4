/*
 * Returns one of two bitmap sources from the bindings depending on a flag: values[1] when
 * values[0] is true, values[2] otherwise. A null image slot simply yields null. A flag that is not
 * a bool, or an image that is not a BitmapSource, makes the catch return null.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace CommonControl.UserClass
{
    public class BoolMultiConvertImage : IMultiValueConverter
    {

        /// <summary> 图片转换器
        /// </summary>   
        /// <param name="culture"></param>      
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if(values==null &&values.Count()<3)
                    return null;
                BitmapSource bmImageLow3Level = null;
                BitmapSource bmImageNormal = null;
                bool isControlLevel = (bool)values[0];
                // Null slots are left as null instead of being cast, so an image that is not
                // loaded shows nothing instead of failing.
                if (values[1] != null)
                   bmImageLow3Level =(BitmapSource)values[1];
                if (values[2] != null)
                   bmImageNormal = (BitmapSource)values[2];

                if (isControlLevel)
                {
                    return bmImageLow3Level;
                }
                else
                {
                    return bmImageNormal;
                }
            }
            catch (Exception) { return null; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
