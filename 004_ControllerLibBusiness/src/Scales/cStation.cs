/*
 * Lookless WPF control whose template must supply a Button named PATH_Start. When the template is
 * applied, the control finds that button and, on each click, raises the plain Start event and then
 * the bubbling routed event MyEvent. Direct subscribers and ancestor elements can both react.
 * Command and CommandParameter are dependency properties, so they can be bound in XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ControllerLib.Business.Scales
{
    [TemplatePart(Name = "PATH_Start", Type = typeof(Button))]
    public class cStation : Control
    {
        #region 定义静态方法

        #region 值互相关联的事件

        public delegate void ActionEventArgs();

        /// <summary>
        /// 启动
        /// </summary>
        public event ActionEventArgs Start;

        #endregion

        #region 按钮绑定

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(cStation), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(cStation), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return (object)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        /// <summary>
        /// Plain CLR property, not a dependency property, so it can be set but not used as a
        /// binding target.
        /// </summary>
        public IInputElement CommandTarget { get; set; }

        #endregion

        #region 整行点击事件

        /// <summary>
        /// Bubble routing lets any ancestor element handle clicks from a station placed inside it.
        /// </summary>
        public static readonly RoutedEvent MyEventRoutedEvent = EventManager.RegisterRoutedEvent
                                                       ("MyEvent", RoutingStrategy.Bubble,
                                                       typeof(EventHandler<RoutedEventArgs>), typeof(cStation));

        public event RoutedEventHandler MyEvent
        {
            add { AddHandler(MyEventRoutedEvent, value); }
            remove { RemoveHandler(MyEventRoutedEvent, value); }
        }

        protected void OnMyEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(cStation.MyEventRoutedEvent, this);

            RaiseEvent(args);
        }

        #endregion

        #endregion

        #region 类构造函数
        static cStation()
        {
            // Makes WPF look up the default style keyed by this type in the theme resources.
            // Without that style's template the control has no visuals and no start button.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(cStation),
                              new FrameworkPropertyMetadata(typeof(cStation)));
        }
        #endregion

        #region 加载模板

        /// <summary>
        /// 开始控件
        /// </summary>
        private Button B_Start;

        /// <summary>
        /// 加载模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            try
            {
                // GetTemplateChild returns null when the template has no element of that name, and
                // the as cast gives null for a non-Button. In either case no click is wired and
                // Start never fires.
                B_Start = GetTemplateChild("PATH_Start") as Button;

                if (B_Start != null)
                {
                    B_Start.Click += B_Start_Click;
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region 定义事件

        #region 启动

        /// <summary>
        /// 启动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void B_Start_Click(object sender, RoutedEventArgs e)
        {
            // Start runs before the routed event, so a handler that throws stops MyEvent from
            // being raised.
            Start?.Invoke();

            OnMyEvent();
        }

        #endregion

        #endregion
    }
}
