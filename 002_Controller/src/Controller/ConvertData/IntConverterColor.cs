/*
 * Shows the same calibration result as a brush for a multi-binding, taking the same two values as
 * the label converter: red when any CalibratingModel reading falls outside SetValue ± Tolerance,
 * and blue when all readings are within it. White covers every other case: fewer than two values,
 * a null or empty list, or a cast failure caught below.
 */
using ControllerLib.Business.Model;
using System.Globalization;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ControllerLib.Business.Convert;

namespace Controller.ConvertData
{
    /// <summary>
    /// 进度条转换
    /// </summary>
    public class IntConverterColor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values != null && values.Count() > 1)
                {
                    AsyncObservableCollection<CalibratingModel> calibratingModel = (AsyncObservableCollection<CalibratingModel>)values[0];
                    int maxDeviceNo = (int)values[1];
                    if (calibratingModel != null && calibratingModel.Count > 0)
                    {
                        // This uses the same inclusive band as the label converter, so for a given
                        // list the colour and the pass/fail text agree.
                        var Count = calibratingModel.Where(tn => tn.ActualValue > (tn.SetValue + tn.Tolerance) || (tn.ActualValue < tn.SetValue - tn.Tolerance)).Count();
                        if (Count > 0)
                            return new SolidColorBrush(Colors.Red);
                        else
                            return new SolidColorBrush(Colors.Blue);
                    }
                    return new SolidColorBrush(Colors.White);
                }
                else
                    return new SolidColorBrush(Colors.White);
            }
            catch (Exception)
            {
                return new SolidColorBrush(Colors.White);
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
