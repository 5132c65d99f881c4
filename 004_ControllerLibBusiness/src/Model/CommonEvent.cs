namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 公用的事件
    /// </summary>
    public class CommonEvent
    {
        #region 委托定义

        /// <summary>
        /// 条码事件 用于传递参数 瓶号 变化类型 变化值 的参数定义
        /// </summary>
        /// <param name="TankNo">瓶号</param>
        /// <param name="tankChangeTypeEnum">变化的类型</param>
        /// <param name="Value">变化后的值</param>
        public delegate void BarcodeTankNoEventArgs(int TankNo, CommonEnum.TankChangeTypeEnum tankChangeTypeEnum,string Value);

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommonEvent()
        {

        }
    }
}
