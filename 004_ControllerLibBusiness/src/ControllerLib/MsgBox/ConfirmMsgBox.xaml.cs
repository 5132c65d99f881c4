/*
 * Confirmation window: the caller passes a title and message, which are copied into fields and
 * shown when the window loads. Pressing confirm raises Confirm and then closes the window.
 * Pressing close shuts it without raising Confirm, so subscribers hear only about an accepted
 * prompt.
 */
using System;
using System.Windows;

namespace ControllerLib.MsgBox
{
    /// <summary>
    /// Interaction logic for ConfirmMsgBox.xaml
    /// </summary>
    public partial class ConfirmMsgBox : Window
    {
        #region 定义全局变量

        /// <summary>
        /// 确认
        /// </summary>
        public event ConfirmEventArgs Confirm;

        #endregion

        #region 声明变量

        string MsgTitle = string.Empty;

        string MsgContent = string.Empty;

        bool isClose = true;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConfirmMsgBox(string msgTitle,string msgContent)
        {
            InitializeComponent();

            // The title and text are only stored here; Window_Loaded copies them to the window
            // title and tbMsg.
            MsgTitle = msgTitle;

            MsgContent = msgContent;
        }
        #region 定义委托

        /// <summary>
        /// Parameterless delegate, so Confirm subscribers get no data from the dialog.
        /// </summary>
        public delegate void ConfirmEventArgs();

        #endregion

        #region 定义事件

        #region 初始化加载窗体

        /// <summary>
        /// 初始化加载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Title = MsgTitle;

                tbMsg.Text = MsgContent;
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

        #region 确认

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handlers run synchronously before Close, while the dialog is still open. If one
                // throws, Close is skipped, the error is shown with the dialog title as caption,
                // and the window stays open.
                Confirm?.Invoke();

                isClose = true;

                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, ex.Message, MsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #endregion
    }
}
