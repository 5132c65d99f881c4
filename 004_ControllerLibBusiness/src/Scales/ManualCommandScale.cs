/*
 * Drives a scale that answers only when polled. A background thread started in the constructor
 * keeps sending the command R over the base class's netGetWeight connection. Unless manual tare is
 * set, it also sends Z and then T whenever the actual weight is below the zero lower limit.
 * Replies arrive through netGetWeight_DataReceived, which parses a fixed-width reading into
 * Parameter.Weight. Each send locks netGetWeight, so commands from the loop and from other callers
 * of these methods go out one at a time.
 */
using Common;
using ControllerLib.Business.Component;
using ControllerLib.Business.Model;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ControllerLib.Business.Scales
{
    public class ManualCommandScale : ManualScale
    {

        private Thread threadReadWeight;

        public ManualCommandScale(Dictionary<string, string> systemConfig,
            ManualStationParameter Parameter, OutputState WriteOutputState) : base(systemConfig, Parameter, WriteOutputState)
        {
            // A background thread does not keep the process alive. It starts after the base
            // constructor has run, so the base-class state exists before the first poll.
            threadReadWeight = new Thread(ReadWeightData);
            threadReadWeight.IsBackground = true;

            threadReadWeight.Start();
        }

        private void ReadWeightData(object obj)
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // One cycle takes about 300 ms, or about 700 ms when the Z and T pair is
                        // sent. An exception inside a cycle is logged and the loop carries on.
                        WriteR();

                        Thread.Sleep(300);

                        if (!ManualWeightingParameter.IsManualTare)
                        {
                            if (Parameter.ActualWeight < ManualWeightingParameter.ZeroLowerlimit)
                            {
                                WriteZ();

                                Thread.Sleep(200);

                                WriteT();

                                Thread.Sleep(200);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
            }
        }

        /// <summary>
        /// 写R
        /// </summary>
        protected void WriteR()
        {
            try
            {
                if (netGetWeight == null)
                    return;

                // The null check before lock matters because locking a null reference throws. The
                // check inside the lock repeats it and also requires an open connection.
                lock (netGetWeight)
                {
                    if (netGetWeight != null &&
                        netGetWeight.IsOpen)
                        netGetWeight.SendData("R", false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
            }
        }

        /// <summary>
        /// 写T
        /// </summary>
        protected override void WriteT()
        {
            try
            {
                if (netGetWeight == null)
                    return;

                lock (netGetWeight)
                {
                    if (netGetWeight != null &&
                        netGetWeight.IsOpen)
                        netGetWeight.SendData("T", false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
            }
        }

        /// <summary>
        /// 写Z
        /// </summary>
        protected void WriteZ()
        {
            try
            {
                if (netGetWeight == null)
                    return;

                lock (netGetWeight)
                {
                    if (netGetWeight != null &&
                        netGetWeight.IsOpen)
                        netGetWeight.SendData("Z", false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
            }
        }

        #region 实时读取重量数据
        
        #region 读取重量数据

        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                // Only 11-character messages are read. For "XX0012.50YY", the seven characters
                // from index 2 give "0012.50", which parses to 12.5 in the current culture. Other
                // lengths or unparsable text leave Weight unchanged.
                if (data.Length == 11)
                {
                    double realData = 0;

                    data = data.Substring(2, 7);

                    if (double.TryParse(data, out realData))
                    {
                        Parameter.Weight = realData;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.AUTOMATIC);
            }
        }

        #endregion

        #endregion
    }
}
