namespace ControllerLib.Business.Model.CommonEnum
{
    public enum InputStateEnum
    {
        /// <summary>
        /// 急停
        /// </summary>
        Scram=1,
        /// <summary>
        /// 解除报警
        /// </summary>
        ReleaseAlarm =2,
        //transport station
        /// <summary>
        /// 生产推料容器料位感应
        /// </summary>
        HeapSensor=3,
        /// <summary>
        /// 锁止机构电磁铁到位感应
        /// </summary>
        LockingSensor,
        /// <summary>
        /// 移位锁止气缸的位置感应
        /// </summary>
        ShiftingSensor,
        /// <summary>
        /// 到位感应
        /// </summary>
        InPlaceSensor,
        /// <summary>
        /// 物料容器上升到位信号
        /// </summary>
        RiseConfirm,
        /// <summary>
        /// 物料容器下降到位信号
        /// </summary>
        DeclineConfirm,
        /// <summary>
        /// 调试位锁止机构电磁铁到位感应
        /// </summary>
        DebugLockingSensor,
        /// <summary>
        /// 调试位物料容器到位感应
        /// </summary>
        DebugPassConfirm,
        /// <summary>
        /// 复称位物料容器上升到位信号
        /// </summary>
        CheckRiseConfirm,
        /// <summary>
        /// 输送线电机过载
        /// </summary>
        ConveyerMotorOverload,       
        /// <summary>
        /// 转料传送冠电机过载1
        /// </summary>
        RollerMotorOverload_1,
        /// <summary>
        /// 转料传送冠电机过载2
        /// </summary>
        RollerMotorOverload_2,
        /// <summary>
        /// 复称位物料容器下降到位信号
        /// </summary>
        CheckDeclineConfirm,
        /// <summary>
        /// 空桶料位感应（出桶工位）
        /// </summary>
        OutputBarrelHeapSensor,
        /// <summary>
        /// 调试位物料容器料位到位感应
        /// </summary>
        DebugHeapSensor,
        PowerFailure,
        SmallWeightConfirm,
        /// <summary>
        /// 触发喷码
        /// </summary>
        PrintBarcode=20,
        /// <summary>
        /// 解除报警
        /// </summary>
        RemoveAlarm,
        Pause =23
    }
}
