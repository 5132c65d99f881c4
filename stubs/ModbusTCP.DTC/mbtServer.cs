// Stand-in for the Modbus TCP server library ModbusTCP.DTC: mbtServer listens on 127.0.0.1:502 and
// answers Modbus TCP frames (MBAP header). The user-defined function code 0x41 means "refresh work
// orders": it raises CustomFunCodeRefreshWOEvent and is echoed back; other codes get exception 01.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusTCP.DTC
{
    public class IOModel
    {
    }

    public class mbtServer : IDisposable
    {
        public const int Port = 502;
        public const byte RefreshWOFunCode = 0x41;
        public delegate void ParamEventArgs3();
        public event ParamEventArgs3 CustomFunCodeRefreshWOEvent;
        TcpListener listener;

        public void RunSocketServer()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(() =>
            {
                try { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var s = client.GetStream())
            {
                var head = new byte[7];
                try
                {
                    while (Read(s, head, 7))
                    {
                        var body = new byte[Math.Max(1, (head[4] << 8 | head[5]) - 1)];
                        if (!Read(s, body, body.Length)) return;
                        byte[] pdu = body[0] == RefreshWOFunCode ? body : new byte[] { (byte)(body[0] | 0x80), 1 };
                        var reply = new byte[7 + pdu.Length];
                        Array.Copy(head, reply, 7);
                        reply[4] = (byte)((pdu.Length + 1) >> 8); reply[5] = (byte)(pdu.Length + 1);
                        Array.Copy(pdu, 0, reply, 7, pdu.Length);
                        s.Write(reply, 0, reply.Length);
                        if (body[0] == RefreshWOFunCode) CustomFunCodeRefreshWOEvent?.Invoke();
                    }
                }
                catch (Exception) { }
            }
        }

        static bool Read(NetworkStream s, byte[] b, int n)
        {
            for (int o = 0, r; o < n; o += r) if ((r = s.Read(b, o, n - o)) == 0) return false;
            return true;
        }

        public void Dispose()
        {
            listener?.Stop();
        }
    }
}
