// Stand-in for the serial scale library PCManualScale: instead of a COM port, ScalePort talks to an
// in-memory weighing indicator (ScaleDevice) registered under the port name. The indicator streams
// "+   12.50 kg" text every 100 ms until it gets a command; then it answers "R" with an 11-character
// frame ("ST+012.50kg": "ST" + 7-char value + "kg"), "Z" zeroes, "T" tares.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Ports;
using System.Threading;

namespace PCManualScale
{
    /// <summary>The weighing indicator behind a port: a test puts the load on it.</summary>
    public class ScaleDevice
    {
        static readonly ConcurrentDictionary<string, ScaleDevice> devices = new ConcurrentDictionary<string, ScaleDevice>(StringComparer.OrdinalIgnoreCase);
        public static ScaleDevice Get(string portName) => devices.GetOrAdd(portName, _ => new ScaleDevice());
        /// <summary>Load on the platform (kg).</summary>
        public double Load { get; set; }
        double zero, tare;
        internal bool CommandMode;
        public double Net => Math.Round(Load - zero - tare, 3);
        internal string Stream() => (Net < 0 ? "-" : "+") + Math.Abs(Net).ToString("0.00", CultureInfo.InvariantCulture).PadLeft(8) + " kg";
        internal string Answer(string cmd)
        {
            CommandMode = true;
            switch (cmd)
            {
                case "Z": zero = Load - tare; return null;
                case "T": tare = Load - zero; return null;
                case "R": return "ST" + Net.ToString("+000.00;-000.00", CultureInfo.InvariantCulture).PadLeft(7) + "kg";
            }
            return null;
        }
    }

    public class ScalePort
    {
        public delegate void DataReceivedEventHandler(object sender, string data);
        public event DataReceivedEventHandler DataReceived;
        readonly string portName;
        Timer timer;
        public bool IsOpen { get; private set; }

        public ScalePort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
        }

        public void Open()
        {
            IsOpen = true;
            var d = ScaleDevice.Get(portName);
            timer = new Timer(_ => { if (!d.CommandMode) DataReceived?.Invoke(this, d.Stream()); }, null, 100, 100);
        }

        public void SendData(string data, bool hex)
        {
            if (!IsOpen) throw new InvalidOperationException(portName + " is closed");
            var reply = ScaleDevice.Get(portName).Answer(data);
            if (reply != null) DataReceived?.Invoke(this, reply);
        }
    }

    public class StableTimesModel
    {
        /// <summary>毫秒</summary>
        public int StableTimes { get; set; }
    }

    /// <summary>Raises StableTimesReadCompleted(true) once StableTimes ms after Start, unless stopped.</summary>
    public class StableTimesClass
    {
        public StableTimesModel stableTimesModel;
        public event Action<object> StableTimesReadCompleted;
        Timer timer;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => StableTimesReadCompleted?.Invoke(true), null, stableTimesModel.StableTimes, Timeout.Infinite);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
