/*
 * Message window for work orders that shows a title and text, in red for alarms, and offers
 * buttons to start a work order, end it or print a box barcode. The constructor stores its
 * arguments and lays out the window at once by calling Window_Loaded itself. The isWorkOrderEnd
 * argument decides which of the first two button-grid columns is visible. Each button raises its
 * own parameterless event and then closes the window, so the caller subscribes to the events it
 * needs before showing it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace ControllerLib.MsgBox
{
    /// <summary>
    /// Interaction logic for OnLineMSMsg.xaml
    /// </summary>
    public partial class OnLineMSMsg : Window
    {
        #region 声明变量

        string MsgTitle = string.Empty;

        string MsgContent = string.Empty;

        bool isAlarm = false;

        bool isClose = true;

        bool isWorkOrderEnd = false;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgTitle"></param>
        /// <param name="msgContent"></param>
        public OnLineMSMsg(string msgTitle, string msgContent,bool isAlarm,bool isWorkOrderEnd)
        {
            InitializeComponent();

            MsgTitle = msgTitle;

            MsgContent = msgContent;

            this.isAlarm = isAlarm;

            this.isWorkOrderEnd = isWorkOrderEnd;

            // Called directly with null arguments, so the title, text colour and button layout are
            // set before the caller shows the window. The fields must be assigned first, as above.
            Window_Loaded(null,null);
        }
        #region 定义委托

        public delegate void WorkOrderStartArgs();

        public delegate void WorkOrderEndArgs();

        public delegate void WorkOrderPrintBarcodeArgs();

        #endregion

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

                // Only the alarm case changes the brush; otherwise the text keeps its existing
                // foreground.
                if (isAlarm)
                {
                    tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }

                // Star widths split the grid's free space by ratio, so 0* against 1* gives column
                // 1 all of it and collapses column 0; the else branch does the reverse. Invoke
                // applies the change on the grid's dispatcher thread.
                if (isWorkOrderEnd)
                {
                    gdButton.Dispatcher.Invoke(new Action(() => {
                        gdButton.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                        gdButton.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    }));
                }
                else
                {
                    gdButton.Dispatcher.Invoke(new Action(() => {
                        gdButton.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        gdButton.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                    }));
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 启工单

        /// <summary>
        /// 启工单
        /// </summary>
        public event WorkOrderStartArgs WorkOrderStartEvent;

        /// <summary>
        /// 启工单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWOStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The event is raised before Close. If a handler throws, Close is skipped, the
                // exception text is shown and the window stays open.
                WorkOrderStartEvent?.Invoke();

                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 关工单

        /// <summary>
        /// 关工单
        /// </summary>
        public event WorkOrderEndArgs WorkOrderEndEvent;

        /// <summary>
        /// 关工单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWOEnd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same order as the start button: subscribers to WorkOrderEndEvent run first, then
                // the window closes.
                WorkOrderEndEvent?.Invoke();

                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 打印箱码

        /// <summary>
        /// 打印箱码
        /// </summary>
        public event WorkOrderPrintBarcodeArgs WorkOrderPrintBarcodeEvent;

        /// <summary>
        /// 打印箱码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWOPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handlers for the barcode print run synchronously before the window closes, and
                // an exception keeps it open.
                WorkOrderPrintBarcodeEvent?.Invoke();

                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #endregion
    }


}
