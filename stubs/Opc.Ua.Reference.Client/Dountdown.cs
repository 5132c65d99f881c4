// Stand-in for the PLC client library Opc.Ua.Reference.Client: its one-shot countdown (seconds).
// Start(args) raises TimeElapsedComplete(args) once the time is up, unless Stop comes first.
using System.Threading;

namespace Opc.Ua.Reference.Client.Event.ReceiveEvent
{
    public class Dountdown
    {
        public delegate void DountdownEventArgs(object[] ActionEventArgs);
        public event DountdownEventArgs TimeElapsedComplete;
        readonly int seconds;
        Timer timer;

        public Dountdown(int seconds)
        {
            this.seconds = seconds;
        }

        public void Start(params object[] args)
        {
            Stop();
            timer = new Timer(_ => TimeElapsedComplete?.Invoke(args), null, seconds * 1000, Timeout.Infinite);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
