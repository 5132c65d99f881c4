/*
 * Turns a calibration list into a pass/fail label for a WPF multi-binding: values[0] must be the
 * AsyncObservableCollection<CalibratingModel> and values[1] a boxed int. Any entry whose
 * ActualValue lies outside SetValue ± Tolerance makes the whole list fail, and otherwise it
 * passes. Fewer than two values, a null or empty list, or a cast that throws all give an empty
 * string.
 */
using ControllerLib.Business.Model;
using System.Globalization;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Data;
using ControllerLib.Business.Convert;

namespace Controller.ConvertData
{
    /// <summary>
    /// 进度条转换合计
    /// </summary>
    public class CalibratingListSum : IMultiValueConverter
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
                        // The bounds are inclusive: with SetValue 100 and Tolerance 2, readings
                        // from 98 to 102 pass, while 102.5 or 97.9 count as out of range.
                        var Count = calibratingModel.Where(tn => tn.ActualValue > (tn.SetValue + tn.Tolerance) || (tn.ActualValue < tn.SetValue - tn.Tolerance)).Count();
                        if (Count > 0)
                            return Application.Current.FindResource("ScaleCheckNG") == null ? "不合格" : Application.Current.FindResource("ScaleCheckNG").ToString();
                        else
                            return Application.Current.FindResource("ScaleCheckOK") == null ? "合格" : Application.Current.FindResource("ScaleCheckOK").ToString();
                    }
                    return "";
                }
                else
                    return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
