namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 控制地址信息类
    /// </summary>
    public class ControlAddress
    {
        /// <summary>
        /// 大运输机
        /// </summary>
        public string BigRun { get; set; }

        /// <summary>
        /// 小运输机
        /// </summary>
        public string LowSpeed { get; set; }

        /// <summary>
        /// 小运输机低速
        /// </summary>
        public string SmallRun { get; set; }

        /// <summary>
        /// 防漏料电磁阀
        /// </summary>
        public string Leakproof { get; set; }

        /// <summary>
        /// 小运输机寸动
        /// </summary>
        public string InchRun { get; set; }

        /// <summary>
        /// 振打投入
        /// </summary>
        public string Vibrate { get; set; }

        /// <summary>
        /// 振打ON值
        /// </summary>
        public string VibrateON { get; set; }

        /// <summary>
        /// 振打OFF值
        /// </summary>
        public string VibrateOFF { get; set; }

        /// <summary>
        /// 度工秒寸动ON
        /// </summary>
        public string InchON { get; set; }

        /// <summary>
        /// 度工秒寸动OFF
        /// </summary>
        public string InchOFF { get; set; }

        /// <summary>
        /// 大运输机让步寸动开启
        /// </summary>
        public string FrequencyInchRun { get; set; }

        /// <summary>
        /// 大运输机让步寸动开启
        /// </summary>
        public string FrequencyInchRunON { get; set; }

        /// <summary>
        /// 大运输机让步寸动开启
        /// </summary>
        public string FrequencyInchRunOFF { get; set; }


    }}
