namespace ControllerLib.Business.Model.CommonEnum
{
    public enum PropertyParameterEnum
    {
        /// <summary>
        /// 运行时间
        /// </summary>
        Running =1,
        /// <summary>
        /// AM时间
        /// </summary>
        AM =2,
        EmptyRun=3 ,

        /// <summary>
        /// 计量稳定时间
        /// </summary>
        MeteringStabilityTime = 101,
        /// <summary>
        /// 计量上量偏量
        /// </summary>
        BucketCeiling,
        /// <summary>
        /// 计量下量偏量
        /// </summary>
        BucketFloor,
        /// <summary>
        /// 计量超差
        /// </summary>
        Zero,
        /// <summary>
        /// 称量偏量上量
        /// </summary>
        ScaleToleranceCeiling,
        /// <summary>
        /// 称量偏量下量
        /// </summary>
        ScaleToleranceFloor
    }
}
