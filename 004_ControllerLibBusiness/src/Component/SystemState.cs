/*
 * Holds machine-wide values as bindable properties: run state, calibration, manual scale, and
 * bucket and scale limits. Each setter stores the value only when it differs, yet raises
 * PropertyChanged on every assignment, so listeners are notified even when the same value is
 * written again. CurrentStep and Scram also raise ValueChange with the property name and new
 * value, only on a real change and before PropertyChanged. Dispose does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model.CommonEnum;

namespace ControllerLib.Business.Component
{
    public class SystemState : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// ValueChange handlers receive the property name and the new value boxed as object. Only
        /// CurrentStep and Scram raise it.
        /// </summary>
        public delegate void ValueChangeEventArgs(string propertyName, Object Value);
        public event ValueChangeEventArgs ValueChange;

        /// <summary>
        /// FactoryDog is stored as the int of a Visibility value and cast back in the getter. It
        /// starts as Collapsed.
        /// </summary>
        private int _FactoryDog = (int)Visibility.Collapsed;
        public Visibility FactoryDog
        {
            get => (Visibility)_FactoryDog;
            // PropertyChanged sits outside the if, so assigning the current value still notifies
            // listeners.
            set { if (_FactoryDog != (int)value) { _FactoryDog = (int)value; } OnPropertyChanged("FactoryDog"); }
        }

        private ActionSteps _CurrentStep = ActionSteps.Default;
        public ActionSteps CurrentStep
        {
            get => _CurrentStep;
            // The new step is already stored when ValueChange runs, so handlers reading
            // CurrentStep see the new value.
            set { if (_CurrentStep != value) { _CurrentStep = value; ValueChange?.Invoke("CurrentStep", value); } OnPropertyChanged("CurrentStep"); }
        }
        private int _CalibratingScaleNO = 0;
        public int CalibratingScaleNO
        {
            get => _CalibratingScaleNO;
            set { if (_CalibratingScaleNO != value) { _CalibratingScaleNO = value; } OnPropertyChanged("CalibratingScaleNO"); }
        }
        private bool _CalibratingScale = false;
        public bool CalibratingScale
        {
            get => _CalibratingScale;
            set { if (_CalibratingScale != value) { _CalibratingScale = value; } OnPropertyChanged("CalibratingScale"); }
        }
        private float _CalibratingValue = 0;
        public float CalibratingValue
        {
            get => _CalibratingValue;
            set { if (_CalibratingValue != value) { _CalibratingValue = value; } OnPropertyChanged("CalibratingValue"); }
        }
        /// <summary>
        /// This backing field is public, so writing _Tolerance directly changes Tolerance without
        /// raising PropertyChanged.
        /// </summary>
        public float _Tolerance = 0;
        public float Tolerance
        {
            get => _Tolerance;
            set { if (_Tolerance != value) { _Tolerance = value; } OnPropertyChanged("Tolerance"); }
        }
        /// <summary>
        /// Starts at the moment the SystemState object is constructed, not when calibration begins.
        /// </summary>
        private DateTime _CalibratingStartTime = DateTime.Now;
        public DateTime CalibratingStartTime
        {
            get => _CalibratingStartTime;
            set { if (_CalibratingStartTime != value) { _CalibratingStartTime = value; } OnPropertyChanged("CalibratingStartTime"); }
        }

        private int _ManualScaleNO = 0;
        public int ManualScaleNO
        {
            get => _ManualScaleNO;
            set { if (_ManualScaleNO != value) { _ManualScaleNO = value; } OnPropertyChanged("ManualScaleNO"); }
        }

        /// <summary>
        /// Running, Pause, Scram, EmptyRun and AM all start false.
        /// </summary>
        private bool _Running = false;
        public bool Running
        {
            get => _Running;
            set { if (_Running != value) { _Running = value; } OnPropertyChanged("Running"); }
        }
        private bool _Pause = false;
        public bool Pause
        {
            get => _Pause;
            set { if (_Pause != value) { _Pause = value; } OnPropertyChanged("Pause"); }
        }
        private bool _Scram = false;
        public bool Scram
        {
            get => _Scram;
            // A Scram change reaches ValueChange subscribers as well as PropertyChanged listeners.
            // Repeating the same value notifies only PropertyChanged.
            set { if (_Scram != value) { _Scram = value; ValueChange?.Invoke("Scram", value); } OnPropertyChanged("Scram"); }
        }
        /// <summary>
        /// Starts as the string "-1". Comparison is by string value, so assigning "-1" again
        /// changes nothing but still notifies.
        /// </summary>
        private string _FormUpdateBatch = "-1";
        public string FormUpdateBatch
        {
            get => _FormUpdateBatch;
            set { if (_FormUpdateBatch != value) { _FormUpdateBatch = value; } OnPropertyChanged("FormUpdateBatch"); }
        }


        private bool _EmptyRun = false;
        public bool EmptyRun
        {
            get => _EmptyRun;
            set { if (_EmptyRun != value) { _EmptyRun = value; } OnPropertyChanged("EmptyRun"); }
        }
        private bool _AM = false;
        public bool AM
        {
            get => _AM;
            set { if (_AM != value) { _AM = value; } OnPropertyChanged("AM"); }
        }
        /// <summary>
        /// ResetComplete and Error start true, unlike the other flags.
        /// </summary>
        private bool _ResetComplete = true;
        public bool ResetComplete
        {
            get => _ResetComplete;
            set { if (_ResetComplete != value) { _ResetComplete = value; } OnPropertyChanged("ResetComplete"); }
        }
        private bool _Error = true;
        public bool Error
        {
            get => _Error;
            set { if (_Error != value) { _Error = value; } OnPropertyChanged("Error"); }
        }

        /// <summary>
        /// The double limits compare with exact !=, so any difference, however small, is stored as
        /// a change.
        /// </summary>
        private double _BucketCeiling = 0;
        public double BucketCeiling
        {
            get => _BucketCeiling;
            set { if (_BucketCeiling != value) { _BucketCeiling = value; } OnPropertyChanged("BucketCeiling"); }
        }
        private double _BucketFloor = 0;
        public double BucketFloor
        {
            get => _BucketFloor;
            set { if (_BucketFloor != value) { _BucketFloor = value; } OnPropertyChanged("BucketFloor"); }
        }
        private double _Zero = 0;
        public double Zero
        {
            get => _Zero;
            set { if (_Zero != value) { _Zero = value; } OnPropertyChanged("Zero"); }
        }
        private double _ScaleToleranceCeiling = 0;
        public double ScaleToleranceCeiling
        {
            get => _ScaleToleranceCeiling;
            set { if (_ScaleToleranceCeiling != value) { _ScaleToleranceCeiling = value; } OnPropertyChanged("ScaleToleranceCeiling"); }
        }
        private double _ScaleToleranceFloor = 0;
        public double ScaleToleranceFloor
        {
            get => _ScaleToleranceFloor;
            set { if (_ScaleToleranceFloor != value) { _ScaleToleranceFloor = value; } OnPropertyChanged("ScaleToleranceFloor"); }
        }
        private double _MeteringStabilityTime = 0;
        public double MeteringStabilityTime
        {
            get => _MeteringStabilityTime;
            set { if (_MeteringStabilityTime != value) { _MeteringStabilityTime = value; } OnPropertyChanged("MeteringStabilityTime"); }
        }

        /// <summary>
        /// Does nothing: subscribers to PropertyChanged and ValueChange stay attached after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
