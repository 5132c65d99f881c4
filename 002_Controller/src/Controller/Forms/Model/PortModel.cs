/*
 * Data holder for a device port; PortType also drives a display label.
 */
using System;

namespace Controller.Forms.Model
{
    public class PortModel
    {
        public String IP { get; set; }
        public String Port { get; set; }
        private String _PortType;
        public String PortType
        {
            get { return _PortType; }
            // Setting PortType overwrites PortTypName: "I" and "T" each select a fixed label, and
            // any other value clears it.
            set
            {
                _PortType = value;
                if (_PortType == "I")
                    _PortTypName = "变频器";
                else if (_PortType == "T")
                    _PortTypName = "表头";
                else
                    _PortTypName = "";
            }
        }
        private String _PortTypName;
        public String PortTypName
        {
            get { return _PortTypName; }
            set { _PortTypName = value; }
        }
        public int DeviceStaNum { get; set; }
        public int DeviceLength { get; set; }

    }
}
