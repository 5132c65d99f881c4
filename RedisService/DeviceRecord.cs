/*
 * Stamp counts milliseconds from the Unix epoch using the local clock rather than UTC, padded with
 * spaces to 13 characters.
 */
using System;

namespace RedisService
{
    /// <summary>
    /// 设备记录 (字符串 Key) 的定长格式: 第2位写标志, 第90位起13位写入时间戳(ms)
    /// </summary>
    internal static class DeviceRecord
    {
        internal const int FlagOffset = 2;

        internal const int StampOffset = 90;

        internal static string Stamp()
        {
            return ((long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString().PadRight(13);
        }
    }
}
