/*
 * A calibration dialog is built around one Stations object: the constructor binds the result grid,
 * the result text and the main grid to parts of it, then adds one two-way bound check box for each
 * non-empty scale. Clicking start copies the typed bucket weight and the tolerance into the shared
 * SystemState and calls CalibratingRun, unless Scram is set. Closing the window sets
 * CalibratingScaleNO back to zero.
 */
using ControllerLib.Business.Component;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Controller
{
    /// <summary>
    /// CalibratingScale.xaml 的交互逻辑
    /// </summary>
    public partial class CalibratingScale : Window
    {
        private Stations WoBatchStation { get; }

        /// <summary>
        /// The 0.5 default is always replaced by the constructor argument.
        /// </summary>
        private float AutoCheckScaleTolerance = 0.5f;

        public CalibratingScale(Stations WoBatchStation, float AutoCheckScaleTolerance)
        {
            InitializeComponent();
            this.AutoCheckScaleTolerance = AutoCheckScaleTolerance;
            this.WoBatchStation = WoBatchStation;
            dgCalibrating.DataContext = WoBatchStation.calibratingModels;
            tbCheckResult.DataContext = WoBatchStation;
            CalibratingGrid.DataContext = WoBatchStation.SystemState;
            InitLoadCalibratingScale();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                Common.WindowFormHelper.DisableMinimize(this);
                Common.WindowFormHelper.RemoveIcon(this);
            }
            catch (Exception err)
            {
                // Failures here are only logged, so the window still opens.
                Common.Log.GetIns().WriteErrorLog(err, Common.Log.LogType.操作);
            }
        }
        /// <summary>
        /// 初始化加载电子秤校准组合
        /// </summary>
        private void InitLoadCalibratingScale()
        {
            try
            {
                if (WoBatchStation.StationParameters != null)
                {
                    ScaleSelectGrid.DataContext = WoBatchStation.StationParameters;
                    // The binding path uses the original index, so the third parameter binds to
                    // "[2].Calibrating" even when earlier scales are skipped; TwoWay writes each
                    // tick back to that parameter's Calibrating flag.
                    for (int i = 0; i < WoBatchStation.StationParameters.Count(); i++)
                    {
                        if (!WoBatchStation.StationParameters[i].EmptyScale)
                        {
                            ScaleSelectGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            CheckBox checkBox = new CheckBox();
                            checkBox.Content = WoBatchStation.StationParameters[i].Number.ToString();

                            System.Windows.Data.Binding bingding = new System.Windows.Data.Binding(string.Format("[{0}].Calibrating", i));
                            bingding.Mode = System.Windows.Data.BindingMode.TwoWay;
                            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, bingding);

                            ScaleSelectGrid.Children.Add(checkBox);
                            Grid.SetColumn(checkBox, ScaleSelectGrid.ColumnDefinitions.Count - 1);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Common.Log.GetIns().WriteErrorLog(err, Common.Log.LogType.操作);
            }
        }
        /// <summary>
        /// 窗体关闭后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The reset clears the scale number kept in the station's SystemState, which belongs
            // to the station and not to this window.
            WoBatchStation.SystemState.CalibratingScaleNO = 0;
        }

        private void btnScaleCheckStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With Scram set, the click does nothing and shows no message.
                if (!WoBatchStation.SystemState.Scram)
                {
                    // An empty box keeps whatever CalibratingValue was set before; text such as
                    // "1.2.3" passes the input filter, but float.Parse throws, and the catch shows
                    // the message.
                    if (!string.IsNullOrWhiteSpace(tbBucketWeight.Text))
                    {
                        WoBatchStation.SystemState.CalibratingValue = float.Parse(tbBucketWeight.Text);
                    }
                    WoBatchStation.SystemState.Tolerance = AutoCheckScaleTolerance;

                    WoBatchStation?.CalibratingRun();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void TbBucketWeight_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            try
            {
                // Each typed chunk is rejected if it holds any character other than a digit or a
                // dot, so chunks such as "7" or "." are inserted.
                Regex re = new Regex("[^0-9.]+");
                e.Handled = re.IsMatch(e.Text);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
