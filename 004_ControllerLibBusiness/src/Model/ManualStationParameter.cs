/*
 * Extends the base station parameters with the manual formula list, the bindable over-limit values
 * and the flag that marks an active metering cycle.
 */
using ControllerLib.Business.Convert;
using Opc.Ua.Reference.Client.Device;
using RedisService;
using System.Collections.Generic;
using System.ComponentModel;

namespace ControllerLib.Business.Model
{
    public class ManualStationParameter : StationParameter, INotifyPropertyChanged
    {
        public ManualStationParameter(int StationNumber, List<DeviceItem.Group> Groups, Opc.Ua.Reference.Client.Device.Group RealTimeStationGroup) : base(StationNumber, Groups, RealTimeStationGroup)
        {
            // The list starts empty, so callers can add to it without a null check.
            ManualFormulaModels = new AsyncObservableCollection<FormulaModel>();
        }

        public AsyncObservableCollection<FormulaModel> ManualFormulaModels { get; set; }

        private double _OverproofUp = 0;
        public double OverproofUp
        {
            get { return _OverproofUp; }
            set
            {
                // The value is stored only when it differs, but the inherited OnPropertyChanged is
                // called on every set; OverproofDown follows the same pattern.
                if (_OverproofUp != value)
                {
                    _OverproofUp = value;
                }
                OnPropertyChanged(nameof(OverproofUp));
            }
        }
        private double _OverproofDown = 0;
        public double OverproofDown
        {
            get { return _OverproofDown; }
            set
            {
                if (_OverproofDown != value)
                {
                    _OverproofDown = value;
                }
                OnPropertyChanged(nameof(OverproofDown));
            }
        }


        /// <summary>
        /// 是否允许人工计量
        /// </summary>
        public bool MaterialMetering { get; set; }
    }
}
