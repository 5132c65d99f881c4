/*
 * Reads and writes one device's value through the hash named "H" plus Key, and turns any exception
 * into OperationEnum.Fail instead of throwing. A write for a system device sets Value directly.
 * Any other device gets WriteValue in the hash, then a stamp at DeviceRecord.StampOffset and "1"
 * at FlagOffset in the string record under Key, in that order.
 */
using System;
using RedisService.DeviceItem;
using RedisService.Redis;
using StackExchange.Redis;

namespace RedisService.Client
{
    /// <summary>
    /// 设备记录读写: 系统参数直接写哈希 "H"+Key 的 Value; 其他设备写 WriteValue,
    /// 并在设备记录里记下写入时间(第90位起13位)和写标志(第2位), 由驱动下发到PLC后回填 Value.
    /// </summary>
    internal static class DeviceClient
    {
        internal static OperationEnum Write(IDatabase db, Device d)
        {
            try
            {
                if (d.SystemFlag)
                {
                    db.HashSet("H" + d.Key, "Value", d.Value);
                }
                else
                {
                    // SETRANGE pads a missing or shorter record with zero bytes up to the offset,
                    // so the record need not exist before the first write.
                    db.HashSet("H" + d.Key, "WriteValue", d.Value);
                    db.StringSetRange(d.Key, DeviceRecord.StampOffset, DeviceRecord.Stamp());
                    db.StringSetRange(d.Key, DeviceRecord.FlagOffset, "1");
                }
                return OperationEnum.Success;
            }
            catch (Exception)
            {
                return OperationEnum.Fail;
            }
        }

        internal static OperationEnum Read(IDatabase db, Device d)
        {
            try
            {
                RedisValue v = db.HashGet("H" + d.Key, "Value");
                // A missing hash or field counts as failure and leaves d.Value as it was.
                if (v.IsNull) return OperationEnum.Fail;
                d.Value = v;
                return OperationEnum.Success;
            }
            catch (Exception)
            {
                return OperationEnum.Fail;
            }
        }
    }
}
