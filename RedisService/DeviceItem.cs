/*
 * Defines the configuration model: a DeviceService holds connection settings and Groups, and each
 * Group holds a list of Device entries. Every property is public and settable, so XmlSerializer
 * can fill them all except ResultID, which is excluded. Device.Key names both the string record
 * and, with "H" in front, the hash that DeviceClient uses. SystemFlag decides which hash field a
 * write goes to.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RedisService.Redis;

namespace RedisService.DeviceItem
{
    /// <summary>
    /// 设备数据类型
    /// </summary>
    public enum DataType
    {
        Bool,
        Int16,
        Int32
    }

    /// <summary>
    /// Redis设备项: 字符串 Key 存设备记录, 哈希 "H"+Key 存 Value/WriteValue
    /// </summary>
    public class Device
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public string LanguageCode { get; set; }
        public string Type { get; set; }
        public string Address { get; set; }
        public string ComCode { get; set; }
        public string ComAddr { get; set; }
        public string PLCAddr { get; set; }
        public int ClientHandle { get; set; }
        public int DecimalDigit { get; set; }
        public int ReadMillisecond { get; set; }
        public int WriteMillisecond { get; set; }
        /// <summary>
        /// 系统参数 (只存在Redis, 不经PLC)
        /// </summary>
        public bool SystemFlag { get; set; }
        public DataType DataType { get; set; }
        public bool RealTime { get; set; }
        /// <summary>
        /// 读写结果 (运行时, 不存配置)
        /// </summary>
        [XmlIgnore]
        public OperationEnum ResultID { get; set; }

        internal Device Copy()
        {
            // The copy is shallow. Every property holds a string, number, bool or enum, so setting
            // Value or ResultID on the copy leaves the original unchanged.
            return (Device)MemberwiseClone();
        }
    }

    /// <summary>
    /// 设备组
    /// </summary>
    public class Group
    {
        public string Name { get; set; }
        public int Num { get; set; }
        public List<Device> Devices { get; set; }
    }

    /// <summary>
    /// 设备服务 (DeviceService.xml)
    /// </summary>
    public class DeviceService
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public int DBIndex { get; set; }
        public List<Group> Groups { get; set; }
    }
}
