/*
 * Holds the machine's digital input states as process-wide static flags that any component can
 * read or set without an instance. Nothing here raises change notifications, so readers poll the
 * values. All flags start false, which for the inverted signals already reads as a condition:
 * until something writes them, LockingSensor false means locked and ShiftingSensor false means in
 * position.
 */
namespace ControllerLib.Business.Component
{
    /// <summary>
    /// Values persist for the life of the process and are shared by every caller. ManualTank's flow
    /// timer reads Pause and skips its speed step while it is true, but it checks emergency stop
    /// through SystemState.Scram rather than the Scram flag here, so setting this Scram alone does
    /// not hold that timer. RiseConfirm and DeclineConfirm are separate flags; nothing here keeps
    /// them opposite, so both can be true or both false at once.
    /// </summary>
    public static class InputState
    {
        /// <summary>
        /// 急停开关  true=急停触发 false=急停未触发
        /// </summary>
        public static bool Scram { get; set; } = false;

        /// <summary>
        /// 解除报警 true=解除 false=未解除
        /// </summary>
        public static bool ReleaseAlarm { get; set; } = false;

        /// <summary>
        /// 插板传感 true=有料 false=未插板
        /// </summary>
        public static bool HeapSensor { get; set; } = false;

        /// <summary>
        /// 锁死传感 true=锁死未到 false=锁死
        /// </summary>
        public static bool LockingSensor { get; set; } = false;

        /// <summary>
        /// 移位传感 true=未到位 false=动作到位
        /// </summary>
        public static bool ShiftingSensor { get; set; } = false;

        /// <summary>
        /// 到位传感 true=物料存在 false=物料未到位
        /// </summary>
        public static bool InPlaceSensor { get; set; } = false;

        /// <summary>
        /// 上升确认 true=料阀本身确认上升 false=料阀下降
        /// </summary>
        public static bool RiseConfirm { get; set; } = false;

        /// <summary>
        /// 下降确认 true=料阀本身确认下降 false=料阀上升
        /// </summary>
        public static bool DeclineConfirm { get; set; } = false;

        /// <summary>
        /// 检验上升确认 true=料阀确认上升 false=料阀下降
        /// </summary>
        public static bool CheckRiseConfirm { get; set; } = false;

        /// <summary>
        /// 检验下降确认 true=料阀确认下降 false=料阀上升
        /// </summary>
        public static bool CheckDeclineConfirm { get; set; } = false;

        /// <summary>
        /// Debug锁死传感 true=锁死未到 false=锁死
        /// </summary>
        public static bool DebugLockingSensor { get; set; } = false;

        /// <summary>
        /// DEBUG合格确认 true=料阀确认上升 false=料阀下降
        /// </summary>
        public static bool DebugPassConfirm { get; set; } = false;

        /// <summary>
        /// 振动机过载 true=过载 false=未过载
        /// </summary>
        public static bool PrecipitronMotorOverload { get; set; } = false;

        /// <summary>
        /// 皮带机电机过载 true=过载 false=未过载
        /// </summary>
        public static bool ConveyerMotorOverload { get; set; } = false;

        /// <summary>
        /// 第一组滚筒电机过载 true=过载 false=未过载
        /// </summary>
        public static bool RollerMotorOverload_1 { get; set; } = false;

        /// <summary>
        /// 第二组滚筒电机过载 true=第二组滚筒电机过载 false=第二组滚筒电机未过载
        /// </summary>
        public static bool RollerMotorOverload_2 { get; set; } = false;

        /// <summary>
        /// 吐出代码按钮（吐料）true=点击 false=未点击
        /// </summary>
        public static bool SpurtCodeButton { get; set; } = false;

        /// <summary>
        /// 暂存出料斗插板 true=有料 false=未插板
        /// </summary>
        public static bool OutputBarrelHeapSensor { get; set; } = false;

        /// <summary>
        /// 调试模式下插板确认 true=固定插板动作确认在位 false=固定插板动作未确认在位
        /// </summary>
        public static bool DebugHeapSensor { get; set; } = false;

        /// <summary>
        /// 断电 true=断电 false=没有断电
        /// </summary>
        public static bool PowerFailure { get; set; } = false;

        /// <summary>
        /// 小料斗检漏 true=满料 false=没有满料
        /// </summary>
        public static bool SmallWeightConfirm { get; set; } = false;

        /// <summary>
        /// 打印条码 true=按下 false=没有按下
        /// </summary>
        public static bool PrintBarcode { get; set; } = false;

        /// <summary>
        /// 取消报警 true=取消报警输出 false=没有取消报警
        /// </summary>
        public static bool RemoveAlarm { get; set; } = false;

        /// <summary>
        /// 压力异常 true=异常 false=正常
        /// </summary>
        public static bool UnderPressure { get; set; } = false;

        /// <summary>
        /// 暂停 true=暂停 flase=没有暂停
        /// </summary>
        public static bool Pause { get; set; } = false;
    }
}
