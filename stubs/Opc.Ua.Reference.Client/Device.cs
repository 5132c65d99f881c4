// Stand-in for the PLC client library Opc.Ua.Reference.Client: the device model read from
// OPCUADeviceService.xml (server, groups, items).
using System.Collections.Generic;

namespace Opc.Ua.Reference.Client.Device
{
    public class Server
    {
        public string Name { get; set; }
        public string url { get; set; }
        public int Num { get; set; }
        public int CommType { get; set; }
        public byte DeviceNo { get; set; }
        public List<Group> Groups { get; set; }
    }

    public class Group
    {
        public string Name { get; set; }
        public int Num { get; set; }
        public List<Item> Items { get; set; }
    }

    public class Item
    {
        public string Path { get; set; }
        public string NodeId { get; set; }
        public string Name { get; set; }
        /// <summary>Boolean, Int16 or Int32</summary>
        public string Type { get; set; }
        public string Description { get; set; }
        public string LanguageCode { get; set; }
        public int ClientHandle { get; set; }
        public int ServerHandle { get; set; }
        public int DecimalDigit { get; set; }
        /// <summary>2 = Int32, else Int16</summary>
        public int Byte { get; set; }
        public int SamplingInterval { get; set; }
        public bool ResultID { get; set; }
        public object Value { get; set; }
        public object StatusCode { get; set; }

        public Item Copy() => (Item)MemberwiseClone();
    }
}
