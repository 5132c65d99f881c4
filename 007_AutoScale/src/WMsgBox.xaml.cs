/*
 * Message window that shows a title and text, turns the text red for alarms, and closes itself
 * after a countdown unless the user closes it first. Window_Loaded fills the controls and starts
 * the countdown task, which updates the button through the dispatcher. btnClose_Click sets isClose
 * so the task stops at its next check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Threading;

namespace AutoScale
{
    /// <summary>
    /// WMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class WMsgBox : System.Windows.Window
    {
        string MsgTitle = string.Empty,MsgContent = string.Empty;
        bool isAlarm = false;
        public WMsgBox(string msgTitle,string msgContent)
        {
            InitializeComponent();
            this.MsgTitle = msgTitle;
            this.MsgContent = msgContent;
        }

        public WMsgBox(string msgTitle, string msgContent,bool isAlarm)
        {
            InitializeComponent();
            this.MsgTitle = msgTitle;
            this.MsgContent = msgContent;
            this.isAlarm = isAlarm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = this.MsgTitle;
                this.tbMsg.Text = this.MsgContent;
                if(this.isAlarm)
                {
                    this.tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }
                FunctionClose();
            }
            catch (Exception ex)
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.isClose = true;
                this.Close();
            }
            catch(Exception ex)
            { }
        }

        /// <summary>
        /// Starts true and is cleared when the countdown begins; once the close button sets it
        /// again, the task returns without closing the window itself.
        /// </summary>
        bool isClose = true;
        /// <summary>
        /// 延时关闭
        /// </summary>
        private void FunctionClose()
        {
            try
            {
                this.isClose = false;
                Task task = new Task(() =>
                {
                    // Time runs from 5 down to 0, six passes of one second each showing Close(5)
                    // to Close(0), so the window closes about six seconds after loading.
                    int Time = 5;
                    while (Time * 1000 >= 0)
                    {
                        if (this.isClose)
                            return;
                        // The button and the window are changed through their dispatchers because
                        // this loop runs on a worker task.
                        this.btnClose.Dispatcher.Invoke(() => {
                            try
                            {
                                this.btnClose.Content = "Close("+Time.ToString()+")";                             
                            }
                            catch (Exception ex)
                            { }
                        });
                        Thread.Sleep(1000);
                        Time -= 1;
                    }

                    this.Dispatcher.Invoke(() => {
                        try
                        {
                            this.Close();
                        }
                        catch (Exception ex)
                        { }
                    });
                });
                task.Start();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
