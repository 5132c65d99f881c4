namespace ControllerLib.Business.Model.CommonEnum
{
    /// <summary>
    /// 输出状态
    /// </summary>
    public enum OutputStateEnum
    {
        /// <summary>
        /// 沉降链条电机启动
        /// </summary>
        PrecipitronRun = 1,
        /// <summary>
        /// 输送线运行
        /// </summary>
        ConveyerRun,
        /// <summary>
        /// 滚筒传送冠电机启动1
        /// </summary>
        RollerRun_1,
        /// <summary>
        /// 滚筒传送冠电机启动2
        /// </summary>
        RollerRun_2,
        /// <summary>
        /// 升降控制
        /// </summary>
        UpDown,
        /// <summary>
        /// 沉降电磁阀
        /// </summary>
        PrecipitronValve,
        /// <summary>
        /// 反向沉降电磁阀
        /// </summary>
        PrecipitronBackValveRun,
        /// <summary>
        /// 锁止电磁阀
        /// </summary>
        LockingValve,
        /// <summary>
        /// 调试位锁止电磁阀
        /// </summary>
        DebugLockingValve,
        /// <summary>
        /// 滚筒电磁阀
        /// </summary>
        ConveyerValve,
        CautionLight,
        /// <summary>
        /// 警示灯
        /// </summary>
        WarningIndicator,
        /// <summary>
        /// 总复称进防漏斗
        /// </summary>
        TotalCheckIntoLockingValve,
        /// <summary>
        /// 总复称出防漏斗
        /// </summary>
        TotalCheckLockingValve,
        /// <summary>
        /// 复称容器对接
        /// </summary>
        CheckUpDown,
        /// <summary>
        /// 过秤确认指示
        /// </summary>
        WeightConfirmIndicate,
        Pause,
        /// <summary>
        /// 桶检测
        /// </summary>
        BucketDetection =103,
    }
}
