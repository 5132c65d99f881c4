/*
 * Exposes two date format strings, looked up in Mtd.AppConfigList by ConfigItem on every read. The
 * list must already hold matching rows; otherwise FirstOrDefault returns null and reading
 * ConfigValue throws.
 */
using System.Linq;

namespace Reports.Common
{
    /// <summary>
    /// 日期格式 (t_SYS_AppConfig)
    /// </summary>
    public class DateFormatConst
    {
        public static string ShowLongDateTimeFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowLongDateTimeFormat")).FirstOrDefault().ConfigValue;//显示的长日期格式
        public static string DBDateTimeFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("DBDateTimeFormat")).FirstOrDefault().ConfigValue;//数据库日期时间格式
    }
}
