/*
 * Modal wait box that runs a handler through an asynchronous delegate call while shown, polls for
 * completion with a timer, then closes and rethrows any handler error from its constructor.
 */
using System;
using System.Windows.Forms;

namespace Reports
{
    public partial class frmWaitingBox : Form
    {
        private IAsyncResult _AsyncResult = null;
        private EventHandler<EventArgs> _Method = null;
        private Exception _Error = null;

        public int TimeSpan { get; set; }
        public bool FormEffectEnable { get; set; }

        public frmWaitingBox(EventHandler<EventArgs> method)
        {
            Initialize(method);
            // Blocks until timer1_Tick closes the form; a stored error is rethrown with its
            // original stack trace kept.
            ShowDialog();
            if (_Error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(_Error).Throw();
        }

        private void Initialize(EventHandler<EventArgs> method)
        {
            InitializeComponent();
            this.Opacity = 1;
            // Replaces the designer's 1000 ms, so completion is polled every 500 ms.
            this.TimeSpan = 500;
            _Method = method;
            timer1.Interval = this.TimeSpan;
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_AsyncResult != null)
            {
                if (_AsyncResult.IsCompleted)
                {
                    timer1.Stop();
                    try
                    {
                        _Method.EndInvoke(_AsyncResult);
                    }
                    catch (Exception ex)
                    {
                        _Error = ex;
                    }
                    this.Close();
                }
            }
        }

        private void frmWaitingBox_Shown(object sender, EventArgs e)
        {
            // Started on Shown so the box is visible before the work begins.
            _AsyncResult = _Method.BeginInvoke(null, null, null, null);
        }
    }
}
