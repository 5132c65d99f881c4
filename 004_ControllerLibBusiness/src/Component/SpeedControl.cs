/*
 * Drives a controller into one of four run modes (frequency, stir, inch, stop) by writing to Redis
 * through the shared RedisDbEx. Each method makes the same three passes over the points in a
 * ControlAddress. First it sets the WriteValue field of the hash keyed "H" plus the point's
 * address. Then it stamps every touched address with one shared millisecond timestamp, and finally
 * it writes "1" to each of those addresses. Points a mode leaves out keep their old values. A null
 * ControlAddress only logs an error; exceptions are logged, and FrequencyStart and Stop also
 * rethrow them.
 */
using Common;
using ControllerLib.Business.Model;
using RedisService.Redis;
using System;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 启动速度类型
    /// </summary>
    public class SpeedControl
    {
        /// <summary>
        /// Get-only, so the Redis wrapper cannot be replaced after construction; all four methods
        /// write through this one instance.
        /// </summary>
        RedisDatabaseEx RedisDbEx { get;  }
        /// <summary>
        /// The argument is not checked for null; a null here only surfaces later as a
        /// NullReferenceException inside each method's try block, where it is logged.
        /// </summary>
        public SpeedControl(RedisDatabaseEx RedisDbEx) {

            this.RedisDbEx = RedisDbEx;
        }
        /// <summary>
        /// 开启调频
        /// </summary>
        /// <param name="controlAddress"></param>
        public void FrequencyStart(ControlAddress controlAddress)
        {
            // The writes are not transactional: if a call throws partway, the points already
            // written keep their new values, and the exception is then logged and rethrown.
            try
            {
                // A missing point configuration is logged as an error rather than thrown, so the
                // caller gets no signal that nothing was written.
                if (controlAddress != null)
                {
                    // Frequency pattern: BigRun, LowSpeed, SmallRun, Leakproof and Vibrate get 1,
                    // InchRun gets 0, and the vibrate on/off points get 20 and 50. Each key is "H"
                    // followed by the address string, so an address A is written to hash HA.
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.BigRun), "WriteValue", "1");//大跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.LowSpeed), "WriteValue", "1");//低速
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.SmallRun), "WriteValue", "1");//小跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Leakproof), "WriteValue", "1");//防漏
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchRun), "WriteValue", "0");//点动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Vibrate), "WriteValue", "1");//振动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.VibrateON), "WriteValue", "20");//振动时间
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.VibrateOFF), "WriteValue", "50");//振动间隔
                    //3是：锁内存点防止在执行时扫描发现报警导致执行失败
                    long ms = (long)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
                    // The timestamp is computed once before this pass, so all eight points receive
                    // the identical value: the local clock's millisecond count since the epoch
                    // built on the line above, written as text.
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.VibrateON, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.VibrateOFF, ms.ToString(), 90, 13);
                    //4是：修改内存显示
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, "1", 2, 1);
                    // This pass writes "1" to each point whatever its WriteValue, including
                    // InchRun, which was set to 0 above. The string written here therefore does
                    // not carry the mode's value.
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.VibrateON, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.VibrateOFF, "1", 2, 1);
                }
                else
                {
                    // All four methods log this same message for a null configuration, so the log
                    // alone does not show which mode was requested.
                    Log.GetIns().WriteErrorLog(new Exception("点位配置异常"), Log.LogType.Manage);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Manage);
                // The bare throw keeps the original stack trace, and callers of FrequencyStart
                // must handle the failure themselves.
                throw;
            }
        }
        /// <summary>
        /// 搅拌
        /// </summary>
        /// <param name="controlAddress"></param>
        public void StirStart(ControlAddress controlAddress)
        {
            // Unlike FrequencyStart, failures here are logged and swallowed, so a caller cannot
            // tell a failed stir start from a successful one.
            try
            {
                if (controlAddress != null)
                {
                    // Stir pattern: only SmallRun and Leakproof are 1; BigRun, LowSpeed, InchRun
                    // and Vibrate are 0. VibrateON and VibrateOFF are not written, so they keep
                    // whatever timings an earlier FrequencyStart left.
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.BigRun), "WriteValue", "0");//大跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.LowSpeed), "WriteValue", "0");//低速
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.SmallRun), "WriteValue", "1");//小跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Leakproof), "WriteValue", "1");//防漏
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchRun), "WriteValue", "0");//点动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Vibrate), "WriteValue", "0");//振动
                    long ms = (long)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
                    // The timestamp and display passes cover only the six points written above.
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, "1", 2, 1);
                }
                else
                {
                    Log.GetIns().WriteErrorLog(new Exception("点位配置异常"), Log.LogType.Manage);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Manage);
            }
        }
        /// <summary>
        /// 点动
        /// </summary>
        /// <param name="controlAddress"></param>
        public void InchStart(ControlAddress controlAddress)
        {
            try
            {
                if (controlAddress != null)
                {
                    // Inch pattern: Leakproof and InchRun are 1 and the other four run flags are
                    // 0. InchON and InchOFF receive the timings 5 and 15.
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.BigRun), "WriteValue", "0");//大跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.LowSpeed), "WriteValue", "0");//低速
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.SmallRun), "WriteValue", "0");//小跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Leakproof), "WriteValue", "1");//防漏
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchRun), "WriteValue", "1");//点动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Vibrate), "WriteValue", "0");//振动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchON), "WriteValue", "5");//点动持续时间
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchOFF), "WriteValue", "15");//点动间隔
                    //3是：锁内存点防止在执行时扫描发现报警导致执行失败
                    long ms = (long)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
                    // InchON and InchOFF are included in both later passes, matching the rule that
                    // every point written in the first pass is also stamped and flagged.
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchON, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchOFF, ms.ToString(), 90, 13);
                    //4是：修改内存显示
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchON, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchOFF, "1", 2, 1);
                }
                else
                {
                    Log.GetIns().WriteErrorLog(new Exception("点位配置异常"), Log.LogType.Manage);
                }
            }
            catch (Exception ex)
            {
                // As in StirStart, the exception is swallowed after logging.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Manage);
            }
        }
        /// <summary>
        /// 停机
        /// </summary>
        /// <param name="controlAddress"></param>
        public void Stop(ControlAddress controlAddress)
        {
            try
            {
                if (controlAddress != null)
                {
                    // Stop clears all six run flags to 0 but leaves the four timing points
                    // untouched; the next FrequencyStart or InchStart writes its own timings over
                    // them.
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.BigRun), "WriteValue", "0");//大跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.LowSpeed), "WriteValue", "0");//低速
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.SmallRun), "WriteValue", "0");//小跑
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Leakproof), "WriteValue", "0");//防漏
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.InchRun), "WriteValue", "0");//点动
                    RedisDbEx.UpdateHashValue(string.Format("H{0}", controlAddress.Vibrate), "WriteValue", "0");//振动
                    //3是：锁内存点防止在执行时扫描发现报警导致执行失败
                    long ms = (long)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, ms.ToString(), 90, 13);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, ms.ToString(), 90, 13);
                    //4是：修改内存显示
                    RedisDbEx.UpdateStringValue(controlAddress.BigRun, "1", 2, 1);
                    // Even when stopping, the display pass writes "1" to each point, exactly as in
                    // the start modes.
                    RedisDbEx.UpdateStringValue(controlAddress.LowSpeed, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.SmallRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Leakproof, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.InchRun, "1", 2, 1);
                    RedisDbEx.UpdateStringValue(controlAddress.Vibrate, "1", 2, 1);
                }
                else
                {
                    Log.GetIns().WriteErrorLog(new Exception("点位配置异常"), Log.LogType.Manage);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Manage);
                // As in FrequencyStart, a stop failure is rethrown after logging so the caller
                // sees it.
                throw;
            }
        }
    }
}
