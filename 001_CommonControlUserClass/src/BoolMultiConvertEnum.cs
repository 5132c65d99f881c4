/*
 * Folds six state flags into a single SRunEnum value with a fixed priority. As a side effect, it
 * raises ccRunStateChange with the result every time the binding converts. Subscribers must attach
 * to the same converter instance the binding uses, and their handlers run synchronously inside the
 * conversion. Fewer than two values, or any failure before the event, gives SRunEnum.Error without
 * raising the event.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace CommonControl.UserClass
{
    public class BoolMultiConvertEnum : IMultiValueConverter
    {
        public delegate void OnClickEventArgs(SRunEnum sRun);
        /// <summary>
        /// Raised from Convert, not from a click. It fires each time any bound flag changes, even
        /// when the resulting state stays the same.
        /// </summary>
        public event OnClickEventArgs ccRunStateChange;

        #region 平台.料斗的运行状态映射
        /// <summary> 料斗运行状态映射
        /// </summary>   
        /// <param name="culture"></param>      
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Six flags are read below, so an array with two to five entries throws, and the
                // catch returns Error.
                if (values.Count() > 1)
                {
                    bool boolAM = (bool)values[0];
                    bool boolReady = (bool)values[1];
                    bool boolRunning = (bool)values[2];
                    bool boolPaused = (bool)values[3];
                    bool boolAlarm = (bool)values[4];
                    bool boolError = (bool)values[5];

                    SRunEnum sRun = SRunEnum.Error;

                    // Priority order: error or alarm, then paused, running, ready, then auto
                    // versus manual. Example: running and paused both true gives Pause, and all
                    // six false gives Manual.
                    if (boolError || boolAlarm)
                    {
                        sRun = SRunEnum.Error;
                    }
                    else if (boolPaused)
                    {
                        sRun = SRunEnum.Pause;
                    }
                    else if (boolRunning)
                    {
                        sRun = SRunEnum.Running;
                    }
                    else if (boolReady)
                    {
                        sRun = SRunEnum.Ready;
                    }
                    else if (boolAM)
                    {
                        sRun = SRunEnum.Auto;
                    }
                    else
                    {
                        sRun = SRunEnum.Manual;
                    }
                    // The null check skips the call when nothing is subscribed. An exception
                    // thrown by a handler is caught below and turns the result into Error.
                    if (ccRunStateChange != null)
                    {
                        ccRunStateChange(sRun);
                    }
                    return sRun;
                }
                else
                {
                    return SRunEnum.Error;
                }
            }
            catch (Exception) { return SRunEnum.Error; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
