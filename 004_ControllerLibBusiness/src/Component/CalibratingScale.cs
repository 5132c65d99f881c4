/*
 * Runs scale selection, zeroing and span calibration as timed command sequences against Redis,
 * each on a BackgroundWorker, so the caller returns at once and learns of the end through
 * ScaleNoComplete, ZeroComplete or SpanComplete. Commands go to the hash HT_{n}_C as a Key field
 * followed by a Value field, and replies are polled from hashes named HT_{n}_{key}. Every wait
 * loop polls every 200 ms and ends early once SystemState.AM becomes true or
 * SystemState.CalibratingScaleNO no longer matches, so ScaleNo is expected to select the scale
 * before Zero or Span runs against it.
 */
using RedisService.Redis;
using System;
using System.ComponentModel;

namespace ControllerLib.Business.Component
{
    public class CalibratingScale
    {

        /// <summary>
        /// Connection used for every command write and reply read; the constructor supplies it once
        /// and it is never replaced.
        /// </summary>
        private RedisDatabaseEx redisTIEx { get; }

        /// <summary>
        /// Shared state read on every polling pass; its AM and CalibratingScaleNO values decide
        /// whether a wait continues.
        /// </summary>
        private SystemState SystemState { get; }

        /// <summary>
        /// 电子称校准参数
        /// </summary>
        public Model.StationParameter stationParameter { get; set; }

        /// <summary>
        /// 接管处理
        /// </summary>
        /// <param name="redisTIEx"></param>
        /// <param name="SystemState"></param>
        public CalibratingScale(RedisDatabaseEx redisTIEx, SystemState SystemState)
        {
            this.redisTIEx = redisTIEx;
            this.SystemState = SystemState;
        }

        /// <summary>
        /// 停止系统动作，切换到指定电子称，返回完成事件
        /// </summary>
        /// <param name="Number"></param>
        public void ScaleNo(int Number)
        {
            try
            {
                using (BackgroundWorker bgw = new BackgroundWorker())
                {
                    // Runs on a thread-pool thread. Any exception, such as int.Parse failing on a
                    // missing or non-numeric ScaleNo value, is logged and no event is raised.
                    bgw.DoWork += (send, args) =>
                    {
                        try
                        {
                            redisTIEx.UpdateStringValue("ScaleNo", Number.ToString());

                            int a = 0;
                            // Each pass reloads a from ScaleNo, and the loop ends once
                            // CalibratingScaleNO equals the requested Number or AM turns true.
                            while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO != Number)
                            {
                                a = int.Parse(redisTIEx.GetStringValue("ScaleNo"));
                                System.Threading.Thread.Sleep(200);
                            }

                            // Number 0 still writes ScaleNo and waits, but raises no
                            // ScaleNoComplete.
                            if (Number != 0) this.ScaleNoComplete?.Invoke(Number);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
                        }
                    };

                    bgw.RunWorkerCompleted += (send, args) =>
                    {
                        bgw.Dispose();
                    };

                    // Starts the work and returns immediately while DoWork carries on in the
                    // background.
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
            }
        }

        /// <summary>
        /// 电子称清零
        /// </summary>
        public void Zero(int Number)
        {
            using (BackgroundWorker bgw = new BackgroundWorker())
            {
                bgw.DoWork += (send, args) =>
                {
                    try
                    {
                        // Each command is two writes, Key then Value, to the same hash, and the
                        // one-second sleeps keep successive commands apart. This step writes 07=0,
                        // then 08=0, then 08=1.
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "08");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "08");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "1");

                        // Starts at 0, and a missing reply field also reads as 0, so the wait
                        // lasts until HT_{n}_08 holds any other text or an abort condition hits.
                        string HashValue = "0";
                        while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO == Number && HashValue == "0")
                        {
                            HashValue = redisTIEx.GetHashValue($"HT_{Number}_08", "Value") ?? "0";
                            System.Threading.Thread.Sleep(200);
                        }

