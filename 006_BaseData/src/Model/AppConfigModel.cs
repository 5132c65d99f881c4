namespace AutoScale.Model
{
    /// <summary>
    /// 系统配置项 (Mtd.AppConfigList, DateFormatConst)
    /// </summary>
    public class AppConfigModel
    {
        public string ConfigItem { get; set; }
        public string ConfigValue { get; set; }
    }
}
