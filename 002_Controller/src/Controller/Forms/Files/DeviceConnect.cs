/*
 * Plain data for one device connection: Key names the entry and DeviceParameters carries its
 * network or serial settings; nothing here validates or converts the values.
 */
namespace Controller.Forms.Files
{
    /// <summary>
    /// 设备连接 (DeviceParameter.xml 的一项)：写入 Redis 0 号库，Key 为哈希键
    /// </summary>
    public class DeviceConnect
    {
        public string Key { get; set; }
        public DeviceParameter DeviceParameters { get; set; }
    }

    /// <summary>
    /// 设备连接参数
    /// </summary>
    public class DeviceParameter
    {
        public string Name { get; set; }
        public string Model { get; set; }
        public string Protocol { get; set; }
        /// <summary>
        /// IP and Port suit network links while PortName, BaudRate, Parity, DataBits and StopBits
        /// suit serial links; Parity and StopBits are kept as text.
        /// </summary>
        public string IP { get; set; }
        public int Port { get; set; }
        public int StationNO { get; set; }
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public string Parity { get; set; }
        public int DataBits { get; set; }
        public string StopBits { get; set; }
        public string PlcModel { get; set; }
    }
}
