/*
 * Exposes display and database date formats read from the application config list by item name.
 */
using AutoScale.Model;

using System.Linq;




namespace BaseData.Common
{
    public class DateFormatConst
    {
        /// <summary>
        /// Each access reruns the search on Mtd.AppConfigList with a case-sensitive match; if no
        /// item has that name, FirstOrDefault gives null and reading ConfigValue throws
        /// NullReferenceException.
        /// </summary>
        public static string ShowLongDateTimeFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowLongDateTimeFormat")).FirstOrDefault().ConfigValue;//显示的长日期格式
        public static string ShowDateFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowDateFormat")).FirstOrDefault().ConfigValue;//显示的日期格式
        public static string ShowTimeFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowTimeFormat")).FirstOrDefault().ConfigValue;//显示的时间格式
        public static string DBDateTimeFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("DBDateTimeFormat")).FirstOrDefault().ConfigValue;//数据库日期时间格式
        public static string DBDateFormat => Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("DBDateFormat")).FirstOrDefault().ConfigValue;//数据库日期格式
    }
}
