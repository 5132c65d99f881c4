/*
 * Wraps a System.Timers.Timer as a one-shot countdown that raises TimeElapsedComplete after the
 * interval given to the constructor.
 */
using System.Timers;

namespace ControllerLib.Business.Function
{
    public class DuFunction
    {
        public delegate void DountdownEventArgs();
        public event DountdownEventArgs TimeElapsedComplete;
        public Timer timersTimer;
        public DuFunction(int TimeOut)
        {
            timersTimer = new System.Timers.Timer();
            // The timer is created stopped and runs only after Start.
            timersTimer.Enabled = false;
            // System.Timers.Timer takes its interval in milliseconds.
            timersTimer.Interval = TimeOut; ;
            timersTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimersTimer_Elapsed);
        }
        /// <summary>
        /// Runs on a thread-pool thread; the timer is stopped before the event is raised, so the
        /// countdown fires once instead of repeating at each interval.
        /// </summary>
        private void TimersTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
            }
            TimeElapsedComplete?.Invoke();
        }
        public void Stop()
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
            }
        }
        public void Start(params object[] Params)
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
                timersTimer.Start();
            }
        }
    }
}
