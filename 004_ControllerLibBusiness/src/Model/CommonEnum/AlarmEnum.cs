/*
 * Lists alarm codes in steps of ten from None at 0 to 120; no member has 80, so casting 80 gives
 * an unnamed value.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum AlarmEnum
    {
        None = 0,
        ///上升或者下降超时
        TimeOut = 10,
        /// 称重量超过重量标准值
        MeasuringSurplus = 20,
        /// 秤置量有余量
        ScaleWeightChecking = 30,
        MotorOverload = 40,
        Abnormal = 50,
        StableTimeOut = 60,
        Low_Level=70,
        NoMeasurement = 90,
        OtherAlarm=100,//热过载故障
        SmallAbnormal = 110,
        FrequencyAbnormalCommunication = 120
    }
}
