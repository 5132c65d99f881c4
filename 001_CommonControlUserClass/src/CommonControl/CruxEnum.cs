namespace CommonControl
{
    public enum ImageTypeEnum
    {
        Default,
        BarrelType,  //转简
        TankLock,   //料斗锁
        WoBatchScaleAlarm,  //工单,料斗弹出称重报警
        ControlLevelShow,  //加料等级显示不同图片
        AM,  //料斗启停模式
        FeedMode,  //进料模式
        Platform, //平台图标
        Arrow,  //箭头
        Title   //画面标题
    }

    public enum SRunEnum
    {
        Auto,  //自动
        Manual,   //手动
        Ready,  //等待
        Running,  //运行
        Pause,  //pause
        Error,  //错误
        STATE_START, STATE_PAUSE, STATE_CANCEL, STATE_MANUAL, STATE_MAINTENANCE, STATE_INITIAL,
    }

    public enum FuncButtonEnum
    {
        Reset,   //复位
        ZhongZhi,  //重置
        ChaDan,  //查单
        AM,   //手动/自动
        ccFunBtnReset, ccFunBtnCutOrder, ccFunBtnJumpOrder, ccFunBtnAM
    }

}
