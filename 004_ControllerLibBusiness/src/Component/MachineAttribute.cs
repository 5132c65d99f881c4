/*
 * Holds process-wide machine settings in static properties with defaults, shared by every reader
 * in the process.
 */
namespace ControllerLib.Business.Component
{
    public static class MachineAttribute
    {
        public static bool ContinuousProduction { get; set; } = true;
        public static int MachineID { get; set; } = 1;
        /// <summary>
        /// 是否开启总重复核
        /// </summary>
        public static bool TotalCheck { get; set; } = false;
        /// <summary>
        /// 总重复核在扫描前还是扫描后
        /// </summary>
        public static bool TotalCheckLocation { get; set; } = true;
        /// <summary>
        /// 是否开启超差判别
        /// </summary>
        public static bool ConfirmOverproof { get; set; } = true;
        /// <summary>
        /// 手称操作方式（0=保证不放下物质；1=当放在地面上的时候直接去皮）
        /// </summary>
        public static int OnLineManualScaleType { get; set; } = 0;
        /// <summary>
        /// Starts as an empty array rather than null, so code can enumerate it before any value is
        /// set.
        /// </summary>
        public static string[] SpeedTank { get; set; }= new string[0];
    }
}