                        // Only a wait that ended on a reply sends 07=40, holds it for ten seconds
                        // and raises ZeroComplete; after AM or a scale change the wait ends
                        // without them. Either way 07 and 08 are returned to 0.
                        bool aborted = this.SystemState.AM || this.SystemState.CalibratingScaleNO != Number;
                        if (!aborted)
                        {
                            redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                            redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "40");
                            System.Threading.Thread.Sleep(10000);
                        }
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "08");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");

                        if (!aborted) this.ZeroComplete?.Invoke(Number);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
                    }
                };

                bgw.RunWorkerCompleted += (send, args) =>
                {
                    bgw.Dispose();
                };

                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 电子称满度
        /// </summary>
        public void Span(int Number, float CalibratingValue)
        {
            using (BackgroundWorker bgw = new BackgroundWorker())
            {
                bgw.DoWork += (send, args) =>
                {
                    try
                    {
                        // Sends the calibration value under key 17. float.ToString uses the
                        // current culture, so the echo in HT_{n}_17 must match that exact text;
                        // for example, 100.5f gives "100.5" where the decimal separator is a
                        // period.
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "17");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", CalibratingValue.ToString());

                        string HashValue = "0";
                        // The comparison is on strings, not numbers: a reply of "100.50" would not
                        // end the wait for a value of 100.5.
                        while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO == Number && HashValue != CalibratingValue.ToString())
                        {
                            HashValue = redisTIEx.GetHashValue($"HT_{Number}_17", "Value") ?? "0";
                            System.Threading.Thread.Sleep(200);
                        }

                        // After the echo, 07 is cleared and then set to 602, and the next loop
                        // waits for HT_{n}_07 to report 602.
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "602");
                        System.Threading.Thread.Sleep(1000);

                        HashValue = "0";
                        while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO == Number && HashValue != "602")
                        {
                            HashValue = redisTIEx.GetHashValue($"HT_{Number}_07", "Value") ?? "0";
                            System.Threading.Thread.Sleep(200);
                        }

                        // Fixed three-second pause before 17 is cleared.
                        System.Threading.Thread.Sleep(3000);

                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "17");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");

                        HashValue = null;
                        while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO == Number && HashValue != "0")
                        {
                            HashValue = redisTIEx.GetHashValue($"HT_{Number}_17", "Value") ?? "0";
                            System.Threading.Thread.Sleep(200);
                        }

                        // Sets 17 to 1 and waits for HT_{n}_08 to read 1.
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "17");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "1");

                        HashValue = "0";
                        while (!this.SystemState.AM && this.SystemState.CalibratingScaleNO == Number && HashValue != "1")
                        {
                            HashValue = redisTIEx.GetHashValue($"HT_{Number}_08", "Value") ?? "0";
                            System.Threading.Thread.Sleep(200);
                        }

                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        // 07=41 is held for ten seconds, the same way Zero holds 07=40, and
                        // like it only when the waits were not ended by AM or a scale change.
                        bool aborted = this.SystemState.AM || this.SystemState.CalibratingScaleNO != Number;
                        if (!aborted)
                        {
                            redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                            redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "41");
                            System.Threading.Thread.Sleep(10000);
                        }

                        // Returns 07, 08 and 17 to 0 with one-second gaps; SpanComplete follows
                        // only when the waits were not aborted.
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "07");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "08");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Key", "17");
                        redisTIEx.UpdateHashValue($"HT_{Number}_C", "Value", "0");
                        System.Threading.Thread.Sleep(1000);

                        if (!aborted) this.SpanComplete?.Invoke(Number);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Service);
                    }
                };

                bgw.RunWorkerCompleted += (send, args) =>
                {
                    bgw.Dispose();
                };

                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 电子称校准事件
        /// </summary>
        public delegate void CalibratingEventArgs(int Number);

        /// <summary>
        /// 电子称清零完成事件
        /// </summary>
        public event CalibratingEventArgs ZeroComplete;

        /// <summary>
        /// 电子称满度完成事件
        /// </summary>
        public event CalibratingEventArgs SpanComplete;

        /// <summary>
        /// 电子称切换完成事件
        /// </summary>
        public event CalibratingEventArgs ScaleNoComplete;
    }
}
