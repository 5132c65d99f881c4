/*
 * Defines WPF custom controls whose look comes from templates: a shared base with frame
 * properties, display controls for a tank and a weighing batch that expose many untyped dependency
 * properties for binding, and two button-group controls that turn template button clicks into
 * typed events. The button groups listen for the bubbling ButtonBase click at the control level
 * and read the clicked element's Tag, so the template decides which enum value each button
 * reports. The assembly-level ThemeInfo points generic style lookup at this assembly's own theme
 * dictionary, which is where the DefaultStyleKey overrides below resolve.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace CommonControl
{
    /// <summary>
    /// Handler signature for both ccSRun events; it receives the SRunEnum taken from the clicked
    /// button's Tag.
    /// </summary>
    public delegate void SRunEventHandler(SRunEnum sRun);
    /// <summary>
    /// Handler signature for ccFuncButton.ccClick; it receives the FuncButtonEnum taken from the
    /// clicked button's Tag.
    /// </summary>
    public delegate void FuncButtonEventHandler(FuncButtonEnum funcButton);

    /// <summary>
    /// 控件外观 (边框、圆角、行宽)；属性值由模板绑定
    /// </summary>
    public class ccBase : Control
    {
        /// <summary>
        /// Registers a dependency property owned by T with property type object and no metadata, so
        /// any value can be stored, the default is null and no change callback runs; typed access
        /// exists only where a subclass adds a casting wrapper.
        /// </summary>
        protected static DependencyProperty Reg<T>(string name) => DependencyProperty.Register(name, typeof(object), typeof(T));

        /// <summary>
        /// These four frame settings are ordinary auto-properties, not dependency properties, so
        /// setting them raises no WPF property-change notification.
        /// </summary>
        public Thickness InsideThickness { get; set; }
        public Thickness OutsideThickness { get; set; }
        public CornerRadius InsideCornerRadius { get; set; }
        public CornerRadius OutsideCornerRadius { get; set; }
    }

    /// <summary>
    /// 单元格
    /// </summary>
    public class ccSingleCell : ccBase
    {
    }

    /// <summary>
    /// 料斗
    /// </summary>
    public class ccTank : ccBase
    {
        /// <summary>
        /// Registered by name only; apart from TankNo and ViewContentWidth these have no CLR
        /// wrapper here, so they are read and written through bindings or GetValue/SetValue, and
        /// because the property type is object a binding can push any type into them.
        /// </summary>
        public static readonly DependencyProperty ActualValueProperty = Reg<ccTank>("ActualValue"), ActualWeightProperty = Reg<ccTank>("ActualWeight"),
            BarrelTypeProperty = Reg<ccTank>("BarrelType"), BreakProperty = Reg<ccTank>("Break"), BucketTypeProperty = Reg<ccTank>("BucketType"),
            BucketUnLockProperty = Reg<ccTank>("BucketUnLock"), CommandErrorContinueProperty = Reg<ccTank>("CommandErrorContinue"),
            CommandErrorDischargeProperty = Reg<ccTank>("CommandErrorDischarge"), CommandManualProperty = Reg<ccTank>("CommandManual"),
            CommandStartProperty = Reg<ccTank>("CommandStart"), CommandStopProperty = Reg<ccTank>("CommandStop"), ContinueProperty = Reg<ccTank>("Continue"),
            ElapsedMillisecondsProperty = Reg<ccTank>("ElapsedMilliseconds"), FlowProperty = Reg<ccTank>("Flow"), FrequencyProperty = Reg<ccTank>("Frequency"),
            HelixProperty = Reg<ccTank>("Helix"), LowLevelProperty = Reg<ccTank>("LowLevel"), MaterialNoProperty = Reg<ccTank>("MaterialNo"),
            MaterialStockProperty = Reg<ccTank>("MaterialStock"), MeasurementProperty = Reg<ccTank>("Measurement"), OverproofProperty = Reg<ccTank>("Overproof"),
            SetWeightProperty = Reg<ccTank>("SetWeight"), SpeedProperty = Reg<ccTank>("Speed"), TankNoProperty = Reg<ccTank>("TankNo"),
            TareWeightProperty = Reg<ccTank>("TareWeight"), TotalElapsedMillisecondsProperty = Reg<ccTank>("TotalElapsedMilliseconds"),
            UnlockProperty = Reg<ccTank>("Unlock"), ViewContentWidthProperty = Reg<ccTank>("ViewContentWidth"), WeightProperty = Reg<ccTank>("Weight"),
            _LockProperty = Reg<ccTank>("_Lock"), pulleyProperty = Reg<ccTank>("pulley");

        /// <summary>
        /// The wrapper casts the stored object to string; the unset default gives null.
        /// </summary>
        public string TankNo { get => (string)GetValue(TankNoProperty); set => SetValue(TankNoProperty, value); }
        public string ViewContentWidth { get => (string)GetValue(ViewContentWidthProperty); set => SetValue(ViewContentWidthProperty, value); }
        public bool BucketTitle { get; set; }
        public bool ConfirmOverproof { get; set; }
        /// <summary>
        /// Starts as Collapsed and stays so until a caller sets it.
        /// </summary>
        public Visibility ShowBucketLock { get; set; } = Visibility.Collapsed;
        public double RowLineWidth3 { get; set; }
        public double RowContentWidth4 { get; set; }
    }

    /// <summary>
    /// 工单批次 (称位)
    /// </summary>
    public class ccWoBatch : ccBase
    {
        /// <summary>
        /// Same untyped registration as ccTank; none of these has a CLR wrapper in this class.
        /// </summary>
        public static readonly DependencyProperty ActualTotalValueProperty = Reg<ccWoBatch>("ActualTotalValue"), BatchAlarmProperty = Reg<ccWoBatch>("BatchAlarm"),
            BatchProperty = Reg<ccWoBatch>("Batch"), MeterProperty = Reg<ccWoBatch>("Meter"), MeterRedProperty = Reg<ccWoBatch>("MeterRed"),
            ScaleAlarmProperty = Reg<ccWoBatch>("ScaleAlarm"), ScaleRealValueProperty = Reg<ccWoBatch>("ScaleRealValue"),
            SetTotalValueProperty = Reg<ccWoBatch>("SetTotalValue"), SettingValueProperty = Reg<ccWoBatch>("SettingValue"),
            ViewContentWidthProperty = Reg<ccWoBatch>("ViewContentWidth"), WorkOrderNoProperty = Reg<ccWoBatch>("WorkOrderNo");

        public bool ScaleImageVisibility { get; set; }
        public bool TitleScale { get; set; }
        public Brush ScaleDefaultBrush { get; set; }
        public double RowContentWidth2 { get; set; }
    }

    /// <summary>
    /// 运行按钮组 (启动/暂停/取消暂停/手动)：模板中按钮的 Tag 为其状态，点击时报告并切换状态
    /// </summary>
    public class ccSRun : ccBase
    {
        public event SRunEventHandler ccClick;
        public event SRunEventHandler ccRunStateChange;

        static ccSRun()
        {
            // Makes WPF look up the default style keyed by the ccSRun type in the theme
            // dictionary; without it the control would get no template of its own and would show
            // no buttons.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ccSRun), new FrameworkPropertyMetadata(typeof(ccSRun)));
        }

        public ccSRun()
        {
            // Click bubbles up from any ButtonBase inside the template, so one handler on the
            // control covers every button; handledEventsToo is not set, so a click already marked
            // handled lower down never reaches it.
            AddHandler(ButtonBase.ClickEvent, (RoutedEventHandler)((s, e) =>
            {
                // OriginalSource is the element that raised the click; the click is ignored when
                // that source is not a FrameworkElement or its Tag is not an SRunEnum.
                if (!((e.OriginalSource as FrameworkElement)?.Tag is SRunEnum state)) return;
                // Both events fire for every accepted click with the same value, ccClick first; no
                // state is stored here.
                ccClick?.Invoke(state);
                ccRunStateChange?.Invoke(state);
            }));
        }
    }

    /// <summary>
    /// 功能按钮组 (复位/切单/跳单/手自动)：模板中按钮的 Tag 为其功能
    /// </summary>
    public class ccFuncButton : ccBase
    {
        public event FuncButtonEventHandler ccClick;

        static ccFuncButton()
        {
            // Same default-style lookup as ccSRun, keyed by ccFuncButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ccFuncButton), new FrameworkPropertyMetadata(typeof(ccFuncButton)));
        }

        public ccFuncButton()
        {
            // Same bubbling-click pattern as ccSRun, but raises only ccClick and only for a
            // FuncButtonEnum Tag.
            AddHandler(ButtonBase.ClickEvent, (RoutedEventHandler)((s, e) =>
            {
                if ((e.OriginalSource as FrameworkElement)?.Tag is FuncButtonEnum f) ccClick?.Invoke(f);
            }));
        }
    }
}
