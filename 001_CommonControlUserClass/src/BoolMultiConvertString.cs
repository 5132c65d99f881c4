/*
 * Builds display text from bound flags and strings, with the parameter choosing the layout.
 * "ccWoBatch" picks one of two strings. "ccWoBatchBT" either joins three strings with slashes or
 * shows only the first. "ccSRun" maps six state flags to one of six texts in priority order. A
 * blank or unknown parameter, or fewer than two values, gives an empty string, while an exception
 * gives null.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace CommonControl.UserClass
{
    public class BoolMultiConvertString : IMultiValueConverter
    {
        #region 平台.料斗的运行状态映射
        /// <summary> 料斗运行状态映射
        /// </summary>   
        /// <param name="culture"></param>      
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    // Two values pass this check, but the cases read up to four or twelve
                    // positions. A short array throws, and the catch returns null rather than "".
                    if (values.Count() > 1)
                    {
                        switch (parameter.ToString())
                        {
                            case "ccWoBatch":
                                bool isControlLevel = (bool)values[0];
                                // These casts require string sources. A bound number or other type
                                // throws here, whereas ToString would have accepted it.
                                string strNormal = (string)values[1];
                                string strControlLevel = (string)values[2];
                                if (isControlLevel)
                                {
                                    return strControlLevel;
                                }
                                else
                                {
                                    return strNormal;
                                }
                            case "ccWoBatchBT":
                                bool isControlLevelBT = (bool)values[0];
                                string strRealBT = (string)values[1];
                                string strTargetBT = (string)values[2];
                                string strCountBT = (string)values[3];                              
                                if (isControlLevelBT)
                                {
                                    // Example: real "12", target "20" and count "3" give "12/20/3"
                                    // when the flag is true, and just "12" when it is false. A
                                    // null part becomes an empty piece, as in "12//3".
                                    return strRealBT + "/" + strTargetBT + "/" + strCountBT;
                                }
                                else
                                {
                                    return strRealBT;
                                }
                            case "ccSRun":
                                // "ccSRun" layout: flags at [0] to [5] (auto, ready, running,
                                // pause, alarm, error) and texts at [6] to [11]. The flag order
                                // and priority match BoolMultiConvertEnum, so for the same flags
                                // the text chosen here matches that converter's state.
                                bool boolAuto = (bool)values[0];
                                bool boolReady = (bool)values[1];
                                bool boolRunning = (bool)values[2];
                                bool boolPause = (bool)values[3];
                                bool boolAlarm = (bool)values[4];
                                bool boolError = (bool)values[5];
                                string strAutoText = (string)values[6];
                                string strManualText = (string)values[7];
                                string strReadyText = (string)values[8];
                                string strRunningText = (string)values[9];
                                string strPauseText = (string)values[10];
                                string strErrorText = (string)values[11];

                                // Alarm shares the error text; there is no separate alarm text.
                                if (boolError || boolAlarm)
                                {
                                    return strErrorText;
                                }
                                else if (boolPause)
                                {
                                    return strPauseText;
                                }
                                else if (boolRunning)
                                {
                                    return strRunningText;
                                }
                                else if (boolReady)
                                {
                                    return strReadyText;
                                }
                                else if (boolAuto)
                                {
                                    return strAutoText;
                                }
                                else
                                {
                                    return strManualText;
                                }
                            default:
                                return "";
                        }

                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }

            }
            catch (Exception) { return null; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion

       
    }
}
