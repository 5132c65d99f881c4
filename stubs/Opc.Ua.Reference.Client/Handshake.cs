// Stand-in for the PLC client library Opc.Ua.Reference.Client: the four-bit handshakes between PC
// and PLC. A handshake group holds the items Start/Request/Receive/Complete (ClientHandle ending in
// 1/2/3/4). handshakeValue is fed by the caller's own subscription of those items.
//  PC request:  PC Start+Request on -> PLC Receive on -> PC Request off -> PLC Complete on (job done)
//               -> PC Start off -> PLC Receive+Complete off -> DeviceActionComplete(handle).
//  PLC request: PLC Start+Request on -> DeviceActionComplete; ReceiveCompleteON writes Receive+Complete
//               on; GetRequestOFF waits for PLC Request off; ReceiveCompleteOFF writes them off.
using Opc.Ua.Reference.Client.Device;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Opc.Ua.Reference.Client.Handshake
{
    public class HandshakeValue
    {
        public bool Start { get; set; }
        public bool Request { get; set; }
        public bool Receive { get; set; }
        public bool Complete { get; set; }
    }

    public delegate void HandshakeEventHandler(object ActionEventArgs, object requestHandle);

    public interface IPCRequestHandshake
    {
        HandshakeValue handshakeValue { get; }
        event HandshakeEventHandler DeviceActionComplete;
        void DeviceAction(int handle);
    }

    public interface IPLCRepuestHandshake
    {
        HandshakeValue handshakeValue { get; }
        event HandshakeEventHandler DeviceActionComplete;
        event HandshakeEventHandler ReceiveONComplete;
        event HandshakeEventHandler RequestOFFComplete;
        event HandshakeEventHandler ReceiveOFFComplete;
        void ReceiveCompleteON();
        void ReceiveCompleteOFF();
        void GetRequestOFF();
    }

    public abstract class HandshakeBase
    {
        protected readonly IOpcuaGroup group;
        public HandshakeValue handshakeValue { get; } = new HandshakeValue();

        protected HandshakeBase(IOpcuaSession session, Group g)
        {
            group = session.CreateGroup(g);
        }

        /// <summary>Writes bit (1 Start, 2 Request, 3 Receive, 4 Complete) of the group.</summary>
        protected void Write(bool value, params int[] bits)
        {
            var items = group.Items.Where(i => bits.Contains(i.ClientHandle % 10)).Select(i => { var c = i.Copy(); c.Value = value; return c; }).ToArray();
            group.AsyncWrite(items, 0);
        }

        protected static void WaitFor(Func<bool> done)
        {
            while (!done()) Thread.Sleep(10);
        }
    }

    public class PCRequestHandshake : HandshakeBase, IPCRequestHandshake
    {
        public event HandshakeEventHandler DeviceActionComplete;

        public PCRequestHandshake(IOpcuaSession session, Group g) : base(session, g) { }

        public void DeviceAction(int handle)
        {
            Task.Run(() =>
            {
                Write(true, 1, 2);
                WaitFor(() => handshakeValue.Receive);
                Write(false, 2);
                WaitFor(() => handshakeValue.Complete);
                Write(false, 1);
                WaitFor(() => !handshakeValue.Receive && !handshakeValue.Complete);
                DeviceActionComplete?.Invoke(null, handle);
            });
        }
    }

    public class ZJPCRequestHandshake : PCRequestHandshake
    {
        public ZJPCRequestHandshake(IOpcuaSession session, Group g) : base(session, g) { }
    }

    public class PLCRepuestHandshake : HandshakeBase, IPLCRepuestHandshake
    {
        public event HandshakeEventHandler DeviceActionComplete;
        public event HandshakeEventHandler ReceiveONComplete;
        public event HandshakeEventHandler RequestOFFComplete;
        public event HandshakeEventHandler ReceiveOFFComplete;
        HandshakeEventHandler written;

        public PLCRepuestHandshake(IOpcuaSession session, Group g) : base(session, g)
        {
            group.AsyncWriteComplete += (v, h) => written?.Invoke(v, h);
            new Thread(() =>
            {
                while (true)
                {
                    WaitFor(() => handshakeValue.Start && handshakeValue.Request);
                    DeviceActionComplete?.Invoke(null, 0);
                    WaitFor(() => !handshakeValue.Request);
                }
            }) { IsBackground = true }.Start();
        }

        public void ReceiveCompleteON()
        {
            written = (v, h) => ReceiveONComplete?.Invoke(v, h);
            Write(true, 3, 4);
        }

        public void ReceiveCompleteOFF()
        {
            written = (v, h) => ReceiveOFFComplete?.Invoke(v, h);
            Write(false, 3, 4);
        }

        public void GetRequestOFF()
        {
            Task.Run(() =>
            {
                WaitFor(() => !handshakeValue.Request);
                RequestOFFComplete?.Invoke(null, 0);
            });
        }
    }

    public class ZJPLCRepuestHandshake : PLCRepuestHandshake
    {
        public ZJPLCRepuestHandshake(IOpcuaSession session, Group g) : base(session, g) { }
    }
}
