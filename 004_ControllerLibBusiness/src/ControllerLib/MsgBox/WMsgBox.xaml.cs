/*
 * Message window that closes itself after a countdown. On load it shows the stored title and text,
 * turns the text red when built with isAlarm, and starts FunctionClose. That method's background
 * task updates the close button's caption every second and then closes the window on the UI
 * thread. The isClose flag is shared between the task and the close button: setting it to true
 * makes the task stop without closing the window again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ControllerLib.MsgBox
{
    /// <summary>
    /// Interaction logic for WMsgBox.xaml
    /// </summary>
    public partial class WMsgBox : Window
    {
        #region 声明变量

        string MsgTitle = string.Empty;

        string MsgContent = string.Empty;

        bool isAlarm = false;

        /// <summary>
        /// True means no countdown is running or it should stop. FunctionClose sets it to false and
        /// btnClose_Click sets it back to true.
        /// </summary>
        bool isClose = true;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgTitle"></param>
        /// <param name="msgContent"></param>
        public WMsgBox(string msgTitle,string msgContent)
        {
            InitializeComponent();

            MsgTitle = msgTitle;

            MsgContent = msgContent;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgTitle"></param>
        /// <param name="msgContent"></param>
        public WMsgBox(string msgTitle, string msgContent,bool isAlarm)
        {
            InitializeComponent();

            MsgTitle = msgTitle;

            MsgContent = msgContent;

            this.isAlarm = isAlarm;
        }

        #region 定义事件

        #region 加载窗体

        /// <summary>
        /// 加载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Title = MsgTitle;

                tbMsg.Text = MsgContent;

                if (isAlarm)
                {
                    tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }

                FunctionClose();
            }
            catch (System.Exception ex)
            {

            }
        }

        #endregion

        #region 关闭

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                isClose = true;

                Close();
            }
            catch (System.Exception ex)
            {

            }
        }

        #endregion

        #region 自动关闭

        /// <summary>
        /// 自动关闭
        /// </summary>
        private void FunctionClose()
        {
            try
            {
                isClose = false;

                Task task = new Task(() => {
                    // Time runs 5, 4, 3, 2, 1, 0, and Time * 1000 >= 0 holds for each of these
                    // values. The button therefore shows Close(5) down to Close(0), and the window
                    // closes after about six seconds. At Time = -1 the test gives -1000 and the
                    // loop ends.
                    int Time = 5;

                    while (Time * 1000 >= 0)
                    {
                        // Checked once per second, so after the close button is pressed the task
                        // exits within about a second and does not call Close a second time.
                        if (isClose)
                            return;

                        // A button's content can only be changed on the thread that owns it, so
                        // the caption update goes through its dispatcher.
                        btnClose.Dispatcher.Invoke(new Action(()=> {
                            try
                            {
                                btnClose.Content = "Close(" + Time.ToString() + ")";
                            }
                            catch (System.Exception ex)
                            {

                            }
                        }));

                        Thread.Sleep(1000);

                        Time -= 1;
                    }

                    this.Dispatcher.Invoke(new Action(() => {
                        try
                        {
                            Close();
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }));
                });

                task.Start();
            }
            catch (System.Exception ex)
            {

            }
        }

        #endregion

        #endregion
    }
}
