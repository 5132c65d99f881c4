// Stand-in for the serial barcode-scanner library NetRsDevice: NetRs232 opens no COM port; a scan is
// handed in with NetRs232.Scan(portName, text), as the scanner would send it on that port.
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace NetRsDevice
{
    public class NetRs232
    {
        static readonly List<NetRs232> open = new List<NetRs232>();
        public delegate void DataReceivedEventHandler(object sender, string data);
        public event DataReceivedEventHandler DataReceived;
        readonly string portName;

        public NetRs232(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
        }

        public void Open()
        {
            lock (open) open.Add(this);
        }

        /// <summary>The scanner on portName reads a barcode.</summary>
        public static void Scan(string portName, string data)
        {
            NetRs232[] ports;
            lock (open) ports = open.FindAll(p => string.Equals(p.portName, portName, StringComparison.OrdinalIgnoreCase)).ToArray();
            foreach (var p in ports) p.DataReceived?.Invoke(p, data);
        }
    }
}
