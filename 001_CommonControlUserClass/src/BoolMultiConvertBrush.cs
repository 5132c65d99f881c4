/*
 * Chooses one of several brushes passed in through the bindings, based on state flags passed in
 * the same bindings. The parameter fixes the layout of the value array: flags come first and
 * brushes after them, at fixed positions. Each case reads its own positions and returns the first
 * brush whose condition holds, in a fixed priority order. Fewer than two values, a blank or
 * unknown parameter, an index beyond the array, or a value of the wrong type all give null,
 * meaning no brush.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace CommonControl.UserClass
{
    public class BoolMultiConvertBrush : IMultiValueConverter
    {      
        #region 各级别Brushform
        /// <summary> 字体/背景色字体/背景色(料斗用)转换器
        /// </summary>   
        /// <param name="parameter">
        /// ccTank
        /// ccWoBatchBatch
        /// ccSRunBackground
        /// ccSRunForeground
        /// </param>
        /// <param name="culture"></param>      
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {                    
                    // Only two values are required here, but each case reads more positions. A
                    // shorter array throws IndexOutOfRangeException, and the catch returns null.
                    if (values.Count() > 1)
                    {
                        switch (parameter.ToString())
                        {
                            case "ccTank":
                                // "ccTank" layout: [0] control-level flag, [1] target-valid flag,
                                // [2] normal brush, [3] control-level brush, [4] lock flag.
                                bool isControlLevelTank = (bool)values[0];
                                bool isTargetValid = (bool)values[1];
                                Brush bushTankNormal = (Brush)values[2];
                                Brush bushTankControlLevel = (Brush)values[3];
                                bool isLock = (bool)values[4];
                                // Example: target valid and locked gives the control-level brush.
                                // Target not valid but a control-level tank gives the normal
                                // brush. Every other combination breaks out of the switch and
                                // returns null.
                                if (isTargetValid)
                                {
                                    if (isLock)
                                    {
                                        return bushTankControlLevel;
                                    }
                                }
                                else if (isControlLevelTank)
                                {
                                    return bushTankNormal;
                                }
                                break;
                            case "ccWoBatchBatch":
                                // "ccWoBatchBatch" layout: [0] flag, [1] the brush used when the
                                // flag is true, [2] the brush used when it is false.
                                bool isControlLevelWoBatch = (bool)values[0];
                                Brush bushWoBatchBatchControlLevel = (Brush)values[1];
                                Brush bushWoBatchBatchNormal = (Brush)values[2];
                                if (isControlLevelWoBatch)
                                {
                                    return bushWoBatchBatchControlLevel;
                                }
                                return bushWoBatchBatchNormal;
                            case "ccSRunBackground":
                                // "ccSRunBackground" layout: seven flags at [0] to [6] (AM, work,
                                // ready, running, pause, alarm, error), then six brushes at [7] to
                                // [12]. There is no separate alarm brush, so alarm shares the
                                // pause brush.
                                bool boolAM = (bool)values[0];
                                bool boolWork = (bool)values[1];
                                bool boolReady = (bool)values[2];
                                bool boolRunning = (bool)values[3];
                                bool boolPause = (bool)values[4];
                                bool boolAlarm = (bool)values[5];
                                bool boolError = (bool)values[6];

                                Brush bushAM = (Brush)values[7];
                                Brush bushWork = (Brush)values[8];
                                Brush bushReady = (Brush)values[9];
                                Brush bushRunning = (Brush)values[10];
                                Brush bushPause = (Brush)values[11];
                                Brush bushError = (Brush)values[12];

                                if (!boolError)
                                {
                                    return bushError;
                                }
                                else if (boolAlarm || boolPause)
                                {
                                    return bushPause;
                                }
                                else if (boolRunning)
                                {
                                    return bushRunning;
                                }
                                else if (boolReady)
                                {
                                    return bushReady;
                                }
                                else if (boolWork)
                                {
                                    return bushWork;
                                }
                                else if (boolAM)
                                {
                                    return bushAM;
                                }
                                else
                                {
                                    return bushAM;
                                }
                            
                            case "ccSRunForeground":
                                 // "ccSRunForeground" has eleven values: six flags at [0] to [5]
                                 // and five brushes at [6] to [10]. It has no error test, so only
                                 // alarm or pause takes priority over running.
                                 bool boolAMF = (bool)values[0];
                                bool boolWorkF = (bool)values[1];
                                bool boolReadyF = (bool)values[2];
                                bool boolRunningF = (bool)values[3];
                                bool boolPauseF = (bool)values[4];
                                bool boolAlarmF = (bool)values[5];
                                
                                Brush bushAMF= (Brush)values[6];
                                Brush bushWorkF = (Brush)values[7];
                                Brush bushReadyF = (Brush)values[8];
                                Brush bushRunningF = (Brush)values[9];
                                Brush bushPauseF = (Brush)values[10];                                

                                if (boolAlarmF || boolPauseF)
                                {
                                    return bushPauseF;
                                }                                
                                else if (boolRunningF)
                                {
                                    return bushRunningF;
                                }
                                else if (boolReadyF)
                                {
                                    return bushReadyF;
                                }
                                else if (boolWorkF)
                                {
                                    return bushWorkF;
                                }
                                else if (boolAMF)
                                {
                                    return bushAMF;
                                }
                                else
                                {
                                    return bushAMF;
                                }
                            default:
                                return null;
                            }
                        // Reached only when "ccTank" breaks out of the switch without a match.
                        return null;

                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Unlike some of the other converters here, ConvertBack returns null instead of throwing.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion

       
    }
}
